/*
 * Rates pocket cards against the board of one street. GetHandValueMask joins all the cards, ranks
 * the best hand with GetPokerHand, and turns that into one made-hand value with GetMadeHandValue.
 * It then adds draw bits from DrawEvaluate_Holdem while the hand is below a straight. A straight
 * or better counts only when it beats the board alone; weaker hands are judged from the hole ranks
 * that pair the board.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Poker
{
    public static class HandValueEvaluator
    {
        // The hand values of the pocket cards with the board of the street: the strongest made
        // hand that a hole card takes part in, and the draws left while the hand is below a
        // straight. A street not dealt yet gives HighCard.
        public static HandValues GetHandValueMask(List<Card> pocketCards, Board board, Streets street)
        {
            // Preflop and undealt streets return early, so the steps below always have board
            // cards.
            if (street == Streets.Preflop || board.IsEmptyOnStreet(street))
                return HandValues.HighCard;

            var boardCards = board.GetBoardCards(street);
            var made = GetPokerHand(pocketCards.Concat(boardCards).ToList());

            var mask = GetMadeHandValue(pocketCards, boardCards, made);

            // A straight or better skips the draws; for example, a made flush never also carries
            // FlushDraw.
            if (made.LessThen(PokerHands.Straight))
                mask |= GetDrawValues(new DrawEvaluate_Holdem(pocketCards, boardCards).Evaluate(), street);

            return mask;
        }

        internal static PokerHands GetPokerHand(List<Card> cards)
        {
            // Group sizes are sorted from largest down, so A-A-K-K-7 gives [2,2,1]. The list needs
            // at least one card, because counts[0] is read unguarded.
            var counts = cards.GroupBy(card => card.Rank).Select(group => group.Count()).OrderByDescending(count => count).ToList();
            // With up to seven cards at most one suit can reach five, so the first such group is
            // the flush.
            var flushCards = cards.GroupBy(card => card.Suit).FirstOrDefault(group => group.Count() >= 5);

            // The run is looked for among the flush cards only, so a mixed-suit straight next to a
            // flush is not a straight flush.
            if (flushCards != null && Board.HasRun(flushCards, 5))
                return PokerHands.StraightFlush;
            if (counts[0] == 4)
                return PokerHands.FourOfAKind;
            // Three plus any second group of two or more: on seven cards, two sets of trips,
            // [3,3,1], is also a full house.
            if (counts[0] == 3 && counts.Count > 1 && counts[1] >= 2)
                return PokerHands.FullHouse;
            if (flushCards != null)
                return PokerHands.Flush;
            if (Board.HasRun(cards, 5))
                return PokerHands.Straight;
            if (counts[0] == 3)
                return PokerHands.ThreeOfAKind;
            // Three pairs, [2,2,2,1], also give TwoPair.
            if (counts[0] == 2)
                return counts.Count > 1 && counts[1] == 2 ? PokerHands.TwoPair : PokerHands.OnePair;
            return PokerHands.HighCard;
        }

        private static HandValues GetMadeHandValue(List<Card> pocketCards, List<Card> boardCards, PokerHands made)
        {
            // A straight or better counts when it beats what the board alone makes.
            if (made.MoreOrEqualThen(PokerHands.Straight) && GetPokerHand(boardCards).LessThen(made))
            {
                // For example, on a river board of 5-6-7-8-9 where the hole cards make only that
                // same straight, made equals the board's hand, so control falls through to the
                // pair checks below.
                switch (made)
                {
                    case PokerHands.StraightFlush:
                        return HandValues.StraightFlush;
                    case PokerHands.FourOfAKind:
                        return HandValues.Quads;
                    case PokerHands.FullHouse:
                        return HandValues.FullHouse;
                    case PokerHands.Flush:
                        return HandValues.Flush;
                    default:
                        return HandValues.Straight;
                }
            }

            // Board ranks keep duplicates for the trips count. Hole ranks are made distinct, so a
            // pocket pair leaves one rank.
            var boardRanks = boardCards.Select(card => card.Rank).ToList();
            var holeRanks = pocketCards.Select(card => card.Rank).Distinct().ToList();

            // A pocket pair is a set when the board shows its rank; otherwise it is rated as a
            // pair against the board.
            if (pocketCards.IsPair())
                return boardRanks.Contains(holeRanks[0]) ? HandValues.Set : GetPairValue(holeRanks[0], boardRanks);

            // This is checked before two pair: one hole card matching a board pair makes trips, as
            // with 7x on 7-7-K.
            if (holeRanks.Any(rank => boardRanks.Count(boardRank => boardRank == rank) >= 2))
                return HandValues.Trips;

            // A board pair plus one matched hole card is still just that pair: K5 on K-9-9 gives
            // TopPair.
            var paired = holeRanks.Where(boardRanks.Contains).ToList();
            if (paired.Count >= 2)
                return HandValues.TwoPair;
            if (paired.Count == 1)
                return GetPairValue(paired[0], boardRanks);
            return HandValues.HighCard;
        }

        // Where a pair of the rank stands among the distinct board ranks.
        private static HandValues GetPairValue(int rank, List<int> boardRanks)
        {
            // Ranks compare as ints, higher being stronger. On K-9-4, QQ gives MiddlePair because
            // Q is below K but not below 9, and 33 gives BottomPair.
            var ranks = boardRanks.Distinct().OrderByDescending(boardRank => boardRank).ToList();

            if (rank > ranks[0])
                return HandValues.OverPair;
            if (rank == ranks[0])
                return HandValues.TopPair;
            if (ranks.Count > 1 && rank >= ranks[1])
                return HandValues.MiddlePair;
            return HandValues.BottomPair;
        }

        private static HandValues GetDrawValues(Model.DrawEvaluationResult draws, Streets street)
        {
            var mask = HandValues.HighCard;
            // An ace-high flush draw sets both bits, so a test for FlushDraw matches it too.
            if (draws.FlushDraw)
                mask |= draws.AhighInFDro ? HandValues.FlushDraw | HandValues.AceHighFlushDraw : HandValues.FlushDraw;
            // Two cards are still to come only on the flop.
            if (draws.Backdoor && street == Streets.Flop)
                mask |= HandValues.BackdoorFlushDraw;
            // StraightDraw and Gutshot are set independently, so both can appear together.
            if (draws.StraightDraw)
                mask |= HandValues.StraightDraw;
            if (draws.Gutshot)
                mask |= HandValues.Gutshot;
            return mask;
        }
    }
}
