/*
 * Turns a combo box into a drop-down list of installed font family names, each drawn in its own
 * typeface. Initialize must be called first: it lists the families that support the regular style
 * and keeps a parallel list with one Font slot per item. OnDrawItem creates a family's Font the
 * first time its item is drawn and reuses it afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;

namespace CalviTor
{
    /// <summary>
    /// WXFontComboBox 的摘要说明。
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    public class WXFontComboBox : System.Windows.Forms.ComboBox
    {
        /// <summary>
        /// fontList[i] caches the Font for Items[i]; the two lists must stay the same length and
        /// order.
        /// </summary>
        private InstalledFontCollection ifc;
        private ArrayList fontList;

        public WXFontComboBox()
        {
        }

        public void Initialize()
        {
            try
            {
                ifc = new InstalledFontCollection();
                fontList = new ArrayList();
                base.Items.Clear();


                foreach (FontFamily family in ifc.Families)
                {
                    // Families without a regular style are skipped, since the Font constructor in
                    // OnDrawItem requests the regular style.
                    if (family.IsStyleAvailable(FontStyle.Regular))
                    {
                        base.Items.Add(family.Name);
                        fontList.Add(null);
                    }
                }
                base.DrawMode = DrawMode.OwnerDrawFixed;
                base.DropDownStyle = ComboBoxStyle.DropDownList;
                // If no family qualifies there is no item 0, and the catch below reports the
                // exception.
                SelectedIndex = 0;
            }
            catch (Exception msg)
            {
                Diarium.Util.ShowError("WXFontComboBox.Initialize Error " + msg.ToString());
            }
        }

        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            e.ItemWidth = base.ClientRectangle.Width;
            e.ItemHeight = base.ClientRectangle.Height;
            base.OnMeasureItem(e);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            Graphics g = e.Graphics;
            using (SolidBrush backBrush = new SolidBrush(e.BackColor))
                g.FillRectangle(backBrush, e.Bounds);
            int index = e.Index;
            if (index == -1)
            {
                return;
            }
            string strText = (string)base.Items[index];
            if (fontList[index] == null)
            {
                // Created once at the item height minus 2 pixels; later height changes keep the
                // cached size.
                fontList[index] = new System.Drawing.Font(strText, e.Bounds.Height - 2, GraphicsUnit.Pixel);
            }
            Font theFont = (Font)fontList[index];
            using (SolidBrush textBrush = new SolidBrush(e.ForeColor))
                g.DrawString(strText, theFont, textBrush, e.Bounds);
        }
    }
}
