/*
 * Maps every serialized type name to a type through Type.GetType, ignoring the recorded assembly
 * name.
 */
using System;
using System.Runtime.Serialization;

namespace Diarium
{
    public class DataSNBinder : System.Runtime.Serialization.SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            return Type.GetType(typeName);
        }
    }
}
