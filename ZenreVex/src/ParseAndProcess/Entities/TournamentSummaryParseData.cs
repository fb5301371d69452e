using System;
using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Entities
{
    /// <summary>
    /// A tournament summary as read: the tournament and each listed player's result.
    /// </summary>
    public class TournamentSummaryParseData
    {
        public Rooms Room;
        public long TournamentId;
        public DateTime StartDate;

        // The buy-in with rake in cents (the unit of the licence's buy-in cap), and as money.
        public int BuyIn;
        public double BuyInWithRake;
        public double Rake;
        public Currencies Currency;

        public bool IsMtt;
        public int TableSize;
        public bool IsSatellite;
        public bool IsImportedFromPT4;

        public List<PlayerTournamentSummaryParseData> PlayerDatas = new List<PlayerTournamentSummaryParseData>();
    }

    public class PlayerTournamentSummaryParseData
    {
        public string Nickname;
        public bool IsHero;
        public double Prize;

        // The first entry and every re-entry, each paid with the buy-in.
        public int EntriesCount = 1;
    }
}
