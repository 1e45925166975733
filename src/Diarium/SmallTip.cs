using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Diarium
{
	/// <summary>
	/// Small borderless tip window that sizes itself to its text.
	/// </summary>
	public class SmallTip : System.Windows.Forms.Form
	{
		private const int BorderSizeX = 3;
		private const int BorderSizeY = 2;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private string tipText = "";

		public SmallTip()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			Util.SetControlFlatStyle(this);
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = SystemColors.Info;
			this.ClientSize = new System.Drawing.Size(160, 112);
			this.ControlBox = false;
			this.ForeColor = SystemColors.InfoText;
			this.FormBorderStyle = FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SmallTip";
			this.Opacity = 0.75;
			this.ShowInTaskbar = false;
			this.Text = "SmallTip";
			this.TopMost = true;

		}
		#endregion

		/// <summary>
		/// Tip's text
		/// </summary>
		public string TipText
		{
			get
			{
				return tipText;
			}
			set
			{
				tipText = value;
				ResetWindow();
			}
		}

		/// <summary>
		/// Reset window size for new text
		/// </summary>
		private void ResetWindow()
		{
			// An empty text hides the window rather than shrinking it to just the border.
			if( tipText == ""){
				Visible = false;
				return;
			}

			// get window size
			Graphics g = CreateGraphics();
			// MeasureString returns a float size and ToSize rounds each dimension up, so text is
			// not clipped.
			Size sz = g.MeasureString( tipText, Font).ToSize();

			// add border size
			sz+=new Size( BorderSizeX*2, BorderSizeY*2 );

			// set size
			Size = sz;
			Invalidate();

			g.Dispose();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;

			// Text is drawn at the border offset, matching the padding added when the size was
			// computed.
			SolidBrush brush = new SolidBrush( ForeColor );
			g.DrawString( tipText, Font, brush,
				BorderSizeX, BorderSizeY );
			brush.Dispose();
		}
	}
}
