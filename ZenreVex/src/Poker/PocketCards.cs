using System.Collections.Generic;

namespace ZenreVex.Poker
{
    public class PocketCards
    {
        public List<Card> ListCards { get; }

        // The cards written one after another, e.g. "AhJs".
        public string AbbreviationAhJs { get; }

        public PocketCards(string cards)
        {
            ListCards = cards.ReadCards();
            AbbreviationAhJs = cards.Replace(" ", string.Empty);
        }
    }
}
