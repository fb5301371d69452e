/*
 * Accumulates tournament results into running totals of prizes, bounties, buy-ins, tournament
 * counts and hand counts, and derives ROI and net won from them. Results enter one at a time
 * through OnFinishedTournament or the summary-based Add, are adjusted by AddBounty and OnDidRebuy,
 * can be reversed with RollbackTournament, and whole aggregates merge through Add(data). ROI is
 * measured in buy-in units: each tournament adds its prize divided by its own buy-in, so
 * tournaments of different stakes weigh equally.
 */
using System;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Single Coin Tournaments Win Data
    /// </summary>
    [ProtoContract]
    public class TournamentsWinData
    {
        /// <summary>
        /// Prizes total amount
        /// </summary>
        [ProtoMember(1)]
        public double Prizes { get; private set; }

        /// <summary>
        /// Bounties total amount
        /// </summary>
        [ProtoMember(2)]
        public double Bounties { get; set; }

        /// <summary>
        /// Buyins total amount
        /// </summary>
        [ProtoMember(3)]
        public double BuyIns { get; private set; }

        /// <summary>
        /// Completed Tournaments Count
        /// </summary>
        [ProtoMember(4)]
        public int CompletedTournamentsCount { get; private set; }

        /// <summary>
        /// Played Hands Counts
        /// </summary>
        [ProtoMember(5)]
        public int HandsCount { get; set; }

        /// <summary>
        /// BuyinCounts
        /// </summary>
        [ProtoMember(7)]
        public int BuyinsCount { get; private set; }

        /// <summary>
        /// Sum of prize-to-buy-in ratios, plus bounty ratios; for example a prize of 30 on a buy-in
        /// of 10 adds 3.
        /// </summary>
        [ProtoMember(8)]
        public double ReturnedBuyinsCount { get; private set; }

        /// <summary>
        /// ROI
        /// </summary>
        public double Roi => (ReturnedBuyinsCount - BuyinsCount) / BuyinsCount;

        /// <summary>
        /// Currency
        /// </summary>
        public Currencies Currency => ConfigCurrencies.I.MainCurrency;

        /// <summary>
        /// ROI In %
        /// </summary>
        public double RoiInPercents
        {
            get
            {
                // Roi is NaN when both counts are zero (0/0), which shows as 0 here; with 3
                // buy-ins returning 4.5, Roi is (4.5 - 3) / 3 = 0.5, shown as 50.
                if (!double.IsNaN(Roi))
                {
                    return Roi * 100.0;
                }

                return 0;
            }
        }

        /// <summary>
        /// Net Won
        /// </summary>
        public double NetWon => Prizes - BuyIns;

        /// <summary>
        /// Counts always grow by one, but amounts and the ratio are added only for a positive
        /// buy-in, so a zero buy-in counts as a tournament returning nothing and prize / buyIn
        /// never divides by zero.
        /// </summary>
        public void OnFinishedTournament(double prize, double buyIn)
        {
            if (buyIn > 0)
            {
                Prizes += prize;
                BuyIns += buyIn;
                ReturnedBuyinsCount += prize / buyIn;
            }

            CompletedTournamentsCount++;
            BuyinsCount++;
        }

        /// <summary>
        /// Reverses one tournament recorded by OnFinishedTournament or the summary Add; bounties
        /// are subtracted too, so pass the bounty that was added for it, or zero.
        /// </summary>
        public void RollbackTournament(double prize, double buyInSum, double bounties)
        {
            CompletedTournamentsCount--;
            BuyinsCount--;

            if (buyInSum > 0)
            {
                Prizes -= prize;
                BuyIns -= buyInSum;
                ReturnedBuyinsCount -= prize / buyInSum;
                Bounties -= bounties;
            }
        }

        /// <summary>
        /// Credits a bounty both as prize and in Bounties without changing any count; a
        /// non-positive buy-in ignores it.
        /// </summary>
        public void AddBounty(double bounty, double buyIn)
        {
            if (buyIn > 0)
            {
                Prizes += bounty;
                ReturnedBuyinsCount += bounty / buyIn;
                Bounties += bounty;
            }
        }

        /// <summary>
        /// Rebuys raise only the cost side, lowering ROI; for example two rebuys totalling 20 add 2
        /// to BuyinsCount. Nothing changes unless both values are positive.
        /// </summary>
        public void OnDidRebuy(double rebuyAmount, int rebuysCount)
        {
            if (rebuyAmount > 0)
            {
                if (rebuysCount > 0)
                {
                    BuyIns += rebuyAmount;
                    BuyinsCount += rebuysCount;
                }
            }
        }

        /// <summary>
        /// Add Specified win data
        /// </summary>
        public void Add(TournamentsWinData data)
        {
            Prizes += data.Prizes;
            BuyIns += data.BuyIns;
            ReturnedBuyinsCount += data.ReturnedBuyinsCount;
            Bounties += data.Bounties;
            CompletedTournamentsCount += data.CompletedTournamentsCount;
            BuyinsCount += data.BuyinsCount;
            HandsCount += data.HandsCount;
        }

        /// <summary>
        /// Converts prize, bounties and invested money from the tournament currency to the
        /// requested one before accumulating, and returns this for chaining.
        /// </summary>
        public TournamentsWinData Add(PlayerTournamentSummary summary, TournamentInfo tournamentInfo, Currencies currency)
        {
            if (summary == null)
            {
                throw new ArgumentNullException("summary");
            }

            if (tournamentInfo == null)
            {
                throw new ArgumentNullException("tournamentInfo");
            }

            var prize = summary.Prize.ConvertCurrencies(tournamentInfo.Currency, currency);
            var bounties = summary.Bounties.ConvertCurrencies(tournamentInfo.Currency, currency);
            // A null invested total becomes 0, so the tournament still counts but adds no amounts.
            var buyIn = (summary.TotalMoneyInvested(tournamentInfo) ?? 0).ConvertCurrencies(
                tournamentInfo.Currency, currency
            );

            if (buyIn > 0)
            {
                Prizes += prize;
                BuyIns += buyIn;
                ReturnedBuyinsCount += prize / buyIn;
                Bounties += bounties;
            }

            CompletedTournamentsCount++;
            BuyinsCount++;
            HandsCount += summary.HandsCount;

            return this;
        }

        /// <summary>
        /// Clone
        /// </summary>
        public TournamentsWinData Clone()
        {
            // Currency is not stored; it is read from configuration.
            return new TournamentsWinData
            {
                Prizes = Prizes,
                Bounties = Bounties,
                BuyIns = BuyIns,
                CompletedTournamentsCount = CompletedTournamentsCount,
                HandsCount = HandsCount,
                BuyinsCount = BuyinsCount,
                ReturnedBuyinsCount = ReturnedBuyinsCount
            };
        }
    }
}
