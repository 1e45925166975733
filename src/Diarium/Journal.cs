using System;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Diarium
{
    /// <summary>
    /// This class represents the entire hardbook of journal
    /// </summary>
    [Serializable()]
    public class Journal : ISerializable
    {
        private Hashtable dailyTable = new Hashtable(); // key=DateTime object, value=DailyItem object
        private Hashtable templateTable = new Hashtable();  // key=Name, value=DailyItem object
        private ArrayList importantDateList = new ArrayList();  // ImportantDateItem type
        private ArrayList holidayList = new ArrayList();    // HolidayItem type
        private ArrayList noteList = new ArrayList();   // NoteItem type
        private ArrayList reoccurTasks = new ArrayList();   // TaskInfo type

        public Journal()
        {
            // A new journal starts with the default holidays; a deserialized journal from version
            // 3 on replaces them with the saved list, while older files keep none.
            ResetHolidayList();
        }

        #region DailyTable Manipulation

        /// <summary>
        /// Table of DailyItem data, key = DateTime, value = DailyItem.
        /// By design, the key should have Time property = 0.
        /// </summary>
        public Hashtable DailyTable
        {
            get
            {
                return dailyTable;
            }
        }

        /// <summary>
        /// Get / Set the DailyItem of the given day, for a given DateTime, the
        /// corresponding DailyItem is returned.
        /// If DailyItem is not exists, NULL is returned.
        /// </summary>
        public DailyItem this[DateTime index]
        {
            get
            {
                // Keys are always normalised to midnight with Date, so any time of day on the same
                // date maps to the same entry.
                return (DailyItem)dailyTable[index.Date];
            }
            set
            {
                // Storing through Date keeps the rule that every key has a zero time part;
                // assigning null keeps the key with a null value rather than removing it.
                dailyTable[index.Date] = value;
            }
        }

        /// <summary>
        /// Remove a daily item at specified date
        /// </summary>
        /// <param name="aDate"></param>
        public void Remove(DateTime aDate)
        {
            // Removing a date that has no entry does nothing, as Hashtable.Remove ignores missing
            // keys.
            dailyTable.Remove(aDate.Date);
        }

        public void CollectReoccurrences()
        {
            // The list is rebuilt from scratch each call, so a task whose reoccurrence was set
            // back to None drops out.
            reoccurTasks.Clear();

            DailyItem dayItem;
            foreach (object o in dailyTable.Values)
            {
                dayItem = (DailyItem)o;
                // Entries may be null since the indexer accepts null values, and a day may have no
                // task list.
                if (dayItem != null && dayItem.Tasks != null)
                {
                    foreach (TaskInfo task in dayItem.Tasks)
                    {
                        if (task.Reoccurrence != Reoccurrence.None)
                            reoccurTasks.Add(task);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Table of Template data (key = name, value = DailyItem)
        /// </summary>
        public Hashtable TemplateTable
        {
            get
            {
                return templateTable;
            }
        }

        /// <summary>
        /// foreach imDate in importantDateList, imDate.ImportantDate = ...;
        /// </summary>
        public ArrayList ImportantDateList
        {
            get
            {
                return importantDateList;
            }
        }

        /// <summary>
        /// List of HolidayItem objects
        /// </summary>
        public ArrayList HolidayList
        {
            get
            {
                return holidayList;
            }
        }

        /// <summary>
        /// Reset the holiday list.
        /// </summary>
        public void ResetHolidayList()
		{
            // Clearing first means user changes to the list are discarded, not merged.
            holidayList.Clear();
            holidayList.Add(new HolidayItem("New Year's Day", 1, 1));
            holidayList.Add(new HolidayItem("Lincoln's Birthday", 2, 12));
            holidayList.Add(new HolidayItem("Valentine's Day", 2, 14));
            holidayList.Add(new HolidayItem("Washington's Birthday", 2, 3, DayOfWeek.Monday));
            holidayList.Add(new HolidayItem("Saint Patrick's Day", 3, 17));
            holidayList.Add(new HolidayItem("Fool's Day", 4, 1));
            // The three-argument form gives a fixed month and day; this four-argument form is read
            // here as month 5, occurrence 2, on Sunday.
            holidayList.Add(new HolidayItem("Mother's Day", 5, 2, DayOfWeek.Sunday));
            holidayList.Add(new HolidayItem("Memorial Day", 5, 5, DayOfWeek.Monday));
            holidayList.Add(new HolidayItem("Flag Day", 6, 14));
			holidayList.Add(new HolidayItem("Father's Day", 6, 3, DayOfWeek.Sunday));
            holidayList.Add(new HolidayItem("Independence Day", 7, 4));
            holidayList.Add(new HolidayItem("Labor Day", 9, 1, DayOfWeek.Monday));
            holidayList.Add(new HolidayItem("Columbus Day", 10, 12));
            holidayList.Add(new HolidayItem("Halloween", 10, 31));
            holidayList.Add(new HolidayItem("Thanksgiving Day", 11, 4, DayOfWeek.Thursday));
            holidayList.Add(new HolidayItem("Christmas", 12, 25));
            holidayList.Add(new HolidayItem(true));
        }

        /// <summary>
        /// Get the holiday item at the give date, if holiday not found, NULL is returned
        /// </summary>
        /// <param name="theDate"></param>
        /// <returns></returns>
        public HolidayItem GetDateHoliday( DateTime theDate )
        {
            foreach(HolidayItem hd in holidayList)
            {
                // The first matching holiday in list order wins when two fall on the same date.
                if( hd.GetDayAtYear( theDate.Year ) == theDate.Date )
                    return hd;
            }

            return null;
        }

        /// <summary>
        /// Store the notes
        /// </summary>
        public ArrayList NoteList
        {
            get
            {
                return noteList;
            }
        }

        #region ISerializable Members

        protected Journal(SerializationInfo info, StreamingContext context)
        {
            // The version read here decides which later fields exist in the stream; a field is
            // only read when the writer's version was at least the one that added it, so older
            // files still load.
            int Version = info.GetInt32("version");

            // Added in version 0
            // NOTE: Add serialized item only from version = 1, the first serialized item is automactically
            // register as version 0 in new format.               
            dailyTable = (Hashtable)info.GetValue( "dailyTable", typeof( Hashtable ) );

            // Added in version 1
            if( Version>= 1 )
                templateTable = (Hashtable)info.GetValue("templateTable", typeof(Hashtable));

            // Added in version 2
            if( Version >= 2 )
                importantDateList = (ArrayList)info.GetValue("importantDateList", typeof(ArrayList));

            // Added in version 3
            if( Version >= 3 )
                holidayList = (ArrayList)info.GetValue( "holidayList", typeof(ArrayList) );

            // Added in version 4
            if( Version >= 4 )
                noteList = (ArrayList)info.GetValue( "noteList", typeof(ArrayList) );
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Raising this number requires adding the new field under a matching "if (Version >=
            // n)" both here and in the deserializing constructor; fields must never be removed or
            // renamed, or older readers and files stop matching.
            int Version = 4;

            // Added in version 0
            info.AddValue("version", Version);  // Store version information first
            // Only serialize dairy information
            info.AddValue( "dailyTable", dailyTable );

            // Added in version 1
            if( Version >= 1 )
                info.AddValue( "templateTable", templateTable );

            // Added in version 2
            if( Version >= 2 )
                info.AddValue( "importantDateList", importantDateList );

            // Added in version 3
            if( Version >= 3 )
                info.AddValue( "holidayList", holidayList );

            // Added in version 4
            if( Version >= 4 )
                info.AddValue( "noteList", noteList );
        }

        #endregion

        public ArrayList ReoccurTasks
        {
            get
            {
                return reoccurTasks;
            }
        }
    }

    [Serializable()]
    public class NoteItem : ISerializable
    {
        public string subject = "";
        public MemoryStream content = new MemoryStream();
        public DateTime lastModify = DateTime.Now;

        public bool titleOnly = false;
        public int keepWidth = 300;
        public int keepHeight = 300;
        public bool topMost = false;
        public bool showToolbar = false;
        public System.Drawing.Color noteBackColor = System.Drawing.SystemColors.Info;
        public bool opened = false;
        public int opacity = 100;

        public NoteItem()
        {
            // The back colour is taken from the current options at creation; notes loaded from
            // version 2 on overwrite it with their saved colour.
            noteBackColor = DiariumData.Options.NoteBackColor;
        }

        #region ISerializable Members

        protected NoteItem(SerializationInfo info, StreamingContext context)
        {
            // Fields missing from older versions keep their field initialisers, for example a 300
            // by 300 size and opacity 100.
            int Version = info.GetInt32("version");

            // Added in version 0
            subject = info.GetString("subject");
            content = (MemoryStream)info.GetValue("content", typeof(MemoryStream));
            lastModify = info.GetDateTime("lastModify");

            // Added in version 1
            if( Version >= 1 ) {
                titleOnly = info.GetBoolean("titleOnly");
                keepWidth = info.GetInt32("keepWidth");
                keepHeight = info.GetInt32("keepHeight");
                topMost = info.GetBoolean("topMost");
                showToolbar = info.GetBoolean("showToolbar");
            }

            // Added in version 2
            if( Version >= 2 )
                noteBackColor = (System.Drawing.Color)info.GetValue("noteBackColor", typeof(System.Drawing.Color));

            // Added in version 3
            if( Version >= 3 )
                opened = info.GetBoolean("opened");

            // Added in vsersion 4
            if( Version >= 4 )
                opacity = info.GetInt32("opacity");
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Bumping this needs a matching read under the same version test in the constructor
            // above.
            int Version = 4;

            // Added in version 0
            info.AddValue("version", Version);
            info.AddValue("subject", subject);
            info.AddValue("content", content);
            info.AddValue("lastModify", lastModify );

            // Added in version 1
            if( Version >= 1 ) {
                info.AddValue("titleOnly", titleOnly);
                info.AddValue("keepWidth", keepWidth);
                info.AddValue("keepHeight", keepHeight);
                info.AddValue("topMost", topMost);
                info.AddValue("showToolbar", showToolbar);
            }

            // Added in version 2
            if( Version >= 2 )
                info.AddValue("noteBackColor", noteBackColor );

            // Added in version 3
            if( Version >= 3 )
                info.AddValue("opened", opened);

            // Added in version 4
            if( Version >= 4 )
                info.AddValue("opacity", opacity);
        }

        #endregion
    }

}
