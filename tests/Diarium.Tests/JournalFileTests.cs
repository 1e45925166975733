/*
 * Checks saving and reopening a journal file in a temporary directory. The saved path is stored in
 * the options, and a new FormMain opens that file and restores its open note by itself. A file
 * that is not a journal is reported, and the current journal and text stay. Dispose puts the
 * earlier options back and deletes the directory.
 */
using System;
using System.IO;
using Xunit;

namespace Diarium.Tests
{
    public class JournalFileTests : IDisposable
    {
        // The options as the registry holds them, written back after each test
        readonly DiariumOptions registryOptions = new DiariumOptions();
        readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public JournalFileTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // Restores the options object taken before the test, since saving changes the settings
            // that later tests would read.
            DiariumData.Options = registryOptions;
            Directory.Delete(dir, true);
        }

        [Fact]
        public void SavedJournalOpensAtTheNextStart()
        {
            string path = Path.Combine(dir, "diary.dat");
            DateTime first, second;
            using (FormMain form = WinFormsTest.NewMainWindow())
            {
                first = form.calendar.SelectedDate;
                second = first.AddDays(-1);
                form.editorView.TextBox.Text = "first day";
                form.calendar.SelectedDate = second;
                form.editorView.TextBox.Text = "second day";
                // The first Notes menu item opens a note window, which becomes the first entry of
                // noteForms.
                form.menuItemNotes.MenuItems[0].PerformClick();
                FormNote note = (FormNote)form.noteForms[0];
                WinFormsTest.Find<System.Windows.Forms.RichTextBox>(note).Text = "open note";
                Assert.True(form.SaveJournal(path));
                note.Dispose();
                Assert.Equal("diary.dat", form.Text);
            }
            // Saving writes just the one named file into the directory.
            Assert.Equal(new string[] { path }, Directory.GetFiles(dir));
            Assert.True(DiariumData.Options.AutoLoadDataFile);
            // A fresh DiariumOptions, built like registryOptions, already carries the saved path.
            Assert.Equal(path, new DiariumOptions().AutoLoadDataFileName);

            // A new start opens the file by itself, and the note that was open
            DiariumData.Journal = new Journal();
            DiariumData.Options.RestoreLastOpenedNotes = true;
            using (FormMain form = new FormMain())
            {
                Assert.Equal("diary.dat", form.Text);
                FormNote note = (FormNote)Assert.Single(form.noteForms);
                Assert.Equal("open note", note.Text);
                note.Dispose();
                // The reopened window shows the first day's text. It starts on the day the first
                // window started on, not on the day selected at saving.
                Assert.Equal("first day", form.editorView.TextBox.Text);
                form.calendar.SelectedDate = second;
                Assert.Equal("second day", form.editorView.TextBox.Text);
            }
        }

        [Fact]
        public void UnreadableFileIsReportedAndTheJournalStays()
        {
            string path = Path.Combine(dir, "notes.txt");
            File.WriteAllText(path, "not a journal");
            using (FormMain form = WinFormsTest.NewMainWindow())
            {
                Journal journal = DiariumData.Journal;
                form.editorView.TextBox.Text = "kept";
                bool opened = true;
                // The helper runs the open, dismisses the message box it raises and returns that
                // box's caption.
                string caption = WinFormsTest.CloseMessageBox(delegate { opened = form.OpenJournal(path); });

                Assert.False(opened);
                Assert.Equal("Diarium.NET", caption);
                // A failed open keeps the same journal object, the editor's text and the
                // "Untitled" title.
                Assert.Same(journal, DiariumData.Journal);
                Assert.Equal("kept", form.editorView.TextBox.Text);
                Assert.Equal("Untitled", form.Text);
            }
        }
    }
}
