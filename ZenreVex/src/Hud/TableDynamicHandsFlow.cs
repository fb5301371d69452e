using System.Linq;
using Common;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    // The live hands of one table as TableHudManager accepts them: the game now played, whether
    // the hero has folded in it, and the latest hand. Each hand also goes to the table's hand list.
    public class TableDynamicHandsFlow
    {
        private Hand _lastHand;

        public long CurrentGamenumber { get; private set; }

        public bool IsHerosFoldHappened { get; private set; }

        // A new game number starts a new hand with the hero still in it. A hand is built from
        // everything received for its game, so a fold of the hero is seen in every later hand too.
        public void OnDynamicHandReceived(Hand hand)
        {
            if (hand.GameNumber != CurrentGamenumber)
            {
                CurrentGamenumber = hand.GameNumber;
                IsHerosFoldHappened = false;
            }

            PlayerInHand hero = hand.HeroPlayer;
            if (hero != null && hand.StreetDatas.SelectMany(x => x.Actions).Any(x => x.Type == ActionTypes.Fold && x.Nickname == hero.Nickname))
                IsHerosFoldHappened = true;

            _lastHand = hand;
            Workflow.Get<HandsOnTableProvider>().AddHand(hand.TableHwnd, hand);
        }

        public Hand GetLastHand()
        {
            return _lastHand;
        }
    }
}
