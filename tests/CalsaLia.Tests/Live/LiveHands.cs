using System;
using CalsaLiaLive;
using CalsaLiaLive.LiveActions;

namespace CalsaLia.Tests.Live
{
    internal static class LiveHands
    {
        // Villain1 on the button folds, Hero in the small blind raises to 6 and Villain2 in the big
        // blind (20 chips) calls; Hero bets 4 on the flop and is called, both check the turn, and
        // Villain2 calls Hero's river bet of 20 all-in for 10. Hero's two pair beats Villain2's aces.
        public static LiveHandActions ThreeSeatHand(long gameNumber, bool hero = true)
        {
            var start = new StartHandLive
            {
                GameNumber = gameNumber,
                Date = new DateTime(2024, 5, 6, 7, 8, 9),
                TableName = "Table A",
                TableSize = 3,
                SBAmount = 1,
                BBAmount = 2,
                HasHero = hero,
                Seats =
                {
                    new PlayerSeatInfoLive { SeatNmb = 1, Nickname = "Villain1", Stacksize = 100, IsDealer = true },
                    new PlayerSeatInfoLive { SeatNmb = 2, Nickname = "Hero", Stacksize = 100, PostedSmallBlind = true, IsHero = hero, PocketCards = hero ? "AcKc" : null },
                    new PlayerSeatInfoLive { SeatNmb = 3, Nickname = "Villain2", Stacksize = 20, PostedBigBlind = true }
                }
            };
            var hand = new LiveHandActions { StartHandLive = start };
            hand.Actions.AddRange(new ILiveAction[]
            {
                Act(1, ActionType.Fold), Act(2, ActionType.Raise, 6), Act(3, ActionType.Call, 4),
                new DealLive { Street = Street.Flop, Board = "AhKd7c" }, Act(2, ActionType.Bet, 4), Act(3, ActionType.Call, 4),
                new DealLive { Street = Street.Turn, Board = "AhKd7c2s" }, Act(2, ActionType.Check), Act(3, ActionType.Check),
                new DealLive { Street = Street.River, Board = "AhKd7c2s9h" }, Act(2, ActionType.Bet, 20), Act(3, ActionType.Call, 10),
                new ShowedCardsLive { SeatNmb = 3, PoketCards = "AsJd" },
                new SummaryLive { FinalPot = 40, SummaryPlayerInfos = { new SummaryPlayerInfoLive { SeatNmb = 2, ShownCards = "AcKc", ReturnedBet = 10, PotWon = 40 } } }
            });
            return hand;
        }

        public static ActionLive Act(int seatNmb, ActionType? type, double? amount = null)
        {
            return new ActionLive { SeatNmb = seatNmb, Type = type, Amount = amount };
        }
    }
}
