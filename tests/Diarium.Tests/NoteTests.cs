/*
 * Drives FormMain and FormNote through the WinFormsTest helpers, as a user would. The first test
 * adds a note from the Notes menu and edits it. It then closes the note and reopens it from the
 * rebuilt menu, checking that the same NoteItem comes back each time. The second test folds a note
 * to its title and flushes it, then reopens it in a new window. This checks that the unfolded
 * height survives in the item across windows.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace Diarium.Tests
{
    public class NoteTests
    {
        [Fact]
        public void NewNoteIsClosedAndReopenedFromTheNotesMenu()
        {
            using (FormMain form = WinFormsTest.NewMainWindow())
            {
                // The first Notes menu item adds a note and opens its window as noteForms[0].
                form.menuItemNotes.MenuItems[0].PerformClick();
                FormNote note = (FormNote)form.noteForms[0];
                NoteItem item = note.NoteItem;
                // The window edits the very object held first in the journal's note list, so edits
                // reach the journal.
                Assert.Same(item, DiariumData.Journal.NoteList[0]);
                WinFormsTest.Find<RichTextBox>(note).Text = "Shopping\nmilk";
                // The window title follows the first line of the text box.
                Assert.Equal("Shopping", note.Text);

                // The menu lists the open note by its edited first line
                WinFormsTest.Raise(form.menuItemNotes, "OnPopup", EventArgs.Empty);
                // The note entry comes after two fixed items, so it sits at index 2.
                Assert.Equal(3, form.menuItemNotes.MenuItems.Count);
                Assert.Equal("Shopping", form.menuItemNotes.MenuItems[2].Text);

                note.Close();
                Assert.Empty(form.noteForms);
                // Closing takes the window out of noteForms and clears the item's opened flag.
                Assert.False(item.opened);

                // A closed note still gets an entry when the menu is rebuilt.
                WinFormsTest.Raise(form.menuItemNotes, "OnPopup", EventArgs.Empty);
                MenuItem noteItem = form.menuItemNotes.MenuItems[2];
                noteItem.PerformClick();
                note = (FormNote)form.noteForms[0];
                // Reopening shows the same item again, with its title and text restored.
                Assert.Same(item, note.NoteItem);
                Assert.Equal("Shopping", note.Text);
                Assert.Equal("Shopping\nmilk", WinFormsTest.Find<RichTextBox>(note).Text);

                // An open note is brought to the front, not opened twice
                noteItem.PerformClick();
                Assert.Single(form.noteForms);
                note.Close();
            }
        }

        [Fact]
        public void FlushOfAFoldedNoteKeepsItsUnfoldedHeight()
        {
            NoteItem item = new NoteItem();
            item.keepHeight = 250;
            using (FormNote note = new FormNote(item, true))
            {
                note.Show();
                note.NoteTitleOnly = true;
                // Folding to the title only shrinks the window below 100 pixels.
                Assert.True(note.Height < 100);
                note.Flush();
                Assert.True(item.titleOnly);
                // Flush stores the folded state but keeps 250 as the height, not the folded one.
                Assert.Equal(250, item.keepHeight);
            }

            // Opened again it is folded, and unfolds to that height
            using (FormNote note = new FormNote(item, false))
            {
                note.Show();
                Assert.True(note.Height < 100);
                note.NoteTitleOnly = false;
                // Unfolding sets the height from keepHeight.
                Assert.Equal(250, note.Height);

                // A click on the corner grip without a drag keeps the unfolded size
                PictureBox grip = WinFormsTest.Find<PictureBox>(note);
                // Down and up are raised at the same point with no move between them.
                MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0);
                WinFormsTest.Raise(grip, "OnMouseDown", click);
                WinFormsTest.Raise(grip, "OnMouseUp", click);
                Assert.Equal(250, note.Height);
            }
        }
    }
}
