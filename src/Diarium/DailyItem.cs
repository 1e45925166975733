/*
 * Holds an item's content stream, date mark shape, importance flag, mark color, tasks and
 * attachments, and serializes them with a version number so data in older formats still loads.
 * Fields added in later formats are read only when the stored version reaches 1, 2 or 3, and
 * absent ones keep their defaults.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Collections;
using System.IO;
using CalviTor;

namespace Diarium
{
	/* 说明：
	 * 增加MarkColor属性
	 * 增加Tasks属性
	 * 增加Attachments属性
	 */
	[Serializable]
	public class DailyItem : ISerializable
	{
		/// <summary>
		/// Applies to items created here and to data stored before version 1.
		/// </summary>
		public static readonly Color DefaultMarkColor = Color.Bisque;
		
		private MemoryStream content ;
		
		private DateMarkShape dateMarkShape ;
		private bool important ;
		
		private Color markColor = DefaultMarkColor ;
		/// <summary>
		/// Remains null unless assigned or loaded from version 2 or later data.
		/// </summary>
		private ArrayList tasks = null ;
		/// <summary>
		/// 每个元素为一个FileInfo类
		/// </summary>
		private ArrayList attachments = null ;


	
		public DailyItem()
		{
		}

		//反序列化构造函数
		protected DailyItem(SerializationInfo info,StreamingContext context)
		{
			// Example: data written as version 2 restores markcolor and tasks but leaves
			// attachments null.
			int version = info.GetInt32("version");
			content = (MemoryStream)info.GetValue("content",typeof(MemoryStream));
			dateMarkShape = (DateMarkShape)info.GetValue("dateMarkShape",typeof(DateMarkShape));
			important =info.GetBoolean("important");
			if(version >= 1)
				markColor = (Color)info.GetValue("markcolor",typeof(Color));
			if(version >= 2)
				tasks = (ArrayList)info.GetValue("tasks",typeof(ArrayList));
			if(version >= 3)
				attachments = (ArrayList)info.GetValue("attachments",typeof(ArrayList));
		}
		
		//实现ISerializable接口，用于序列化
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Raising this needs a matching version check in the deserialization constructor that
			// uses the same key names, e.g. lowercase markcolor.
			int version = 3;	//当前版本号
			info.AddValue("version",version);
			info.AddValue("content",content);
			info.AddValue("dateMarkShape",dateMarkShape);
			info.AddValue("important",important);
			
			if(version >=1)
                 info.AddValue("markcolor",markColor);
			if(version >= 2)
				info.AddValue("tasks",tasks);
			if(version >=3)
			info.AddValue("attachments",attachments);
		}
		
#region 成员变量

		public MemoryStream Content 
		{
			get{return content;}
			set{content = value;}
		}

		public DateMarkShape DateMarkShape 
		{
			get
			{return dateMarkShape;}
			set
			{dateMarkShape = value ;}
		}
		public bool Important
		{
			get {return important ;}
			set{important = value;}
		}
		public Color MarkColor 
		{
			get{return markColor;}
			set{markColor = value ;}
		}

		public ArrayList Tasks 
		{
			get{return tasks;}
			set{tasks = value;}
		}
		public ArrayList Attachments 
		{
			get{return attachments;}
			set{attachments = value ;}
		}
#endregion
		
	}
}
