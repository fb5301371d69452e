using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex.Live.Entities
{
    /// <summary>
    /// A live hand as it is played: the start, the actions of each street so far and the board.
    /// </summary>
    public class HandStateLive
    {
        public InitialHandStateLive InitialState;
        public BoardStateLive Board = new BoardStateLive { Board = new Board(string.Empty) };
        public List<StreetActionsLive> StreetActions = new List<StreetActionsLive> { new StreetActionsLive(Streets.Preflop) };

        public HandStateLive(InitialHandStateLive initialState)
        {
            InitialState = initialState;
        }

        public Streets CurrentStreet => StreetActions.Last().Street;

        public Streets LastStreet => Board.Board.LastStreet;

        public void AddNextStreet()
        {
            StreetActions.Add(new StreetActionsLive(CurrentStreet.NextStreet() ?? throw new InvalidOperationException("No street after the river")));
        }

        public void AddAction(ActionDataLive action)
        {
            StreetActions.Last().Actions.Add(action);
        }

        public void AddShownCards(int seatNmb, PocketCards pocketCards)
        {
            InitialState.FindSeat(seatNmb).PocketCards = pocketCards;
        }

        public bool IsFolded(int seatNmb)
        {
            return StreetActions.Any(street => street.Actions.Any(x => x.SeatNmb == seatNmb && x.ActionType == ActionTypes.Fold));
        }

        /// <summary>
        /// What each seat has put in (antes and blinds included) and bets on the current street;
        /// the part of the largest investment that nobody matched is the uncalled bet.
        /// </summary>
        public SummaryDataLive CalculateSummaryData()
        {
            var investments = new double[InitialState.TableSize];
            var bets = new double[InitialState.TableSize];
            foreach (var seat in InitialState.Seats)
            {
                bets[seat.SeatNmb] = seat.InitialBetAmount ?? 0;
                investments[seat.SeatNmb] = InitialState.Ante + bets[seat.SeatNmb];
            }

            foreach (var street in StreetActions)
            {
                if (street.Street != Streets.Preflop)
                    Array.Clear(bets, 0, bets.Length);

                foreach (var action in street.Actions)
                {
                    double bet = action.ActionType == ActionTypes.Call ? bets[action.SeatNmb] + action.Amount
                        : action.ActionType == ActionTypes.Bet || action.ActionType == ActionTypes.Raise ? action.Amount
                        : bets[action.SeatNmb];
                    investments[action.SeatNmb] += bet - bets[action.SeatNmb];
                    bets[action.SeatNmb] = bet;
                }
            }

            var ordered = Enumerable.Range(0, investments.Length).OrderByDescending(x => investments[x]).ToList();
            return new SummaryDataLive
            {
                Investments = investments,
                BetAmounts = bets,
                UncalledBetSeatNmb = ordered[0],
                UncalledBet = investments[ordered[0]] - (ordered.Count > 1 ? investments[ordered[1]] : 0)
            };
        }

        /// <summary>
        /// Who gets what of the pot: the last seat left takes it all; at a showdown each side pot
        /// goes to the best five-card hand among the seats that showed cards and put in enough for
        /// it, split between equal hands.
        /// </summary>
        public List<HandWinnerData> CalculateWinners()
        {
            var summary = CalculateSummaryData();
            var investments = summary.Investments.ToArray();
            investments[summary.UncalledBetSeatNmb] -= summary.UncalledBet;

            var contenders = InitialState.Seats.Where(x => !IsFolded(x.SeatNmb)).ToList();
            if (contenders.Count == 1)
                return new List<HandWinnerData> { new HandWinnerData { SeatNmb = contenders[0].SeatNmb, Nickname = contenders[0].Nickname, Pot = investments.Sum() } };

            var boardCards = Board.Board.GetBoardCards(Streets.River);
            var ranks = contenders.Where(x => x.PocketCards != null)
                .ToDictionary(x => x.SeatNmb, x => GetBestHandRank(x.PocketCards.ListCards.Concat(boardCards).ToList()));

            var won = new Dictionary<int, double>();
            double previousLevel = 0;
            foreach (var level in contenders.Select(x => investments[x.SeatNmb]).Distinct().OrderBy(x => x))
            {
                double pot = investments.Sum(x => Math.Min(x, level) - Math.Min(x, previousLevel));
                previousLevel = level;
                var eligible = ranks.Where(x => investments[x.Key] >= level).ToList();
                if (eligible.Count == 0)
                    continue;

                long best = eligible.Max(x => x.Value);
                var potWinners = eligible.Where(x => x.Value == best).Select(x => x.Key).ToList();
                foreach (var seatNmb in potWinners)
                    won[seatNmb] = (won.TryGetValue(seatNmb, out var sum) ? sum : 0) + pot / potWinners.Count;
            }

            return won.OrderBy(x => x.Key).Select(x => new HandWinnerData
            {
                SeatNmb = x.Key,
                Nickname = InitialState.GetNickname(x.Key),
                Pot = x.Value,
                Cards = InitialState.FindSeat(x.Key).PocketCards
            }).ToList();
        }

        // The best value of five of the cards (all of them when there are fewer).
        private static long GetBestHandRank(List<Card> cards)
        {
            int size = Math.Min(5, cards.Count);
            return Enumerable.Range(0, 1 << cards.Count)
                .Where(mask => Enumerable.Range(0, cards.Count).Count(i => (mask & (1 << i)) != 0) == size)
                .Max(mask => GetHandRank(cards.Where((card, i) => (mask & (1 << i)) != 0).ToList()));
        }

        // The category first, then the ranks that break ties: grouped ranks by group size and rank,
        // a straight by its top card (the five of a wheel).
        private static long GetHandRank(List<Card> cards)
        {
            var category = HandValueEvaluator.GetPokerHand(cards);
            var ranks = cards.GroupBy(x => x.Rank).OrderByDescending(x => x.Count()).ThenByDescending(x => x.Key).Select(x => x.Key).ToList();
            if (category == PokerHands.Straight || category == PokerHands.StraightFlush)
                ranks = new List<int> { ranks[0] == 14 && ranks[1] == 5 ? 5 : ranks[0] };

            return ranks.Concat(Enumerable.Repeat(0, 5 - ranks.Count)).Aggregate((long)category, (value, rank) => value * 16 + rank);
        }
    }
}
