/*
 * Matches one parsed hand against filters for any of its players. The constructor precomputes the
 * hand's actions and which players are still in the hand before each one. After that, Check can be
 * called repeatedly, because each call keeps its state in locals. Check walks the filter's steps
 * with a cursor through the actions, using StepHits for each step. StepHits in turn calls
 * SituationHits, ActionHits and the stat-range service. Finish fills the resulting CheckFilterData
 * with the hero relation, the profit, the next actions and the board and hand-strength groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    // Checks the players of a processed hand against filters. The filter's steps, street by
    // street, match the hand's actions in order (other actions between them are skipped). The
    // last player step is the one the stat counts: the player had the opportunity when the steps
    // before it matched and he then acted at the same kind of decision in the same situation; it
    // is a case when that action matched the step, and the steps after it matched too.
    public class HandFilterChecker
    {
        /// <summary>
        /// Tolerance used by every range comparison in In and Meets.
        /// </summary>
        private const double Eps = 0.001;

        private readonly Hand _hand;
        private readonly GameTypeOption _gameType;
        private readonly List<ActionInHand> _actions;
        // The players still in the hand before each action.
        private readonly List<List<PlayerInHand>> _inHand = new List<List<PlayerInHand>>();
        private readonly string _heroname;

        public HandFilterChecker(Hand hand, GameTypeOption gameType)
        {
            _hand = hand;
            _gameType = gameType;
            _actions = hand.GetAllActions().ToList();
            // The hero is taken from the hand when it has one, otherwise from the configured hero
            // name for the room.
            _heroname = hand.HeroPlayer?.Nickname ?? ConfigHeronames.I.GetSingleHeroname(hand.Room);
            var inHand = hand.Players.Where(x => !x.IsSittingOut).ToList();
            foreach (var action in _actions)
            {
                // The snapshot is taken before the fold is applied. For actions "A folds, B
                // calls", entry 0 holds A and B and entry 1 holds only B.
                _inHand.Add(inHand.ToList());
                if (action.Type == ActionTypes.Fold)
                    inHand.RemoveAll(x => x.Nickname == action.Nickname);
            }
        }

        public CheckFilterData Check(PlayerInHand player, Filter filter)
        {
            var data = new CheckFilterData { Hand = _hand, Filter = filter, PlayerInHand = player, HitCaseOpp = new HitCaseOpp() };
            // The steps are flattened from preflop to river, keeping the filter's order within
            // each street.
            var steps = new[] { Streets.Preflop, Streets.Flop, Streets.Turn, Streets.River }
                .SelectMany(street => filter.GetActions(street).Select(step => (street, step))).ToList();
            // This is -1 when the filter has no player step. Then the loop never reaches the
            // counted step, and a full match sets all three flags with no hit action.
            int hitedStep = steps.FindLastIndex(x => x.step.IsPlayersAction);
            data.IsPreflopFilter = filter.IsPreflopFilter();
            if (hitedStep >= 0)
                data.LastHerosActionTypeInFilter = steps[hitedStep].step.Type;
            // A sitting-out player or failed hand options returns with no Hit and no Opp.
            if (player.IsSittingOut || !HandOptionsHit(new HandOptionsParametersOverlayHelper(filter.HandOptions).Build(), player))
                return Finish(data, player, -1);

            // Binds a filter PlayerId to the nickname of the first action it matched, so later
            // steps with that id must be the same player.
            var villains = new Dictionary<int, string>();
            int next = 0, hited = -1;
            for (int i = 0; i < steps.Count; i++)
            {
                var (street, step) = steps[i];
                var pars = new ActionParametersHelper(step.Pars).Build();
                if (i == hitedStep)
                {
                    // Reaching the counted step means every earlier step matched.
                    data.HitCaseOpp.Hit = true;
                    // The opportunity is the first action on this street that is the same kind of
                    // decision; only that one action is tried for the case.
                    hited = FindAction(next, street, k => StepHits(step, pars, k, player, villains, false));
                    if (hited < 0)
                        return Finish(data, player, -1);
                    data.HitCaseOpp.Opp = true;
                    // For example, a filter step "player raises" against a player who called at
                    // that decision gives Opp without Case. It still reports the call as the hit
                    // action.
                    if (!StepHits(step, pars, hited, player, villains, true))
                        return Finish(data, player, hited);
                    next = hited + 1;
                    continue;
                }
                // Other steps need an exact match, searched only on their own street and only
                // after the previously matched action.
                int found = FindAction(next, street, k => StepHits(step, pars, k, player, villains, true));
                if (found < 0)
                    return Finish(data, player, hited);
                // A PlayerId of 0 binds no villain.
                if (step.PlayerId != 0)
                    villains[step.PlayerId] = _actions[found].Nickname;
                next = found + 1;
            }

            data.HitCaseOpp.Hit = true;
            data.HitCaseOpp.Opp = true;
            data.HitCaseOpp.Case = true;
            return Finish(data, player, hited);
        }

        /// <summary>
        /// Returns the first index from the given one whose action is on the street and passes the
        /// test, or -1.
        /// </summary>
        private int FindAction(int from, Streets street, Func<int, bool> hits)
        {
            for (int k = from; k < _actions.Count; k++)
            {
                if (_actions[k].Street == street && hits(k))
                    return k;
            }
            return -1;
        }

        private CheckFilterData Finish(CheckFilterData data, PlayerInHand player, int hited)
        {
            var hero = _hand.Players.FirstOrDefault(x => x.Nickname == _heroname);
            // The hero counts as faced when he is not the checked player and is still in the hand
            // at the hit action, or merely seated when there is none.
            data.IsVsHero = hero != null && hero != player && (hited < 0 ? !hero.IsSittingOut : _inHand[hited].Contains(hero));
            data.AmountWon = player.AmountWonInHand;
            // The profit is in big blinds, so winning 50 with a big blind of 2 gives 25.
            data.ActionProfit = player.AmountWonInHand / _hand.BBAmount;
            if (hited < 0)
                return data;

            var action = _actions[hited];
            data.HitedAction = action;
            data.HitedActionType = action.Type;
            // The first later action by the same player and by anyone else; each is null when
            // there is none.
            data.NextHerosAction = _actions.Skip(hited + 1).FirstOrDefault(x => x.Nickname == player.Nickname);
            data.NextHerosActionType = data.NextHerosAction?.Type;
            data.NextVillainsAction = _actions.Skip(hited + 1).FirstOrDefault(x => x.Nickname != player.Nickname);
            data.NextVillainsActionType = data.NextVillainsAction?.Type;

            var board = new Board(_hand.Board ?? string.Empty);
            // Board groups are filled only for a postflop hit action whose street already has
            // cards on the board.
            if (action.Street == Streets.Preflop || board.IsEmptyOnStreet(action.Street))
                return data;
            long boardMask = action.Street == Streets.Flop ? (long)BoardToMaskConverter.GetFlopMask(board)
                : action.Street == Streets.Turn ? (long)BoardToMaskConverter.GetTurnMask(board) : (long)BoardToMaskConverter.GetRiverMask(board);
            // Each set bit of the 64-bit mask becomes a board group id, so a mask of 0b1010 gives
            // [1, 3].
            data.HitedBoardGroups = Enumerable.Range(0, 64).Where(bit => (boardMask >> bit & 1) != 0).Select(bit => (byte)bit).ToList();
            // Hand-strength groups need known cards. Only the filter's postflop group ids whose
            // bit is set in the value mask are kept.
            if (player.IsCardsKnown)
            {
                long values = (long)HandValueEvaluator.GetHandValueMask(player.PocketCards.ListCards, board, action.Street);
                data.HitedGroups = data.Filter.GetPostflopGroupsIds().Where(bit => (values >> bit & 1) != 0).ToList();
            }
            return data;
        }

        // A step hits the action at index k: who acted, the action (or, for the opportunity, the
        // same kind of decision), the seat, the villain's id, the parameters and the stat ranges.
        private bool StepHits(ActionInFilter step, ActionParametersHelper pars, int k, PlayerInHand player, Dictionary<int, string> villains, bool isCase)
        {
            var action = _actions[k];
            var actor = _hand.FindPlayer(action.Nickname);
            // A player step must be acted by the checked player, and any other step by someone
            // else.
            if (step.IsPlayersAction != (actor == player))
                return false;
            // The case needs the exact action type. The opportunity accepts an analogous type, but
            // a raise step also needs a raise to have been possible.
            if (isCase ? action.Type != step.Type : !action.Type.IsAnalogueTo(step.Type) || (step.Type == ActionTypes.Raise && !action.IsRaisePossible))
                return false;
            // AllPositions means any seat.
            if (step.Positions != PositionExtensions.AllPositions && (step.Positions & actor.Position) == 0)
                return false;
            // An id not bound yet passes, and a bound one must be the same nickname.
            if (step.PlayerId != 0 && villains.TryGetValue(step.PlayerId, out var nickname) && nickname != action.Nickname)
                return false;
            // The situation is always checked, but the conditions on the action itself only for
            // the case.
            if (!SituationHits(pars, k, actor) || (isCase && !ActionHits(pars, k)))
                return false;
            if (step.StatRanges.Count == 0)
                return true;
            // Stat ranges apply either to the actor or to every other player still in the hand.
            // When there are no such players, All passes.
            var statPlayers = step.IsStatRangesAppliedToLeftVillains ? _inHand[k].Where(x => x != player) : new[] { actor };
            var statRanges = Workflow.Get<IActionHitsStatRanges>();
            return statPlayers.All(x => statRanges.Hits(x.Nickname, step.StatRanges, _hand.Room, _gameType, null));
        }

        private bool SituationHits(ActionParametersHelper p, int k, PlayerInHand actor)
        {
            var a = _actions[k];
            var street = _actions.Where(x => x.Street == a.Street).ToList();
            var before = street.TakeWhile(x => x != a).ToList();
            var after = street.SkipWhile(x => x != a).Skip(1).ToList();
            var others = _inHand[k].Where(x => x != actor).ToList();
            var vpiped = others.Where(x => x.DidVpip).ToList();
            // initialPot is the pot before the first action on this street.
            double bb = _hand.BBAmount, m = _hand.M, initialPot = street[0].EffPotBeforeAction;
            // A call counts as all-in when less than 5% of the effective stack would remain. With
            // an effective stack of 100 and 96 to call, 4 remains, which is under 5, so it is
            // all-in.
            bool callAllin = a.EffStacksize - a.AmountToCall < a.EffStacksize * 0.05;
            // Smaller of the actor's stack and the deepest stack among the others who put money in
            // voluntarily; 0 when none did.
            double effAmongVpiped = Math.Min(actor.InitialStacksize, vpiped.Select(x => x.InitialStacksize).DefaultIfEmpty(0).Max());
            // The call range is a single point at the amount to call, or a default Range when
            // there is nothing to call.
            var call = a.AmountToCall > 0 ? new Range(a.AmountToCall, a.AmountToCall) : new Range();
            var raise = a.PossibleRaiseAmountRange ?? new Range();
            var bet = a.PossibleBetAmountRange ?? new Range();
            bool inPosition(PlayerInHand x, PlayerInHand y) => x.Position.IsInPosition(y.Position, _hand.ActivePlayersCount, _hand.HasStraddle);

            // Every unset parameter passes. The In checks test one value against the filter's
            // range, and the Meets checks need the possible amount range to overlap it.
            return Is(p.IsFirstNonFoldActionOnStreet, a.PreviousNonFoldAction == null)
                   && Is(p.IsLastNonFoldActionOnStreet, after.All(x => x.Type == ActionTypes.Fold))
                   && Is(p.IsFirstPlayersActionOnStreet, before.All(x => x.Nickname != a.Nickname))
                   && Is(p.IsLastPlayersActionOnStreet, after.All(x => x.Nickname != a.Nickname))
                   && Is(p.IsFirstRaiseOnStreetPossible, a.IsRaisePossible && before.All(x => x.Type != ActionTypes.Raise))
                   && Is(p.IsInPositionToEveryone, others.All(x => inPosition(actor, x)))
                   && Is(p.IsOutOfPositionToEveryone, others.All(x => inPosition(x, actor)))
                   && Is(p.IsInPositionPostflopToAllVpiped, vpiped.All(x => inPosition(actor, x)))
                   && Is(p.IsOutOfPositionPostflopToAllVpiped, vpiped.All(x => inPosition(x, actor)))
                   && Is(p.IsHeroByNickname, actor.Nickname == _heroname)
                   && Is(p.IsNotHeroByNickname, actor.Nickname != _heroname)
                   && Is(p.IsHeroLeftInHand, _inHand[k].Any(x => x.Nickname == _heroname))
                   // RegHelper_EveryoneFish is the only classification of players: all are fish.
                   && Is(p.IsReg, false) && Is(p.IsFish, true) && Is(p.IsFishOrAtLeast2RegsLeft, true)
                   && Is(p.IsRaisePossible, a.IsRaisePossible)
                   && Is(p.IsRaiseNotAllinPossible, a.IsRaisePossible && raise.Left < raise.Right)
                   && Is(p.IsCallAllinPossible, a.AmountToCall > 0 && callAllin)
                   && Is(p.IsCallNotAllinPossible, a.AmountToCall > 0 && !callAllin)
                   && Is(p.PostedStraddle, actor.PostedStraddle) && Is(p.NotPostedStraddle, !actor.PostedStraddle)
                   && Is(p.HadLimpOpp, a.Street == Streets.Preflop && a.AmountToCall > 0 && before.All(x => x.Type != ActionTypes.Raise))
                   && In(p.PotBeforeActionRange, a.EffPotBeforeAction / bb)
                   && In(p.StacksizeInBBRange, actor.InitialStacksize / bb) && In(p.StacksizeInMRange, actor.InitialStacksize / m)
                   && In(p.StacksizeToInitPotRange, actor.InitialStacksize / initialPot)
                   && In(p.EffStacksizeInBBRange, a.EffStacksizeInBB) && In(p.EffStacksizeInMRange, a.EffStacksizeInM)
                   && In(p.EffStacksizeToInitPotRange, a.EffStacksize / initialPot) && In(p.EffStacksizeToPotRange, a.EffStacksize / a.EffPotBeforeAction)
                   && In(p.EffStacksizeToPrevActionRange, a.EffStacksizeToPrevAction)
                   && In(p.EffStacksizeAmongVpipedInBBRange, effAmongVpiped / bb) && In(p.EffStacksizeAmongVpipedInMRange, effAmongVpiped / m)
                   && In(p.PlayersLeftInHandRange, _inHand[k].Count)
                   && Meets(p.PossibleBetAmountInBBRange, bet.Divide(bb)) && Meets(p.PossibleBetAmountInMRange, bet.Divide(m))
                   && Meets(p.PossibleBetAmountToPotRange, bet.Divide(a.EffPotBeforeAction)) && Meets(p.PossibleBetAmountToInitialPotRange, bet.Divide(initialPot))
                   && Meets(p.PossibleBetAmountToPrevActionRange, bet.Divide(a.PreviousNonFoldAction?.Amount ?? 0))
                   && Meets(p.PossibleCallRangeInBBRange, call.Divide(bb)) && Meets(p.PossibleCallRangeInMRange, call.Divide(m))
                   && Meets(p.PossibleCallRangeToPotRange, call.Divide(a.EffPotBeforeAction)) && Meets(p.PossibleCallRangeToInitialPotRange, call.Divide(initialPot))
                   && Meets(p.PossibleCallRangeToPrevActionRange, call.Divide(a.PreviousNonFoldAction?.Amount ?? 0))
                   && Meets(p.PossibleCallRangeToEffStacksizeRange, call.Divide(a.EffStacksize))
                   && Meets(p.PossibleRaiseRangeInBBRange, raise.Divide(bb)) && Meets(p.PossibleRaiseRangeInMRange, raise.Divide(m))
                   && Meets(p.PossibleRaiseRangeToPotRange, raise.Divide(a.EffPotBeforeAction)) && Meets(p.PossibleRaiseRangeToInitialPotRange, raise.Divide(initialPot))
                   && Meets(p.PossibleRaiseRangeToPrevActionRange, raise.Divide(a.PreviousNonFoldAction?.Amount ?? 0))
                   && Meets(p.PossibleRaiseRangeToEffStacksizeRange, raise.Divide(a.EffStacksize));
        }

        // The conditions on the action itself: its size, all-in, and what kind of raise or call.
        private bool ActionHits(ActionParametersHelper p, int k)
        {
            var a = _actions[k];
            var street = _actions.Where(x => x.Street == a.Street).ToList();
            // Only earlier actions on the same street are looked at.
            bool noRaiseBefore = street.TakeWhile(x => x != a).All(x => x.Type != ActionTypes.Raise);
            // A limp is a preflop call with no raise earlier on the street.
            bool isLimp = a.Street == Streets.Preflop && a.Type == ActionTypes.Call && noRaiseBefore;
            return In(p.AmountInBBRange, a.AmountEffInBB) && In(p.AmountInMRange, a.AmountEffInM)
                   && In(p.AmountToPotRange, a.AmountToPot) && In(p.AmountToInitialPotRange, a.Amount / street[0].EffPotBeforeAction)
                   && In(p.AmountToPrevActionRange, a.AmountToPrevAction) && In(p.BetSizeToEffStackRange, a.Amount / a.EffStacksize)
                   && Is(p.OnlyAllin, a.IsAlmostAllin) && Is(p.ExcludeAllin, !a.IsAlmostAllin)
                   && Is(p.IsFirstRaiseOnStreet, a.Type == ActionTypes.Raise && noRaiseBefore)
                   && Is(p.IsLimp, isLimp) && Is(p.IsNotLimp, !isLimp);
        }

        private bool HandOptionsHit(HandOptionsParametersOverlayHelper o, PlayerInHand player)
        {
            var seated = _hand.Players.Where(x => !x.IsSittingOut).ToList();
            var hero = _hand.Players.FirstOrDefault(x => x.Nickname == _heroname);
            // Tells whether any seated player holds the position. Since all players count as fish,
            // a fish on a blind just means the blind is taken.
            bool seat(Positions position) => seated.Any(x => x.Position == position);
            return (o.PlayersPosition == null || (o.PlayersPosition.Value & player.Position) != 0)
                   && In(o.BigBlindRange, _hand.BBAmount) && In(o.BBHiddenRange, _hand.BBAmount)
                   && Is(o.HeroOnBB, hero?.Position == Positions.BB) && Is(o.HeroOnSB, hero?.Position == Positions.SB)
                   && Is(o.HeroOnSbOrBB, hero?.Position == Positions.SB || hero?.Position == Positions.BB)
                   && Is(o.IsHeroOnStraddle, hero?.PostedStraddle == true)
                   && In(o.ChipsumRange, _hand.Chipsum)
                   && In(o.PlayersInHandRange, _hand.ActivePlayersCount)
                   && Is(o.IsSomebodyPostedBlindsOutOfQueue, seated.Any(x => x.PostedSmallBlindOutOfQueue || x.PostedBigBlindOutOfQueue))
                   && Is(o.IsZoom, _hand.IsZoom)
                   && In(o.AnteRange, _hand.Ante)
                   && Is(o.IsFishOnBB, seat(Positions.BB)) && Is(o.IsFishOnSB, seat(Positions.SB))
                   && Is(o.IsFishOnSBorBB, seat(Positions.SB) || seat(Positions.BB)) && Is(o.IsRegsOnBlinds, false)
                   && Is(o.HasStraddle, _hand.HasStraddle) && Is(o.HasNoStraddle, !_hand.HasStraddle)
                   && Is(o.IsFishOnStraddle, _hand.HasStraddle) && Is(o.IsRegOnStraddle, false)
                   && (!_hand.IsTourney || In(o.BuyInHiddenRange, _hand.TournamentInfo?.BuyIn ?? 0));
        }

        /// <summary>
        /// An unset condition passes; a set one must equal the value, so IsLimp true requires a
        /// limp.
        /// </summary>
        private static bool Is(bool? condition, bool value) => condition == null || condition == value;

        // A range set to 0..infinity is no condition.
        private static bool In(Range range, double value) => range == null || range.IsZeroToInf || range.Contains(value, Eps);

        /// <summary>
        /// An unset or 0..infinity range passes; otherwise the filter's range must overlap the
        /// possible amounts within Eps.
        /// </summary>
        private static bool Meets(Range range, Range possible) => range == null || range.IsZeroToInf || range.Intersect(possible, Eps);
    }
}
