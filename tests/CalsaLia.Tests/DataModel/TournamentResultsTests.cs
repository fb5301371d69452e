/*
 * Covers tournament results in several steps. TournamentsWinData sums prizes, bounties and buy-ins
 * into net won and ROI, and can roll one tournament back. The summary comparer, WinGraphPoint
 * arithmetic and TournamentType labels and ordering are checked on small values. The last test
 * connects an EncryptedMessageSender to the server from LicenseStartTests.StandIn and checks that
 * a tournament summary stops at the licence gate.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CalsaLia.Tests.Start;
using ClientServerCommon;
using Common;
using LicenseServer;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Import.Helpers;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Poker;
using Xunit;

namespace CalsaLia.Tests.DataModel
{
    // The licence tests share the program's one message sender and licence answers.
    [Collection("Licence")]
    public class TournamentResultsTests : IClassFixture<LicenseStartTests.StandIn>
    {
        /// <summary>
        /// This server, taken from LicenseStartTests.StandIn, is where the licence requests go.
        /// </summary>
        private readonly Server server;

        public TournamentResultsTests(LicenseStartTests.StandIn standIn) => server = standIn.Server;

        [Fact]
        public void RoiAndNetWon_AndARollbackUndoesTheTournamentWithItsBounty()
        {
            var data = new TournamentsWinData();
            data.OnFinishedTournament(30, 10);
            data.AddBounty(5, 10);
            data.OnFinishedTournament(0, 10);
            data.OnDidRebuy(10, 1);

            // Prizes 30 and bounty 5 make 35 returned, or 3.5 buy-ins of 10, against 30 paid in
            // three buy-ins: two entries and one rebuy.
            Assert.Equal((35 - 30, 35 / 10.0 - 3), (data.NetWon, data.ReturnedBuyinsCount - data.BuyinsCount));
            // ROI: (3.5 − 3) / 3 × 100 ≈ 16.7%.
            Assert.Equal((3.5 - 3) / 3 * 100, data.RoiInPercents, 9);

            // Rolling back the first tournament, 35 in all with 5 of bounty and a buy-in of 10,
            // clears its prize and bounty. That leaves 20 paid over 2 buy-ins and one completed
            // tournament.
            data.RollbackTournament(35, 10, 5);
            Assert.Equal((0.0, 0.0, 20.0, 2, 1), (data.Prizes, data.Bounties, data.BuyIns, data.BuyinsCount, data.CompletedTournamentsCount));
        }

        [Fact]
        public void Summaries_SortByDateThenTournamentId()
        {
            var day = new DateTime(2024, 3, 1);
            var summaries = new List<PlayerTournamentSummary>
            {
                new PlayerTournamentSummary { TournamentId = 7, DateStart = day.AddDays(1) },
                new PlayerTournamentSummary { TournamentId = 9, DateStart = day },
                new PlayerTournamentSummary { TournamentId = 8, DateStart = day }
            };

            // Equal start times fall back to the tournament id, so 8 comes before 9; 7 starts a
            // day later and comes last.
            summaries.Sort(new PlayerTournamentSummaryComparer());

            Assert.Equal(new long[] { 8, 9, 7 }, summaries.ConvertAll(x => x.TournamentId));
        }

        [Fact]
        public void WinGraph_AVectorBetweenTwoPointsLeadsFromTheFirstToTheSecond()
        {
            var first = new WinGraphPoint { Date = new DateTime(2024, 1, 1), HandsCount = 100, AmountWon = 5, AmountWonAtSD = 8, AmountWonWithoutSD = -3, TimePlayed = TimeSpan.FromHours(1) };
            var second = new WinGraphPoint { Date = new DateTime(2024, 1, 2), HandsCount = 250, AmountWon = 12, AmountWonAtSD = 10, AmountWonWithoutSD = 2, TimePlayed = TimeSpan.FromHours(3) };

            var vector = second - first;
            // Subtracting points gives their differences. Adding that vector to a point rebuilt
            // from the first one's vector reaches the second point's values.
            var reached = WinGraphPoint.FromWinGraphVector(first.ToVector(), first.Date).Add(vector);

            Assert.Equal(TimeSpan.FromDays(1), vector.Period);
            Assert.Equal((250, 12.0, 10.0, 2.0, TimeSpan.FromHours(3)), (reached.HandsCount, reached.AmountWon, reached.AmountWonAtSD, reached.AmountWonWithoutSD, reached.TimePlayed));
            Assert.Equal(350, first.Add(second).HandsCount);
        }
    
        [Fact]
        public void TournamentTypes_ReadTheirLabel_AndSortByGameThenStakes()
        {
            // The buy-in includes rake, so 11 with rake 1 shows as $10+$1.
            var stt = TournamentType.FromTournamentInfo(new TournamentInfo { BuyIn = 11, Rake = 1, TableSize = 6, IsMtt = false });
            var cheaper = TournamentType.FromTournamentInfo(new TournamentInfo { BuyIn = 5.5, Rake = 0.5, TableSize = 6 });
            var omaha = TournamentType.FromTournamentInfo(new TournamentInfo { BuyIn = 1, Rake = 0, TableSize = 2, IsOmaha = true });
            var types = new List<TournamentType> { omaha, stt, cheaper };

            types.Sort();

            Assert.Equal("$10+$1 STT, 6max", stt.ToString());
            Assert.Equal("$1 STT Omaha, HU", omaha.ToString());
            // Game comes before stakes: Omaha sorts last despite its lowest buy-in.
            Assert.Equal(new[] { cheaper, stt, omaha }, types);
        }

        [Fact]
        public async Task TournamentSummary_IsDroppedByTheLicenceGate_UnderTheRefusingAnswers()
        {
            // The registered sender is what Workflow hands out from now on; it is pointed at the
            // server's port.
            var sender = Workflow.Get<EncryptedMessageSender>();
            Workflow.RegisterInstance(sender);
            sender.Port = server.Port;
            await sender.RequestKeyUntilConnectedAsync(null);
            // The key must be obtained before any request. The licence and trial answers are then
            // stored where LicenseProvider reads them.
            LicenseProvider.LicenseInfoAnswer = await sender.RequestUntilConnectedAsync(new LicenseInfoRequest(), null);
            LicenseProvider.TrialInfoAnswer = await sender.RequestUntilConnectedAsync(new TrialInfoRequest(), null);
            var psds = new RequestedPsds();
            var summary = new TournamentSummaryParseData { BuyIn = 1100, BuyInWithRake = 11, PlayerDatas = { new PlayerTournamentSummaryParseData { Nickname = "Hero", IsHero = true, Prize = 30 } } };

            // No repository is given: a summary past the gate would fail on it.
            new TournamentSummaryBuildHelper(psds, null).BuildTournamentSummary(summary);

            // No player statistics were asked for, so the summary went no further than the gate.
            Assert.Equal(0, psds.Requests);
        }

        /// <summary>
        /// Counts GetPsd calls to show whether summary building got past the gate.
        /// </summary>
        private class RequestedPsds : ZenreVex.Database.IPsdForTournamentSummaryProvider
        {
            public int Requests;

            public PlayerStatisticsData GetPsd(string nickname, Rooms room, long tournamentId)
            {
                Requests++;
                return new PlayerStatisticsData();
            }
        }
    }
}
