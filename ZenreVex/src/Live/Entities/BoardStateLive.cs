/*
 * Holds the board cards of a live hand in one public field.
 */
using ZenreVex.Poker;

namespace ZenreVex.Live.Entities
{
    public class BoardStateLive
    {
        public Board Board;
    }
}
