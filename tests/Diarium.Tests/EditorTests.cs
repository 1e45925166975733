/*
 * Checks the editor side of the window and the rich text helpers. Text is kept per day as the
 * calendar moves. The Edit menu follows the selection, and the size box resizes each font in a
 * selection. Win32API calls change one attribute of a mixed selection, toolbar boxes match their
 * button slots, and the picture popup reports clicks and closes. FontAt reads a character's font
 * from its own RTF, and AssertFont compares face, size and style at once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CalviTor;
using Xunit;

namespace Diarium.Tests
{
    public class EditorTests
    {
        [Fact]
        public void DaySwitchKeepsEachDaysText()
        {
            using (FormMain form = WinFormsTest.NewMainWindow())
            {
                RichTextBox box = form.editorView.TextBox;
                DateTime first = form.calendar.SelectedDate;
                DateTime second = first.AddDays(1);

                box.Text = "first day";
                // Switching days stores the typed text and clears the box for the new day.
                form.calendar.SelectedDate = second;
                Assert.Equal("", box.Text);
                Assert.NotNull(DiariumData.Journal[first]);
                // A day left without text gets no entry
                form.calendar.SelectedDate = first;
                Assert.False(DiariumData.Journal.DailyTable.ContainsKey(second));
                Assert.Equal("first day", box.Text);

                // Clearing the first day's text removes its stored entry once the day is left.
                box.Clear();
                form.calendar.SelectedDate = second;
                Assert.False(DiariumData.Journal.DailyTable.ContainsKey(first));
            }
        }

        [Fact]
        public void EditMenuFollowsSelection()
        {
            using (FormMain form = WinFormsTest.NewMainWindow())
            {
                form.Show();
                RichTextBox box = form.editorView.TextBox;
                box.Text = "some text";
                // The editor tells the window when the user moves the selection
                box.Select(0, 4);
                WinFormsTest.Raise(box, "OnSelectionChanged", EventArgs.Empty);
                Assert.True(form.menuItemCut.Enabled && form.menuItemCopy.Enabled);
                box.Select(2, 0);
                // A zero-length selection is only a caret, so Cut and Copy turn off together.
                WinFormsTest.Raise(box, "OnSelectionChanged", EventArgs.Empty);
                Assert.False(form.menuItemCut.Enabled || form.menuItemCopy.Enabled);
            }
        }

        [Fact]
        public void SizeTypedIntoTheSizeBoxApplies()
        {
            using (FormMain form = WinFormsTest.NewMainWindow())
            {
                form.Show();
                RichTextBox box = form.editorView.TextBox;
                box.Text = "some text";
                box.Select(0, 1);
                // Gives the first character a different font, so the later selection of four
                // characters holds mixed fonts.
                box.SelectionFont = new Font("DejaVu Serif", 10);
                box.Select(0, 4);
                ComboBox size = (ComboBox)form.editorView.Controls.Find("comboBoxSize", true)[0];
                size.Text = "13";
                // The box keeps the typed text while each font of the selection gets the size
                Assert.Equal("13", size.Text);
                Assert.Equal(13, FontAt(box, 0).Size);
                Assert.Equal(13, FontAt(box, 3).Size);
                // Character 4 lies outside the selection and keeps its own size.
                Assert.NotEqual(13, FontAt(box, 4).Size);
                // Neither text that is not a number nor a size of 0 changes the fonts.
                size.Text = "big";
                Assert.Equal(13, FontAt(box, 0).Size);
                size.Text = "0";
                Assert.Equal(13, FontAt(box, 0).Size);
            }
        }

        // Read from the character's RTF: Mono's SelectionFont gives the last character the
        // font of the one before it
        static Font FontAt(RichTextBox box, int index)
        {
            // Changes the caller's selection to the one character. It then loads that character's
            // RTF into a fresh box, where it is the first character, and reads the font there.
            box.Select(index, 1);
            using (RichTextBox one = new RichTextBox())
            {
                one.Rtf = box.SelectedRtf;
                one.Select(0, 1);
                return one.SelectionFont;
            }
        }

        static void AssertFont(Font font, string name, float size, FontStyle style)
        {
            Assert.Equal(name, font.Name);
            Assert.Equal(size, font.Size);
            Assert.Equal(style, font.Style);
        }

        [Fact]
        public void RichTextCallsChangeOneAttributeOfAMixedSelection()
        {
            using (Form form = new Form())
            {
                RichTextBox box = new RichTextBox();
                form.Controls.Add(box);
                form.Show();
                box.Text = "abcdef";
                // Builds three runs with different face, size and style: characters 0–2, 3–4 and
                // 5.
                box.Select(0, 3);
                box.SelectionFont = new Font("DejaVu Serif", 14, FontStyle.Italic);
                box.Select(3, 2);
                box.SelectionFont = new Font("DejaVu Sans", 10, FontStyle.Regular);
                box.Select(5, 1);
                box.SelectionFont = new Font("DejaVu Sans Mono", 12, FontStyle.Underline);
                IntPtr h = box.Handle;

                // Each call below sets one attribute over its selection and keeps every
                // character's other attributes. The first call also leaves the selection itself
                // unchanged.
                box.Select(1, 5);
                Win32API.SetRichTextSelectionBold(h, true);
                Assert.Equal(1, box.SelectionStart);
                Assert.Equal(5, box.SelectionLength);
                AssertFont(FontAt(box, 5), "DejaVu Sans Mono", 12, FontStyle.Bold | FontStyle.Underline);
                box.Select(1, 5);
                Win32API.SetRichTextSelectionItalic(h, false);
                box.Select(1, 5);
                Win32API.SetRichTextSelectionUdLine(h, true);
                // Character 0 lies outside every selection and stays italic. Characters 1 and 3
                // lose italic but keep their own face and size.
                AssertFont(FontAt(box, 0), "DejaVu Serif", 14, FontStyle.Italic);
                AssertFont(FontAt(box, 1), "DejaVu Serif", 14, FontStyle.Bold | FontStyle.Underline);
                AssertFont(FontAt(box, 3), "DejaVu Sans", 10, FontStyle.Bold | FontStyle.Underline);

                // Size 20 over characters 2 and 3 crosses the Serif/Sans border. Each keeps its
                // face, and character 4 keeps 10.
                box.Select(2, 2);
                Win32API.SetRichTextSelectionFontSize(h, 20);
                AssertFont(FontAt(box, 2), "DejaVu Serif", 20, FontStyle.Bold | FontStyle.Underline);
                AssertFont(FontAt(box, 3), "DejaVu Sans", 20, FontStyle.Bold | FontStyle.Underline);
                AssertFont(FontAt(box, 4), "DejaVu Sans", 10, FontStyle.Bold | FontStyle.Underline);

                // The face change over 0–2 keeps character 0's size 14 and italic and character
                // 2's size 20. Character 3 lies outside and keeps DejaVu Sans.
                box.Select(0, 3);
                Win32API.SetRichTextSelectionFontFace(h, "DejaVu Sans Mono");
                AssertFont(FontAt(box, 0), "DejaVu Sans Mono", 14, FontStyle.Italic);
                AssertFont(FontAt(box, 2), "DejaVu Sans Mono", 20, FontStyle.Bold | FontStyle.Underline);
                AssertFont(FontAt(box, 3), "DejaVu Sans", 20, FontStyle.Bold | FontStyle.Underline);
            }
        }

        [Fact]
        public void ToolbarBoxesSitInTheirOwnSlots()
        {
            using (Form form = new Form())
            {
                form.ClientSize = new Size(800, 300);
                EditorViewWithToolbar editor = new EditorViewWithToolbar();
                editor.Dock = DockStyle.Fill;
                form.Controls.Add(editor);
                form.Show();
                WinFormsTest.Pump();

                // Takes the last WXToolBar among the editor's children; the slot checks then run
                // on its hosted boxes.
                WXToolBar bar = null;
                foreach (Control c in editor.Controls)
                    if (c is WXToolBar)
                        bar = (WXToolBar)c;
                AssertSlots(bar);

                // A new layout of the toolbar is undone at its next paint
                form.ClientSize = new Size(760, 300);
                WinFormsTest.Pump();
                AssertSlots(bar);
            }
        }

        static void AssertSlots(WXToolBar bar)
        {
            Assert.Equal(3, bar.Controls.Count);
            foreach (Control box in bar.Controls)
            {
                foreach (ToolBarButton button in bar.Buttons)
                {
                    // The button whose Tag matches the box's Tag is that box's slot. It must start
                    // at the box's left edge and be as wide as the box plus the bar's padding.
                    // Every other button must stay clear of the box.
                    if ((string)button.Tag == (string)box.Tag)
                    {
                        Assert.Equal(box.Width + bar.Padding, button.Rectangle.Width);
                        Assert.Equal(button.Rectangle.X, box.Left);
                    }
                    else
                    {
                        Assert.False(button.Rectangle.IntersectsWith(box.Bounds), box.Tag + " covers a button");
                    }
                }
            }
        }

        [Fact]
        public void PopupReportsTheClickedPictureAndCloses()
        {
            ImageList list = new ImageList();
            for (int i = 0; i < 3; ++i)
                list.Images.Add(new Bitmap(16, 16));

            ImageListPopup popup = new ImageListPopup();
            popup.Init(list, 4, 4, 2, 2);
            // Stays -1 unless ItemClick fires, so the first check also proves that a click on an
            // empty cell raises no event.
            int chosen = -1;
            popup.ItemClick += delegate(object sender, ImageListPopupEventArgs e) { chosen = e.SelectedItem; };
            popup.Show(100, 100);
            WinFormsTest.Pump();

            // Picture 2 is the first of the second row; the empty cell after it is no picture
            WinFormsTest.Raise(popup, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 30, 30, 0));
            WinFormsTest.Raise(popup, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 30, 30, 0));
            Assert.Equal(-1, chosen);
            Assert.True(popup.Visible);
            WinFormsTest.Raise(popup, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 30, 0));
            WinFormsTest.Raise(popup, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 10, 30, 0));
            Assert.Equal(2, chosen);
            Assert.False(popup.Visible);
        }

        [Fact]
        public void PopupClosesOnEscapeAndOnAClickElsewhere()
        {
            ImageList list = new ImageList();
            list.Images.Add(new Bitmap(16, 16));
            using (Form other = new Form())
            {
                other.Show();
                ImageListPopup popup = new ImageListPopup();
                popup.Init(list, 4, 4, 2, 2);
                popup.Show(100, 100);
                // Escape alone hides the popup, with no click needed.
                WinFormsTest.Raise(popup, "OnKeyDown", new KeyEventArgs(Keys.Escape));
                Assert.False(popup.Visible);

                popup = new ImageListPopup();
                popup.Init(list, 4, 4, 2, 2);
                popup.Show(100, 100);
                // The same message code goes through the popup's message filter twice. Aimed at
                // the popup's own handle, it leaves the popup open; aimed at another window's
                // handle, it closes the popup.
                Message click = Message.Create(popup.Handle, 0x0201, IntPtr.Zero, IntPtr.Zero);
                popup.PreFilterMessage(ref click);
                Assert.True(popup.Visible);
                click = Message.Create(other.Handle, 0x0201, IntPtr.Zero, IntPtr.Zero);
                popup.PreFilterMessage(ref click);
                Assert.False(popup.Visible);
            }
        }
    }
}
