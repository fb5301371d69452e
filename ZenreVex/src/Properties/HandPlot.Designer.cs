namespace ZenreVex.Properties
{
    // Texts of the hand plot, from HandPlot.resx; the views read most of them by key through
    // HandPlotViewLoc.
    public class HandPlot
    {
        public static string Player => PropertiesHelper<HandPlot>.GetValue("Player");
    }
}
