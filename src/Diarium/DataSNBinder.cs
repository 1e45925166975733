using System;
using System.Runtime.Serialization;

namespace Diarium
{
    public class DataSNBinder : System.Runtime.Serialization.SerializationBinder
    {
        public override System.Type BindToType(string assemblerName, string typeName)
        {
            return Type.GetType(typeName);
        }
    }
}
