/*
 * Loads the user's settings from a per-user registry key on construction and writes them all back
 * in SetRegistry; the property setters change only the in-memory fields until SetRegistry runs.
 * Start-with-Windows is not kept in that key but derived from a diarium entry under the current
 * user's Run key. Binary serialization carries only the two auto-load settings, and Registered
 * checks the stored registration name and code against each other.
 */
namespace Diarium
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using Microsoft.Win32;
	using System.Runtime.Serialization;
	using System.Runtime.Serialization.Formatters.Binary;
	using static CalviTor.Win32API;
	using System.Security.Cryptography;

	[Serializable]
	public class DiariumOptions :ISerializable
	{
		/// <summary>
		/// Relative to HKEY_CURRENT_USER in both registry methods, so each Windows user has
		/// separate settings.
		/// </summary>
		private const string KEY_BASE = @"Software\WX\Diarium";  //Diarium注册表项路径

		private bool restoreLastOpenedNotes;//恢复上次打开的笔记

		//自动打开指定文件
		private bool autoLoadDataFile = false;
		private string autoLoadDataFileName = "";

		//使用托盘图标
		private bool useTrayIcon = true;

		//关闭时最小化到任务栏
		private bool closeToMinimize = true;

		//启动时自动启动
		private bool autoStart = false;

		//启动时显示每日提示
		private bool showDailyTip = true;

		//每日提示编号
		private int dailyTipNum = 0;

		//启动时自动备份
		private bool autoBackup = true;

		//获取本机编译的版本号
		private string ngenVersion = "";

		//最小化时气泡提示
		private bool tipOnMinimize = true;

		//从托盘图标恢复时需要密码
		private bool needPasswordWhenRestore = true;

		//该用户第一次运行Diarium
		private bool firstRun = true;

		//使用快捷键唤出Diarium窗口
		private bool useHotKey = true;
		/// <summary>
		/// With hotKeyModifier the default is Control+W; both are stored in the registry as
		/// unsigned integers.
		/// </summary>
		private Keys hotKey = Keys.W;

		// 快捷键的修饰类型
		private CalviTor.Win32API.KeyModifiers 
			hotKeyModifier = CalviTor.Win32API.KeyModifiers.Control;

		// 边缘隐藏时，默认的背景色
		private Color noteBackColor = SystemColors.Info;

		private string registerName = "";
		private int registerCode = 0;
	

		/// <summary>
		/// 构造方法，读注册表
		/// </summary>
		public DiariumOptions()
		{
			// ReadFromRegistry overwrites every field, so the field initializers above only matter
			// for instances made by the deserialization constructor.
			ReadFromRegistry();
		}

		//反序列化构造函数
		protected DiariumOptions(SerializationInfo info,StreamingContext context)
		{
			// Only the two auto-load settings are restored and the registry is not read, so the
			// other fields keep their initializers; restoreLastOpenedNotes, having none, is false.
			int version = info.GetInt32("version");
			autoLoadDataFile = info.GetBoolean("autoLoadDataFile");
			autoLoadDataFileName = info.GetString("autoLoadDataFileName");
		}

		//实现ISerializable接口，用于序列化
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Writes exactly the keys the deserialization constructor reads; a key added here
			// needs a matching read there.
			int version = 0;	//当前版本号
			info.AddValue("version",version);
			info.AddValue("autoLoadDataFile",autoLoadDataFile);
			info.AddValue("autoLoadDataFileName",autoLoadDataFileName);
		}
		

		//从注册表读
		private void ReadFromRegistry()
		{
			RegistryKey RKcu = Registry.CurrentUser;
			// Opened read-only; a missing key is created so the GetValue calls below return their
			// defaults instead of failing on null.
			RegistryKey RKKey = RKcu.OpenSubKey(KEY_BASE);

			if (RKKey == null) //如果没有则创建
			{
				RKKey = RKcu.CreateSubKey(KEY_BASE);
			}

			// Each default applies on first run or when a value is absent; SetValue writes
			// booleans as strings, which Convert.ToBoolean parses back.
			autoLoadDataFile = Convert.ToBoolean(RKKey.GetValue("autoLoadDataFile",false));
			autoLoadDataFileName = Convert.ToString(RKKey.GetValue("autoLoadDataFileName",""));
			useTrayIcon = Convert.ToBoolean(RKKey.GetValue("useTrayIcon",true));
			closeToMinimize = Convert.ToBoolean(RKKey.GetValue("closeToMinimize",true));
			showDailyTip = Convert.ToBoolean(RKKey.GetValue("showDailyTip",true));
			dailyTipNum = Convert.ToInt32(RKKey.GetValue("dailyTipNum",0));
			registerName = Convert.ToString(RKKey.GetValue("registerName",""));
			registerCode = Convert.ToInt32(RKKey.GetValue("registerCode",0));
			autoBackup = Convert.ToBoolean(RKKey.GetValue("autoBackup",true));
			ngenVersion = Convert.ToString(RKKey.GetValue("ngenVersion",""));
			tipOnMinimize = Convert.ToBoolean(RKKey.GetValue("tipOnMinimize",true));
			needPasswordWhenRestore = Convert.ToBoolean(
				RKKey.GetValue("needPasswordWhenRestore",true));
			firstRun = Convert.ToBoolean(RKKey.GetValue("firstRun",true));
			useHotKey = Convert.ToBoolean(RKKey.GetValue("useHotKey",true));
			// SetValue writes the uint as a string; Convert.ToUInt32 parses it, or converts the
			// Keys.W default on first run.
			hotKey = (Keys) Convert.ToUInt32(RKKey.GetValue(
				"hotKey",Keys.W));
			hotKeyModifier = (KeyModifiers) Convert.ToUInt32(
				RKKey.GetValue("hotKeyModifier",KeyModifiers.Control));
			// The color round-trips as a 32-bit ARGB integer, so it comes back as a plain ARGB
			// color, not the SystemColors.Info system color.
			noteBackColor = Color.FromArgb(Convert.ToInt32(RKKey.GetValue(
				"noteBackColor",SystemColors.Info.ToArgb())));
			restoreLastOpenedNotes = Convert.ToBoolean(RKKey.GetValue(
				"restoreLastOpenedNotes",true));

			//查询是否随Windows自动启动
			RegistryKey hklm = null;
			// RunOnce is consulted only when the Run key itself is missing, not when Run lacks the
			// entry; any non-empty diarium value counts as auto-start.
			hklm = RKcu.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run");
			if (hklm == null)
			{
				hklm = RKcu.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\RunOnce");
			}
			if (hklm != null)
			{
				string aa = Convert.ToString(hklm.GetValue("diarium",""));
				if (aa != "")	// 是自动启动
				{
					autoStart =true;
				}
				else		// 不是自动启动
				{
					autoStart =false;
				}
			}
			else	//未找到启动项
			{
				autoStart = false;
			}

		}

		/// <summary>
		/// 写注册表
		/// </summary>
		public void SetRegistry()
		{
			RegistryKey RKcu = Registry.CurrentUser;
			RegistryKey RKKey = RKcu.OpenSubKey(KEY_BASE,true);

			if (RKKey == null) //如果没有则创建
			{
				RKKey = RKcu.CreateSubKey(KEY_BASE);
			}

			RKKey.SetValue("autoLoadDataFile",autoLoadDataFile);
			RKKey.SetValue("autoLoadDataFileName",autoLoadDataFileName);
			RKKey.SetValue("useTrayIcon",useTrayIcon);
			RKKey.SetValue("closeToMinimize",closeToMinimize);
			RKKey.SetValue("showDailyTip",showDailyTip);
			RKKey.SetValue("dailyTipNum",dailyTipNum);
			RKKey.SetValue("registerName",registerName);
			RKKey.SetValue("registerCode",registerCode);
			RKKey.SetValue("autoBackup",autoBackup);
			RKKey.SetValue("ngenVersion",ngenVersion);
			RKKey.SetValue("tipOnMinimize",tipOnMinimize);
			RKKey.SetValue("needPasswordWhenRestore",needPasswordWhenRestore);
			RKKey.SetValue("firstRun",firstRun);
			RKKey.SetValue("useHotKey",useHotKey);
			RKKey.SetValue("hotKey",(uint)hotKey);
			RKKey.SetValue("hotKeyModifier",(uint)hotKeyModifier);
			RKKey.SetValue("noteBackColor",noteBackColor.ToArgb());
			RKKey.SetValue("restoreLastOpenedNotes",restoreLastOpenedNotes);

			//下面的过程是处理是否随Windows自动启动的情况
			RegistryKey hklm = null;
			// Same lookup as in ReadFromRegistry; if neither Run nor RunOnce exists, the
			// auto-start choice is not saved anywhere.
			hklm = RKcu.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run",true);
			if (hklm == null)
			{
				hklm = RKcu.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\RunOnce",true);
			}

			if (hklm != null) //hklm为NULL表明自动启动不可用
			{
				if (autoStart) //要自动启动
				{

					String s = Application.ExecutablePath;
					s+= " -m";	//加上-m参数以表示是启动时启动
					hklm.SetValue("diarium",s);
				}
				else //不是自动启动
				{
					// Passing false means an entry that is already absent causes no exception.
					hklm.DeleteValue("diarium",false);
				}
			}


		}

		#region "属性"
		public bool AutoLoadDataFile 
		{
			get{return autoLoadDataFile;}
			set{autoLoadDataFile = value ;}
		}
		public string AutoLoadDataFileName 
		{
			get{return autoLoadDataFileName;}
			set{autoLoadDataFileName = value;}
		}

		public bool UseTrayIcon 
		{
			get{return useTrayIcon;}
			set{useTrayIcon = value;}
		}

		public bool CloseToMinimize 
		{
			get{return closeToMinimize;}
			set{closeToMinimize = value;}
		}
		public bool AutoStart 
		{
			get{return autoStart;}
			set{autoStart = value;}
		}

		public bool ShowDailyTip 
		{
			get{return showDailyTip ;}
			set{showDailyTip = value ;}
		}
		public int DailyTipNum 
		{
			get{return dailyTipNum;}
			set{dailyTipNum = value;}
		}
		public bool AutoBackup 
		{
			get{return autoBackup;}
			set{autoBackup = value;}
		}
		public bool NativeCodeReady 
		{
			get{
				// True only when the stored version equals the running product version, so after
				// an upgrade it reads false until it is set again.
				return ngenVersion == Application.ProductVersion;
			}
			set{
				if (value)
				{
					ngenVersion = Application.ProductVersion;
				}
				else
				{
					ngenVersion = "";
				}
			}

		}
		public bool TipOnMinimize 
		{
			get{return tipOnMinimize;}
			set{tipOnMinimize = value ;}
		}
		public bool NeedPasswordWhenRestore 
		{
			get{return needPasswordWhenRestore;}
			set{needPasswordWhenRestore = value ;}
		}

		public bool FirstRun 
		{
			get{return firstRun ;}
			set{firstRun = value;}
		}
		public Keys HotKey 
		{
			get{return hotKey;}
			set{hotKey = value;}
		}
		public KeyModifiers HotKeyModifier 
		{
			get{return hotKeyModifier;}
			set{hotKeyModifier = value;}
		}
		public bool UseHotKey 
		{
			get{return useHotKey;}
			set{useHotKey = value;}
		}

		public Color NoteBackColor 
		{
			get{return noteBackColor;}
			set{noteBackColor = value ;}
		}

		public bool RestoreLastOpenedNotes 
		{
			get{return restoreLastOpenedNotes;}
			set{restoreLastOpenedNotes = value;}
		}
		public string RegisterName 
		{
			get{return registerName;}
			set{registerName = value;}
		}

		public int RegisterCode 
		{
			get{return registerCode;}
			set{registerCode = value;}
		}
		/// <summary>
		/// Recomputes the expected code on each read: an empty name or a zero code returns false,
		/// otherwise SHA-1 runs over the name's bytes, the hash bytes are folded into 16 bits, and
		/// an XOR and an addition follow.
		/// </summary>
		public bool Registered 
		{
			get{
				if (registerName == "" || registerCode == 0)
					return false;
				//使用SHA算法获取用户名的hash值;
				SHA1 sha = new SHA1CryptoServiceProvider();
				char[] s = registerName.ToCharArray();
				byte[] b = new byte[registerName.Length];
				for (int i=0;i<registerName.Length ;i++) 
				{
					// Each char keeps only its low 8 bits, giving one byte per character.
					b[i] = (byte)s[i];
				}
				byte[] c = sha.ComputeHash(b);

				//求和字节sum
				int sum = 0;
				for (int i = 0 ;i < c.Length;i++) 
				{
					// Each step computes sum*3 + byte truncated to 16 bits, keeping sum in
					// 0..65535; e.g. sum 30000 and byte 10 give 90010, which wraps to 24474.
					sum = (ushort)((sum<<1) +sum + c[i]);
				}
				//产生最终值registerValue
				sum = sum ^ 3500;
				sum = sum +20000;
				return sum == registerCode;
	
			}
		}
		#endregion
	}
}
