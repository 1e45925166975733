/*
 * Drives the main window's calendar through its handlers. Ask calls the flag-mark handler
 * directly, as the calendar would. The tests check that a day's flag, mark shape, mark colour and
 * holiday text follow from the journal and holidays, that the hover tip names holidays only, and
 * how much a year change repaints.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CalviTor;
using Xunit;

namespace Diarium.Tests
{
    public class CalendarTests
    {
        /// <summary>
        /// Passes fresh event arguments for one date to the form's handler and returns them, so the
        /// test can read what the handler filled in.
        /// </summary>
        static WXCalendar.GetDateFlagMarkEventArgs Ask(FormMain form, DateTime date)
        {
            WXCalendar.GetDateFlagMarkEventArgs e = new WXCalendar.GetDateFlagMarkEventArgs(date);
            form.calendar_OnGetDateFlagMark(form.calendar, e);
            return e;
        }

        [Fact]
        public void DaysAnswerTheCalendarWithTheirMarksAndHolidays()
        {
            using (FormMain form = WinFormsTest.NewMainWindow())
            {
                DateTime day = new DateTime(2026, 12, 7);
                form.calendar.SelectedDate = day;
                WXCalendar.GetDateFlagMarkEventArgs e = Ask(form, day);
                Assert.Equal(DateFlag.None, e.dateFlag);
                Assert.Null(e.holidayText);

                form.editorView.TextBox.Text = "an entry";
                // Leaving the day is what stores the typed text, so the day reports a note only
                // after this switch.
                form.calendar.SelectedDate = day.AddDays(1);
                Assert.Equal(DateFlag.Note, Ask(form, day).dateFlag);

                // The Day menu marks the selected day, which keeps its entry without text
                form.calendar.SelectedDate = day.AddDays(2);
                form.menuItemImportant.PerformClick();
                form.menuItemMark.MenuItems[(int)DateMarkShape.EllipseFill].PerformClick();
                DiariumData.Journal[day.AddDays(2)].MarkColor = Color.Red;
                form.calendar.SelectedDate = day;
                e = Ask(form, day.AddDays(2));
                Assert.Equal(DateFlag.ImportantNote, e.dateFlag);
                Assert.Equal(DateMarkShape.EllipseFill, e.markShape);
                Assert.Equal(Color.Red, e.markColor);

                Assert.Equal("Christmas", Ask(form, new DateTime(2026, 12, 25)).holidayText);
            }
        }

        [Fact]
        public void TipShowsTheHolidayUnderThePointer()
        {
            using (FormMain form = WinFormsTest.NewMainWindow())
            {
                form.calendar.SelectedDate = new DateTime(2026, 12, 14);
                form.Show();
                WinFormsTest.Pump();

                Point christmas = Point.Empty, other = Point.Empty;
                DateTime date;
                // Scans the calendar on a 5-pixel grid and keeps the last point that maps to each
                // of two dates. The mouse moves below then land on a holiday cell and on a plain
                // cell; a point stays Empty if its date is not shown.
                for (int x = 0; x < form.calendar.Width; x += 5)
                    for (int y = 0; y < form.calendar.Height; y += 5)
                        if (form.calendar.GetDateFromPosition(x, y, out date))
                        {
                            if (date == new DateTime(2026, 12, 25))
                                christmas = new Point(x, y);
                            if (date == new DateTime(2026, 12, 24))
                                other = new Point(x, y);
                        }

                WinFormsTest.Raise(form.calendar, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, christmas.X, christmas.Y, 0));
                Assert.True(form.smallTip.Visible);
                Assert.Equal("Christmas", form.smallTip.TipText);
                WinFormsTest.Raise(form.calendar, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, other.X, other.Y, 0));
                Assert.False(form.smallTip.Visible);

                // The same day of another year repaints the whole calendar, header included
                Rectangle repainted = Rectangle.Empty;
                // Unions every invalidated rectangle, so the check sees the whole area repainted
                // by the year change and not just the last piece.
                form.calendar.Invalidated += delegate(object sender, InvalidateEventArgs e)
                {
                    repainted = Rectangle.Union(repainted, e.InvalidRect);
                };
                form.calendar.SelectedDate = new DateTime(2025, 12, 14);
                Assert.Equal(form.calendar.ClientRectangle, repainted);
            }
        }
    }
}
