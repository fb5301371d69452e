using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public class StreetData
    {
        public Streets Street;
        public List<ActionInHand> Actions = new List<ActionInHand>();
    }
}
