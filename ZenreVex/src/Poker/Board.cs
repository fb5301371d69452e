using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Poker
{
    // Community cards in the order dealt, with the texture questions the board masks ask. The
    // second and third "cards" of a street are those of the second and third highest distinct
    // ranks, so they are null on a board with fewer ranks.
    public class Board
    {
        private readonly List<Card> cards;

        public Board(string cards)
        {
            this.cards = cards.ReadCards();
        }

        public bool IsEmptyOnStreet(Streets street)
        {
            return cards.Count < CardsCount(street);
        }

        // The board as it stands on the street, e.g. four cards on the turn.
        public List<Card> GetBoardCards(Streets street)
        {
            return cards.Take(CardsCount(street)).ToList();
        }

        // Flop, turn and river are numbered 3, 4 and 5: as many as the board then holds.
        private static int CardsCount(Streets street)
        {
            return street == Streets.Preflop ? 0 : (int)street;
        }

        // The street the board has reached: preflop while it is empty.
        public Streets LastStreet => cards.Count == 0 ? Streets.Preflop : (Streets)cards.Count;

        public string BoardStr => GetStreetBoardString(Streets.River);

        public string GetStreetBoardString(Streets street)
        {
            return string.Concat(GetBoardCards(street));
        }

        // The cards dealt on the street itself: three on the flop, one on the turn or river.
        public List<Card> GetStreetCards(Streets street)
        {
            return GetBoardCards(street).Skip(street == Streets.Flop ? 0 : CardsCount(street) - 1).ToList();
        }

        public Card GetBoardLastCard(Streets street)
        {
            return GetBoardCards(street).LastOrDefault();
        }

        private List<Card> Flop => GetBoardCards(Streets.Flop);

        public Card FlopHighCard => RankedCard(Flop, 0);
        public Card FlopSecondCard => RankedCard(Flop, 1);
        public Card FlopThirdCard => RankedCard(Flop, 2);

        public bool IsFlopXXX => RankPattern(Flop) == "3";

        // A flop with exactly one pair: fromCard is the paired rank and toCard the rank of the
        // third card.
        public bool IsFlopPaired(out int fromCard, out int toCard)
        {
            var groups = Flop.GroupBy(card => card.Rank).OrderByDescending(group => group.Count()).ToList();
            bool isPaired = groups.Count == 2;
            fromCard = isPaired ? groups[0].Key : 0;
            toCard = isPaired ? groups[1].Key : 0;
            return isPaired;
        }

        public bool IsFlop3f => MaxSuitCount(Flop) == 3;
        public bool IsFlop2f => MaxSuitCount(Flop) == 2;

        // Rank differences of the flop sorted from the highest card down.
        public int GapFlop1 => SortedRanks(Flop)[0] - SortedRanks(Flop)[1];
        public int GapFlop2 => SortedRanks(Flop)[1] - SortedRanks(Flop)[2];

        public IEnumerable<Card> TurnBoardCards => GetBoardCards(Streets.Turn);

        public Card TurnCard => cards[3];
        public Card TurnHighCard => RankedCard(TurnBoardCards, 0);
        public Card TurnSecondCard => RankedCard(TurnBoardCards, 1);

        public bool IsTurnXXYZ => RankPattern(TurnBoardCards) == "211";
        public bool IsTurnXXYY => RankPattern(TurnBoardCards) == "22";
        public bool IsTurnXXXY => RankPattern(TurnBoardCards) == "31";
        public bool IsTurnXXXX => RankPattern(TurnBoardCards) == "4";

        public bool IsTurnOverCard => TurnCard.Rank > Flop.Max(card => card.Rank);

        public bool IsTurnBoard4f => MaxSuitCount(TurnBoardCards) == 4;
        public bool IsTurnBoard3f => MaxSuitCount(TurnBoardCards) >= 3;
        public bool IsTurn2f => MaxSuitCount(TurnBoardCards) == 2;
        public bool IsTurnBoardRainbow => MaxSuitCount(TurnBoardCards) == 1;

        public bool IsTurnBoard4s => HasRun(TurnBoardCards, 4);
        public bool IsTurnBoardInARowWith1Gap => HasRunWithOneGap(TurnBoardCards);

        // The smallest difference between two different ranks of the turn board, 0 when all
        // four cards share one rank.
        public int MinNonZeroGapTurn
        {
            get
            {
                var ranks = SortedRanks(TurnBoardCards).Distinct().ToList();
                return ranks.Count < 2 ? 0 : ranks.Zip(ranks.Skip(1), (high, low) => high - low).Min();
            }
        }

        private List<Card> RiverBoardCards => GetBoardCards(Streets.River);

        public Card RiverCard => cards[4];
        public Card RiverHighCard => RankedCard(RiverBoardCards, 0);
        public Card RiverSecondCard => RankedCard(RiverBoardCards, 1);

        public bool IsRiverXXYYZ => RankPattern(RiverBoardCards) == "221";
        public bool IsRiverXXXYZ => RankPattern(RiverBoardCards) == "311";
        public bool IsRiverXXXYY => RankPattern(RiverBoardCards) == "32";
        public bool IsRiverXXXXY => RankPattern(RiverBoardCards) == "41";

        public bool IsRiverOvercard => RiverCard.Rank > TurnBoardCards.Max(card => card.Rank);

        public bool IsRiverBoard5f => MaxSuitCount(RiverBoardCards) == 5;
        public bool IsRiverBoard4f => MaxSuitCount(RiverBoardCards) >= 4;
        public bool IsRiverBoard3f => MaxSuitCount(RiverBoardCards) >= 3;

        public bool IsRiver5s => HasRun(RiverBoardCards, 5);
        public bool IsRiverBoard4s => HasRun(RiverBoardCards, 4);
        public bool IsRiverBoardInARowWith1Gap => HasRunWithOneGap(RiverBoardCards);

        private static Card RankedCard(IEnumerable<Card> cards, int index)
        {
            return cards.GroupBy(card => card.Rank).OrderByDescending(group => group.Key)
                .Skip(index).Select(group => group.First()).FirstOrDefault();
        }

        private static List<int> SortedRanks(IEnumerable<Card> cards)
        {
            return cards.Select(card => card.Rank).OrderByDescending(rank => rank).ToList();
        }

        // How many cards each rank has, largest first: "211" is one pair and two odd cards.
        private static string RankPattern(IEnumerable<Card> cards)
        {
            return string.Concat(cards.GroupBy(card => card.Rank).Select(group => group.Count()).OrderByDescending(count => count));
        }

        private static int MaxSuitCount(IEnumerable<Card> cards)
        {
            return cards.GroupBy(card => card.Suit).Max(group => group.Count());
        }

        // Ranks with the ace also counted as 1, so A-2-3-4-5 is a run.
        private static HashSet<int> StraightRanks(IEnumerable<Card> cards)
        {
            var ranks = new HashSet<int>(cards.Select(card => card.Rank));
            if (ranks.Contains(14))
                ranks.Add(1);
            return ranks;
        }

        internal static bool HasRun(IEnumerable<Card> cards, int length)
        {
            var ranks = StraightRanks(cards);
            return Enumerable.Range(1, 15 - length).Any(low => Enumerable.Range(low, length).All(ranks.Contains));
        }

        // Four ranks inside a five-rank window whose ends are both there, so one inner card is
        // missing for a straight, e.g. 9-8-6-5.
        private static bool HasRunWithOneGap(IEnumerable<Card> cards)
        {
            var ranks = StraightRanks(cards);
            return Enumerable.Range(1, 10).Any(low => ranks.Contains(low) && ranks.Contains(low + 4)
                                                     && Enumerable.Range(low, 5).Count(ranks.Contains) == 4);
        }
    }
}
