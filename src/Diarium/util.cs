/*
 * Holds the data model for diary tasks and templates, and static helpers for the Windows Forms
 * app. TaskInfo is a task that can carry a reminder and a reoccurrence. It uses a versioned
 * ISerializable layout so older saved data still loads. Util finds resource files next to the
 * executable or a few folders above it, and reports failures in message boxes. It also pulls
 * "*#name#*" macro tokens out of text, and fetches and parses version strings like "1.12.B113".
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections;
using System.Text;
using System.Resources;
using System.Diagnostics;
using System.Net;
using System.Runtime.Serialization;

namespace Diarium
{
	/// <summary>
	/// TaskInfo keeps task's data
	/// </summary>
	[Serializable]
	public partial class TaskInfo : ISerializable
	{
		private string subject;
		private DateTime date;
		private bool finished = false;
		private bool reminder = false;
		private DateTime reminderTime;
		private Reoccurrence reoccurrence;
		private string note;
		private bool needRemind = false;

		//remind time = reminder time / reminder time + reoccurrence
		private DateTime nextRemindTime;
		private DateTime lastRemindTime = DateTime.MinValue; //only valid when >= next day

		public TaskInfo(DateTime date)
		{
			this.date = date;
			note = "enter note here";
		}

		public string Subject
		{
			get {return subject;}
			set {subject = value;}
		}

		public DateTime Date
		{
			get {return date;}
			set {date = value;}
		}

		public bool Finished
		{
			get {return finished;}
			set
			{
				finished = value;

				// Finishing a task that has no reoccurrence turns its reminder off through the
				// Reminder setter, which also calls ResetRemind. A recurring task keeps its
				// reminder.
				if (finished == true && Reoccurrence == Reoccurrence.None)
				{
					Reminder = false;
				}
			}
		}

		public bool Reminder
		{
			get {return reminder;}
			set
			{
				reminder = value;
				// Changing whether a reminder is on goes through ResetRemind, so the remind state
				// is refreshed together with the flag.
				ResetRemind();
			}
		}

		public DateTime ReminderTime
		{
			get {return reminderTime;}
			set
			{
				reminderTime = value;
				ResetRemind();
			}
		}

		public Reoccurrence Reoccurrence
		{
			get {return reoccurrence;}
			set
			{
				reoccurrence = value;
			}
		}

		public string Note
		{
			get {return note;}
			set {note = value;}
		}

		public override string ToString()
		{
			return subject;
		}

		public bool NeedRemind
		{
			get
			{
				// All three must hold, so a finished task or a disabled reminder reports false
				// whatever needRemind holds.
				return ((finished == false) && (reminder == true) && (needRemind == true));
			}
		}

		public DateTime NextRemindTime
		{
			get {return nextRemindTime;}
		}

		public DateTime LastRemindTime
		{
			get {return lastRemindTime;}
			set {lastRemindTime = value;}
		}

		public void PostponeRemind(TimeSpan span)
		{
			//postpone
			if (nextRemindTime < DateTime.Now)
			{
				nextRemindTime = DateTime.Now;
			}
			nextRemindTime += span;
		}

		protected TaskInfo(SerializationInfo info, StreamingContext context)
		{
			Int32 version = info.GetInt32("version");
			subject = info.GetString("subject");
			date = info.GetDateTime("date");
			finished = info.GetBoolean("finished");
			reminder = info.GetBoolean("reminder");
			reminderTime = info.GetDateTime("reminderTime");
			reoccurrence =  (Reoccurrence) info.GetValue("reoccurrence", typeof(Reoccurrence));
			note = info.GetString("note");

			// Version 0 data has no lastRemindTime, so it keeps its DateTime.MinValue default.
			if (version >= 1)
			{
				lastRemindTime = info.GetDateTime("lastRemindTime");
			}
			
			// nextRemindTime and needRemind are not stored, so they are rebuilt from the loaded
			// fields.
			ResetRemind();
        }

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// This must match the version the deserializing constructor checks. Fields added later
			// go under a higher version number.
			Int32 currentVersion = 1;

            info.AddValue("version", currentVersion);
			info.AddValue("subject", subject);
			info.AddValue("date", date);
			info.AddValue("finished", finished);
			info.AddValue("reminder", reminder);
			info.AddValue("reminderTime", reminderTime);
			info.AddValue("reoccurrence", reoccurrence);
			info.AddValue("note", note);

			if (currentVersion >= 1)
			{
				info.AddValue("lastRemindTime", lastRemindTime);
			}
		}
	}

	/// <summary>
	/// TemplateItem keeps the template data
	/// </summary>
	[Serializable]
	public class TemplateItem : ISerializable
	{
		private MemoryStream content;

		public TemplateItem()
		{
		}

		protected TemplateItem(SerializationInfo info, StreamingContext context)
		{
			Int32 version = info.GetInt32("version");
			content = (MemoryStream) info.GetValue("content", typeof(MemoryStream));
		}

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			Int32 currentVersion = 0;

			info.AddValue("version", currentVersion);
			info.AddValue("content", content);
		}

		public MemoryStream Content
		{
			get {return content;}
			set {content = value;}
		}
	}

	/// <summary>
	/// Util provides some helper functions
	/// </summary>
	public class Util
	{
		public Util()
		{
		}

		public static void SetControlFlatStyle(Control c)
		{
			//set the control to flat style, because in my current system, the flat style
			//form/button/groupbox looks better
			//call this for each control on the form
			try
			{
				// Only buttons, group boxes and labels are changed. Every control's children are
				// still visited recursively.
				if (c is ButtonBase)
					((ButtonBase) c).FlatStyle = FlatStyle.Flat;
				else if (c is GroupBox)
					((GroupBox) c).FlatStyle = FlatStyle.Flat;
				else if (c is Label)
					((Label) c).FlatStyle = FlatStyle.Flat;

				foreach(Control sub in c.Controls)
				{
					SetControlFlatStyle(sub);
				}
			}
			catch{}
		}

		public static bool GenerateNativeCode()
		{
			string path = Application.ExecutablePath;

			int i;
			// Finds the last backslash, so path becomes the executable's folder with its trailing
			// backslash. If there is no backslash, i ends at -1 and path becomes empty.
			for (i = path.Length-1; i>=0; --i)
			{
				if (path[i] == '\\')
				{
					break;
				}
			}
			path = path.Substring(0, i+1);

			try
			{					
				// A missing ngen.exe makes FindResourceFile throw, which lands in the catch below
				// and gives false.
				string ngenApp = FindResourceFile("ngen.exe");

				Process p = new Process();
				p.StartInfo.FileName = ngenApp;
				p.StartInfo.Arguments = "diarium.exe";
				p.StartInfo.WorkingDirectory = path;
				

				p.Start();

				// Waits at most 10 seconds. It returns true even if ngen is still running.
				p.WaitForExit(10000);
			}
			catch
			{
				return false;
			}
			
			return true;
		}

		public static void ShowError(string info)
		{
			MessageBox.Show(info, "Diarium.NET", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public static string FindResourceFile(string fileName)
		{
			try
			{
				string path = Application.ExecutablePath;

				int i;
				for (i = path.Length-1; i>=0; --i)
				{
					if (path[i] == '\\')
					{
						break;
					}
				}
				path = path.Substring(0, i+1);

				// Searched in order: the executable's folder, two levels up, then an images folder
				// three levels up.
				string test = path+fileName;		
			
				if (File.Exists(test))	
					return test;

				test = path+@"..\..\"+fileName;
				if (File.Exists(test))
					return test;

				test = path+@"..\..\..\images\"+fileName;
				if (File.Exists(test))
					return test;

				ShowError("Can't find resource file "+fileName);

				// This exception is caught just below, so the caller sees a second message box and
				// then the same exception rethrown.
				throw new System.IO.IOException("can't find resource "+fileName);
			}
			catch (Exception e)
			{
				ShowError("Util.FindResourceFile General Error # filename: "	+ fileName
					+ " Exception " + e.ToString());
				throw;
			}
		}

		/// <summary>
		/// Collects distinct tokens of the form "*#name#*" whose name holds only letters, digits
		/// and underscores. For example, "a *#X1#* *#a b#*" yields ["*#X1#*"] when check is false.
		/// When check is true it yields null, because of the space.
		/// </summary>
		public static ArrayList FindAllMacroStrings(string text, bool check)
		{
			//check = true: return null when an unmatched couple is found

			ArrayList ret = new ArrayList();

			int iFrom = text.IndexOf("*#");
			while(iFrom != -1)
			{
				int iTo = text.IndexOf("#*", iFrom + "*#".Length);
				// An opener with no closer ends the scan. Tokens already found are kept only when
				// check is false.
				if (iTo == -1)
				{
					if (check == false)
					{
						return ret;
					}
					else
					{
						return null;
					}
				}

				//check the middle part
				int i;
				for(i=iFrom+"*#".Length; i < iTo; ++i)
				{
					if (!char.IsLetterOrDigit(text, i) && (text[i] != '_'))
					{
						break;
					}
				}
				if (i != iTo)
				{
					if (check == true)
					{
						return null;
					}
				}

				if (i == iTo)
				{
					string s = text.Substring(iFrom, iTo+"#*".Length-iFrom);

					if (!ret.Contains(s))
						ret.Add(s);
				}

				// Scanning resumes after the closer, so "#*" is never taken as part of the next
				// "*#".
				iFrom = text.IndexOf("*#", iTo+"#*".Length);
			}
			return ret;			
		}

		public static string GetVersionInfoFromWeb()
		{
			HttpWebResponse response = null;
			try
			{
				
				Uri uri = new Uri("http://updates.example/diarium/files/version.txt");
				HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(uri);
				req.UserAgent = "Diarium";
				response = (HttpWebResponse)req.GetResponse();
				
				//retrieve text from it
				Stream stream = response.GetResponseStream();
                // The reply is read as ASCII and trimmed before it is returned.
                StreamReader sr = new StreamReader(stream, Encoding.ASCII);
				string version = sr.ReadToEnd();
			
				//assume response.Close() will close both stream and the sr
				response.Close();		

				return version.Trim();
			}
			catch
			{
				// Any network or read failure closes the response and gives an empty string, which
				// GetVersionNumber turns into 0.
				if (response != null)
					response.Close();
				return "";
			}
		}

		public static float GetVersionNumber(string version)
		{
			//1.12.B113
			float ret = 0;

			try
			{
				string[] parts = version.Split('.');

				int major = Convert.ToInt32(parts[0]);
				int minor = Convert.ToInt32(parts[1]);
				// Minor is treated as hundredths: "1.12.B113" gives 1.12, and "1.5" gives 1.05. A
				// missing or non-numeric part gives 0.
				ret = major + minor/100.0f;
			}
			catch
			{
				ret = 0;
			}

			return ret;
			
		}

		public static int GetBuildNumber(string version)
		{
			//1.12.B113
			int ret;

			try
			{
				string[] parts = version.Split('.');

				// A leading "B" is stripped from the third part, so "1.12.B113" gives 113. If
				// there is no third part, the result is 0.
				ret = Convert.ToInt32(parts[2].TrimStart('B'));
			}
			catch
			{
				ret = 0;
			}

			return ret;
		}

		public static string GenerateTempFileName(string oldPath)
		{
			// Tries the names oldPath.temp1 through oldPath.temp99 and returns the first one not
			// on disk.
			for(int i=1; i<100; ++i)
			{
				string path = oldPath + ".temp" + i.ToString();

				if (File.Exists(path) == false)
					return path;
			}

			throw new	System.IO.IOException("Can't generate temp file name");
		}
	}
}
