using System;
using System.Drawing;
using System.Windows.Forms;

namespace CalviTor
{
	public class ImageListPopupEventArgs : EventArgs
	{
		private int selectedItem;

		public ImageListPopupEventArgs(int selectedItem)
		{
			this.selectedItem = selectedItem;
		}

		/// <summary>
		/// Index of the clicked picture in the image list
		/// </summary>
		public int SelectedItem
		{
			get { return selectedItem; }
		}
	}

	/// <summary>
	/// Borderless popup that shows the pictures of an image list in a grid. A click on a
	/// picture raises ItemClick and closes it; so does losing the focus or Escape, without
	/// the event.
	/// </summary>
	public class ImageListPopup : System.Windows.Forms.Form, IMessageFilter
	{
		private ImageList imageList;
		private int hSpace;
		private int vSpace;
		private int columns;
		private int rows;
		private bool enableDragDrop = false;
		private int downItem = -1;
		private Point downPoint;
		private bool closed = false;

		public event ImageListPopupEventHandler ItemClick;

		public ImageListPopup()
		{
			this.FormBorderStyle = FormBorderStyle.None;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.KeyPreview = true;
			this.BackColor = SystemColors.Window;
		}

		public bool EnableDragDrop
		{
			get { return enableDragDrop; }
			set { enableDragDrop = value; }
		}

		public void Init(ImageList list, int hSpace, int vSpace, int columns, int rows)
		{
			this.imageList = list;
			this.hSpace = hSpace;
			this.vSpace = vSpace;
			this.columns = columns;
			this.rows = rows;
			this.ClientSize = new Size(columns * (list.ImageSize.Width + hSpace) + hSpace,
				rows * (list.ImageSize.Height + vSpace) + vSpace);
		}

		/// <summary>
		/// Opens the popup with its top-left corner at the given screen point
		/// </summary>
		public void Show(int x, int y)
		{
			this.Location = new Point(x, y);
			Show();
			Activate();
			Focus();
			Application.AddMessageFilter(this);
		}

		/// <summary>
		/// A click in another window of the program closes the popup
		/// </summary>
		public bool PreFilterMessage(ref Message m)
		{
			const int WM_LBUTTONDOWN = 0x0201, WM_RBUTTONDOWN = 0x0204;
			if ((m.Msg == WM_LBUTTONDOWN || m.Msg == WM_RBUTTONDOWN) && m.HWnd != Handle)
				ClosePopup();
			return false;
		}

		private Rectangle GetItemRect(int index)
		{
			int w = imageList.ImageSize.Width + hSpace;
			int h = imageList.ImageSize.Height + vSpace;
			return new Rectangle(hSpace + (index % columns) * w, vSpace + (index / columns) * h,
				imageList.ImageSize.Width, imageList.ImageSize.Height);
		}

		private int GetItemAt(int x, int y)
		{
			for (int i = 0; i < imageList.Images.Count && i < columns * rows; ++i)
			{
				if (GetItemRect(i).Contains(x, y))
					return i;
			}
			return -1;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.Raised);
			for (int i = 0; i < imageList.Images.Count && i < columns * rows; ++i)
			{
				Rectangle r = GetItemRect(i);
				imageList.Draw(e.Graphics, r.X, r.Y, i);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			downItem = GetItemAt(e.X, e.Y);
			downPoint = new Point(e.X, e.Y);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (enableDragDrop && downItem != -1 && e.Button == MouseButtons.Left
				&& (Math.Abs(e.X - downPoint.X) > SystemInformation.DragSize.Width / 2
				|| Math.Abs(e.Y - downPoint.Y) > SystemInformation.DragSize.Height / 2))
			{
				int item = downItem;
				downItem = -1;
				DoDragDrop(imageList.Images[item], DragDropEffects.Copy);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			int item = GetItemAt(e.X, e.Y);
			if (item != -1 && item == downItem)
			{
				if (ItemClick != null)
					ItemClick(this, new ImageListPopupEventArgs(item));
				ClosePopup();
			}
			downItem = -1;
		}

		protected override void OnDeactivate(EventArgs e)
		{
			base.OnDeactivate(e);
			ClosePopup();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.KeyCode == Keys.Escape)
				ClosePopup();
		}

		// Closing takes the focus away, which would close it again
		private void ClosePopup()
		{
			if (closed)
				return;
			closed = true;
			Application.RemoveMessageFilter(this);
			Close();
		}
	}
}
