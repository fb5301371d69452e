using System.Resources;

namespace ZenreVex.Properties
{
    // Poker terms, from Poker.resx.
    public class Poker
    {
        private static ResourceManager resourceManager;

        private static ResourceManager ResourceManager => resourceManager ?? (resourceManager = new ResourceManager("ZenreVex.Properties.Poker", typeof(Poker).Assembly));

        public static string Position => ResourceManager.GetString("Position");

        public static string UnknownBuyin => ResourceManager.GetString("UnknownBuyin");
    }
}
