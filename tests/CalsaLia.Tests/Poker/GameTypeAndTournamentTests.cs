/*
 * Checks that a GameType accepts a hand only when its game, limit, cash or tourney kind, table
 * size, straddle and big blind all fit. It also covers how types compare as subtypes and for
 * equality, and the prize share a room pays for each tournament place.
 */
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using Xunit;

namespace CalsaLia.Tests.Poker
{
    public class GameTypeAndTournamentTests
    {
        private static GameType NlHoldemCash6Max()
        {
            // A range of 0 to positive infinity leaves the big blind unlimited.
            return new GameType
            {
                IsHoldem = true, IsCash = true, IsNoLimit = true,
                PlayersInHandRange = new Range(2, 6), TableSizeRange = new Range(2, 6), BBAmountRange = new Range(0, double.PositiveInfinity)
            };
        }

        [Fact]
        public void GameType_HitsTheHandsOfItsGame()
        {
            // Each step below changes one field so the hand no longer fits and then restores it,
            // so each false result comes from that field alone. The last step puts the 0.5 blind
            // outside 1..2.
            var hand = new Hand { BBAmount = 0.5, TableSize = 6 };
            hand.Players.Add(new PlayerInHand { Nickname = "a" });
            hand.Players.Add(new PlayerInHand { Nickname = "b", PostedStraddle = true });
            var gameType = NlHoldemCash6Max();

            Assert.True(gameType.Hits(hand));
            hand.IsPotLimit = true;
            Assert.False(gameType.Hits(hand));
            hand.IsPotLimit = false;
            hand.IsTourney = true;
            Assert.False(gameType.Hits(hand));
            hand.IsTourney = false;
            hand.TableSize = 9;
            Assert.False(gameType.Hits(hand));
            hand.TableSize = 6;
            gameType.BBAmountRange = new Range(1, 2);
            Assert.False(gameType.Hits(hand));
        }

        [Fact]
        public void GameType_SubtypeAndStraddleAndNoLimitOrPotLimit()
        {
            var hand = new Hand { BBAmount = 1, TableSize = 6, IsPotLimit = true };
            hand.Players.Add(new PlayerInHand { Nickname = "a" });
            hand.Players.Add(new PlayerInHand { Nickname = "b" });
            var nlOrPl = new GameType
            {
                IsNoLimitOrPotLimit = true, HasStraddlePoster = true,
                PlayersInHandRange = new Range(2, 10), TableSizeRange = new Range(2, 10), BBAmountRange = new Range(0, double.PositiveInfinity)
            };

            // The type requires a straddle poster, so it misses until one player posts it, and
            // marking the hand as cap makes it miss again.
            Assert.False(nlOrPl.Hits(hand));
            hand.Players[1].PostedStraddle = true;
            Assert.True(nlOrPl.Hits(hand));
            hand.IsPotLimit = false;
            hand.IsCap = true;
            Assert.False(nlOrPl.Hits(hand));

            var sixMax = NlHoldemCash6Max();
            Assert.True(sixMax.IsSubtypeOf(new GameType { IsNoLimitOrPotLimit = true, PlayersInHandRange = new Range(2, 10), TableSizeRange = new Range(2, 10), BBAmountRange = new Range(0, double.PositiveInfinity) }));
            // The six-max table range 2..6 does not fit inside 2..4, so this is not a subtype.
            Assert.False(sixMax.IsSubtypeOf(new GameType { IsCash = true, PlayersInHandRange = new Range(2, 10), TableSizeRange = new Range(2, 4), BBAmountRange = new Range(0, double.PositiveInfinity) }));
            Assert.True(sixMax.Equals(NlHoldemCash6Max()));
            var sixMaxNlOrPl = NlHoldemCash6Max();
            sixMaxNlOrPl.IsNoLimitOrPotLimit = true;
            // Equals compares the settings, so a fresh copy is equal and changing one flag breaks
            // equality.
            Assert.False(sixMax.Equals(sixMaxNlOrPl));
        }

        [Theory]
        [InlineData(Rooms.PokerStars, 9, false, 1, 0.5)]
        [InlineData(Rooms.PokerStars, 9, false, 4, 0)]
        [InlineData(Rooms.Winamax, 5, false, 2, 0.35)]
        [InlineData(Rooms.PokerStars, 5, false, 1, 0)]
        [InlineData(Rooms.Pacific, 2, false, 1, 1)]
        [InlineData(Rooms.IPoker, 10, true, 5, 0.2)]
        [InlineData(Rooms.IPoker, 9, true, 5, 0)]
        public void GetPrizePercentage_PaysByRoomTableAndPlace(Rooms room, int tableSize, bool doubleOrNothing, int place, double expected)
        {
            var info = new TournamentInfo { TableSize = tableSize, IsDoubleOrNothing = doubleOrNothing };

            // Shares are fractions of one, compared to six decimals. A double-or-nothing table of
            // 10 pays place 5, but one of 9 does not.
            Assert.Equal(expected, TournamentStructureProvider.GetPrizePercentage(room, info, place), 6);
        }
    }
}
