/*
 * Turns a combo box into a drop-down list of colour swatches. Initialize must be called before
 * use: it switches to owner drawing, fills the items with 26 Color values and selects the first.
 * OnDrawItem then paints each item as a filled rectangle of its colour. An exception during setup
 * is shown through Diarium.Util.ShowError rather than passed on.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace CalviTor
{
    /// <summary>
    /// WXColorComboBox 的摘要说明。
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    public class WXColorComboBox : System.Windows.Forms.ComboBox
    {
        public WXColorComboBox()
        {
        }

        public void Initialize()
        {
            try
            {
                // Owner drawing routes item painting to OnDrawItem; DropDownList keeps the user
                // from typing text that is not a Color.
                base.DrawMode = DrawMode.OwnerDrawFixed;
                base.DropDownStyle = ComboBoxStyle.DropDownList;
                base.Items.Clear();
                base.Items.Add(Color.Black);
                base.Items.Add(Color.Red);
                base.Items.Add(Color.Blue);
                base.Items.Add(Color.Green);
                base.Items.Add(Color.Navy);
                base.Items.Add(Color.AliceBlue);
                base.Items.Add(Color.Yellow);
                base.Items.Add(Color.Aqua);
                base.Items.Add(Color.Bisque);
                base.Items.Add(Color.Crimson);
                base.Items.Add(Color.CornflowerBlue);
                base.Items.Add(Color.Chartreuse);
                base.Items.Add(Color.IndianRed);
                base.Items.Add(Color.Indigo);
                base.Items.Add(Color.LightBlue);
                base.Items.Add(Color.Lavender);
                base.Items.Add(Color.LavenderBlush);
                base.Items.Add(Color.LawnGreen);
                base.Items.Add(Color.YellowGreen);
                base.Items.Add(Color.HotPink);
                base.Items.Add(Color.Wheat);
                base.Items.Add(Color.White);
                base.Items.Add(Color.WhiteSmoke);
                base.Items.Add(Color.Violet);
                base.Items.Add(Color.Firebrick);
                base.Items.Add(Color.BlanchedAlmond);
                // Selects Black, the first item.
                SelectedIndex = 0;
            }
            catch (Exception msg)
            {
                Diarium.Util.ShowError("WXColorComboBox.Initialize Error " + msg.ToString());
            }
        }

        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            // Item size follows the control's client area.
            e.ItemWidth = base.ClientRectangle.Width;
            e.ItemHeight = base.ClientRectangle.Height;
            base.OnMeasureItem(e);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            Graphics g = e.Graphics;
            using (SolidBrush backBrush = new SolidBrush(e.BackColor))
                g.FillRectangle(backBrush, e.Bounds);
            // Index -1 means there is no item to draw, so only the background is painted.
            if (e.Index == -1)
            {
                return;
            }

            Rectangle rectItem = new Rectangle(e.Bounds.Location, e.Bounds.Size);
            rectItem.Inflate(-3, -3);

            // Items must be Color values as added by Initialize. The swatch is inset 3 pixels so
            // the background colour shows around it as a frame.
            using (SolidBrush colorBrush = new SolidBrush((Color)base.Items[e.Index]))
                g.FillRectangle(colorBrush, rectItem);
        }
    }
}
