/*
 * A borderless sticky-note window edits the rich text of one NoteItem, with its own title bar for
 * dragging, a corner grip for resizing, and buttons that toggle title-only, top-most and toolbar
 * modes. The constructor loads the item's RTF, or seeds a new note, and then applies the item's
 * stored size, colour, flags and opacity through the Note* properties. Those property setters keep
 * the window, the editor and the highlighted button in step, and the config dialog changes the
 * note only through them. Flush writes the text, its first line as subject, and every setting back
 * to the item, and it runs when the window closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.IO;

namespace Diarium
{
	/// <summary>
	/// Summary description for FormNote.
	/// </summary>
	public class FormNote : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel panelTitle;
		private System.Windows.Forms.Panel panelContent;
		private System.Windows.Forms.ImageList imageListButtons;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Button btnTitleOnly;
		private System.Windows.Forms.Button btnTopMost;
		private System.Windows.Forms.Button btnShowToolbar;
		private System.Windows.Forms.Button btnConfig;
		/// <summary>
		/// Order matters: panelTitle_Layout places these right to left in list order, so close sits
		/// rightmost.
		/// </summary>
		private ArrayList titleButtons = new ArrayList();
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Label labelCaption;
		private EditorViewWithToolbar editorView;
		private System.Windows.Forms.PictureBox pictureBoxResize;
		private NoteItem noteItem;

		public NoteItem NoteItem
		{
			get { return noteItem; }
		}
		
		public FormNote(NoteItem item, bool newItem)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Fills titleButtons before any layout or colour step reads it.
			InitTitleButtons();
	
			noteItem = item;
			// Hooked before the text is set, so the new-note text below also updates the caption.
			editorView.TextBox.TextChanged += new EventHandler(OnTextChanged);
			
			if (!newItem)
			{
				// Rewinds the stream, because a previous write leaves its position at the end and
				// ReadToEnd would then return nothing.
				item.content.Seek(0, SeekOrigin.Begin);
				editorView.LoadRtf(new StreamReader(item.content).ReadToEnd());
				// Mono raises no TextChanged when RTF is loaded, which sets the caption
				OnTextChanged(this, EventArgs.Empty);
			}
			else
			{
				editorView.TextBox.Text = "New note " + 
					DateTime.Now.ToShortDateString() + "\n\n";
					
				// The "New note" line becomes the subject, just as Flush takes the first line.
				item.subject = editorView.TextBox.Lines[0];
				item.content = new MemoryStream();
				// Stores the seeded text as RTF, so a note closed unedited still has content.
				editorView.TextBox.SaveFile(item.content, RichTextBoxStreamType.RichText);
			}

			this.Width = item.keepWidth;
			this.Height = item.keepHeight;
			// The minimum height is four title-bar heights, which is 96 with the 24-pixel title
			// panel.
			this.MinimumSize = new Size(this.MinimumSize.Width, panelTitle.Height * 4);			
			keepHeight = this.Height;	

			// Must come before the toggles: NoteBackColor calls InitTitleButtons, which resets
			// every button colour, and each toggle setter then reapplies its own highlight.
			this.NoteBackColor = item.noteBackColor;
			this.NoteTitleOnly = item.titleOnly;
			this.NoteTopMost = item.topMost;
			this.NoteShowToolbar = item.showToolbar;
			this.NoteOpacity = item.opacity;
			
			// Cleared again in FormNote_Closed.
			item.opened = true;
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormNote));
			this.panelTitle = new System.Windows.Forms.Panel();
			this.btnConfig = new System.Windows.Forms.Button();
			this.imageListButtons = new System.Windows.Forms.ImageList(this.components);
			this.btnShowToolbar = new System.Windows.Forms.Button();
			this.btnTopMost = new System.Windows.Forms.Button();
			this.btnTitleOnly = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.labelCaption = new System.Windows.Forms.Label();
			this.panelContent = new System.Windows.Forms.Panel();
			this.pictureBoxResize = new System.Windows.Forms.PictureBox();
			this.editorView = new Diarium.EditorViewWithToolbar();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.panelTitle.SuspendLayout();
			this.panelContent.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelTitle
			// 
			this.panelTitle.BackColor = System.Drawing.SystemColors.ControlLight;
			this.panelTitle.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.btnConfig,
																					 this.btnShowToolbar,
																					 this.btnTopMost,
																					 this.btnTitleOnly,
																					 this.btnClose,
																					 this.labelCaption});
			this.panelTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTitle.Name = "panelTitle";
			this.panelTitle.Size = new System.Drawing.Size(280, 24);
			this.panelTitle.TabIndex = 0;
			this.panelTitle.Layout += new System.Windows.Forms.LayoutEventHandler(this.panelTitle_Layout);
			// 
			// btnConfig
			// 
			this.btnConfig.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnConfig.Image = ((System.Drawing.Bitmap)(resources.GetObject("btnConfig.Image")));
			this.btnConfig.ImageIndex = 5;
			this.btnConfig.ImageList = this.imageListButtons;
			this.btnConfig.Location = new System.Drawing.Point(112, 8);
			this.btnConfig.Name = "btnConfig";
			this.btnConfig.Size = new System.Drawing.Size(16, 16);
			this.btnConfig.TabIndex = 5;
			this.toolTip1.SetToolTip(this.btnConfig, "Config");
			this.btnConfig.Click += new System.EventHandler(this.btnConfig_Click);
			// 
			// imageListButtons
			// 
			this.imageListButtons.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListButtons.ImageSize = new System.Drawing.Size(12, 12);
			this.imageListButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListButtons.ImageStream")));
			this.imageListButtons.TransparentColor = System.Drawing.Color.White;
			// 
			// btnShowToolbar
			// 
			this.btnShowToolbar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnShowToolbar.Image = ((System.Drawing.Bitmap)(resources.GetObject("btnShowToolbar.Image")));
			this.btnShowToolbar.ImageIndex = 3;
			this.btnShowToolbar.ImageList = this.imageListButtons;
			this.btnShowToolbar.Location = new System.Drawing.Point(216, 8);
			this.btnShowToolbar.Name = "btnShowToolbar";
			this.btnShowToolbar.Size = new System.Drawing.Size(16, 16);
			this.btnShowToolbar.TabIndex = 3;
			this.toolTip1.SetToolTip(this.btnShowToolbar, "Show Toolbar");
			this.btnShowToolbar.Click += new System.EventHandler(this.btnShowToolbar_Click);
			// 
			// btnTopMost
			// 
			this.btnTopMost.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnTopMost.Image = ((System.Drawing.Bitmap)(resources.GetObject("btnTopMost.Image")));
			this.btnTopMost.ImageIndex = 2;
			this.btnTopMost.ImageList = this.imageListButtons;
			this.btnTopMost.Location = new System.Drawing.Point(184, 8);
			this.btnTopMost.Name = "btnTopMost";
			this.btnTopMost.Size = new System.Drawing.Size(16, 16);
			this.btnTopMost.TabIndex = 2;
			this.toolTip1.SetToolTip(this.btnTopMost, "Top Most");
			this.btnTopMost.Click += new System.EventHandler(this.btnTopMost_Click);
			// 
			// btnTitleOnly
			// 
			this.btnTitleOnly.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnTitleOnly.Image = ((System.Drawing.Bitmap)(resources.GetObject("btnTitleOnly.Image")));
			this.btnTitleOnly.ImageIndex = 1;
			this.btnTitleOnly.ImageList = this.imageListButtons;
			this.btnTitleOnly.Location = new System.Drawing.Point(138, 4);
			this.btnTitleOnly.Name = "btnTitleOnly";
			this.btnTitleOnly.Size = new System.Drawing.Size(16, 16);
			this.btnTitleOnly.TabIndex = 1;
			this.toolTip1.SetToolTip(this.btnTitleOnly, "Show Title Only");
			this.btnTitleOnly.Click += new System.EventHandler(this.btnTitleOnly_Click);
			// 
			// btnClose
			// 
			this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnClose.Image = ((System.Drawing.Bitmap)(resources.GetObject("btnClose.Image")));
			this.btnClose.ImageIndex = 0;
			this.btnClose.ImageList = this.imageListButtons;
			this.btnClose.Location = new System.Drawing.Point(88, 8);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(16, 16);
			this.btnClose.TabIndex = 0;
			this.toolTip1.SetToolTip(this.btnClose, "Close");
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// labelCaption
			// 
			this.labelCaption.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelCaption.Name = "labelCaption";
			this.labelCaption.Size = new System.Drawing.Size(280, 24);
			this.labelCaption.TabIndex = 4;
			this.labelCaption.Text = "label1";
			this.labelCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.labelCaption.UseMnemonic = false;
			this.labelCaption.MouseUp += new System.Windows.Forms.MouseEventHandler(this.labelCaption_MouseUp);
			this.labelCaption.MouseMove += new System.Windows.Forms.MouseEventHandler(this.labelCaption_MouseMove);
			this.labelCaption.MouseDown += new System.Windows.Forms.MouseEventHandler(this.labelCaption_MouseDown);
			// 
			// panelContent
			// 
			this.panelContent.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.pictureBoxResize,
																					   this.editorView});
			this.panelContent.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelContent.Location = new System.Drawing.Point(0, 24);
			this.panelContent.Name = "panelContent";
			this.panelContent.Size = new System.Drawing.Size(280, 208);
			this.panelContent.TabIndex = 1;
			this.panelContent.Layout += new System.Windows.Forms.LayoutEventHandler(this.panelContent_Layout);
			// 
			// pictureBoxResize
			// 
			this.pictureBoxResize.Image = ((System.Drawing.Bitmap)(resources.GetObject("pictureBoxResize.Image")));
			this.pictureBoxResize.Location = new System.Drawing.Point(134, 98);
			this.pictureBoxResize.Name = "pictureBoxResize";
			this.pictureBoxResize.Size = new System.Drawing.Size(12, 12);
			this.pictureBoxResize.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBoxResize.TabIndex = 3;
			this.pictureBoxResize.TabStop = false;
			this.pictureBoxResize.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxResize_MouseUp);
			this.pictureBoxResize.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBoxResize_MouseMove);
			this.pictureBoxResize.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxResize_MouseDown);
			// 
			// editorView
			// 
			this.editorView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.editorView.Name = "editorView";
			this.editorView.Size = new System.Drawing.Size(280, 208);
			this.editorView.TabIndex = 1;
			this.editorView.TextBackColor = System.Drawing.SystemColors.Info;
			this.editorView.TextBorderStyle = System.Windows.Forms.BorderStyle.None;
			this.editorView.TextScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
			this.editorView.ToolbarVisible = false;
			// 
			// FormNote
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Info;
			this.ClientSize = new System.Drawing.Size(280, 232);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.panelContent,
																		  this.panelTitle});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(192, 144);
			this.Name = "FormNote";
			this.Text = "FormNote";
			this.Closed += new System.EventHandler(this.FormNote_Closed);
			this.panelTitle.ResumeLayout(false);
			this.panelContent.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public bool NoteTitleOnly
		{
			get { return titleOnly;	}
			set
			{
				// Acting only on a change keeps a repeated true from overwriting keepHeight with
				// the collapsed height.
				if (titleOnly != value) 
				{
					titleOnly = value;
					
					if (titleOnly) 
					{
						keepHeight = this.Height;
						panelContent.Visible = false;
						// The minimum is lowered first, otherwise the height would be clamped back
						// to four title heights.
						this.MinimumSize = new Size(this.MinimumSize.Width, panelTitle.Height);
						this.Height = panelTitle.Height;
					}
					else 
					{
						panelContent.Visible = true;
						this.MinimumSize = new Size(this.MinimumSize.Width, panelTitle.Height * 4);
						this.Height = keepHeight;
					}
				}
				
				// The highlight is set even when the value is unchanged, which the constructor
				// relies on after the colours are reset.
				if (titleOnly) 
					this.btnTitleOnly.BackColor = Color.LightGray;
				else
					this.btnTitleOnly.BackColor = btnTitleOnly.Parent.BackColor;
			}
		}

		public bool NoteTopMost
		{
			get { return topMost; }
			set
			{
				this.topMost = value;
				this.TopMost = topMost;
				
				if (topMost)
					this.btnTopMost.BackColor = Color.LightGray;
				else
					this.btnTopMost.BackColor = btnTopMost.Parent.BackColor;
			}
		}

		public bool NoteShowToolbar
		{
			get { return showToolbar; }
			set
			{
				this.showToolbar = value;
				this.editorView.ToolbarVisible = showToolbar;

				if (showToolbar)
					this.btnShowToolbar.BackColor = Color.LightGray;
				else
					this.btnShowToolbar.BackColor = btnShowToolbar.Parent.BackColor;
			}
		}
		
		public Color NoteBackColor
		{
			get { return BackColor; }
			set
			{
				BackColor = panelContent.BackColor = panelTitle.BackColor = value;
				this.editorView.TextBackColor = value;
				
				// Halves each RGB channel and keeps alpha; for example (255,255,224) becomes
				// (127,127,112) through integer division.
				Color titleCaptionBackColor = 
					Color.FromArgb(BackColor.A, 
					BackColor.R / 2, BackColor.G / 2, BackColor.B / 2);
					
				labelCaption.BackColor = titleCaptionBackColor;
				
				// Button colours derive from the new colours, but this clears the toggle
				// highlights, so callers set the toggles afterwards.
				InitTitleButtons();
			}
		}
		
		public int NoteOpacity
		{
			// Stored as a percentage: Opacity 0.8 reads as 80, and setting 50 gives 0.5.
			get { return (int)Math.Round(Opacity * 100); }
			set { Opacity = value / 100.0; }
		}

		private void InitTitleButtons()
		{
			// Cleared first so that repeated calls from NoteBackColor don't duplicate entries.
			titleButtons.Clear();
			titleButtons.AddRange(new Control[] 
								  {
									  this.btnClose,
									  this.btnTitleOnly,
									  this.btnTopMost,
									  this.btnShowToolbar,
									  this.btnConfig
								  }
								 );
			
			foreach (Control control in titleButtons)
			{
				control.ForeColor = this.BackColor;
				// Text is blanked so only the image-list icons show.
				control.Text = "";
				control.BackColor = labelCaption.BackColor;
			}

			btnClose.BackColor = panelTitle.BackColor;
			btnConfig.BackColor = panelTitle.BackColor;
		}
		
		private void panelTitle_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
		{
			// Buttons go right to left from 2 px inside the right edge, centred vertically, with 2
			// px gaps and 4 px after close. With width 280, 24 high and 16-pixel buttons: close at
			// (262,4), then 242, 224, 206, 188.
			int x = panelTitle.Width - 2;
			int y = panelTitle.Height / 2;

			foreach (Control button in titleButtons)
			{
				button.Location = new Point(x - button.Width, y - button.Height / 2);
				x = button.Location.X - 2;

				if (button == btnClose)
					x = x - 2;
			}
		}

		private void panelContent_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
		{
			// Pins the grip to the bottom-right corner on every layout.
			this.pictureBoxResize.Location = new System.Drawing.Point(
				this.panelContent.Width - this.pictureBoxResize.Width,
				this.panelContent.Height - this.pictureBoxResize.Height);
		}

		private bool mouseDownTitle = false;
		private int oldMouseX;
		private int oldMouseY;

		private void labelCaption_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Capturing the mouse keeps move events coming when the pointer leaves the label
			// during a fast drag.
			this.labelCaption.Capture = true;

			// Screen coordinates are needed because the label moves with the window, so client
			// coordinates would barely change.
			Point p = labelCaption.PointToScreen(new Point(e.X, e.Y));

			oldMouseX = p.X;
			oldMouseY = p.Y;

			mouseDownTitle = true;
		}

		private void labelCaption_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (mouseDownTitle)
			{
				Point p = labelCaption.PointToScreen(new Point(e.X, e.Y));

				int x = Location.X;
				int y = Location.Y;
				
				// The pointer's movement since the last event is added to the window position, and
				// the new point becomes the baseline.
				x = x + (p.X - oldMouseX);
				y = y + (p.Y - oldMouseY);
				
				Location = new Point(x, y);

				oldMouseX = p.X;
				oldMouseY = p.Y;
			}
		}

		private void labelCaption_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (mouseDownTitle)
			{
				mouseDownTitle = false;
				labelCaption.Capture = false;
			}
		}

		/// <summary>
		/// The size of the frame currently on screen. It is read only once frmIsResizing is set, by
		/// which time each move has filled it.
		/// </summary>
		private int frmLastWidth = 0;
		private int frmLastHeight = 0;
		private int frmWidth;
		private int frmHeight;
		private bool frmIsResizing = false;
		private System.Drawing.Rectangle frmRectangle = new System.Drawing.Rectangle();
		
		private void pictureBoxResize_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The frame starts at the note's size now, which a click without a drag keeps.
			frmWidth = this.Width;
			frmHeight = this.Height;
			frmRectangle.Location = new Point(this.Left, this.Top);
			frmRectangle.Size = new Size(frmWidth, frmHeight);
			// Reversible frames erase themselves when drawn again at the same rectangle, and every
			// handler below depends on that.
			ControlPaint.DrawReversibleFrame(frmRectangle, Color.Empty, FrameStyle.Thick);
		}

		private void pictureBoxResize_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				// The size runs from the window's top-left to the pointer and is clamped to
				// MinimumSize: at (100,100) with the pointer at (250,180), 150x80 becomes 192x96.
				int w = Form.MousePosition.X - Location.X;
				int h = Form.MousePosition.Y - Location.Y;

				if (w < this.MinimumSize.Width)
					w = this.MinimumSize.Width;
					
				if (h < this.MinimumSize.Height)
					h = this.MinimumSize.Height;

				frmWidth = w;
				frmHeight = h;

				if (frmLastWidth == 0)
					frmLastWidth = frmWidth;

				if (frmLastHeight == 0)
					frmLastHeight = frmHeight;
				
				// On the first move frmRectangle still holds the MouseDown frame. Later moves
				// rebuild the last drawn frame so that the next line erases it.
				if (frmIsResizing)
				{
					frmRectangle.Location = new Point(this.Left, this.Top);
					frmRectangle.Size = new Size(frmLastWidth, frmLastHeight);
				}

				frmIsResizing = true;
				ControlPaint.DrawReversibleFrame(frmRectangle, Color.Empty, FrameStyle.Thick);

				frmLastWidth = frmWidth;
				frmLastHeight = frmHeight;
				frmRectangle.Location = new Point(this.Left, this.Top);
				frmRectangle.Size = new Size(frmWidth, frmHeight);
				// Draws the new frame, which the next move or MouseUp erases.
				ControlPaint.DrawReversibleFrame(frmRectangle, Color.Empty, FrameStyle.Thick);
			}
		}
		
		private void pictureBoxResize_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			frmIsResizing = false;
			frmRectangle.Location = new Point(this.Left, this.Top);
			frmRectangle.Size = new Size(frmWidth, frmHeight);
			// Erases the last frame drawn and then applies its size to the window.
			ControlPaint.DrawReversibleFrame(frmRectangle, Color.Empty, FrameStyle.Thick);
			
			this.Width = frmWidth;
			this.Height = frmHeight;
		}
		
		private void btnClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void btnTitleOnly_Click(object sender, System.EventArgs e)
		{
			NoteTitleOnly = !NoteTitleOnly;
		}

		private void btnTopMost_Click(object sender, System.EventArgs e)
		{
			NoteTopMost = !NoteTopMost;
		}

		private void btnShowToolbar_Click(object sender, System.EventArgs e)
		{
			NoteShowToolbar = !NoteShowToolbar;
		}

		private bool titleOnly = false;
		private int keepHeight = 200;
		private bool topMost = false;
		private bool showToolbar = false;

		private void OnTextChanged(object sender, System.EventArgs e)
		{
			if (editorView.TextBox.Lines.Length > 0)
				Text = labelCaption.Text = editorView.TextBox.Lines[0];
			else
				Text = labelCaption.Text = "";			
		}
		
		public void Flush()
		{
			if (editorView.TextBox.Lines.Length > 0)
				noteItem.subject = editorView.TextBox.Lines[0];
			else
				noteItem.subject = "";		
				
			// Replaces the item's stream with a fresh RTF snapshot.
			noteItem.content = new MemoryStream();
			editorView.TextBox.SaveFile(noteItem.content, RichTextBoxStreamType.RichText);

			noteItem.lastModify = DateTime.Now;
			noteItem.keepWidth = this.Width;
			// A collapsed note saves its expanded height, and reopening it collapses again through
			// NoteTitleOnly.
			noteItem.keepHeight = titleOnly ? keepHeight : this.Height;
			noteItem.titleOnly = titleOnly;
			noteItem.topMost = topMost;
			noteItem.showToolbar = showToolbar;
			noteItem.noteBackColor = this.NoteBackColor;
			noteItem.opacity = this.NoteOpacity;
		}

		private void FormNote_Closed(object sender, System.EventArgs e)
		{
			noteItem.opened = false;
			Flush();
		}

		private void btnConfig_Click(object sender, System.EventArgs e)
		{
			FormNoteConfig frmConfig = new FormNoteConfig();

			// The dialog is filled in from the note's current state.
			frmConfig.cbTitleOnly.Checked = NoteTitleOnly;
			frmConfig.cbTopMost.Checked = NoteTopMost;
			frmConfig.cbUseToolbar.Checked = NoteShowToolbar;
			frmConfig.btnColorPicker.CenterColor = NoteBackColor;
			frmConfig.tbOpacity.Value = NoteOpacity;
			
			if (NoteTopMost)
				frmConfig.TopMost = true;                

			if (frmConfig.ShowDialog() == DialogResult.OK)
			{
				// Colour is applied first because NoteBackColor resets the button highlights, and
				// the three toggles then restore them.
				NoteBackColor = frmConfig.btnColorPicker.CenterColor;
				NoteTitleOnly = frmConfig.cbTitleOnly.Checked;
				NoteTopMost = frmConfig.cbTopMost.Checked;
				NoteShowToolbar = frmConfig.cbUseToolbar.Checked;

				// Unless Options.Registered is set, any opacity below 100 is reset to 100 after
				// the message.
				if (!DiariumData.Options.Registered && frmConfig.tbOpacity.Value < 100)
				{
					MessageBox.Show("Transparent note only available to registered user", 
						"Register", MessageBoxButtons.OK, MessageBoxIcon.Information);
						
					frmConfig.tbOpacity.Value = 100;
				}	
						
				NoteOpacity = frmConfig.tbOpacity.Value;
			}
			// Disposed whether the dialog was accepted or cancelled.
			frmConfig.Dispose();
		}
	}
}
