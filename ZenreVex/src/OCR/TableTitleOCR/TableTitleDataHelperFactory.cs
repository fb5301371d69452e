using System;
using System.Globalization;
using System.Text.RegularExpressions;
using ZenreVex.Hud;
using ZenreVex.Poker;

namespace ZenreVex.OCR.TableTitleOCR
{
    public static class TableTitleDataHelperFactory
    {
        private static readonly TableTitleDataHelper Helper = new TableTitleDataHelper();

        // The rooms' titles share one layout, so every room gets the same helper.
        public static TableTitleDataHelper GeTableTitleDataHelper(Rooms room)
        {
            return Helper;
        }
    }

    // What a table window's title tells: the table's name and the blinds played.
    public class TableTitleData
    {
        public string Title;

        public string TableName;

        // Zero when the title shows no stakes.
        public double SBAmount;

        public double BBAmount;
    }

    // Reads a table window's title and the table data in it. The rooms write the table's name first
    // and the stakes after a dash: "Halley II - $0.01/$0.02 USD - No Limit Hold'em".
    public class TableTitleDataHelper
    {
        private static readonly Regex Stakes = new Regex(@"(\d[\d,]*(?:\.\d+)?)\s*/\s*[^\d\s/]*(\d[\d,]*(?:\.\d+)?)");

        // The title is asked from the window itself, which also answers for a table that is a child
        // window of another process; a window that hangs for 100 ms has no title. Windows exist
        // only on Windows: elsewhere no table has a title.
        public string GetTableTitle(IntPtr tableHwnd)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return null;

            return WinApiHelper.GetTextByMessage(tableHwnd);
        }

        // Null for an empty title.
        public TableTitleData GetTableTitleData(string title)
        {
            if (string.IsNullOrWhiteSpace(title))
                return null;

            int dash = title.IndexOf(" - ", StringComparison.Ordinal);
            var data = new TableTitleData
            {
                Title = title,
                TableName = (dash < 0 ? title : title.Substring(0, dash)).Trim()
            };

            Match stakes = Stakes.Match(title);
            if (stakes.Success)
            {
                data.SBAmount = ReadAmount(stakes.Groups[1].Value);
                data.BBAmount = ReadAmount(stakes.Groups[2].Value);
            }

            return data;
        }

        // Commas are thousands separators: "1,000".
        private static double ReadAmount(string amount)
        {
            return double.Parse(amount.Replace(",", string.Empty), CultureInfo.InvariantCulture);
        }
    }
}
