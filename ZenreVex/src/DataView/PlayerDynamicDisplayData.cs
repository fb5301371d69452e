/*
 * Builds a snapshot of one player's progress through a hand: fold state, current street, players
 * left and the preflop roles they took. It also records their effective stacks at their first
 * action and which display filters their actions hit. Create walks the preflop actions once for
 * the roles, then runs HandFilterChecker once per display filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    // What a player has done so far in the hand, for the display conditions that wait for it.
    public class PlayerDynamicDisplayData
    {
        // The display filters whose stat the player's actions in the hand made a case.
        public HashSet<int> HitedDisplayFiltersIds = new HashSet<int>();
        public bool IsFolded;
        public bool OpenRaisedPreflop;
        public bool Did3betPreflop;
        public bool CalledOpenRaisePreflop;
        public bool Called3betPreflop;
        public bool IsHeadsUpOnFlop;
        public Streets CurrentStreet;
        public int PlayersLeftCount;
        // Null until the player has acted.
        public double? EffStackOnFirstActionInBB;
        public double? EffStackOnFirstActionInM;
        public double? EffStackOnFirstActionAmongVpipedInBB;
        public double? EffStackOnFirstActionAmongVpipedInM;

        public static PlayerDynamicDisplayData Create(Hand hand, PlayerInHand player, IEnumerable<Filter> displayFilters, GameTypeOption gameType)
        {
            var actions = hand.GetAllActions().ToList();
            var preflop = actions.Where(x => x.Street == Streets.Preflop).ToList();
            // Heads-up on the flop means the flop has begun and exactly two active players did not
            // fold preflop; for example, 6 active players with 4 preflop folds gives 2.
            var data = new PlayerDynamicDisplayData
            {
                IsFolded = player.IsFolded,
                CurrentStreet = hand.LastAction?.Street ?? Streets.Preflop,
                PlayersLeftCount = hand.PlayersLeftCount,
                IsHeadsUpOnFlop = actions.Any(x => x.Street == Streets.Flop) && hand.ActivePlayersCount - preflop.Count(x => x.Type == ActionTypes.Fold) == 2
            };

            // The open raise is the first raise preflop, the 3bet the second.
            int raises = 0;
            foreach (var action in preflop)
            {
                // The player's action is judged against the raises before it, because the counter
                // rises only after the check. For example, UTG raises and the counter becomes 1;
                // the player re-raises, which is a 3bet, and the counter becomes 2; a later call
                // by the player sets Called3betPreflop.
                if (action.Nickname == player.Nickname)
                {
                    data.OpenRaisedPreflop |= action.Type == ActionTypes.Raise && raises == 0;
                    data.Did3betPreflop |= action.Type == ActionTypes.Raise && raises == 1;
                    data.CalledOpenRaisePreflop |= action.Type == ActionTypes.Call && raises == 1;
                    data.Called3betPreflop |= action.Type == ActionTypes.Call && raises == 2;
                }
                if (action.Type == ActionTypes.Raise)
                    raises++;
            }

            // This is the first action in the whole hand, preflop or later. With no action yet,
            // all four stack fields stay null.
            var first = actions.FirstOrDefault(x => x.Nickname == player.Nickname);
            if (first != null)
            {
                data.EffStackOnFirstActionInBB = first.EffStacksizeInBB;
                data.EffStackOnFirstActionInM = first.EffStacksizeInM;
                // These are the players who called or raised before the player's first action,
                // each counted once. The first action is found by reference.
                var vpiped = preflop.TakeWhile(x => x != first).Where(x => x.Type == ActionTypes.Call || x.Type == ActionTypes.Raise)
                    .Select(x => hand.FindPlayer(x.Nickname)).Distinct().ToList();
                // The smaller of the player's starting stack and the largest such stack, or 0 when
                // nobody has entered the pot. For example, player 100 with vpipers at 60 and 150:
                // min(100, 150) = 100, which is 50 BB when the BB is 2.
                double eff = Math.Min(player.InitialStacksize, vpiped.Select(x => x.InitialStacksize).DefaultIfEmpty(0).Max());
                data.EffStackOnFirstActionAmongVpipedInBB = eff / hand.BBAmount;
                data.EffStackOnFirstActionAmongVpipedInM = eff / hand.M;
            }

            var checker = new HandFilterChecker(hand, gameType);
            foreach (var filter in displayFilters)
            {
                // Only filters whose check reports a case are recorded, by id.
                if (checker.Check(player, filter).HitCaseOpp.Case)
                    data.HitedDisplayFiltersIds.Add(filter.Id);
            }
            return data;
        }
    }
}
