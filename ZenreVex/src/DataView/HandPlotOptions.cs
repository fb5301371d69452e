namespace ZenreVex.DataView
{
    public class HandPlotOptions
    {
        public bool HideNicknames;
        public bool ShowStats = true;
        public bool AmountsInBigBlinds;
        public bool ShowBetSizings = true;
        public bool IsExpandedView;

        // The player whose name and actions stand out; null highlights the hero.
        public string HighlightedPlayer { get; set; }
    }

    public interface IHandPlotViewStateObserver
    {
        void OnPlayerHighlighted(string nickname);
    }
}
