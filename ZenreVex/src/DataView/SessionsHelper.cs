using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public static class SessionsHelper
    {
        // A longer pause between two hands ends a session.
        public static readonly TimeSpan MaxInactiveIntervalInSession = TimeSpan.FromMinutes(30);

        // The hands in date order, cut where a pause is longer than MaxInactiveIntervalInSession.
        public static List<List<ReportHandData>> SplitIntoSessions(IEnumerable<ReportHandData> hands)
        {
            var sessions = new List<List<ReportHandData>>();
            List<ReportHandData> session = null;
            foreach (var hand in hands.OrderBy(x => x.Date))
            {
                if (session == null || hand.Date - session[session.Count - 1].Date > MaxInactiveIntervalInSession)
                    sessions.Add(session = new List<ReportHandData>());
                session.Add(hand);
            }

            return sessions;
        }
    }

    // A group of hands of a results report (a game type, a position...) and what the player won
    // in them.
    public class WinningsReportRow
    {
        public object Title { get; set; }

        public int HandsCount { get; set; }

        public double AmountWon { get; set; }

        // Big blinds won per 100 hands.
        public double BbPer100 { get; set; }

        public static List<WinningsReportRow> GetRows(IEnumerable<ReportHandData> hands, Func<ReportHandData, object> getGroup)
        {
            return hands.GroupBy(getGroup).Select(x => new WinningsReportRow
            {
                Title = x.Key,
                HandsCount = x.Count(),
                AmountWon = x.Sum(hand => hand.AmountWon),
                BbPer100 = x.Sum(hand => hand.AmountWon * 100 / hand.BBAmount) * 100 / x.Count()
            }).ToList();
        }
    }
}
