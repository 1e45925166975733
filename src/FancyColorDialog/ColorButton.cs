using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


namespace FancyColorDialog
{
	/// <summary>
	/// A button painted as a colour swatch with a small drop-down arrow on the right.
	/// </summary>
	public class ColorButton : Button
	{
		private Color centerColor;
		
		public ColorButton() 
		{
			//Listen for mouse enter/leave events to support "Hot" appearance on buttons
			this.MouseEnter += new EventHandler(OnMouseEnter);
			this.MouseLeave += new EventHandler(OnMouseLeave);
			this.MouseUp += new MouseEventHandler(OnMouseUp);
			//Listen for paint events so we can draw the "hot" rectangle, the focus rectangle and the arrow
			this.Paint += new PaintEventHandler(ButtonPaint);

		}
		public Color CenterColor 
		{
			get 
			{return this.centerColor;}
			set 
			{this.centerColor = value;}

		}
		private void OnMouseEnter(object sender, EventArgs e) 
		{
			this.Invalidate();
		}
		private void OnMouseLeave(object sender, EventArgs e) 
		{
			this.Invalidate();
		}
		private void OnMouseUp(object sender, MouseEventArgs e) 
		{
			this.Invalidate();
		}
		private void ButtonPaint(object sender, PaintEventArgs e) 
		{
			Graphics g = e.Graphics;
			Rectangle r = this.ClientRectangle;
			byte diff = 4;
			byte arrowSize = 15;
			// The swatch is inset 4 px on the left, top and bottom and leaves 15 px for the arrow.
			// The -1 allows for DrawRectangle drawing one pixel past the size. E.g. 80x24 gives a
			// 60x15 swatch at (4,4).
			Rectangle r2 = new Rectangle(r.Left+diff , r.Top+diff,r.Width -diff - arrowSize -1,r.Height-diff*2-1);
			//draw the solid color
			SolidBrush b = new SolidBrush (this.centerColor);
			g.FillRectangle(b,r2);
			//draw the border
			Pen p = new Pen(Color.Black);
			g.DrawRectangle(p,r2);
			//draw the arrow
			Point p1 = new Point(r.Width-9,r.Height/2-1);
			Point p2 = new Point(r.Width-5,r.Height/2-1);
			g.DrawLine(p,p1,p2);

			p1 = new Point(r.Width-8,r.Height/2);
			p2 = new Point(r.Width-6,r.Height/2);
			g.DrawLine(p,p1,p2);

			p1 = new Point(r.Width-7,r.Height/2);
			p2 = new Point(r.Width-7,r.Height/2+1);
			g.DrawLine(p,p1,p2);

			//draw left border line
			p.Dispose();
			p = new Pen(SystemColors.ControlDark);
			// A dark line next to a light one gives an etched separator between the swatch and the
			// arrow.
			p1 = new Point(r.Width-12,4);
			p2 = new Point (r.Width-12,r.Height-5);
			g.DrawLine(p,p1,p2);

			//draw right border line
			p.Dispose();
			p = new Pen(SystemColors.ControlLightLight);
			p1 = new Point(r.Width-11,4);
			p2 = new Point(r.Width-11,r.Height-5);
			g.DrawLine(p,p1,p2);
			p.Dispose();
			b.Dispose();
		}
		
	}
}
