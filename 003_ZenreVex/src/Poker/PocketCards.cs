using System.Collections.Generic;

namespace ZenreVex.Poker
{
    public class PocketCards
    {
        public List<Card> ListCards { get; }

        public PocketCards(string cards)
        {
            ListCards = cards.ReadCards();
        }
    }
}
