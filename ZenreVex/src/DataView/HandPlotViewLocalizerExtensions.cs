/*
 * Looks up localized HandPlot text, keyed by the string title-cased, without spaces or
 * apostrophes.
 */
using ZenreVex.Properties;
using Common;

namespace ZenreVex.DataView
{
	public static class HandPlotViewLocalizerExtensions
    {
        public static string HandPlotViewLoc(this string str)
        {
            return PropertiesHelper<HandPlot>.GetValue(str.ToTitleCase().RemoveSpaces().Replace("'", ""));
        }
    }
}
