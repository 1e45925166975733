/*
 * Holds the process-wide journal and options in static fields; assigning Options also writes the
 * new options to the registry.
 */
namespace Diarium
{
	public class DiariumData
	{
		//全局数据
		static Journal journal = new Journal();

		//全局Diarium选项
		static DiariumOptions options = new DiariumOptions();

		public static Journal Journal 
		{
			get{return journal;}
			set{journal =value;}
		}
		public static DiariumOptions Options 
		{
			get{return options ;}
			set{
				options = value ;
				options.SetRegistry();
			}
		}
	}
}
