/*
 * Finds flush and straight draws for a Hold'em hand before the river, using the hero's two cards
 * and the board. Evaluate first sets the flush flags from suit counts. It then builds sets of four
 * ranks from board ranks and hero ranks and passes each set to GetStraightList, which calls
 * GetStraightOuts and repeats the check with the ace as rank 1. An open-ended result ends the
 * search as a straight draw, and two gutshots that need different ranks are also reported as a
 * straight draw.
 */
using System.Linq;
using ZenreVex.Model;
using Common;
using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex
{
    public class DrawEvaluate_Holdem : IDrawEvaluate
    {
        private List<Card> heroCards;
        private List<Card> boardCards;

        public DrawEvaluate_Holdem(List<Card> heroCards, List<Card> boardCards)
        {
            this.heroCards = heroCards;
            this.boardCards = boardCards;
        }

        /// <summary>
        /// Check drawings on flop, turn
        /// </summary>
        public DrawEvaluationResult Evaluate()
        {
            var result = new DrawEvaluationResult();
            // With five board cards there is no card left to come, so the result is returned with
            // every flag unset.
            if (boardCards.Count >= 5)
                return result;

            var boardSuitStr = boardCards.GetSuitStr();
            var heroSuitStr = heroCards.GetSuitStr();

            // FD:
            if (heroCards.IsSuit())
            {
                // Two board cards of the hero's shared suit make four of that suit, which is a
                // flush draw. One makes three, which is a backdoor draw. Zero, or three or more,
                // sets neither flag.
                var sameSuitOnBoard = boardSuitStr.CountOf(heroSuitStr.First());
                if (sameSuitOnBoard == 2)
                {
                    result.FlushDraw = true;
                }
                else if (sameSuitOnBoard == 1)
                {
                    result.Backdoor = true;
                }
                // This is set only together with a flush draw, when one hero card is the ace (rank
                // 14).
                result.AhighInFDro = result.FlushDraw && heroCards.SingleOrDefault(c => c.Rank == 14) != null;
            }
            else
            {
                // With hole cards of different suits, a flush draw needs three board cards of one
                // hero suit. The ace flag is true only if the ace is the hero card of that suit.
                foreach (var heroSuit in heroSuitStr)
                {
                    if (boardSuitStr.CountOf(heroSuit) == 3)
                    {
                        result.FlushDraw = true;
                        result.AhighInFDro = heroCards.SingleOrDefault(c => c.Rank == 14 && c.Suit.ToAbbreviation().Equals($"{heroSuit}")) != null;
                    }
                }
            }

            // SD:
            var boardRanks = boardCards.Select(card => card.Rank).ToList();
            var heroRanks = heroCards.Select(card => card.Rank).ToList();

            // Intersect gives the distinct hero ranks that also appear on the board.
            var intersection = boardRanks.Intersect(heroRanks).ToList();
            // When both hole ranks are paired with the board, or a pocket pair matches a board
            // rank, no straight draw is looked for and only the flush flags are returned.
            if (intersection.Count >= 2 || heroCards.IsPair() && intersection.Count == 1) return result;

            // With no shared rank, each pair of board ranks is joined to both hero ranks. Union
            // drops duplicates, so a pocket pair gives only three ranks, which GetStraightOuts
            // rejects.
            if (intersection.Count == 0)
            {
                var bothCardsGutshotOut = 0;
                foreach (var combo in boardRanks.GetCombo(2))
                {
                    var res = GetStraightList(combo.Union(heroRanks).ToList());
                    if (res.StraightDraw) { result.StraightDraw = true; result.Gutshot = false; return result; }
                    if (!res.Gutshot) continue;
                    // A second gutshot that needs a different rank gives two ways to make the
                    // straight, so it counts as a straight draw. For example, outs of 7 and then
                    // 10 return a straight draw.
                    if (bothCardsGutshotOut != 0 && bothCardsGutshotOut != res.GutshotOut) { result.StraightDraw = true; return result; }
                    bothCardsGutshotOut = res.GutshotOut;
                }
                if (bothCardsGutshotOut != 0) result.Gutshot = true;
            }

            // Each hero rank not on the board is then tried alone with each set of three board
            // ranks. gutshotOut is kept across both hero cards, so gutshots from different cards
            // that need different ranks also count as a straight draw.
            var gutshotOut = 0;
            foreach (int card in heroRanks.Where(card => !intersection.Contains(card)))
            {
                foreach (var combo in boardRanks.GetCombo(3))
                {
                    var res = GetStraightList(combo.Union(new List<int> { card }).ToList());
                    if (res.StraightDraw) { result.StraightDraw = true; result.Gutshot = false; return result; }
                    if (!res.Gutshot) continue;
                    if (gutshotOut != 0 && gutshotOut != res.GutshotOut) { result.StraightDraw = true; return result; }
                    gutshotOut = res.GutshotOut;
                }
                if (gutshotOut != 0) result.Gutshot = true;
            }
            return result;
        }

        /// <summary>
        /// Turns the out count into flags. When an ace is present it repeats the check once with
        /// the ace as 1; the copy holds no 14, so the recursion stops there. An open-ended low
        /// result replaces the whole result with a plain straight draw.
        /// </summary>
        private DrawEvaluationResult GetStraightList(List<int> ranks)
        {
            var res = new DrawEvaluationResult();
            // GetStraightOuts returns 2 for an open-ended draw, 1 for a gutshot and 0 for none.
            // gutshotOut holds the rank of the gutshot card.
            int outs = GetStraightOuts(ranks, out var gutshotOut);

            if (outs == 2) { res.StraightDraw = true; res.Gutshot = false; }
            if (outs == 1) { res.Gutshot = true; res.GutshotOut = gutshotOut; }

            // special case: ace can hold value both high and low on the board
            if (ranks.Contains(14))
            {
                // A copy is made so the caller's list keeps the ace as 14.
                var ranksWithLowAce = ranks.ToList();
                ranksWithLowAce.RemoveAll(x => x == 14);
                ranksWithLowAce.Add(1);

                var res2 = GetStraightList(ranksWithLowAce);

                if (res2.StraightDraw)
                    return new DrawEvaluationResult { StraightDraw = true };
                else if (res2.Gutshot)
                { res.Gutshot = true; res.GutshotOut = gutshotOut; }
            }
            return res;
        }

        /// <summary>
        /// Needs exactly four distinct ranks, otherwise it returns 0. The list is changed while
        /// each candidate rank is tried, but the added rank is removed again before the next one.
        /// </summary>
        public static int GetStraightOuts(List<int> values, out int gutShoutOut)
        {
            gutShoutOut = 0;

            if (!values.IsDistinct() || values.Count != 4) return 0;

            int min = 0, max = 0;
            values.GetMinMax(ref min, ref max);
            if (values.IsInARowForDistinct())
            {
                // Four in a row that end at the ace or start at 1 can be filled from one side
                // only. For example J-Q-K-A needs a 10, and A-2-3-4 a 5.
                if (max == 14 || min == 1)
                    gutShoutOut = max == 14 ? min - 1 : max + 1;
                else return 2;
                return 1;
            }

            int outs = 0;
            // Each rank missing from min-1 to max, kept within 1..14, is added to see if it makes
            // five in a row. For example 5-6-8-9 needs the 7 and gives outs 1.
            for (int card = min - 1; card <= max && card < 15 && card > 0; card++)
            {
                if (values.Contains(card)) continue;
                values.Add(card);
                if (values.IsInARowForDistinct())
                {
                    outs++;
                    gutShoutOut = card;
                }
                // Removes the rank just tried, which Add placed last.
                values.RemoveAt(values.Count - 1);
            }
            // This runs when no gap rank made five in a row and an ace sits with ranks up to 5, so
            // the ace may play low. If all four ranks are among A,2,3,4,5, the missing wheel rank
            // is the out; for example, A-2-3-5 gives an out of 4.
            if (outs == 0 && max == 14 && min <= 5)
            {
                if (values.All(x => x == 14 || x == 2 || x == 3 || x == 4 || x == 5))
                {
                    gutShoutOut = new int[] { 14, 2, 3, 4, 5 }.FirstOrDefault(x => !values.Contains(x));
                    return 1;
                }
                else return 0;
            }
            return outs;
        }
    }
}
