/*
 * Checks holiday lookup on a Journal and the reminder rules of a TaskInfo. Each holiday is tried
 * on its day and on a nearby day that must give null. The reminder test changes one task step by
 * step, so each NextRemindTime depends on the state left by the lines before it. The assembly
 * attribute makes xUnit run tests one collection at a time, since tests replace the shared static
 * DiariumData state.
 */
using System;
using Diarium;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Diarium.Tests
{
    public class JournalTests
    {
        [Fact]
        public void HolidaysFallOnTheirDays()
        {
            Journal journal = new Journal();

            Assert.Equal("Christmas", journal.GetDateHoliday(new DateTime(2026, 12, 25)).Name);
            // The 2nd Sunday of May
            Assert.Equal("Mother's Day", journal.GetDateHoliday(new DateTime(2026, 5, 10)).Name);
            Assert.Equal("Mother's Day", journal.GetDateHoliday(new DateTime(2027, 5, 9)).Name);
            // May 3, 2026 is the first Sunday, one week before Mother's Day, so it gives null.
            Assert.Null(journal.GetDateHoliday(new DateTime(2026, 5, 3)));
            Assert.Equal("Easter Sunday", journal.GetDateHoliday(new DateTime(2026, 4, 5)).Name);
            Assert.Equal("Easter Sunday", journal.GetDateHoliday(new DateTime(2027, 3, 28)).Name);
            // April 5 is Easter only in 2026, so Easter is worked out for each year.
            Assert.Null(journal.GetDateHoliday(new DateTime(2027, 4, 5)));
            // Weekday holidays move with the year: the last Monday of May, the 1st Monday of
            // September, the 4th Thursday of November
            Assert.Equal("Memorial Day", journal.GetDateHoliday(new DateTime(2026, 5, 25)).Name);
            // In 2027 May ends on a Monday, so its last Monday is the 31st itself.
            Assert.Equal("Memorial Day", journal.GetDateHoliday(new DateTime(2027, 5, 31)).Name);
            Assert.Equal("Labor Day", journal.GetDateHoliday(new DateTime(2026, 9, 7)).Name);
            Assert.Equal("Thanksgiving Day", journal.GetDateHoliday(new DateTime(2026, 11, 26)).Name);
            Assert.Null(journal.GetDateHoliday(new DateTime(2026, 11, 27)));
        }

        [Fact]
        public void ReminderRules()
        {
            TaskInfo task = new TaskInfo(new DateTime(2026, 1, 31));
            task.ReminderTime = new DateTime(2026, 1, 31, 9, 0, 0);
            // A reminder time alone is not enough; Reminder must also be on.
            Assert.False(task.NeedRemind);

            task.Reminder = true;
            Assert.True(task.NeedRemind);
            // With no repetition and no last reminder, the next time is the reminder time itself.
            Assert.Equal(new DateTime(2026, 1, 31, 9, 0, 0), task.NextRemindTime);

            // A monthly task reminded on March 31 is next due on April 30, and keeps the 31st after
            task.Reoccurrence = Reoccurrence.Monthly;
            task.LastRemindTime = new DateTime(2026, 3, 31, 9, 0, 5);
            task.Reminder = true;
            Assert.Equal(new DateTime(2026, 4, 30, 9, 0, 0), task.NextRemindTime);
            // From April 30 the next reminder is May 31. The day comes back from the reminder's
            // 31st, not from the shortened April date, and the hour is the reminder's 9:00, not
            // 10:00.
            task.LastRemindTime = new DateTime(2026, 4, 30, 10, 0, 0);
            task.Reminder = true;
            Assert.Equal(new DateTime(2026, 5, 31, 9, 0, 0), task.NextRemindTime);

            task.Reoccurrence = Reoccurrence.Weekly;
            task.Reminder = true;
            // Weekly repetition keeps the reminder's weekday. January 31, 2026 is a Saturday and
            // the last reminder, April 30, is a Thursday, so the next one is Saturday, May 2.
            Assert.Equal(new DateTime(2026, 5, 2, 9, 0, 0), task.NextRemindTime);

            task.Reminder = false;
            Assert.False(task.NeedRemind);
        }
    }
}
