/*
 * Shifts a seat number down by an offset and wraps it once into the range 1..tableSize.
 */
namespace ZenreVex.Hud.Helpers
{
    public class SeatNmbHelper
    {
        public static int Offset(int initialSeatNmb, int tableSize, int offset)
        {
            var seatNmb = initialSeatNmb - offset;

            if (seatNmb > tableSize)
                seatNmb -= tableSize;


            // For seat 2, size 6 and offset 3, 2 - 3 = -1, and adding 6 gives 5.
            if (seatNmb <= 0)
                seatNmb += tableSize;

            return seatNmb;
        }
    }
}
