using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    public class CaseOpp
    {
        public bool Case { get; set; }
        public bool Opp { get; set; }
    }

    // What one player's hand makes on each street, and the board textures.
    public class HandHsMask
    {
        public HandValues FlopHandValueMask;
        public HandValues TurnHandValueMask;
        public HandValues RiverHandValueMask;
        public FlopBoard FlopBoardMask;
        public TurnBoard TurnBoardMask;
        public RiverBoard RiverBoardMask;
    }

    // One named condition of a hand-strength filter; a zero mask sets no condition on its
    // street.
    public class HandStrengthCardCell : HandHsMask
    {
        public bool RequiresBoardHit => FlopBoardMask != 0 || TurnBoardMask != 0 || RiverBoardMask != 0;
    }

    // A boolean expression over named cells, e.g. "A && !(B || C)".
    public class HandStrengthProxy
    {
        public string Exression;
        public Dictionary<string, HandStrengthCardCell> Cells = new Dictionary<string, HandStrengthCardCell>();

        public bool IsSingleCellExpression => Cells.Count == 1 && Exression.Trim() == Cells.Keys.First();
    }
}
