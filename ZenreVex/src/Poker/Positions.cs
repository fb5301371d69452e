using System;

namespace ZenreVex.Poker
{
    // One bit per seat; a lower value acts later preflop, and the bits follow the table order
    // from the big blind back to UTG (see PositionExtensions).
    [Flags]
    public enum Positions
    {
        None = 0,
        BB = 1,
        SB = 2,
        BTN = 4,
        CO = 8,
        MP2 = 16,
        MP1 = 32,
        MP = 64,
        UTG2 = 128,
        UTG1 = 256,
        UTG = 512,
        Straddle = 1024
    }
}
