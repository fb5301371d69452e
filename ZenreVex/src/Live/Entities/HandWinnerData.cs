/*
 * Carries one winner's seat number, nickname, pot amount and pocket cards.
 */
using ZenreVex.Poker;

namespace ZenreVex.Live.Entities
{
    public class HandWinnerData
    {
        public int SeatNmb;
        public string Nickname;
        public double Pot;
        public PocketCards Cards;
    }
}
