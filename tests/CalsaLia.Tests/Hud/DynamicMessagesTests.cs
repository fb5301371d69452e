/*
 * Feeds hand-built message strings through DynamicMessageParser and checks the typed results. It
 * also checks that EarlyActionsManager holds actions that arrive before their hand's start, and
 * that DynamicMessagesIndexManager counts messages per table. Later messages of a game take the
 * table handle from its StartHand, so the StartHand must be parsed first. The state of these
 * static classes carries over between tests.
 */
using System;
using System.Linq;
using Xunit;
using ZenreVex.Hud;
using ZenreVex.Poker;

namespace CalsaLia.Tests.Hud
{
    // Messages as MainWindow hands them to DynamicMessageParser: fields split by 31, seats by 30,
    // seat data by 29. The parser keeps game numbers for good, so each test uses its own.
    public class DynamicMessagesTests
    {
        private static string Msg(params string[] fields) => string.Join("\x1f", fields);

        /// <summary>
        /// The pipe in each seat string becomes the seat-data separator before the seats are
        /// joined.
        /// </summary>
        private static string Seats(params string[] seats) => string.Join("\x1e", seats.Select(s => s.Replace('|', '\x1d')));

        [Fact]
        public void StartHandActionAndDealOfOneTable()
        {
            // Fields after the game number are the table handle, small blind, big blind, ante,
            // table size, then the seats. Each seat is index, name, stack, position code and
            // in-play flag.
            var start = (StartHandMessageData)DynamicMessageParser.Parse(
                Msg("StartHand", "1001", "4567", "0.5", "1", "0", "6", Seats("0|Hero|100|3|1", "1|Villain|50.5|0|0", "2|EmptySeat")),
                SideSoftware.Pokerstars);

            Assert.Equal((IntPtr)4567, start.TableHwnd);
            Assert.Equal(1, start.BBAmount);
            Assert.Equal(2, start.Players.Count);
            // Seat index 0 comes back as seat 1, and position code 3 as the cutoff. The seat with
            // only two fields is dropped, which leaves two players.
            Assert.Equal(1, start.Players[0].SeatNmb);
            Assert.Equal(Positions.CO, start.Players[0].Position);
            Assert.True(start.Players[1].IsSittingOut);

            // The action carries no handle: 4567 comes from the StartHand of game 1001. Code 4 is
            // a raise of 2.5.
            var action = (ActionMessageData)DynamicMessageParser.Parse(Msg("Action", "1001", "Hero", "4", "2.5"), SideSoftware.Pokerstars);
            Assert.Equal(4567L, (long)action.TableHwnd);
            Assert.Equal(ActionTypes.Raise, action.ActionType);
            Assert.Equal(2.5, action.BetAmount);

            // Street code 1 gives the flop, and the board may arrive split over several fields.
            // The ace ranks as 14.
            var deal = (DealMessageData)DynamicMessageParser.Parse(Msg("Deal", "1001", "1", "As", "Kd7c"), SideSoftware.Pokerstars);
            Assert.Equal(Streets.Flop, deal.Street);
            Assert.Equal(4567L, (long)deal.TableHwnd);
            Assert.Equal(new[] { 14, 13, 7 }, deal.NewBoardCards.Select(c => c.Rank));
        }

        [Fact]
        public void CaptionStartHandHasHexHandleCentsHeroAndAnteInStacks()
        {
            // For this side software the handle is hex, blinds and stacks are in cents, and the
            // hero name comes before the seats.
            var start = (StartHandMessageData)DynamicMessageParser.Parse(
                Msg("StartHand", "1002", "1A2B", "25", "50", "10", "9", "Hero", Seats("0|Hero|1000|3|1")),
                SideSoftware.PartyCaption);

            Assert.Equal((IntPtr)0x1A2B, start.TableHwnd);
            Assert.Equal(0.5, start.BBAmount);
            Assert.Equal("Hero", start.Heroname);
            // A stack of 1000 cents plus the 10-cent ante gives 10.1.
            Assert.Equal(10.1, start.Players.Single().InitialStacksize, 6);
        }

        [Fact]
        public void EarlyActionsWaitForTheirStartHandAndFollowItInTheSequence()
        {
            var early = DynamicMessageParser.Parse(Msg("Action", "1003", "Villain", "1"), SideSoftware.Pokerstars);
            // An action that comes before its StartHand is held, so nothing is ready yet.
            Assert.False(EarlyActionsManager.OnMessageReceived(early, out var none));
            Assert.Null(none);

            var start = DynamicMessageParser.Parse(Msg("StartHand", "1003", "777", "1", "2", "0", "2", Seats("0|Hero|100|0|1")), SideSoftware.Pokerstars);
            // The StartHand releases what was held, and the sequence lists the StartHand first,
            // followed by the early action.
            Assert.True(EarlyActionsManager.OnMessageReceived(start, out var collected));
            var sequence = new DynamicMessagesSequence(start, collected, SideSoftware.Pokerstars);
            Assert.Equal(new[] { start, early }, sequence.Messages);
            Assert.Equal(Rooms.PokerStars, sequence.Room);

            var later = DynamicMessageParser.Parse(Msg("Action", "1003", "Hero", "8"), SideSoftware.Pokerstars);
            // Once the game has started, actions pass at once and nothing is collected.
            Assert.True(EarlyActionsManager.OnMessageReceived(later, out collected));
            Assert.Null(collected);
        }

        [Fact]
        public void EachTableCountsItsOwnMessages()
        {
            // Each handle counts from 1 on its own. Handles unused elsewhere keep these static
            // counts apart from other tests.
            Assert.Equal(1, DynamicMessagesIndexManager.GetIndexOnTable((IntPtr)9001));
            Assert.Equal(1, DynamicMessagesIndexManager.GetIndexOnTable((IntPtr)9002));
            Assert.Equal(2, DynamicMessagesIndexManager.GetIndexOnTable((IntPtr)9001));
        }
    }
}
