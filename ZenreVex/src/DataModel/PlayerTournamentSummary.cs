/*
 * Holds one player's tournament results keyed by tournament id, serialized with protobuf.
 * TournamentSummaries is the store that import code updates through OverwriteSummary, and
 * WinningsSummary wraps the aggregated win data.
 */
using System;
using System.Collections.Generic;
using Common;
using ProtoBuf;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A player's result in one tournament. Prize includes the bounties won.
    /// </summary>
    [ProtoContract]
    public class PlayerTournamentSummary
    {
        [ProtoMember(1)]
        public long TournamentId;

        [ProtoMember(2)]
        public DateTime DateStart;

        [ProtoMember(3)]
        public double Prize;

        [ProtoMember(4)]
        public double Bounties;

        [ProtoMember(5)]
        public int HandsCount;

        /// <summary>
        /// Counts the first buy-in too, so RebuysCount is one less, and 0 entries still give 0
        /// rebuys.
        /// </summary>
        [ProtoMember(6)]
        public int EntriesCount;

        // The entries after the first.
        public int RebuysCount => Math.Max(EntriesCount - 1, 0);

        // Null while the tournament's buy-in is unknown.
        public double? TotalMoneyInvested(TournamentInfo info)
        {
            // A buy-in of 10 with 3 entries gives 30. An unknown buy-in makes the whole product
            // null.
            return info.BuyIn * EntriesCount;
        }
    }

    [ProtoContract]
    public class TournamentSummaries
    {
        [ProtoMember(1)]
        public Dictionary<long, PlayerTournamentSummary> Summaries = new Dictionary<long, PlayerTournamentSummary>();

        public PlayerTournamentSummary GetSummary(long tournamentId)
        {
            // OverwriteSummary treats a null result here as meaning no summary is stored.
            return Summaries.GetValue(tournamentId);
        }

        // A summary imported again replaces the stored one; the hands' bounties and count stay.
        public void OverwriteSummary(long tournamentId, PlayerTournamentSummaryParseData data, DateTime startDate, out PlayerTournamentSummary previous)
        {
            // The old summary goes back to the caller before it is replaced. On a first import it
            // is null, and the new summary starts with 0 bounties and 0 hands.
            previous = GetSummary(tournamentId);
            Summaries[tournamentId] = new PlayerTournamentSummary
            {
                TournamentId = tournamentId,
                DateStart = startDate,
                Prize = data.Prize,
                EntriesCount = data.EntriesCount,
                Bounties = previous?.Bounties ?? 0,
                HandsCount = previous?.HandsCount ?? 0
            };
        }
    }

    [ProtoContract]
    public class WinningsSummary
    {
        [ProtoMember(1)]
        public TournamentsWinData TournamentsWinData = new TournamentsWinData();
    }
}
