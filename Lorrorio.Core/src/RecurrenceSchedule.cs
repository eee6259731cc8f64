/*
 * Repeat intervals: Unknown -1, None 0, Daily 1, Weekly 7, Monthly 30.
 */
namespace Lorrorio.Core
{
    public enum RecurrenceSchedule
    {
        Unknown = -1,
        None = 0,
        Daily = 1,
        Weekly = 7,
        Monthly = 30
    }
}
