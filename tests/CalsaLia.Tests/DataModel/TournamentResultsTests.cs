using System;
using System.Collections.Generic;
using ZenreVex.DataModel;
using Xunit;

namespace CalsaLia.Tests.DataModel
{
    public class TournamentResultsTests
    {
        [Fact]
        public void RoiAndNetWon_AndARollbackUndoesTheTournamentWithItsBounty()
        {
            var data = new TournamentsWinData();
            data.OnFinishedTournament(30, 10);
            data.AddBounty(5, 10);
            data.OnFinishedTournament(0, 10);
            data.OnDidRebuy(10, 1);

            Assert.Equal((35 - 30, 35 / 10.0 - 3), (data.NetWon, data.ReturnedBuyinsCount - data.BuyinsCount));
            Assert.Equal((3.5 - 3) / 3 * 100, data.RoiInPercents, 9);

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

            summaries.Sort(new PlayerTournamentSummaryComparer());

            Assert.Equal(new long[] { 8, 9, 7 }, summaries.ConvertAll(x => x.TournamentId));
        }

        [Fact]
        public void WinGraph_AVectorBetweenTwoPointsLeadsFromTheFirstToTheSecond()
        {
            var first = new WinGraphPoint { Date = new DateTime(2024, 1, 1), HandsCount = 100, AmountWon = 5, AmountWonAtSD = 8, AmountWonWithoutSD = -3, TimePlayed = TimeSpan.FromHours(1) };
            var second = new WinGraphPoint { Date = new DateTime(2024, 1, 2), HandsCount = 250, AmountWon = 12, AmountWonAtSD = 10, AmountWonWithoutSD = 2, TimePlayed = TimeSpan.FromHours(3) };

            var vector = second - first;
            var reached = WinGraphPoint.FromWinGraphVector(first.ToVector(), first.Date).Add(vector);

            Assert.Equal(TimeSpan.FromDays(1), vector.Period);
            Assert.Equal((250, 12.0, 10.0, 2.0, TimeSpan.FromHours(3)), (reached.HandsCount, reached.AmountWon, reached.AmountWonAtSD, reached.AmountWonWithoutSD, reached.TimePlayed));
            Assert.Equal(350, first.Add(second).HandsCount);
        }
    }
}
