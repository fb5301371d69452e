using System;

namespace ZenreVex.Poker
{
    public enum Suits
    {
        Spades,
        Hearts,
        Diamonds,
        Clubs
    }

    public class Card
    {
        private const string RankChars = "23456789TJQKA";
        private const string SuitChars = "shdc";

        // Ranks run 2..14, the ace being 14.
        public int Rank { get; }
        public Suits Suit { get; }

        // Reads a card written as rank and suit letters, e.g. "Ah" or "Td".
        public Card(string abbreviation)
        {
            int rank = abbreviation.Length == 2 ? RankChars.IndexOf(char.ToUpperInvariant(abbreviation[0])) : -1;
            int suit = abbreviation.Length == 2 ? SuitChars.IndexOf(char.ToLowerInvariant(abbreviation[1])) : -1;
            if (rank < 0 || suit < 0)
                throw new ArgumentException("Not a card: " + abbreviation);

            Rank = rank + 2;
            Suit = (Suits)suit;
        }

        // "Ah", "Td": the form the constructor reads.
        public string Abbreviation => string.Concat(RankChars[Rank - 2], SuitChars[(int)Suit]);

        public override string ToString()
        {
            return Abbreviation;
        }

        internal static char ToSuitChar(Suits suit) => SuitChars[(int)suit];
    }
}
