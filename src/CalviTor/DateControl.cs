/*
 * Declares date flag and mark shape enums, plus the delegate type for image list popup events.
 */
using System.Windows.Forms;

namespace CalviTor {
    public enum DateFlag { None, Normal, Note, ImportantNote };
    public enum DateMarkShape { None, Ellipse, EllipseFill, Rect, RectFill };

    public delegate void ImageListPopupEventHandler(object sender, ImageListPopupEventArgs ilpea);
}
