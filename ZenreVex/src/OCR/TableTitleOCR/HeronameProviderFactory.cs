using ZenreVex.Config;
using ZenreVex.Poker;

namespace ZenreVex.OCR.TableTitleOCR
{
    public static class HeronameProviderFactory
    {
        public static HeronameProvider GetHeronameProvider(Rooms room)
        {
            return new HeronameProvider(room);
        }
    }

    // The hero's nickname in one room, as the settings give it: the nickname set for the room, else
    // the user's only nickname there.
    public class HeronameProvider
    {
        private readonly Rooms _room;

        public HeronameProvider(Rooms room)
        {
            _room = room;
        }

        public string GetHeroname()
        {
            return ConfigRooms.I.GetHeroname(_room) ?? ConfigHeronames.I.GetSingleHeroname(_room);
        }
    }
}
