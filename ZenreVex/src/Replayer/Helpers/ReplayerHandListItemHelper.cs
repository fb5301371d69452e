/*
 * Builds replayer list rows from parsed hands, copying each hand's final pot and showdown flag
 * and, when the named hero sits in the hand, the hero's DidVpip flag and amount won.
 */
using System.Collections.Generic;
using System.Linq;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Replayer.Helpers
{
    public class ReplayerHandListItemHelper
    {
        public static IEnumerable<ReplayerHandListItem> Convert(IEnumerable<Hand> hands, string heroname)
        {
            // Select is lazy, so each hand is converted only when the result is enumerated, and
            // again on every enumeration.
            return hands.Select(x => Convert(x, heroname));
        }

        public static ReplayerHandListItem Convert(Hand hand, string heroname)
        {
            var item = new ReplayerHandListItem { Hand = hand, FinalPot = hand.FinalPotSize, HasShowdown = hand.HasShowDown };

            var hero = hand.FindPlayer(heroname);
            // When the hero is not found, HeroDidVpip and HeroAmountWon keep their default values.
            if (hero != null)
            {
                item.HeroDidVpip = hero.DidVpip;

                // The result counts blinds too, so a folded big blind shows as a loss.
                item.HeroAmountWon = hero.AmountWonInHand;
            }

            return item;
        }
    }
}
