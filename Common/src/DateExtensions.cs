using System;

namespace Common
{
    public static class DateExtensions
    {
        // A date hash is the number of days since this date, so hashes keep the order of dates.
        private static readonly DateTime HashStart = new DateTime(2000, 1, 1);

        public static ushort ToDateHash(this DateTime date)
        {
            return (ushort)(date.Date - HashStart).Days;
        }

        public static DateTime ToDateTime(this ushort dateHash)
        {
            return HashStart.AddDays(dateHash);
        }

        public static ushort IncrementDays(this ushort dateHash, ushort days)
        {
            return (ushort)(dateHash + days);
        }
    }
}
