/*
 * Tests players' hands against hand-strength filters written as boolean expressions over cells.
 * The constructor computes, for each player, the hand-value flags of each street from the hole
 * cards and the board, plus the board masks of each street, keyed by nickname. HitCase and Compare
 * turn each cell into True or False by testing those flags and masks. They write the results into
 * the expression text in place of the cell keys and pass that text to
 * HandStrengthExpressionHelper.Evaluate. Compare gives two answers: Case for a match, and Opp,
 * which is true whenever Case is and also under a looser rule for each cell.
 */
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Model;

namespace ZenreVex
{
    public class HandStrengthAnalyzer
    {
        /// <summary>
        /// Filled in the constructor, one entry per player nickname.
        /// </summary>
        readonly Dictionary<string, HandHsMask> heroMasks;

        public HandStrengthAnalyzer(Hand hand)
        {
            // A null board is taken as an empty board.
            var board = new Board(hand.Board ?? string.Empty);
            // ToDictionary throws if two players share a nickname.
            heroMasks = hand.Players.ToDictionary(player => player.Nickname, player => new HandHsMask
            {
                FlopHandValueMask = GetHandValues(Streets.Flop, player, board),
                TurnHandValueMask = GetHandValues(Streets.Turn, player, board),
                RiverHandValueMask = GetHandValues(Streets.River, player, board),
                FlopBoardMask = BoardToMaskConverter.GetFlopMask(board),
                TurnBoardMask = BoardToMaskConverter.GetTurnMask(board),
                RiverBoardMask = BoardToMaskConverter.GetRiverMask(board)
            });
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for a nickname with no mask, unlike HitsCase.
        /// </summary>
        public CaseOpp CheckHandForFilter(HandStrengthProxy hsProxy, string nickname)
        {
            return Compare(hsProxy, heroMasks[nickname]);
        }

        public bool HitsCase(HandStrengthProxy hsProxy, string nickname)
        {
            // With no mask for the nickname only an empty expression, which puts no limit on the
            // hand, counts as a hit, as in HitCase.
            if (heroMasks.TryGetValue(nickname, out var handMask) == false)
                return string.IsNullOrEmpty(hsProxy.Exression);
            return HitCase(hsProxy, handMask);
        }

        private HandValues GetHandValues(Streets street, PlayerInHand heroInHand, Board board)
        {
            // Unknown hole cards are given HighCard on every street instead of being evaluated.
            if (!heroInHand.IsCardsKnown)
                return HandValues.HighCard;

            return HandValueEvaluator.GetHandValueMask(heroInHand.PocketCards.ListCards, board, street);
        }

        public static CaseOpp Compare(HandStrengthProxy hsProxy, HandHsMask handMask)
        {
            // case1 collects each cell's Case and case2 each cell's Opp, each written into its own
            // copy of the same expression.
            var case1 = hsProxy.Exression;
            var case2 = hsProxy.Exression;

            foreach (var cell in hsProxy.Cells)
            {
                var cellCaseOpp = Compare(cell.Value, handMask);

                case1 = case1.Replace(cell.Key, cellCaseOpp.Case.ToString());

                // When a cell that requires a board hit appears negated and its Opp is true, the
                // whole negated term becomes False, so the negation cannot make case2 true.
                if (cell.Value.RequiresBoardHit && case2.Contains("!" + cell.Key) && cellCaseOpp.Opp)
                    case2 = case2.Replace("!" + cell.Key, "False");
                else
                    case2 = case2.Replace(cell.Key, cellCaseOpp.Opp.ToString());
            }

            // Any other negated cell whose Opp came out True stays True rather than being flipped;
            // for example, "!c1" with Opp True ends up as "True".
            case2 = case2.Replace("!True", "True");

            var @case = HandStrengthExpressionHelper.Evaluate(case1);
            // Because of the ||, case2 is evaluated only when Case is false, and Opp is true
            // whenever Case is.
            var opp = @case || HandStrengthExpressionHelper.Evaluate(case2);

            return new CaseOpp
            {
                Case = @case,
                Opp = opp
            };
        }

        public static bool HitCase(HandStrengthProxy hsProxy, HandHsMask handMask)
        {
            var expression = hsProxy.Exression;
            if (string.IsNullOrEmpty(expression))
                return true;

            // A single-cell expression is tested on its cell directly, without evaluating the
            // text.
            if (hsProxy.IsSingleCellExpression)
                return HitCase(hsProxy.Cells.First().Value, handMask);
            else
            {
                // Each cell key in the text is replaced with True or False, then the whole
                // expression is evaluated.
                foreach (var cell in hsProxy.Cells)
                    expression = expression.Replace(cell.Key, HitCase(cell.Value, handMask).ToString());

                return HandStrengthExpressionHelper.Evaluate(expression);
            }
        }

        /// <summary>
        /// A street filter equal to HighCard sets no hand-value limit. Any other needs at least one
        /// flag shared with the hand's mask for that street; for example, a flop filter of two
        /// flags matches a hand with either flag. The board masks are checked only if all three
        /// streets pass.
        /// </summary>
        public static bool HitCase(HandStrengthCardCell filterCellMask, HandHsMask handMask)
        {
            if ((handMask.FlopHandValueMask & filterCellMask.FlopHandValueMask) <= 0 &&
                filterCellMask.FlopHandValueMask != HandValues.HighCard)
                    return false;

            if ((handMask.TurnHandValueMask & filterCellMask.TurnHandValueMask) <= 0 &&
                filterCellMask.TurnHandValueMask != HandValues.HighCard)
                    return false;

            if ((handMask.RiverHandValueMask & filterCellMask.RiverHandValueMask) <= 0 &&
                filterCellMask.RiverHandValueMask != HandValues.HighCard)
                    return false;

            return CompareBoard(filterCellMask, handMask);
        }

        public static CaseOpp Compare(HandStrengthCardCell filterCellMask, HandHsMask handMask)
        {
            // Case is the same test as HitCase on a single cell, written as one expression.
            bool @case = (handMask.FlopHandValueMask & filterCellMask.FlopHandValueMask) <= 0 &&
                         filterCellMask.FlopHandValueMask != HandValues.HighCard ||
                         (handMask.TurnHandValueMask & filterCellMask.TurnHandValueMask) <= 0 &&
                         filterCellMask.TurnHandValueMask != HandValues.HighCard ||
                         (handMask.RiverHandValueMask & filterCellMask.RiverHandValueMask) <= 0 &&
                         filterCellMask.RiverHandValueMask != HandValues.HighCard
                    ? false
                    : CompareBoard(filterCellMask, handMask);

            // When Case is false, Opp still holds if the board masks match and either the filter
            // sets no hand-value limit on any street or the hand is above HighCard on the flop.
            return new CaseOpp
            {
                Case = @case,
                Opp =
                    // turn/river filters (on hero's hs) do not make any sense without castings
                    @case || ((
                    filterCellMask.FlopHandValueMask == HandValues.HighCard &&
                    filterCellMask.TurnHandValueMask == HandValues.HighCard &&
                    filterCellMask.RiverHandValueMask == HandValues.HighCard
                    ) ||

                    // we have to hit the board even if not having necessary handValues 
                    // if those come from e.g. draws to match river Kd
                    handMask.FlopHandValueMask > HandValues.HighCard)
                    && CompareBoard(filterCellMask, handMask)
            };
        }

        /// <summary>
        /// A filter board mask of 0 accepts any board for that street. Otherwise the hand's board
        /// mask must share at least one flag with it, and every street must pass.
        /// </summary>
        public static bool CompareBoard(HandStrengthCardCell filterCellMask, HandHsMask handMask)
        {
            if (filterCellMask.FlopBoardMask != 0 && (handMask.FlopBoardMask & filterCellMask.FlopBoardMask) <= 0)
                return false;

            if (filterCellMask.TurnBoardMask != 0 && (handMask.TurnBoardMask & filterCellMask.TurnBoardMask) <= 0)
                return false;

            if (filterCellMask.RiverBoardMask != 0 && (handMask.RiverBoardMask & filterCellMask.RiverBoardMask) <= 0)
                return false;

            return true;
        }
    }
}
