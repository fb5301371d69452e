/*
 * Decides whether a recorded poker action matches a bet-sizing option. The option's flags pick the
 * unit in which amounts and stack sizes are measured. ActionHitCase compares the actual amount of
 * an action. ActionHitOpp compares the range of amounts an action could have taken. Both use the
 * private GetAmount and GetStacksize helpers, which read pre-computed ratios from the action, and
 * ActionHitOpp also uses GetPossibleAmountRange.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex
{
    public static class BetSizingHelper
    {
        /// <summary>
        /// Tests one actual action against an option. For a call or check, the sizing and all-in
        /// tests use the previous non-fold action, which is the bet being answered. With no such
        /// action it returns false.
        /// </summary>
        [SuppressMessage("ReSharper", "CompareOfFloatsByEqualityOperator")]
        public static bool ActionHitCase(ActionInHand actionInHand, BetSizingOption bsOption,
            PlayerInHand playerInHand)
        {
            if (bsOption.ActionType == ActionTypes.Call || bsOption.ActionType == ActionTypes.Check)
            {
                if (actionInHand.PreviousNonFoldAction == null)
                    return false;

                // A hit needs the exact action type, the same hand stage, an amount inside the
                // range with a 0.001 tolerance and a stack size inside its range. If the option
                // sets IsAllin, the answered action must also be almost all-in.
                if(actionInHand.Type == bsOption.ActionType && actionInHand.Street.ToHandStage() == bsOption.HandStage &&
                    bsOption.AmountRange.Contains(GetAmount(actionInHand.PreviousNonFoldAction, bsOption), 0.001) &&
                    bsOption.StacksizeToXRange.Contains(GetStacksize(actionInHand.PreviousNonFoldAction, bsOption))
                    && (bsOption.IsAllin ? actionInHand.PreviousNonFoldAction.IsAlmostAllin : true))
                {
                    // With NotAllin set, a call or check facing an almost all-in action is
                    // rejected.
                    return !bsOption.NotAllin || !actionInHand.PreviousNonFoldAction.IsAlmostAllin;
                }
                return false;
            }
            else if(actionInHand.Type == bsOption.ActionType && actionInHand.Street.ToHandStage() == bsOption.HandStage && 
                bsOption.AmountRange.Contains(GetAmount(actionInHand, bsOption), 0.001) && 
                bsOption.StacksizeToXRange.Contains(GetStacksize(actionInHand, bsOption), 0.001)
                        && (bsOption.IsAllin ? actionInHand.IsAlmostAllin : true))
            {
                // Raises and bets apply NotAllin to the action's own all-in state, not to the
                // previous action's.
                if (bsOption.NotAllin)
                    return !actionInHand.IsAlmostAllin;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Opponent variant. Action types need only be analogous rather than equal. For bets and
        /// raises it asks whether any size the action could have chosen falls inside the option's
        /// range, rather than testing the size actually chosen.
        /// </summary>
        public static bool ActionHitOpp(ActionInHand actionInHand, BetSizingOption bsOption, PlayerInHand playerInHand, Hand hand)
        {
            if (bsOption.ActionType == ActionTypes.Call || bsOption.ActionType == ActionTypes.Check)
            {
                if (actionInHand.PreviousNonFoldAction == null)
                    return false;

                if (actionInHand.Type.IsAnalogueTo(bsOption.ActionType) && actionInHand.Street.ToHandStage() == bsOption.HandStage &&
                    bsOption.AmountRange.Contains(GetAmount(actionInHand.PreviousNonFoldAction, bsOption), 0.001) &&
                    bsOption.StacksizeToXRange.Contains(GetStacksize(actionInHand.PreviousNonFoldAction, bsOption))
                    && (bsOption.IsAllin ? actionInHand.PreviousNonFoldAction.IsAlmostAllin : true))
                {
                    return !bsOption.NotAllin || !actionInHand.PreviousNonFoldAction.IsAlmostAllin;
                }
                return false;
            }
            else
            {
                if (actionInHand.Type.IsAnalogueTo(bsOption.ActionType) && actionInHand.Street.ToHandStage() == bsOption.HandStage &&
                    GetPossibleAmountRange(actionInHand, bsOption, hand).Intersect(bsOption.AmountRange, 0.001) &&
                    bsOption.StacksizeToXRange.Contains(GetStacksize(actionInHand, bsOption), 0.001))
                {
                    // A raise option only counts when raising was possible at that point.
                    if (bsOption.ActionType == ActionTypes.Raise)
                    {
                        return actionInHand.IsRaisePossible;
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The first set flag wins, in the order ToPot, InBB, InM, ToPrevAction. For example, with
        /// ToPot, an effective stack of 300 and a pot of 100 give 3.0. If no flag is set, it
        /// throws.
        /// </summary>
        private static double GetStacksize(ActionInHand actionInHand, BetSizingOption bsOption)
        {
            if (bsOption.ToPot)
                return actionInHand.EffStacksize/actionInHand.EffPotBeforeAction;
            if (bsOption.InBB)
                return actionInHand.EffStacksizeInBB;
            if (bsOption.InM)
                return actionInHand.EffStacksizeInM;
            if (bsOption.ToPrevAction)
                return actionInHand.EffStacksizeToPrevAction;
            throw new ArgumentException("wrong stacksize type");
        }

        /// <summary>
        /// Uses the same flag order as GetStacksize, so an option always measures amount and stack
        /// size in one unit.
        /// </summary>
        private static double GetAmount(ActionInHand actionInHand, BetSizingOption bsOption)
        {
            if (bsOption.ToPot)
                return actionInHand.AmountToPot;
            if (bsOption.InBB)
                return actionInHand.AmountEffInBB;
            if (bsOption.InM)
                return actionInHand.AmountEffInM;
            if (bsOption.ToPrevAction)
                return actionInHand.AmountToPrevAction;
            throw new ArgumentException("wrong amount type");
        }

        /// <summary>
        /// Picks the chip range for the option's action type, then rescales it into the option's
        /// unit. For a call or check the range is a single point at the amount to call. The unit is
        /// chosen in the order InBB, InM, ToPot, ToPrevAction, which differs from the order in
        /// GetAmount.
        /// </summary>
        public static Range GetPossibleAmountRange(ActionInHand actionInHand, BetSizingOption bs, Hand hand)
        {
            Range possibleAmountRange;
            if (bs.ActionType == ActionTypes.Bet) possibleAmountRange = actionInHand.PossibleBetAmountRange.Clone();
            else if (bs.ActionType == ActionTypes.Raise) possibleAmountRange = actionInHand.PossibleRaiseAmountRange.Clone();
            else if (bs.ActionType == ActionTypes.Call) possibleAmountRange = new Range(actionInHand.AmountToCall, actionInHand.AmountToCall);
            else if (bs.ActionType == ActionTypes.Check) possibleAmountRange = new Range(actionInHand.AmountToCall, actionInHand.AmountToCall);
            else throw new InvalidOperationException("in GetPossibleAmountRamge can't be bs.ActionType == Check");

            if (bs.InBB) return possibleAmountRange.Divide(hand.BBAmount);
            if (bs.InM) return possibleAmountRange.Divide(hand.M);
            if (bs.ToPot) return possibleAmountRange.Divide(actionInHand.EffPotBeforeAction);
            if (bs.ToPrevAction)
            {
                // A ratio to the previous action needs a previous action with a positive amount to
                // divide by. Otherwise a default Range is returned.
                if (actionInHand.PreviousNonFoldAction != null && actionInHand.PreviousNonFoldAction.Amount > 0)
                {
                    return possibleAmountRange.Divide(actionInHand.PreviousNonFoldAction.Amount);
                }
                return new Range();
            }
            throw new NotImplementedException();
        }
    }
}
