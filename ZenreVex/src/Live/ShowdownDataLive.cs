/*
 * Collects HUD showdown info from a parsed hand, one entry for each non-hero player whose pocket
 * cards are known, in the hand's player order.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Hud.Entities;

namespace ZenreVex.Live
{
    public class ShowdownDataLive
    {
        public List<ShowdownSeatHudInfo> PlayersData;

        public static ShowdownDataLive FromHand(Hand hand) => new ShowdownDataLive
        {
            PlayersData =
                hand.Players.Where(x => !x.IsHero && x.PocketCards != null)
                    .ToList(x => ShowdownSeatHudInfo.FromPlayer(x))
        };
    }
}
