using System.Resources;

namespace ZenreVex.Properties
{
    /// <summary>
    /// Strings of range research, from RangeResearch.resx.
    /// </summary>
    public class RangeResearch
    {
        private static ResourceManager resourceManager;

        private static ResourceManager ResourceManager => resourceManager ?? (resourceManager = new ResourceManager("ZenreVex.Properties.RangeResearch", typeof(RangeResearch).Assembly));

        public static string PlayersFound => ResourceManager.GetString("PlayersFound");

        public static string HandsProcessed => ResourceManager.GetString("HandsProcessed");

        public static string PlayersLoaded => ResourceManager.GetString("PlayersLoaded");

        public static string Built => ResourceManager.GetString("Built");

        public static string EmptyDatabaseMsg => ResourceManager.GetString("EmptyDatabaseMsg");

        public static string VerifyExpressoinMsg => ResourceManager.GetString("VerifyExpressoinMsg");
    }
}
