/*
 * Lists every Rooms value and gives their number; each read enumerates them again.
 */
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;

namespace ZenreVex.Poker
{
    public static class RoomsHelper
    {
        public static IEnumerable<Rooms> AllRooms => EnumHelper.GetValues<Rooms>();

        public static int RoomsCount => AllRooms.Count();
    }
}
