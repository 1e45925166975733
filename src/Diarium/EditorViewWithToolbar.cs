/*
 * Wraps a RichTextBox under a toolbar and three combo boxes, and keeps the two sides in step.
 * Toolbar clicks and combo box changes push formatting onto the current selection. Bold, italic,
 * underline, face and size go through Win32API helpers, while color and alignment go through
 * RichTextBox properties. Each selection change reads the selection's font, color and alignment
 * back into the controls, with inSelChange raised so the size box doesn't write its value back.
 * Pictures and icons are inserted by putting a bitmap on the clipboard, pasting it, then restoring
 * the earlier clipboard contents.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Text.RegularExpressions;
using CalviTor;

namespace Diarium
{
	/// <summary>
	/// Contains richTextBox and toolbar with formatting and font color controls
	/// </summary>
	public class EditorViewWithToolbar : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// The font, size and color boxes carry the same Tag strings ("font", "size", "color") as
		/// the first three separator buttons of toolBarEdit.
		/// </summary>
		private CalviTor.WXColorComboBox comboBoxColor;
		private System.Windows.Forms.ComboBox comboBoxSize;
		private CalviTor.WXFontComboBox comboBoxFont;
		private System.Windows.Forms.RichTextBox editView;
		private CalviTor.WXToolBar toolBarEdit;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		private System.Windows.Forms.ToolBarButton toolBarButton2;
		private System.Windows.Forms.ToolBarButton toolBarButton3;
		private System.Windows.Forms.ToolBarButton toolBarButton5;
		private System.Windows.Forms.ToolBarButton toolBarButtonBold;
		private System.Windows.Forms.ToolBarButton toolBarButtonItalic;
		private System.Windows.Forms.ToolBarButton toolBarButtonUdLine;
		private System.Windows.Forms.ToolBarButton toolBarButton4;
		private System.Windows.Forms.ToolBarButton toolBarButtonAlignLeft;
		private System.Windows.Forms.ToolBarButton toolBarButtonAlignCenter;
		private System.Windows.Forms.ToolBarButton toolBarButtonAlignRight;
		/// <summary>
		/// Button ImageIndex values 0 to 8 point into this list; word wrap uses 8, the smiley 6 and
		/// insert picture 7.
		/// </summary>
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ToolBarButton toolBarButtonSmily;
        private System.Windows.Forms.ToolBarButton toolBarButton6;
        private System.Windows.Forms.ToolBarButton toolBarButtonInsertPicture;
        private System.Windows.Forms.OpenFileDialog ofdPicture;
		private System.Windows.Forms.ToolBarButton toolBarButtonWordWrap;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Errors from either setup stage are shown through Util.ShowError and not rethrown, so the
		/// control is still created with whatever parts were built.
		/// </summary>
		public EditorViewWithToolbar()
		{
			try 
			{
				InitializeComponent();
			}
			catch(Exception e)
			{
				Util.ShowError("EditorViewWithToolbar InitializeComponent error " + e);
			}

			// In the designer the runtime setup below is skipped. DesignMode is always false in a
			// constructor, since the designer sets the Site later.
			if( LicenseManager.UsageMode == LicenseUsageMode.Designtime )
				return;  

			try
			{
				// The button mirrors the editor's current wrap setting, since TextBox returns
				// editView.
				toolBarButtonWordWrap.Pushed = TextBox.WordWrap;
				// fill fonts list
				comboBoxFont.Initialize();
				comboBoxColor.Initialize();

				// set initial values for the font toolbar controls
				System.Drawing.Font font = editView.Font;
				if( font != null )
				{
					// While raised, comboBoxSize_TextChanged returns early, so showing the size
					// here doesn't resize any text.
					this.inSelChange = true;
					comboBoxFont.Text = font.FontFamily.GetName(0);
					// A 12-point font shows as "12"; the size box's handler would parse that text
					// back with Convert.ToSingle.
					comboBoxSize.Text = Convert.ToString(font.Size);
					comboBoxColor.Text = editView.ForeColor.ToString();

					toolBarButtonBold.Pushed = font.Bold;
					toolBarButtonItalic.Pushed = font.Italic;
					toolBarButtonUdLine.Pushed = font.Underline;
					this.inSelChange = false;
				}

				toolBarEdit.CollectControls();
			}
			catch(Exception e)
			{
				Util.ShowError("EditorViewWithToolbar Runtime Initialize error " + e);
			}

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EditorViewWithToolbar));
			this.comboBoxColor = new CalviTor.WXColorComboBox();
			this.comboBoxSize = new System.Windows.Forms.ComboBox();
			this.comboBoxFont = new CalviTor.WXFontComboBox();
			this.editView = new System.Windows.Forms.RichTextBox();
			this.toolBarEdit = new CalviTor.WXToolBar();
			this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton5 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonBold = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonItalic = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonUdLine = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonAlignLeft = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonAlignCenter = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonAlignRight = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton6 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonWordWrap = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonSmily = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonInsertPicture = new System.Windows.Forms.ToolBarButton();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.ofdPicture = new System.Windows.Forms.OpenFileDialog();
			this.SuspendLayout();
			// 
			// comboBoxColor
			// 
			this.comboBoxColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxColor.Items.AddRange(new object[] {
															   Color.Black,
															   Color.Red,
															   Color.Blue,
															   Color.Green,
															   Color.Navy,
															   Color.AliceBlue,
															   Color.Yellow,
															   Color.Aqua,
															   Color.Bisque,
															   Color.Crimson,
															   Color.YellowGreen,
															   Color.Black,
															   Color.Red,
															   Color.Blue,
															   Color.Green,
															   Color.Navy,
															   Color.AliceBlue,
															   Color.Yellow,
															   Color.Aqua,
															   Color.Bisque,
															   Color.Crimson,
															   Color.YellowGreen,
															   Color.Black,
															   Color.Red,
															   Color.Blue,
															   Color.Green,
															   Color.Black,
															   Color.Red,
															   Color.Blue,
															   Color.Green});
			this.comboBoxColor.Location = new System.Drawing.Point(240, 112);
			this.comboBoxColor.Name = "comboBoxColor";
			this.comboBoxColor.Size = new System.Drawing.Size(56, 21);
			this.comboBoxColor.TabIndex = 2;
			this.comboBoxColor.Tag = "color";
			this.comboBoxColor.SelectedIndexChanged += new System.EventHandler(this.comboBoxColor_SelectedIndexChanged);
			// 
			// comboBoxSize
			// 
			this.comboBoxSize.Items.AddRange(new object[] {
															  "8",
															  "9",
															  "10",
															  "11",
															  "12",
															  "14",
															  "16",
															  "18",
															  "20",
															  "24",
															  "28",
															  "36",
															  "48",
															  "72"});
			this.comboBoxSize.Location = new System.Drawing.Point(64, 160);
			this.comboBoxSize.Name = "comboBoxSize";
			this.comboBoxSize.Size = new System.Drawing.Size(48, 21);
			this.comboBoxSize.TabIndex = 3;
			this.comboBoxSize.Tag = "size";
			this.comboBoxSize.Text = "comboBoxSize";
			this.comboBoxSize.TextChanged += new System.EventHandler(this.comboBoxSize_TextChanged);
			// 
			// comboBoxFont
			// 
			this.comboBoxFont.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxFont.Location = new System.Drawing.Point(56, 104);
			this.comboBoxFont.Name = "comboBoxFont";
			this.comboBoxFont.Size = new System.Drawing.Size(121, 21);
			this.comboBoxFont.TabIndex = 1;
			this.comboBoxFont.Tag = "font";
			this.comboBoxFont.SelectedIndexChanged += new System.EventHandler(this.comboBoxFont_SelectedIndexChanged);
			// 
			// editView
			// 
			this.editView.AcceptsTab = true;
			this.editView.AllowDrop = true;
			this.editView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.editView.HideSelection = false;
			this.editView.Location = new System.Drawing.Point(0, 28);
			this.editView.Name = "editView";
			this.editView.ShowSelectionMargin = true;
			this.editView.Size = new System.Drawing.Size(400, 364);
			this.editView.TabIndex = 0;
			this.editView.Text = "richTextBox1";
			this.editView.SelectionChanged += new System.EventHandler(this.editView_SelectionChanged);
			// 
			// toolBarEdit
			// 
			this.toolBarEdit.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBarEdit.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						   this.toolBarButton1,
																						   this.toolBarButton2,
																						   this.toolBarButton3,
																						   this.toolBarButton5,
																						   this.toolBarButtonBold,
																						   this.toolBarButtonItalic,
																						   this.toolBarButtonUdLine,
																						   this.toolBarButton4,
																						   this.toolBarButtonAlignLeft,
																						   this.toolBarButtonAlignCenter,
																						   this.toolBarButtonAlignRight,
																						   this.toolBarButton6,
																						   this.toolBarButtonWordWrap,
																						   this.toolBarButtonSmily,
																						   this.toolBarButtonInsertPicture});
			this.toolBarEdit.DropDownArrows = true;
			this.toolBarEdit.ImageList = this.imageList1;
			this.toolBarEdit.Location = new System.Drawing.Point(0, 0);
			this.toolBarEdit.Name = "toolBarEdit";
			this.toolBarEdit.Padding = 5;
			this.toolBarEdit.ShowToolTips = true;
			this.toolBarEdit.Size = new System.Drawing.Size(400, 28);
			this.toolBarEdit.TabIndex = 4;
			this.toolBarEdit.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarEdit_ButtonClick);
			// 
			// toolBarButton1
			// 
			this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.toolBarButton1.Tag = "font";
			// 
			// toolBarButton2
			// 
			this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.toolBarButton2.Tag = "size";
			// 
			// toolBarButton3
			// 
			this.toolBarButton3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.toolBarButton3.Tag = "color";
			// 
			// toolBarButton5
			// 
			this.toolBarButton5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarButtonBold
			// 
			this.toolBarButtonBold.ImageIndex = 0;
			this.toolBarButtonBold.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarButtonBold.ToolTipText = "Bold";
			// 
			// toolBarButtonItalic
			// 
			this.toolBarButtonItalic.ImageIndex = 1;
			this.toolBarButtonItalic.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarButtonItalic.ToolTipText = "Italic";
			// 
			// toolBarButtonUdLine
			// 
			this.toolBarButtonUdLine.ImageIndex = 2;
			this.toolBarButtonUdLine.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarButtonUdLine.ToolTipText = "Underline";
			// 
			// toolBarButton4
			// 
			this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarButtonAlignLeft
			// 
			this.toolBarButtonAlignLeft.ImageIndex = 3;
			this.toolBarButtonAlignLeft.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarButtonAlignLeft.ToolTipText = "Left Alignment";
			// 
			// toolBarButtonAlignCenter
			// 
			this.toolBarButtonAlignCenter.ImageIndex = 4;
			this.toolBarButtonAlignCenter.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarButtonAlignCenter.ToolTipText = "Center Alignment";
			// 
			// toolBarButtonAlignRight
			// 
			this.toolBarButtonAlignRight.ImageIndex = 5;
			this.toolBarButtonAlignRight.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarButtonAlignRight.ToolTipText = "Right Alignment";
			// 
			// toolBarButton6
			// 
			this.toolBarButton6.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarButtonWordWrap
			// 
			this.toolBarButtonWordWrap.ImageIndex = 8;
			this.toolBarButtonWordWrap.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarButtonWordWrap.ToolTipText = "Word Wrap";
			// 
			// toolBarButtonSmily
			// 
			this.toolBarButtonSmily.ImageIndex = 6;
			this.toolBarButtonSmily.ToolTipText = "Select Icon";
			// 
			// toolBarButtonInsertPicture
			// 
			this.toolBarButtonInsertPicture.ImageIndex = 7;
			this.toolBarButtonInsertPicture.ToolTipText = "Insert Picture";
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Magenta;
			// 
			// ofdPicture
			// 
			this.ofdPicture.Filter = "Pictures|*.bmp;*.gif;*.jpg;*.png;*.wmf";
			this.ofdPicture.Title = "Insert Picture";
			// 
			// EditorViewWithToolbar
			// 
			this.Controls.Add(this.comboBoxColor);
			this.Controls.Add(this.comboBoxSize);
			this.Controls.Add(this.comboBoxFont);
			this.Controls.Add(this.editView);
			this.Controls.Add(this.toolBarEdit);
			this.Name = "EditorViewWithToolbar";
			this.Size = new System.Drawing.Size(400, 392);
			this.ResumeLayout(false);

		}
		#endregion

		// allows encapsulated control access
		public RichTextBox TextBox
		{
			get
			{
				return editView;
			}
		}

		/// <summary>
		/// Shows the RTF in the text box. Mono's RichTextBox reads the \par that closes the last
		/// line as one more line break, so that \par is left out.
		/// </summary>
		public void LoadRtf(string rtf)
		{
			// Only a \par right before the final closing brace is dropped: "{\rtf1 a\par b\par }"
			// becomes "{\rtf1 a\par b}", and the inner \par stays.
			editView.Rtf = Regex.Replace(rtf, @"\\par\s*}\s*$", "}");
		}

		private void editView_SelectionChanged(object sender, System.EventArgs e)
		{
			// SelectionFont is null when the selection mixes fonts, and the font controls then
			// keep their last values.
			System.Drawing.Font font = editView.SelectionFont;
			if( font != null )
			{
				inSelChange = true;
				comboBoxFont.Text = font.FontFamily.GetName(0);
				comboBoxSize.Text = Convert.ToString(font.Size);
				comboBoxColor.Text = editView.SelectionColor.ToString();

				toolBarButtonBold.Pushed = font.Bold;
				toolBarButtonItalic.Pushed = font.Italic;
				toolBarButtonUdLine.Pushed = font.Underline;
				inSelChange = false;
			}

			// Only one alignment button is left pushed, matching the selection's alignment.
			HorizontalAlignment align = editView.SelectionAlignment;
			if( align == HorizontalAlignment.Center )
			{
				toolBarButtonAlignCenter.Pushed = true;
				toolBarButtonAlignLeft.Pushed = false;
				toolBarButtonAlignRight.Pushed = false;
			}
			else if( align == HorizontalAlignment.Left )
			{
				toolBarButtonAlignCenter.Pushed = false;
				toolBarButtonAlignLeft.Pushed = true;
				toolBarButtonAlignRight.Pushed = false;
			}
			else if( align == HorizontalAlignment.Right )
			{
				toolBarButtonAlignCenter.Pushed = false;
				toolBarButtonAlignLeft.Pushed = false;
				toolBarButtonAlignRight.Pushed = true;
			}
			toolBarButtonWordWrap.Pushed = TextBox.WordWrap;

			// Only a FormMain that is the direct parent is told of the change through
			// UpdateUIItems.
			FormMain fm = base.Parent as FormMain;
			if( fm != null )
				fm.UpdateUIItems(this, null);
		}

		private void toolBarEdit_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			ToolBarButton tb = e.Button;

			// A ToggleButton flips its Pushed state before ButtonClick is raised, so tb.Pushed is
			// the state the user just chose.
			if( tb == toolBarButtonBold )
			{
				Win32API.SetRichTextSelectionBold(editView.Handle, tb.Pushed);
				return;
			}
			if( tb == toolBarButtonItalic )
			{
				Win32API.SetRichTextSelectionItalic(editView.Handle, tb.Pushed);
				return;
			}			
			if( tb == toolBarButtonUdLine )
			{
				Win32API.SetRichTextSelectionUdLine(editView.Handle, tb.Pushed);
				return;
			}
			if( tb == toolBarButtonAlignLeft )
			{
				// The three alignment toggles act as one group: the clicked one is forced back to
				// pushed even if the click had released it.
				toolBarButtonAlignLeft.Pushed = true;
				toolBarButtonAlignCenter.Pushed = false;
				toolBarButtonAlignRight.Pushed = false;
				editView.SelectionAlignment = HorizontalAlignment.Left;
				return;
			}
			if( tb == toolBarButtonAlignCenter )
			{
				toolBarButtonAlignLeft.Pushed = false;
				toolBarButtonAlignCenter.Pushed = true;
				toolBarButtonAlignRight.Pushed = false;
				editView.SelectionAlignment = HorizontalAlignment.Center;
				return;
			}
			if( tb == toolBarButtonAlignRight )
			{
				toolBarButtonAlignLeft.Pushed = false;
				toolBarButtonAlignCenter.Pushed = false;
				toolBarButtonAlignRight.Pushed = true;
				editView.SelectionAlignment = HorizontalAlignment.Right;
				return;
			}
			if( tb == toolBarButtonWordWrap )
			{
				// The content is taken before the wrap change and reloaded afterwards through
				// LoadRtf, so the trailing \par trim applies to it as well.
				string rtf = TextBox.Rtf;
				TextBox.WordWrap = toolBarButtonWordWrap.Pushed;
				LoadRtf(rtf);
				return;
			}

			if( tb == toolBarButtonSmily )
			{
				ImageListPopup popup = new ImageListPopup();
				popup.EnableDragDrop = true;
				popup.Init(FormMain.mainForm.ImageListSmallPic, 4, 4, 8, 6);
				popup.ItemClick += new ImageListPopupEventHandler(this.OnImageListPopupClick);
				// The popup opens at the button's bottom-left corner, turned into screen
				// coordinates.
				Point p = tb.Parent.PointToScreen(new Point(tb.Rectangle.Left, tb.Rectangle.Bottom));
				popup.Show(p.X, p.Y);
				return;
			}
            // This if has no braces, so it governs the whole dialog block below.
            if (tb == toolBarButtonInsertPicture)
				if( ofdPicture.ShowDialog() == DialogResult.OK )
				{
					this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
					string filename = ofdPicture.FileName;
					// The clipboard is borrowed to carry the image into the paste, so its earlier
					// contents are kept here.
					IDataObject oldData = Clipboard.GetDataObject();
					try
					{
						Bitmap bmp = new Bitmap(filename);
						Clipboard.SetDataObject(bmp);
						TextBox.Paste();
						bmp.Dispose();
					}
					catch
					{
						MessageBox.Show("Failed to insert picture","Error",MessageBoxButtons.OK,
							MessageBoxIcon.Warning);
					}
					// This restore runs whether the paste worked or not; if it fails, the picture
					// stays on the clipboard and only a trace line is written.
					try
					{
						Clipboard.SetDataObject(oldData);
					}
					catch
					{
						Trace.WriteLine("can't set old data to clipboard");
					}
					this.Cursor = System.Windows.Forms.Cursors.Default;
				}
		}

		private void OnImageListPopupClick(object sender, ImageListPopupEventArgs e)
		{
			int imageIndex = e.SelectedItem;
			// The bitmap has the image list's item size, so each icon is drawn at its own scale
			// without stretching.
			Bitmap image = new Bitmap(FormMain.mainForm.ImageListSmallPic.ImageSize.Width, 
				FormMain.mainForm.ImageListSmallPic.ImageSize.Height);
			Graphics g = Graphics.FromImage(image);
			System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(TextBox.BackColor);
			// The background is filled with the editor's back color first, so transparent parts of
			// the icon take that color once pasted.
			g.FillRectangle(brush,0,0,
				FormMain.mainForm.ImageListSmallPic.ImageSize.Width,FormMain.mainForm.ImageListSmallPic.ImageSize.Height);
			brush.Dispose();
			g.DrawImageUnscaled(FormMain.mainForm.ImageListSmallPic.Images[imageIndex],0,0);

			IDataObject oldData = Clipboard.GetDataObject();
			try
			{
				Clipboard.SetDataObject(image);
				TextBox.Paste();
			}
			catch
			{
				MessageBox.Show("Failed to insert small picture","Error",MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
			}
			// Errors while putting the old clipboard contents back are dropped without notice.
			try
			{
				Clipboard.SetDataObject(oldData);
			}
			catch
			{}
			g.Dispose();
			image.Dispose();
		}

		// font handling
		private void comboBoxFont_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The selected item's text is passed as the face name for the current selection.
			String name = (String)comboBoxFont.Items[comboBoxFont.SelectedIndex];
			Win32API.SetRichTextSelectionFontFace(editView.Handle, name);
		}

		private void comboBoxSize_TextChanged(object sender, System.EventArgs e)
		{
			// Set while the constructor or editView_SelectionChanged copies the selection's size
			// in, so that copy isn't applied back.
			if( inSelChange ) return;
			try
			{
				// Text "14" sets the selection to 14 points. Text that isn't a number, such as the
				// "comboBoxSize" placed by the designer code, raises FormatException and is
				// ignored.
				float size = Convert.ToSingle(comboBoxSize.Text);
				Win32API.SetRichTextSelectionFontSize(editView.Handle, size);
			}
			catch(FormatException){}
		}

		private void comboBoxColor_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Items are Color values from the designer list, so the selected item is cast straight
			// to Color.
			Color color = (Color)comboBoxColor.Items[comboBoxColor.SelectedIndex];
			editView.SelectionColor = color;
		}

		/// <summary>
		/// The Category attribute groups these four pass-through properties under Appearance in the
		/// designer's property grid.
		/// </summary>
		[Category("Appearance")]
		public bool ToolbarVisible
		{
			get
			{
				return toolBarEdit.Visible;
			}
			set
			{
				toolBarEdit.Visible = value;
			} 
		}

		[Category("Appearance")]
		public Color TextBackColor
		{
			get
			{
				return editView.BackColor;
			}
			set
			{
				editView.BackColor = value;
			} 
		}

		[Category("Appearance")]
		public RichTextBoxScrollBars TextScrollBars
		{
			get
			{
				return editView.ScrollBars;
			}
			set
			{
				editView.ScrollBars = value;
			} 
		}

		[Category("Appearance")]
		public BorderStyle TextBorderStyle
		{
			get
			{
				return editView.BorderStyle;
			}
			set
			{
				editView.BorderStyle = value;
			} 
		}
		/// <summary>
		/// Raised only while the toolbar controls are filled from the text's formatting; only the
		/// size handler checks it.
		/// </summary>
		private bool inSelChange = false;
	}
}
