using System.Resources;

namespace ZenreVex.Properties
{
    // Strings of the popup and HUD editor, from PopupHudEditor.resx.
    public class PopupHudEditor
    {
        private static ResourceManager resourceManager;

        private static ResourceManager ResourceManager => resourceManager ?? (resourceManager = new ResourceManager("ZenreVex.Properties.PopupHudEditor", typeof(PopupHudEditor).Assembly));

        public static string StatRangesAppliedToLeftVillains => ResourceManager.GetString("StatRangesAppliedToLeftVillains");

        public static string InitialStacksize => ResourceManager.GetString("InitialStacksize");
    }
}
