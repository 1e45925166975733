/*
 * Describes a holiday by one of three rules and turns it into a date for any year. The constructor
 * sets the rule: a fixed month and day, the nth weekday of a month, or Easter Sunday. GetDayAtYear
 * reads only the fields that rule uses. Serialization writes and reads all six fields under fixed
 * key names, whichever rule is set.
 */
using System;
using System.Runtime.Serialization;

namespace Diarium
{
    /// <summary>
    /// A holiday: a fixed date, the nth weekday of a month, or Easter Sunday
    /// </summary>
    [Serializable()]
    public class HolidayItem : ISerializable
    {
        private string name;
        private HolidayItemType type;
        private int month;
        /// <summary>
        /// This field and month stay 0 for the Week and Easter rules; only Regular reads them.
        /// </summary>
        private int day;            // day of the month (Regular)
        private int occurrence;     // 1 = first, 2 = second ..., 5 = last (Week)
        private DayOfWeek dayOfWeek;

        public HolidayItem(string name, int month, int day)
        {
            this.name = name;
            this.type = HolidayItemType.Regular;
            this.month = month;
            this.day = day;
        }

        public HolidayItem(string name, int month, int occurrence, DayOfWeek day)
        {
            this.name = name;
            this.type = HolidayItemType.Week;
            this.month = month;
            this.occurrence = occurrence;
            this.dayOfWeek = day;
        }

        /// <summary>
        /// Easter Sunday, computed for each year
        /// </summary>
        public HolidayItem(bool easterDay)
        {
            this.name = "Easter Sunday";
            this.type = HolidayItemType.EasterDay;
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// Builds the date from the rule set by the constructor. A Regular day that the year lacks,
        /// such as 29 February in 2026, makes the DateTime constructor throw.
        /// </summary>
        public DateTime GetDayAtYear(int year)
        {
            if (type == HolidayItemType.EasterDay)
            {
                // Gregorian computus (Meeus/Jones/Butcher)
                int a = year % 19, b = year / 100, c = year % 100;
                int f = (b + 8) / 25, g = (b - f + 1) / 3;
                int h = (19 * a + b - b / 4 - g + 15) % 30;
                int l = (32 + 2 * (b % 4) + 2 * (c / 4) - h - c % 4) % 7;
                int m = (a + 11 * h + 22 * l) / 451;
                return new DateTime(year, (h + l - 7 * m + 114) / 31, (h + l - 7 * m + 114) % 31 + 1);
            }
            if (type == HolidayItemType.Week)
            {
                DateTime first = new DateTime(year, month, 1);
                // The first term is the offset from the 1st to the first matching weekday, and
                // each further occurrence adds 7 days. For the 4th Thursday of November 2026, the
                // 1st is a Sunday, so the offset is (4-0+7)%7 = 4 (5 November) plus 21 days,
                // giving 26 November. Occurrence 5 gives 3 December, which is stepped back to 26
                // November.
                DateTime nth = first.AddDays(((int)dayOfWeek - (int)first.DayOfWeek + 7) % 7 + (occurrence - 1) * 7);
                // A 5th weekday that runs into the next month means the last one
                return nth.Month == month ? nth : nth.AddDays(-7);
            }
            return new DateTime(year, month, day);
        }

        #region ISerializable Members

        /// <summary>
        /// Reads the same keys that GetObjectData writes. A key missing from the stream makes
        /// SerializationInfo throw, so the two methods must keep the same names.
        /// </summary>
        protected HolidayItem(SerializationInfo info, StreamingContext context)
        {
            int Version = info.GetInt32("version");

            // Added in version 0
            name = info.GetString("name");
            type = (HolidayItemType)info.GetValue("type", typeof(HolidayItemType));
            month = info.GetInt32("month");
            day = info.GetInt32("day");
            occurrence = info.GetInt32("occurrence");
            dayOfWeek = (DayOfWeek)info.GetValue("dayOfWeek", typeof(DayOfWeek));
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            int Version = 0;

            // Added in version 0
            info.AddValue("version", Version);
            info.AddValue("name", name);
            info.AddValue("type", type);
            info.AddValue("month", month);
            info.AddValue("day", day);
            info.AddValue("occurrence", occurrence);
            info.AddValue("dayOfWeek", dayOfWeek);
        }

        #endregion
    }
}
