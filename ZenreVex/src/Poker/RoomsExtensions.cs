namespace ZenreVex.Poker
{
    public static class RoomsExtensions
    {
        // The window class of the room's table windows; null where it is not known, which lets
        // the table search take a window of any class.
        public static string GetClassName(this Rooms room)
        {
            return room == Rooms.PokerStars ? "PokerStarsTableFrameClass" : null;
        }

        // The room's name as players know it.
        public static string FullName(this Rooms room)
        {
            switch (room)
            {
                case Rooms.Pacific:
                    return "888poker";
                case Rooms.IPoker:
                    return "iPoker";
                case Rooms.WinningPokerNetwork:
                    return "Winning Poker Network";
                default:
                    return room.ToString();
            }
        }

        // The room's name for its fast-fold tables.
        public static string GetZoomName(this Rooms room)
        {
            switch (room)
            {
                case Rooms.PokerStars:
                    return "Zoom";
                case Rooms.PartyPoker:
                    return "Fastforward";
                case Rooms.Pacific:
                    return "Snap";
                case Rooms.IPoker:
                    return "Speed";
                case Rooms.Winamax:
                    return "Go Fast";
                default:
                    return "Fast fold";
            }
        }
    }
}
