/*
 * Holds one custom format string: day, full month name, year, then unpadded 24-hour time.
 */
namespace Common
{
    public static class DateTimeHelper
    {
        public const string Format_dd_mmmm_yyyy_H_mm_ss = "dd MMMM yyyy H:mm:ss";
    }
}
