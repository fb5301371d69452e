/*
 * Checks ShowdownHudInfo.FromHand. It keeps the hand and the board and gives one seat entry for
 * each non-hero player who showed pocket cards, or null when there is none.
 */
using System.Linq;
using Xunit;
using ZenreVex.Hud.Entities;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests.Hud
{
    public class ShowdownHudInfoTests
    {
        private static Hand NewHand(params PlayerInHand[] players)
        {
            return new Hand { Board = "Ah7d2c", Players = players.ToList() };
        }

        [Fact]
        public void OpponentsWhoShowedCardsGoToTheirSeats()
        {
            var hand = NewHand(
                new PlayerInHand { Nickname = "Hero", SeatNmb = 1, IsHero = true, PocketCards = new PocketCards("QsQh") },
                new PlayerInHand { Nickname = "Mucked", SeatNmb = 2 },
                new PlayerInHand { Nickname = "Villain", SeatNmb = 4, PocketCards = new PocketCards("Ks Kd"), WinAllInChance = 0.3 });

            var info = ShowdownHudInfo.FromHand(hand);

            Assert.Same(hand, info.Hand);
            Assert.Equal("Ah7d2c", info.Board);
            // The hero and the player without cards are left out, which leaves Villain alone.
            var seat = Assert.Single(info.SeatInfos);
            Assert.Equal(4, seat.SeatNmb);
            Assert.Equal("Villain", seat.Nickname);
            // Cards given with a space come back without it, and the all-in chance is carried over
            // as equity.
            Assert.Equal("KsKd", seat.Cards.AbbreviationAhJs);
            Assert.Equal(0.3, seat.AllinEquity);
        }

        [Fact]
        public void NothingToShowWhenOnlyTheHeroShowed()
        {
            var hand = NewHand(
                new PlayerInHand { Nickname = "Hero", SeatNmb = 1, IsHero = true, PocketCards = new PocketCards("QsQh") },
                new PlayerInHand { Nickname = "Villain", SeatNmb = 4 });

            // The hero's shown cards alone produce no showdown info.
            Assert.Null(ShowdownHudInfo.FromHand(hand));
        }
    }
}
