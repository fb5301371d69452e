using System.Resources;

namespace ZenreVex.Properties
{
    // Poker terms, from Poker.resx.
    public class Poker
    {
        private static ResourceManager resourceManager;

        private static ResourceManager ResourceManager => resourceManager ?? (resourceManager = new ResourceManager("ZenreVex.Properties.Poker", typeof(Poker).Assembly));

        public static string Position => ResourceManager.GetString("Position");

        public static string Room => ResourceManager.GetString("Room");

        public static string FishCount => ResourceManager.GetString("FishCount");

        public static string BigBlindSize => ResourceManager.GetString("BigBlindSize");

        public static string PlayersInHand => ResourceManager.GetString("PlayersInHand");

        public static string TableSize => ResourceManager.GetString("TableSize");

        public static string DistanceToFish => ResourceManager.GetString("DistanceToFish");

        public static string FishVpip => ResourceManager.GetString("FishVpip");

        public static string CurrentSessionLengthMinutes => ResourceManager.GetString("CurrentSessionLengthMinutes");

        public static string DateTimeHourPlayed => ResourceManager.GetString("DateTimeHourPlayed");

        public static string IsZoom => ResourceManager.GetString("IsZoom");

        public static string IsCap => ResourceManager.GetString("IsCap");

        public static string RegularTable => ResourceManager.GetString("RegularTable");

        public static string IsLimit => ResourceManager.GetString("IsLimit");

        public static string IsPotLimit => ResourceManager.GetString("IsPotLimit");

        public static string IsNoLimit => ResourceManager.GetString("IsNoLimit");

        public static string IsHoldem => ResourceManager.GetString("IsHoldem");

        public static string IsOmaha => ResourceManager.GetString("IsOmaha");

        public static string Rebuys => ResourceManager.GetString("Rebuys");

        public static string WentToShowdown => ResourceManager.GetString("WentToShowdown");

        public static string BlindPostersOutOfQueue => ResourceManager.GetString("BlindPostersOutOfQueue");

        public static string WonHand => ResourceManager.GetString("WonHand");

        public static string IsInPositionFlop => ResourceManager.GetString("IsInPositionFlop");

        public static string IsOutOfPositionOnFlop => ResourceManager.GetString("IsOutOfPositionOnFlop");

        public static string Positions => ResourceManager.GetString("Positions");

        public static string FirstRaiserPositionLower => ResourceManager.GetString("FirstRaiserPositionLower");

        public static string BuyIn => ResourceManager.GetString("BuyIn");

        public static string InitialTrnyStacksizeInBb => ResourceManager.GetString("InitialTrnyStacksizeInBb");

        public static string TotalPlayerInTrny => ResourceManager.GetString("TotalPlayerInTrny");

        public static string HasBounty => ResourceManager.GetString("HasBounty");
        public static string UnknownBuyin => ResourceManager.GetString("UnknownBuyin");
    }
}
