using System;

namespace CalsaLiaLive.LiveActions
{
    // Board is the whole board once the street is dealt, e.g. "AhKd7c2s" on the turn.
    public class DealLive : ILiveAction
    {
        public Street Street { get; set; }
        public string Board { get; set; }

        // The flop's three cards, or the last card for the turn and the river.
        public string StreetCards => Street == Street.Flop ? FlopBoard : Board.Substring(Board.Length - 2);
        public string FlopBoard => Board.Substring(0, Math.Min(6, Board.Length));
        public string TurnBoard => Board.Substring(0, Math.Min(8, Board.Length));
    }
}
