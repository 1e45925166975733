using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace CalviTor
{
	/// <summary>
	/// Shell Contains the Helper methods
	/// </summary>
	public class Shell
	{
		// Flags used by SHGetFileInfo method
		private static uint SHGFI_ICON = 0x100;  // get icon
		private static uint SHGFI_DISPLAYNAME = 0x200; // get display name
		private static uint SHGFI_TYPENAME = 0x400; // get type name
		private static uint SHGFI_ATTRIBUTES = 0x800; // get attributes
		private static uint SHGFI_ICONLOCATION = 0x1000; // get icon location
		private static uint SHGFI_EXETYPE = 0x2000; // return exe type
		private static uint SHGFI_SYSICONINDEX = 0x4000; // get system icon index
		private static uint SHGFI_LINKOVERLAY = 0x8000; // put a link overlay on icon
		private static uint SHGFI_SELECTED =  0x10000; // show icon in selected state
		private static uint SHGFI_LARGEICON = 0x0; // get large icon
		private static uint SHGFI_SMALLICON = 0x1; // get small icon
		private static uint SHGFI_OPENICON = 0x2; // get open icon
		private static uint SHGFI_SHELLICONSIZE = 0x4; // get shell size icon
		private static uint SHGFI_PIDL = 0x8; // pszPath is a pidl
		private static uint SHGFI_USEFILEATTRIBUTES = 0x10; // use passed dwFileAttribute

		// File attribute constants
		private static uint FILE_ATTRIBUTE_NORMAL = 0x80;


		/// <summary>
		/// Contains information about a file object. 
		/// </summary>
		private struct SHFILEINFO
		{
			/// <summary>Handle to the icon that represents the file.</summary>
			public IntPtr hIcon;
			/// <summary>Index of the icon that represents the file.</summary>
			public int iIcon;
			/// <summary>Array of values that indicates the attributes of the file object.</summary>
			public int dwAttributes;
			/// <summary>String that contains the name of the file as it appears in the Microsoft Windows Shell, or the path and file name of the file that contains the icon representing the file.</summary>
			[MarshalAs(UnmanagedType.ByValTStr,SizeConst=260)] 
			public string szDisplayName;
			/// <summary>String that describes the type of file.</summary>
			[MarshalAs(UnmanagedType.ByValTStr,SizeConst=80)] 
			public string szTypeName;
		}

		// Import SHGetFileInfo function
		[DllImport("Shell32.dll")]
		private static extern int SHGetFileInfo(
			string pszPath, 
			uint dwFileAttributes,
			ref SHFILEINFO psfi, 
			int cbfileInfo, 
			uint uFlags
			);

		[DllImport("User32.dll")]
		private static extern bool DestroyIcon(IntPtr hIcon);

		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		public Shell()
		{
		}
		#endregion

		/// <summary>
		/// Helper method to determine the large file icon of a specified file.
		/// </summary>
		/// <param name="fullpath">Full path to determine the file icon.</param>
		/// <returns>System.Drawing.Icon</returns>
		public static Icon GetFileIcon(string fullpath)
		{
			// Without a size the large icon is returned, as SHGFI_LARGEICON is zero and adds no
			// flag.
			return GetFileIcon(fullpath,FileIconSize.Large);
		}
        
		/// <summary>
		/// Helper method to determine the file icon in a certain size of a specified file.
		/// </summary>
		/// <param name="fullpath">Full path to determine the file icon.</param>
		/// <returns>System.Drawing.Icon</returns>
		public static Icon GetFileIcon(string fullpath, FileIconSize size)
		{
			SHFILEINFO shfileinfo = new SHFILEINFO();

			// SHGFI_USEFILEATTRIBUTES makes the shell choose the icon from the name and the normal
			// file attribute, so the path does not have to exist on disk.
			uint uflags =  SHGFI_USEFILEATTRIBUTES | SHGFI_ICON;
			// specify the size of icon, large or small
			if(size == FileIconSize.Small)
			{
				// Leaving this flag out asks for the large icon, since the large flag has the
				// value zero.
				uflags = uflags | SHGFI_SMALLICON;
			}

			// Returns the display name and handle to the icon image for the file system object.
			// When it returns zero, this indicates an error
			if(SHGetFileInfo(fullpath, FILE_ATTRIBUTE_NORMAL, ref shfileinfo,
				Marshal.SizeOf(shfileinfo), uflags) == 0)
			{
				// A zero return means the shell gave no information, so callers must handle a null
				// icon.
				return null;
			}

			// Icon.FromHandle does not take ownership of the shell icon handle, so the icon is
			// copied into one that owns its handle and the shell's handle is destroyed.
			Icon icon = (Icon)Icon.FromHandle(shfileinfo.hIcon).Clone();
			DestroyIcon(shfileinfo.hIcon);
                                        
			return icon;
		}


		/// <summary>
		/// Enum is used to specify the size of the File Icon.
		/// </summary>
		public enum FileIconSize
		{
			/// <summary>Small size icon.</summary>
			Small = 0,
			/// <summary>Large size icon.</summary>
			Large = 1
		}

	}
}
