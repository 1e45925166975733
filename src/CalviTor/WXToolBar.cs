/*
 * Hosts sibling controls inside a WinForms toolbar. CollectControls matches each button's string
 * Tag against the parent's controls, turns the matching button into a separator, sets its length
 * to the control's width plus padding, moves the control onto it and records the index and width.
 * ReLayoutButtons puts back each recorded length that Win32API reports as changed, and runs on
 * every paint message, on resize and through a timer-shaped overload. Parent and Buttons must be
 * set before CollectControls runs.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Diarium;

namespace CalviTor {

    [ToolboxItem(false)]
    public class WXToolBar : ToolBar {

        /// <summary>
        /// Extra pixels added to each hosted control's width, used only by later CollectControls
        /// calls; an 80-pixel control with padding 3 gives a length of 83.
        /// </summary>
        public int padding = 3;      
        /// <summary>
        /// Holds ButtonLengthPair entries from the latest CollectControls, which clears it first so
        /// repeated calls don't stack entries.
        /// </summary>
        private ArrayList buttonLengthList = new ArrayList();

        public WXToolBar() {}

         [Category("WX")]
         public int Padding {
            get {
                return padding;
            }
            set {
                padding = value;
            }
        }

        /// <summary>
        /// Any exception, such as one from a null Parent, is caught and shown through
        /// Util.ShowError instead of propagating.
        /// </summary>
        public virtual void CollectControls() {
            try {
                buttonLengthList.Clear();

                // find all sibling controls whose Tag equals a button's Tag and move
                // them in the toolbar
                Control parent = this.Parent;
                string tag;
                foreach (ToolBarButton tbb in this.Buttons) {
                    // A Tag that isn't a string throws here and ends the whole collection through
                    // the catch below.
                    tag = (string)tbb.Tag;
                    if (tag != null) {
                        foreach (Control c in parent.Controls) {
                            if ((c != null) && (c.Tag != null) && ((string)c.Tag == tag)) {

                                tbb.Style = ToolBarButtonStyle.Separator;
                                Win32API.SetTBButtonLength(this.Handle,
                                                           this.Buttons.IndexOf(tbb),
                                                           c.ClientRectangle.Width + padding);
                                // Once the control is parented to the toolbar, the button's
                                // Rectangle is in the same coordinates, so its X and Y place the
                                // control over the slot.
                                c.Parent = this;
                                c.Location = new Point(tbb.Rectangle.X, tbb.Rectangle.Y);

                                // The index and width are kept so ReLayoutButtons can restore this
                                // length after the toolbar lays its buttons out again.
                                buttonLengthList.Add(new ButtonLengthPair(this.Buttons.IndexOf(tbb),
                                                                          c.ClientRectangle.Width + padding));
                            }
                        }
                    }
                }
            } catch (Exception ex) {
                Util.ShowError("WXToolBar.CollectControls error " + ex.ToString());
            }
        }

        /// <summary>
        /// Matches the System.Timers elapsed signature, so a timer can drive relayout.
        /// </summary>
        protected void ReLayoutButtons(Object sender, System.Timers.ElapsedEventArgs e) {
            ReLayoutButtons();
        }

        public void ReLayoutButtons() {
            try {
                foreach (ButtonLengthPair lengthPair in buttonLengthList) {
                    // Only lengths that differ are set again, so frequent calls from paint and
                    // resize change nothing when the layout already holds.
                    if (Win32API.GetTBButtonLength(this.Handle, lengthPair.button) != lengthPair.length) {
                        Win32API.SetTBButtonLength(this.Handle,
                                                   lengthPair.button,
                                                   lengthPair.length);
                    }
                }
            } catch (Exception ex) {
                Util.ShowError("WXToolBar.ReLayoutButtons error " + ex.ToString());
            }
        }

        protected override void WndProc(ref Message m) {
            if (m.Msg == 0x000F) {
                // WM_PAINT
                ReLayoutButtons();
            }

            // Relayout runs before the base paint handling, so the buttons are painted at the
            // recorded lengths.
            base.WndProc(ref m);
        }

        protected override void SetVisibleCore(bool value) {
            // Mono puts a child's window into its parent's only when the parent is shown with the
            // child visible, so the handle CollectControls made early would stay outside: a new
            // handle is made inside before the toolbar shows.
            if (value && !Visible && IsHandleCreated) {
                RecreateHandle();
            }
            base.SetVisibleCore(value);
        }

        protected override void OnResize(EventArgs e) {
            base.OnResize(e);
            // Mono's toolbar lays its buttons out anew on a resize and does not paint.
            ReLayoutButtons();
        }

        /// <summary>
        /// The index is the button's position in Buttons when collected, so adding or removing
        /// buttons later shifts which button an entry sizes.
        /// </summary>
        private struct ButtonLengthPair {

            public int button;
            public int length;

            public ButtonLengthPair(int button, 
                                    int length) {
                this.button = button;
                this.length = length;
            }
        }
    }
}
