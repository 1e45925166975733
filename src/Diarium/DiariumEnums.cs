/*
 * Declares enums for repeat intervals, important date kinds and holiday kinds.
 */
namespace Diarium {

    public enum Reoccurrence    { None, Daily, Weekly, Monthly, Yearly }
    public enum ImportantDateItemType { Birthday, Love, Engagement, Wedding, Other }
    public enum HolidayItemType { Regular, EasterDay, Week }
}
