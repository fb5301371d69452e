/*
 * Builds Hand objects in memory for the hand view tests. Player and NewHand make the seats on a
 * six-max table with blinds 0.5 and 1. Act appends actions street by street, and Processed runs
 * Hand.Process so that derived values exist before the hand is read. Act and Processed return the
 * same hand, so calls chain, and actions must be given in the order they were played.
 */
using System.Linq;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests.HandViews
{
    // Hands as the HUD holds them: players, blinds, actions by street, processed.
    internal static class HandViewsHands
    {
        public static PlayerInHand Player(string nickname, int seat, Positions position, double stack, bool sb = false, bool bb = false, bool hero = false, string cards = null)
        {
            return new PlayerInHand
            {
                Nickname = nickname, SeatNmb = seat, Position = position, InitialStacksize = stack,
                PostedSmallBlindFirst = sb, PostedBigBlindFirst = bb, IsHero = hero,
                PocketCards = cards == null ? null : new PocketCards(cards)
            };
        }

        public static Hand NewHand(params PlayerInHand[] players)
        {
            return new Hand { SBAmount = 0.5, BBAmount = 1, TableSize = 6, Players = players.ToList() };
        }

        public static Hand Act(this Hand hand, Streets street, string nickname, ActionTypes type, double amount = 0)
        {
            // A street's record is made on its first action and later actions on that street
            // append to it, so streets appear in the order they are first acted on.
            var streetData = hand.StreetDatas.FirstOrDefault(x => x.Street == street);
            if (streetData == null)
                hand.StreetDatas.Add(streetData = new StreetData { Street = street });
            streetData.Actions.Add(new ActionInHand { Nickname = nickname, Type = type, Amount = amount });
            return hand;
        }

        public static Hand Processed(this Hand hand)
        {
            // Process changes the hand in place, and the same object is returned for chaining.
            hand.Process(new RegHelper_EveryoneFish());
            return hand;
        }

        // The button raises to 3 and both blinds fold: the button takes the blinds.
        public static Hand RaiseAndTwoFolds(string button, string smallBlind, string bigBlind)
        {
            // The hero flag goes to whichever seat was given the name "hero".
            return NewHand(
                    Player(button, 1, Positions.BTN, 100, hero: button == "hero"),
                    Player(smallBlind, 2, Positions.SB, 100, sb: true, hero: smallBlind == "hero"),
                    Player(bigBlind, 3, Positions.BB, 100, bb: true, hero: bigBlind == "hero"))
                .Act(Streets.Preflop, button, ActionTypes.Raise, 3)
                .Act(Streets.Preflop, smallBlind, ActionTypes.Fold)
                .Act(Streets.Preflop, bigBlind, ActionTypes.Fold)
                .Processed();
        }
    }
}
