/*
 * Orders player tournament summaries by start date, then by tournament id when the dates are
 * equal. Either argument being null throws ArgumentNullException.
 */
using System;
using System.Collections.Generic;

namespace ZenreVex.DataModel
{
    public class PlayerTournamentSummaryComparer : IComparer<PlayerTournamentSummary>
    {
        public int Compare(PlayerTournamentSummary x, PlayerTournamentSummary y)
        {
            if (x == null)
            {
                throw new ArgumentNullException("x");
            }
            if (y == null)
            {
                throw new ArgumentNullException("y");
            }
            // The id tiebreak gives summaries that share a start date a fixed order, and two
            // summaries compare equal only when both date and id match.
            if (x.DateStart != y.DateStart)
            {
                return x.DateStart.CompareTo(y.DateStart);
            }
            return x.TournamentId.CompareTo(y.TournamentId);
        }
    }
}
