/*
 * Holds one note's display settings in a fixed dialog. Its checkboxes, colour button and opacity
 * slider are public, so the caller fills them before showing the dialog and reads them afterwards.
 * OK and Cancel close it through their DialogResult values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Diarium
{
	/// <summary>
	/// Settings of one note: folding, top most, toolbar, colour and opacity.
	/// </summary>
	public class FormNoteConfig : System.Windows.Forms.Form
	{
		public System.Windows.Forms.CheckBox cbTitleOnly;
		public System.Windows.Forms.CheckBox cbTopMost;
		public System.Windows.Forms.CheckBox cbUseToolbar;
		public FancyColorDialog.ColorButton btnColorPicker;
		/// <summary>
		/// Spans 20 to 100 and starts at 100, as set in InitializeComponent.
		/// </summary>
		public System.Windows.Forms.TrackBar tbOpacity;
		private System.Windows.Forms.Label labelColor;
		private System.Windows.Forms.Label labelOpacity;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		public FormNoteConfig()
		{
			InitializeComponent();
			Util.SetControlFlatStyle(this);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.cbTitleOnly = new System.Windows.Forms.CheckBox();
			this.cbTopMost = new System.Windows.Forms.CheckBox();
			this.cbUseToolbar = new System.Windows.Forms.CheckBox();
			this.labelColor = new System.Windows.Forms.Label();
			this.btnColorPicker = new FancyColorDialog.ColorButton();
			this.labelOpacity = new System.Windows.Forms.Label();
			this.tbOpacity = new System.Windows.Forms.TrackBar();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.tbOpacity)).BeginInit();
			this.SuspendLayout();
			// 
			// cbTitleOnly
			// 
			this.cbTitleOnly.Location = new System.Drawing.Point(16, 12);
			this.cbTitleOnly.Name = "cbTitleOnly";
			this.cbTitleOnly.Size = new System.Drawing.Size(200, 20);
			this.cbTitleOnly.TabIndex = 0;
			this.cbTitleOnly.Text = "Show title only";
			// 
			// cbTopMost
			// 
			this.cbTopMost.Location = new System.Drawing.Point(16, 36);
			this.cbTopMost.Name = "cbTopMost";
			this.cbTopMost.Size = new System.Drawing.Size(200, 20);
			this.cbTopMost.TabIndex = 1;
			this.cbTopMost.Text = "Top most";
			// 
			// cbUseToolbar
			// 
			this.cbUseToolbar.Location = new System.Drawing.Point(16, 60);
			this.cbUseToolbar.Name = "cbUseToolbar";
			this.cbUseToolbar.Size = new System.Drawing.Size(200, 20);
			this.cbUseToolbar.TabIndex = 2;
			this.cbUseToolbar.Text = "Show toolbar";
			// 
			// labelColor
			// 
			this.labelColor.Location = new System.Drawing.Point(16, 92);
			this.labelColor.Name = "labelColor";
			this.labelColor.Size = new System.Drawing.Size(64, 20);
			this.labelColor.Text = "Colour:";
			// 
			// btnColorPicker
			// 
			this.btnColorPicker.Location = new System.Drawing.Point(88, 88);
			this.btnColorPicker.Name = "btnColorPicker";
			this.btnColorPicker.Size = new System.Drawing.Size(64, 24);
			this.btnColorPicker.TabIndex = 3;
			this.btnColorPicker.Click += new System.EventHandler(this.btnColorPicker_Click);
			// 
			// labelOpacity
			// 
			this.labelOpacity.Location = new System.Drawing.Point(16, 128);
			this.labelOpacity.Name = "labelOpacity";
			this.labelOpacity.Size = new System.Drawing.Size(64, 20);
			this.labelOpacity.Text = "Opacity:";
			// 
			// tbOpacity
			// 
			this.tbOpacity.LargeChange = 10;
			this.tbOpacity.Location = new System.Drawing.Point(88, 120);
			this.tbOpacity.Maximum = 100;
			this.tbOpacity.Minimum = 20;
			this.tbOpacity.Name = "tbOpacity";
			this.tbOpacity.Size = new System.Drawing.Size(144, 45);
			this.tbOpacity.SmallChange = 5;
			this.tbOpacity.TabIndex = 4;
			this.tbOpacity.TickFrequency = 10;
			this.tbOpacity.Value = 100;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(64, 176);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 24);
			this.btnOK.TabIndex = 5;
			this.btnOK.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(152, 176);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 24);
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = "Cancel";
			// 
			// FormNoteConfig
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(244, 212);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.cbTitleOnly,
																		  this.cbTopMost,
																		  this.cbUseToolbar,
																		  this.labelColor,
																		  this.btnColorPicker,
																		  this.labelOpacity,
																		  this.tbOpacity,
																		  this.btnOK,
																		  this.btnCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormNoteConfig";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Note Settings";
			((System.ComponentModel.ISupportInitialize)(this.tbOpacity)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Opens the standard colour dialog at the button's current CenterColor and copies the
		/// choice back only on OK. Invalidate repaints the button so the new colour shows at once;
		/// a cancelled dialog leaves the colour as it was.
		/// </summary>
		private void btnColorPicker_Click(object sender, System.EventArgs e)
		{
			ColorDialog dlg = new ColorDialog();
			dlg.Color = btnColorPicker.CenterColor;
			if (dlg.ShowDialog(this) == DialogResult.OK)
			{
				btnColorPicker.CenterColor = dlg.Color;
				btnColorPicker.Invalidate();
			}
		}
	}
}
