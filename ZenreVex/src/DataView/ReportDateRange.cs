/*
 * Stores a report's chosen period as protobuf-serialized flags and counts, and turns them into
 * concrete start and end times on demand. The times are worked out from the current clock at every
 * call, so the same object gives a moving window. Contains uses that window to test a timestamp.
 * Equals decides when two choices are the same selection.
 */
using System;
using ProtoBuf;

namespace ZenreVex.DataView
{
    // The period a report covers: all time, a preset, the last hours or days, or specific dates
    // (DateStarts to DateEnds, whole days).
    [ProtoContract]
    public class ReportDateRange : IEquatable<ReportDateRange>
    {
        // Written even when false, since a new range starts with it set.
        [ProtoMember(1, IsRequired = true)] public bool AllTime;
        [ProtoMember(2)] public bool Today;
        [ProtoMember(3)] public bool Yesterday;
        [ProtoMember(4)] public bool ThisWeek;
        [ProtoMember(5)] public bool LastWeek;
        [ProtoMember(6)] public bool ThisMonth;
        [ProtoMember(7)] public bool LastMonth;
        [ProtoMember(8)] public bool ThisYear;
        [ProtoMember(9)] public bool LastYear;
        [ProtoMember(10)] public bool IsLastHoursSelected;
        [ProtoMember(11)] public bool IsLastDaysSelected;
        [ProtoMember(12)] public bool IsSpecificDatesSelected;
        [ProtoMember(13)] public int LastHoursCount;
        [ProtoMember(14)] public int LastDaysCount;
        [ProtoMember(15)] public DateTime DateStarts;
        [ProtoMember(16)] public DateTime DateEnds;

        public ReportDateRange()
        {
            AllTime = true;
            // DateEnds starts at the moment of construction; it matters only once specific dates
            // are picked.
            DateEnds = DateTime.Now;
        }

        // Null for all time (or nothing selected); the end of a past period is its last moment.
        public DateRange GetDateRange()
        {
            // The flags are tested in the order below and the first one set wins. AllTime is never
            // read here, so null comes only from no other flag being set.
            var now = DateTime.Now;
            var today = now.Date;
            // Days back to Monday: Sunday is 0, so (0 + 6) % 7 gives 6 days; Wednesday is 3, which
            // gives 2.
            var monday = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
            var firstOfMonth = new DateTime(today.Year, today.Month, 1);
            if (Today)
                return new DateRange(today, now);
            // The range ends one tick before today's midnight, at yesterday 23:59:59.9999999. The
            // other past periods end the same way, one tick before the next period starts.
            if (Yesterday)
                return new DateRange(today.AddDays(-1), today.AddTicks(-1));
            if (ThisWeek)
                return new DateRange(monday, now);
            if (LastWeek)
                return new DateRange(monday.AddDays(-7), monday.AddTicks(-1));
            if (ThisMonth)
                return new DateRange(firstOfMonth, now);
            if (LastMonth)
                return new DateRange(firstOfMonth.AddMonths(-1), firstOfMonth.AddTicks(-1));
            if (ThisYear)
                return new DateRange(new DateTime(today.Year, 1, 1), now);
            if (LastYear)
                return new DateRange(new DateTime(today.Year - 1, 1, 1), new DateTime(today.Year, 1, 1).AddTicks(-1));
            // Last hours and last days count back from now, not from midnight, so 1 day means the
            // past 24 hours.
            if (IsLastHoursSelected)
                return new DateRange(now.AddHours(-LastHoursCount), now);
            if (IsLastDaysSelected)
                return new DateRange(now.AddDays(-LastDaysCount), now);
            // Whole days: DateStarts at 14:00 on the 5th and DateEnds on the 7th give midnight on
            // the 5th through the last tick of the 7th.
            if (IsSpecificDatesSelected)
                return new DateRange(DateStarts.Date, DateEnds.Date.AddDays(1).AddTicks(-1));
            return null;
        }

        public bool Contains(DateTime date)
        {
            var range = GetDateRange();
            // With no range, every date matches. Both ends are inclusive.
            return range == null || range.StartDate <= date && date <= range.EndDate;
        }

        // The dates count only for specific dates: elsewhere the end is the moment it was taken.
        public bool Equals(ReportDateRange other)
        {
            // Null compares unequal. The hour and day counts are compared even when their flags
            // are off, so two all-time ranges with different leftover counts differ.
            return other != null && AllTime == other.AllTime && Today == other.Today && Yesterday == other.Yesterday &&
                   ThisWeek == other.ThisWeek && LastWeek == other.LastWeek && ThisMonth == other.ThisMonth &&
                   LastMonth == other.LastMonth && ThisYear == other.ThisYear && LastYear == other.LastYear &&
                   IsLastHoursSelected == other.IsLastHoursSelected && IsLastDaysSelected == other.IsLastDaysSelected &&
                   IsSpecificDatesSelected == other.IsSpecificDatesSelected && LastHoursCount == other.LastHoursCount &&
                   LastDaysCount == other.LastDaysCount &&
                   (!IsSpecificDatesSelected || DateStarts == other.DateStarts && DateEnds == other.DateEnds);
        }
    }

    /// <summary>
    /// A start and end time pair, fixed at construction; Contains treats both ends as inclusive.
    /// </summary>
    public class DateRange
    {
        public DateRange(DateTime startDate, DateTime endDate)
        {
            StartDate = startDate;
            EndDate = endDate;
        }

        public DateTime StartDate { get; }

        public DateTime EndDate { get; }
    }
}
