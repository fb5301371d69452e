using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public class StreetData
    {
        public Streets Street;
        public List<ActionInHand> Actions = new List<ActionInHand>();

        // The cards dealt on the street, and its last one.
        public List<Card> StreetBoardCards;
        public Card BoardStreetCard;
    }
}
