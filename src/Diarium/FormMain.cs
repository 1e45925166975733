/*
 * Keeps the selected day's editor text in the shared journal (DiariumData.Journal) and reads and
 * writes that journal as a binary-serialized file. When the calendar selection moves, KeepDay
 * stores the old day's rich text and ShowDay loads the new day's. SaveJournal first keeps the
 * current day and flushes the open notes, so edits still in windows reach the journal before it is
 * written. Opening or saving records the path in the options, and the constructor reopens that
 * file at the next start. The Day menu items create the selected date's entry on demand, then
 * invalidate the calendar so calendar_OnGetDateFlagMark redraws it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using CalviTor;

namespace Diarium
{
	/// <summary>
	/// The main window: the month calendar and the editor of the selected day.
	/// </summary>
	public class FormMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// The running main window
		/// </summary>
		public static FormMain mainForm;

		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItemFile;
		private System.Windows.Forms.MenuItem menuItemOpen;
		private System.Windows.Forms.MenuItem menuItemSave;
		private System.Windows.Forms.MenuItem menuItemSaveAs;
		private System.Windows.Forms.MenuItem menuItemFileSep;
		private System.Windows.Forms.MenuItem menuItemExit;
		private System.Windows.Forms.MenuItem menuItemEdit;
		internal System.Windows.Forms.MenuItem menuItemNotes;
		private System.Windows.Forms.MenuItem menuItemNewNote;
		private System.Windows.Forms.MenuItem menuItemNotesSep;
		internal System.Windows.Forms.MenuItem menuItemDay;
		internal System.Windows.Forms.MenuItem menuItemImportant;
		internal System.Windows.Forms.MenuItem menuItemMark;
		private System.Windows.Forms.MenuItem menuItemMarkNone;
		private System.Windows.Forms.MenuItem menuItemMarkEllipse;
		private System.Windows.Forms.MenuItem menuItemMarkEllipseFill;
		private System.Windows.Forms.MenuItem menuItemMarkRect;
		private System.Windows.Forms.MenuItem menuItemMarkRectFill;
		private System.Windows.Forms.MenuItem menuItemMarkColor;
		private System.Windows.Forms.MenuItem menuItemHelp;
		private System.Windows.Forms.MenuItem menuItemCheckUpdates;
		internal System.Windows.Forms.MenuItem menuItemCut;
		internal System.Windows.Forms.MenuItem menuItemCopy;
		private System.Windows.Forms.MenuItem menuItemPaste;
		private System.Windows.Forms.Panel panelLeft;
		internal CalviTor.WXCalendar calendar;
		internal Diarium.EditorViewWithToolbar editorView;
		private System.Windows.Forms.ImageList imageListSmallPic;
		internal Diarium.SmallTip smallTip;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// The file the journal was opened from or saved to; null until then
		/// </summary>
		private string dataFileName = null;

		/// <summary>
		/// The open note windows
		/// </summary>
		internal ArrayList noteForms = new ArrayList();

		public FormMain()
		{
			mainForm = this;

			InitializeComponent();

			// The editor starts on the calendar's current date, read from the journal in memory
			// before any file is opened.
			ShowDay(calendar.SelectedDate);
			// Cut and Copy start enabled only if the editor already has a selection.
			UpdateUIItems(this, null);

			DiariumOptions options = DiariumData.Options;
			// The file is opened only when auto-load is on and the file still exists; a failed
			// read is reported by OpenJournal and leaves the journal in memory.
			if (options.AutoLoadDataFile && File.Exists(options.AutoLoadDataFileName))
				OpenJournal(options.AutoLoadDataFileName);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormMain));
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemFile = new System.Windows.Forms.MenuItem();
			this.menuItemOpen = new System.Windows.Forms.MenuItem();
			this.menuItemSave = new System.Windows.Forms.MenuItem();
			this.menuItemSaveAs = new System.Windows.Forms.MenuItem();
			this.menuItemFileSep = new System.Windows.Forms.MenuItem();
			this.menuItemExit = new System.Windows.Forms.MenuItem();
			this.menuItemEdit = new System.Windows.Forms.MenuItem();
			this.menuItemNotes = new System.Windows.Forms.MenuItem();
			this.menuItemNewNote = new System.Windows.Forms.MenuItem();
			this.menuItemNotesSep = new System.Windows.Forms.MenuItem();
			this.menuItemDay = new System.Windows.Forms.MenuItem();
			this.menuItemImportant = new System.Windows.Forms.MenuItem();
			this.menuItemMark = new System.Windows.Forms.MenuItem();
			this.menuItemMarkNone = new System.Windows.Forms.MenuItem();
			this.menuItemMarkEllipse = new System.Windows.Forms.MenuItem();
			this.menuItemMarkEllipseFill = new System.Windows.Forms.MenuItem();
			this.menuItemMarkRect = new System.Windows.Forms.MenuItem();
			this.menuItemMarkRectFill = new System.Windows.Forms.MenuItem();
			this.menuItemMarkColor = new System.Windows.Forms.MenuItem();
			this.menuItemHelp = new System.Windows.Forms.MenuItem();
			this.menuItemCheckUpdates = new System.Windows.Forms.MenuItem();
			this.smallTip = new Diarium.SmallTip();
			this.menuItemCut = new System.Windows.Forms.MenuItem();
			this.menuItemCopy = new System.Windows.Forms.MenuItem();
			this.menuItemPaste = new System.Windows.Forms.MenuItem();
			this.panelLeft = new System.Windows.Forms.Panel();
			this.calendar = new CalviTor.WXCalendar();
			this.editorView = new Diarium.EditorViewWithToolbar();
			this.imageListSmallPic = new System.Windows.Forms.ImageList(this.components);
			this.panelLeft.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuItemFile,
																					 this.menuItemEdit,
																					 this.menuItemNotes,
																					 this.menuItemDay,
																					 this.menuItemHelp});
			// 
			// menuItemFile
			// 
			this.menuItemFile.Index = 0;
			this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemOpen,
																						 this.menuItemSave,
																						 this.menuItemSaveAs,
																						 this.menuItemFileSep,
																						 this.menuItemExit});
			this.menuItemFile.Text = "&File";
			// 
			// menuItemOpen
			// 
			this.menuItemOpen.Index = 0;
			this.menuItemOpen.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
			this.menuItemOpen.Text = "&Open...";
			this.menuItemOpen.Click += new System.EventHandler(this.menuItemOpen_Click);
			// 
			// menuItemSave
			// 
			this.menuItemSave.Index = 1;
			this.menuItemSave.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
			this.menuItemSave.Text = "&Save";
			this.menuItemSave.Click += new System.EventHandler(this.menuItemSave_Click);
			// 
			// menuItemSaveAs
			// 
			this.menuItemSaveAs.Index = 2;
			this.menuItemSaveAs.Text = "Save &As...";
			this.menuItemSaveAs.Click += new System.EventHandler(this.menuItemSaveAs_Click);
			// 
			// menuItemFileSep
			// 
			this.menuItemFileSep.Index = 3;
			this.menuItemFileSep.Text = "-";
			// 
			// menuItemExit
			// 
			this.menuItemExit.Index = 4;
			this.menuItemExit.Text = "E&xit";
			this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
			// 
			// menuItemEdit
			// 
			this.menuItemEdit.Index = 1;
			this.menuItemEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemCut,
																						 this.menuItemCopy,
																						 this.menuItemPaste});
			this.menuItemEdit.Text = "&Edit";
			// 
			// menuItemCut
			// 
			this.menuItemCut.Index = 0;
			this.menuItemCut.Shortcut = System.Windows.Forms.Shortcut.CtrlX;
			this.menuItemCut.Text = "Cu&t";
			this.menuItemCut.Click += new System.EventHandler(this.menuItemCut_Click);
			// 
			// menuItemCopy
			// 
			this.menuItemCopy.Index = 1;
			this.menuItemCopy.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
			this.menuItemCopy.Text = "&Copy";
			this.menuItemCopy.Click += new System.EventHandler(this.menuItemCopy_Click);
			// 
			// menuItemPaste
			// 
			this.menuItemPaste.Index = 2;
			this.menuItemPaste.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
			this.menuItemPaste.Text = "&Paste";
			this.menuItemPaste.Click += new System.EventHandler(this.menuItemPaste_Click);
			// 
			// menuItemNotes
			// 
			this.menuItemNotes.Index = 2;
			this.menuItemNotes.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuItemNewNote,
																						  this.menuItemNotesSep});
			this.menuItemNotes.Text = "&Notes";
			this.menuItemNotes.Popup += new System.EventHandler(this.menuItemNotes_Popup);
			// 
			// menuItemNewNote
			// 
			this.menuItemNewNote.Index = 0;
			this.menuItemNewNote.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
			this.menuItemNewNote.Text = "&New Note";
			this.menuItemNewNote.Click += new System.EventHandler(this.menuItemNewNote_Click);
			// 
			// menuItemNotesSep
			// 
			this.menuItemNotesSep.Index = 1;
			this.menuItemNotesSep.Text = "-";
			// 
			// menuItemDay
			// 
			this.menuItemDay.Index = 3;
			this.menuItemDay.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.menuItemImportant,
																						this.menuItemMark,
																						this.menuItemMarkColor});
			this.menuItemDay.Text = "&Day";
			this.menuItemDay.Popup += new System.EventHandler(this.menuItemDay_Popup);
			// 
			// menuItemImportant
			// 
			this.menuItemImportant.Index = 0;
			this.menuItemImportant.Text = "&Important";
			this.menuItemImportant.Click += new System.EventHandler(this.menuItemImportant_Click);
			// 
			// menuItemMark
			// 
			this.menuItemMark.Index = 1;
			this.menuItemMark.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemMarkNone,
																						 this.menuItemMarkEllipse,
																						 this.menuItemMarkEllipseFill,
																						 this.menuItemMarkRect,
																						 this.menuItemMarkRectFill});
			this.menuItemMark.Text = "&Mark";
			// 
			// menuItemMarkNone
			// 
			this.menuItemMarkNone.Index = 0;
			this.menuItemMarkNone.RadioCheck = true;
			this.menuItemMarkNone.Text = "&None";
			this.menuItemMarkNone.Click += new System.EventHandler(this.menuItemMarkShape_Click);
			// 
			// menuItemMarkEllipse
			// 
			this.menuItemMarkEllipse.Index = 1;
			this.menuItemMarkEllipse.RadioCheck = true;
			this.menuItemMarkEllipse.Text = "&Ellipse";
			this.menuItemMarkEllipse.Click += new System.EventHandler(this.menuItemMarkShape_Click);
			// 
			// menuItemMarkEllipseFill
			// 
			this.menuItemMarkEllipseFill.Index = 2;
			this.menuItemMarkEllipseFill.RadioCheck = true;
			this.menuItemMarkEllipseFill.Text = "&Filled Ellipse";
			this.menuItemMarkEllipseFill.Click += new System.EventHandler(this.menuItemMarkShape_Click);
			// 
			// menuItemMarkRect
			// 
			this.menuItemMarkRect.Index = 3;
			this.menuItemMarkRect.RadioCheck = true;
			this.menuItemMarkRect.Text = "&Rectangle";
			this.menuItemMarkRect.Click += new System.EventHandler(this.menuItemMarkShape_Click);
			// 
			// menuItemMarkRectFill
			// 
			this.menuItemMarkRectFill.Index = 4;
			this.menuItemMarkRectFill.RadioCheck = true;
			this.menuItemMarkRectFill.Text = "Filled Rec&tangle";
			this.menuItemMarkRectFill.Click += new System.EventHandler(this.menuItemMarkShape_Click);
			// 
			// menuItemMarkColor
			// 
			this.menuItemMarkColor.Index = 2;
			this.menuItemMarkColor.Text = "Mark &Colour...";
			this.menuItemMarkColor.Click += new System.EventHandler(this.menuItemMarkColor_Click);
			// 
			// menuItemHelp
			// 
			this.menuItemHelp.Index = 4;
			this.menuItemHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemCheckUpdates});
			this.menuItemHelp.Text = "&Help";
			// 
			// menuItemCheckUpdates
			// 
			this.menuItemCheckUpdates.Index = 0;
			this.menuItemCheckUpdates.Text = "Check for &Updates...";
			this.menuItemCheckUpdates.Click += new System.EventHandler(this.menuItemCheckUpdates_Click);
			// 
			// panelLeft
			// 
			this.panelLeft.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.calendar});
			this.panelLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelLeft.Name = "panelLeft";
			this.panelLeft.Size = new System.Drawing.Size(210, 460);
			this.panelLeft.TabIndex = 1;
			// 
			// calendar
			// 
			this.calendar.Dock = System.Windows.Forms.DockStyle.Top;
			this.calendar.Name = "calendar";
			this.calendar.Size = new System.Drawing.Size(210, 190);
			this.calendar.TabIndex = 0;
			this.calendar.OnSelectedDateChangeHandler += new CalviTor.WXCalendar.SelectedDateChangeEventHandler(this.calendar_OnSelectedDateChange);
			this.calendar.OnGetDateFlagMarkHandler += new CalviTor.WXCalendar.GetDateFlagMarkEventHandler(this.calendar_OnGetDateFlagMark);
			this.calendar.MouseMove += new System.Windows.Forms.MouseEventHandler(this.calendar_MouseMove);
			this.calendar.MouseLeave += new System.EventHandler(this.calendar_MouseLeave);
			// 
			// editorView
			// 
			this.editorView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.editorView.Location = new System.Drawing.Point(210, 0);
			this.editorView.Name = "editorView";
			this.editorView.Size = new System.Drawing.Size(490, 460);
			this.editorView.TabIndex = 0;
			// 
			// imageListSmallPic
			// 
			this.imageListSmallPic.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListSmallPic.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListSmallPic.ImageStream")));
			this.imageListSmallPic.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// FormMain
			// 
			this.ClientSize = new System.Drawing.Size(700, 460);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.editorView,
																		  this.panelLeft});
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu;
			this.Name = "FormMain";
			this.Text = "Untitled";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormMain_Closing);
			this.panelLeft.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		[STAThread]
		static void Main() 
		{
			// Mono would widen the windows laid out for a 5 by 13 font to its own font, and a note
			// would keep growing each time it is opened; they keep the sizes they were laid out with.
			Environment.SetEnvironmentVariable("MONO_MWF_SCALING", "disable");
			Application.Run(new FormMain());
		}

		/// <summary>
		/// The small pictures that the editor's "Select Icon" popup offers
		/// </summary>
		public ImageList ImageListSmallPic
		{
			get { return imageListSmallPic; }
		}

		/// <summary>
		/// Enables the menu items that depend on the editor's selection
		/// </summary>
		public void UpdateUIItems(object sender, EventArgs e)
		{
			bool selected = editorView.TextBox.SelectionLength > 0;
			menuItemCut.Enabled = selected;
			menuItemCopy.Enabled = selected;
		}

		/// <summary>
		/// Keeps the editor's text in the day's DailyItem; a day left with no text and nothing
		/// else is removed from the journal.
		/// </summary>
		private void KeepDay(DateTime day)
		{
			Journal journal = DiariumData.Journal;
			DailyItem item = journal[day];
			// Taken before saving: TextLength counts characters, so a text with formatting but no
			// characters counts as empty.
			bool empty = editorView.TextBox.TextLength == 0;

			// A day with no entry gets one only if it has text, so browsing empty days adds
			// nothing to the journal.
			if (item == null)
			{
				if (empty)
					return;
				item = new DailyItem();
				journal[day] = item;
			}

			// A fresh stream for each keep replaces the day's old RTF instead of writing after it.
			item.Content = new MemoryStream();
			editorView.TextBox.SaveFile(item.Content, RichTextBoxStreamType.RichText);

			// The entry is dropped only when nothing else sets it apart. For example, a day marked
			// Important stays even with no text, but turning Important on and then off leaves an
			// entry that is removed here.
			if (empty && item.DateMarkShape == DateMarkShape.None && !item.Important
				&& item.Tasks == null && item.Attachments == null)
			{
				journal.Remove(day);
			}
		}

		/// <summary>
		/// Shows the day's text in the editor
		/// </summary>
		private void ShowDay(DateTime day)
		{
			DailyItem item = DiariumData.Journal[day];
			if (item != null && item.Content != null)
			{
				// SaveFile in KeepDay leaves the stream's position at its end, where ReadToEnd
				// would find nothing.
				item.Content.Seek(0, SeekOrigin.Begin);
				editorView.LoadRtf(new StreamReader(item.Content).ReadToEnd());
			}
			else
			{
				editorView.TextBox.Clear();
			}
		}

		private void calendar_OnSelectedDateChange(object sender, WXCalendar.SelectDateChangeEventArgs e)
		{
			// The old day must be kept before the editor is loaded with the new one, or its edits
			// would be overwritten.
			KeepDay(e.oldDate);
			ShowDay(e.newDate);
		}

		/// <summary>
		/// Reads a journal file and shows the selected day from it; a file that can't be read
		/// is reported and the journal in memory stays.
		/// </summary>
		internal bool OpenJournal(string path)
		{
			Journal journal;
			try
			{
				using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
				{
					BinaryFormatter formatter = new BinaryFormatter();
					// The binder resolves the type names stored in the file while it is read.
					formatter.Binder = new DataSNBinder();
					journal = (Journal)formatter.Deserialize(stream);
				}
			}
			catch (Exception e)
			{
				// The method returns before the journal is replaced, so a partly read file never
				// becomes the journal.
				Util.ShowError("Can't open " + path + ": " + e.Message);
				return false;
			}

			DiariumData.Journal = journal;
			SetDataFileName(path);
			// The editor is reloaded from the new journal, and the calendar is redrawn from it.
			ShowDay(calendar.SelectedDate);
			calendar.Invalidate();

			if (DiariumData.Options.RestoreLastOpenedNotes)
			{
				// Notes flagged as opened get their windows back, as existing notes rather than
				// new ones.
				foreach (NoteItem item in journal.NoteList)
				{
					if (item.opened)
						ShowNote(item, false);
				}
			}
			return true;
		}

		/// <summary>
		/// Writes the journal to a temporary file first, and only then puts it in place of the
		/// old one, so a failed write leaves the old file whole.
		/// </summary>
		internal bool SaveJournal(string path)
		{
			// The editor's day and the note windows are written into the journal first; otherwise
			// the file would miss the latest edits.
			KeepDay(calendar.SelectedDate);
			foreach (FormNote note in noteForms)
				note.Flush();

			string tempPath = Util.GenerateTempFileName(path);
			try
			{
				using (FileStream stream = new FileStream(tempPath, FileMode.Create))
				{
					new BinaryFormatter().Serialize(stream, DiariumData.Journal);
				}
				// File.Move fails if the destination exists, so the old file is deleted first.
				// Between these two steps, the journal is on disk only in the temporary file.
				if (File.Exists(path))
					File.Delete(path);
				File.Move(tempPath, path);
			}
			catch (Exception e)
			{
				// The temporary file is removed on any failure, including a failure of the move
				// itself.
				File.Delete(tempPath);
				Util.ShowError("Can't save " + path + ": " + e.Message);
				return false;
			}

			// The path becomes the journal's file only after the write succeeded.
			SetDataFileName(path);
			return true;
		}

		/// <summary>
		/// The journal's file is shown in the title and opened at the next start
		/// </summary>
		private void SetDataFileName(string path)
		{
			dataFileName = path;
			Text = Path.GetFileName(path);

			DiariumOptions options = DiariumData.Options;
			// The path becomes the auto-load file and is assigned back, so the change reaches the
			// stored options.
			options.AutoLoadDataFileName = path;
			options.AutoLoadDataFile = true;
			DiariumData.Options = options;
		}

		private void menuItemOpen_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = JournalFilter;
			if (dialog.ShowDialog(this) == DialogResult.OK)
				OpenJournal(dialog.FileName);
		}

		private void menuItemSave_Click(object sender, System.EventArgs e)
		{
			// Without a file name, Save acts as Save As.
			if (dataFileName == null)
				menuItemSaveAs_Click(sender, e);
			else
				SaveJournal(dataFileName);
		}

		private void menuItemSaveAs_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.Filter = JournalFilter;
			if (dialog.ShowDialog(this) == DialogResult.OK)
				SaveJournal(dialog.FileName);
		}

		/// <summary>
		/// Description and pattern pairs, separated by bars.
		/// </summary>
		private const string JournalFilter = "Journal files (*.dat)|*.dat|All files (*.*)|*.*";

		private void menuItemExit_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void FormMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Only a journal that already has a file is saved on close. A failed save is reported,
			// but the window still closes because e.Cancel is never set.
			if (dataFileName != null)
				SaveJournal(dataFileName);
		}

		/// <summary>
		/// Tells the calendar how to draw a day: its entry, importance and mark, and its holiday
		/// </summary>
		internal void calendar_OnGetDateFlagMark(object sender, WXCalendar.GetDateFlagMarkEventArgs e)
		{
			DailyItem item = DiariumData.Journal[e.theDate];
			if (item != null)
			{
				// Important takes the place of the plain Note flag.
				e.dateFlag = item.Important ? DateFlag.ImportantNote : DateFlag.Note;
				e.markShape = item.DateMarkShape;
				e.markColor = item.MarkColor;
			}

			// Holidays are looked up for every date, including dates with no entry.
			HolidayItem holiday = DiariumData.Journal.GetDateHoliday(e.theDate);
			if (holiday != null)
				e.holidayText = holiday.Name;
		}

		/// <summary>
		/// Shows the name of the holiday under the pointer
		/// </summary>
		private void calendar_MouseMove(object sender, MouseEventArgs e)
		{
			DateTime date;
			HolidayItem holiday = null;
			if (calendar.GetDateFromPosition(e.X, e.Y, out date))
				holiday = DiariumData.Journal.GetDateHoliday(date);

			string text = holiday == null ? "" : holiday.Name;
			// The tip text is set only when it changes, and the tip is placed 12 by 16 pixels
			// below and right of the pointer only while there is text to show.
			if (text != smallTip.TipText)
				smallTip.TipText = text;
			if (text != "")
			{
				smallTip.Location = calendar.PointToScreen(new Point(e.X + 12, e.Y + 16));
				smallTip.Visible = true;
			}
		}

		private void calendar_MouseLeave(object sender, EventArgs e)
		{
			smallTip.TipText = "";
		}

		/// <summary>
		/// The selected day's entry, made when it has none
		/// </summary>
		private DailyItem SelectedDayItem()
		{
			// Creating the entry here lets the Day menu change days with no text yet; KeepDay
			// removes it again if it is left with no text and no marks.
			DailyItem item = DiariumData.Journal[calendar.SelectedDate];
			if (item == null)
			{
				item = new DailyItem();
				DiariumData.Journal[calendar.SelectedDate] = item;
			}
			return item;
		}

		private void menuItemDay_Popup(object sender, System.EventArgs e)
		{
			DailyItem item = DiariumData.Journal[calendar.SelectedDate];
			menuItemImportant.Checked = item != null && item.Important;
			foreach (MenuItem mark in menuItemMark.MenuItems)
				mark.Checked = (item == null ? DateMarkShape.None : item.DateMarkShape) == (DateMarkShape)mark.Index;
		}

		private void menuItemImportant_Click(object sender, System.EventArgs e)
		{
			DailyItem item = SelectedDayItem();
			item.Important = !item.Important;
			calendar.Invalidate();
		}

		private void menuItemMarkShape_Click(object sender, System.EventArgs e)
		{
			// The same position-to-shape cast as in menuItemDay_Popup.
			SelectedDayItem().DateMarkShape = (DateMarkShape)((MenuItem)sender).Index;
			calendar.Invalidate();
		}

		private void menuItemMarkColor_Click(object sender, System.EventArgs e)
		{
			DailyItem item = SelectedDayItem();
			ColorDialog dialog = new ColorDialog();
			// The dialog starts at the current colour; Cancel leaves the entry's colour and the
			// calendar as they are.
			dialog.Color = item.MarkColor;
			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				item.MarkColor = dialog.Color;
				calendar.Invalidate();
			}
		}

		/// <summary>
		/// Whether a version text names a newer version than the current one: the version
		/// number decides, then the build number.
		/// </summary>
		internal static bool IsNewerVersion(string version, string current)
		{
			float number = Util.GetVersionNumber(version);
			float currentNumber = Util.GetVersionNumber(current);
			// A higher version number wins whatever the builds are. When both give the same
			// number, the build decides: build 7 is newer than build 5.
			if (number != currentNumber)
				return number > currentNumber;
			return Util.GetBuildNumber(version) > Util.GetBuildNumber(current);
		}

		private void menuItemCheckUpdates_Click(object sender, System.EventArgs e)
		{
			string version = Util.GetVersionInfoFromWeb();
			string message;
			// Util.GetVersionInfoFromWeb gives an empty text when the server can't be reached.
			if (version == "")
				message = "The update server could not be reached.";
			else if (IsNewerVersion(version, Application.ProductVersion))
				message = "Version " + version + " is available.";
			else
				message = "There is no newer version than " + Application.ProductVersion + ".";
			MessageBox.Show(this, message, "Check for Updates", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private void ShowNote(NoteItem item, bool newItem)
		{
			FormNote note = new FormNote(item, newItem);
			// The Closed handler takes the window out of noteForms, so the list holds only open
			// windows.
			note.Closed += new EventHandler(this.note_Closed);
			noteForms.Add(note);
			note.Show();
		}

		private void note_Closed(object sender, EventArgs e)
		{
			noteForms.Remove(sender);
		}

		private void menuItemNewNote_Click(object sender, System.EventArgs e)
		{
			NoteItem item = new NoteItem();
			// The note joins the journal before its window opens, so it is saved even if it is
			// never edited.
			DiariumData.Journal.NoteList.Add(item);
			ShowNote(item, true);
		}

		/// <summary>
		/// Lists the journal's notes below New Note, by their subjects; an open note's subject is
		/// its current first line
		/// </summary>
		private void menuItemNotes_Popup(object sender, System.EventArgs e)
		{
			// Flushing first makes each open note's subject match its current first line.
			foreach (FormNote note in noteForms)
				note.Flush();
			// The first two items, New Note and its separator, stay; the subjects added the last
			// time the menu opened are removed.
			while (menuItemNotes.MenuItems.Count > 2)
				menuItemNotes.MenuItems.RemoveAt(2);

			foreach (NoteItem item in DiariumData.Journal.NoteList)
			{
				// Clicking a subject goes through OpenNote, which reuses the note's window if one
				// is open.
				menuItemNotes.MenuItems.Add(item.subject, delegate { OpenNote(item); });
			}
		}

		/// <summary>
		/// Brings an open note's window to the front, or shows a closed note
		/// </summary>
		private void OpenNote(NoteItem item)
		{
			foreach (FormNote note in noteForms)
			{
				// Notes are compared by reference, so each note item has at most one window opened
				// from here.
				if (note.NoteItem == item)
				{
					note.Activate();
					note.BringToFront();
					return;
				}
			}
			ShowNote(item, false);
		}

		private void menuItemCut_Click(object sender, System.EventArgs e)
		{
			// Cut, Copy and Paste act only on the day editor, not on note windows.
			editorView.TextBox.Cut();
		}

		private void menuItemCopy_Click(object sender, System.EventArgs e)
		{
			editorView.TextBox.Copy();
		}

		private void menuItemPaste_Click(object sender, System.EventArgs e)
		{
			editorView.TextBox.Paste();
		}
	}
}
