/*
 * Holds the display data for one cell of a 13-by-13 preflop chart. The constructor turns a cell
 * number into a row and column, sorts the cell by which action lists hold hands, picks raise and
 * call colours, formats the count labels and scales the label font to the cell edge. Callers then
 * read the public fields. BaseFilterHandsCount counts hands under the chart's raise or call
 * filter, and GetAllHandsIds lists every hand id. Only single-action charts set that filter;
 * double charts leave it null.
 */
using ZenreVex.Common;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;
using System.Windows.Media;
using Color = System.Windows.Media.Color;

namespace ZenreVex.DataView
{
    public class PreflopDiagramCellRenderData
    {
        private const string WhiteBrushName = White;
        const string White = "White";
        readonly bool? isRaiseFilter;
        public bool? IsRaiseFilter => isRaiseFilter;
        public List<int> RaiseHands;
        public List<int> CallHands;
        public NicknameRoom Player;
        public int CellNmb
        {
            get
            {
                return PreflopDiagramHelper.GetCellNmb(Row, Column);
            }
        }
        public bool IsDoubleCell;
        public bool IsRaiseOnlyCell;
        public bool IsCallOnlyCell;
        public string CallColor;
        public string RaiseColor;
        public string CallHandsCountString;
        public string RaiseHandsCountString;
        public string CallHandsCountBrush;
        public string RaiseHandsCountBrush;
        public double RaiseHandsCountFontSize;
        public double CallHandsCountFontSize;

        public int Column;
        public int Row;
        public PreflopDiagramSize Size;

        // A cell's colour is the range that holds its hands per combination in percent of the
        // chart's average (raiseAverage, callAverage); a single chart shows its own action only.
        public PreflopDiagramCellRenderData(byte cellNmb, List<int> callHands, List<int> raiseHands, double raiseAverage, double callAverage,
            bool isRaiseDiagram, NicknameRoom? player, bool isDoubleDiagram, PreflopDiagramSize size, ConfigPreflopDiagram config)
        {
            // Cells are laid out row by row, so cell 27 gives row 2, column 1.
            Row = cellNmb / 13;
            Column = cellNmb % 13;
            CallHands = callHands;
            RaiseHands = raiseHands;
            // A missing player becomes the default NicknameRoom value.
            Player = player ?? default(NicknameRoom);
            Size = size;
            // Splits the chart edge into 13 cells per side; both label font sizes are derived from
            // this value.
            CellEdge = size.Edge / 13;
            // Double charts leave the filter null, so BaseFilterHandsCount adds both lists for
            // them.
            if (!isDoubleDiagram)
                isRaiseFilter = isRaiseDiagram;

            IsRaiseOnlyCell = raiseHands.Count > 0 && callHands.Count == 0;
            IsCallOnlyCell = callHands.Count > 0 && raiseHands.Count == 0;
            // A cell in a single chart with both lists non-empty is none of the three kinds.
            IsDoubleCell = isDoubleDiagram && raiseHands.Count > 0 && callHands.Count > 0;

            double weight = PreflopDiagramHelper.GetCellWeight(cellNmb);
            // For example, 6 raise hands, weight 4 and average 1.5 give 6 / 4 / 1.5 * 100 = 100
            // percent. The colour stays null when the list is empty.
            if (raiseHands.Count > 0)
                RaiseColor = ColorRangesHelper.GetColor(config.RaiseColorRanges, raiseHands.Count / weight / raiseAverage * 100);
            if (callHands.Count > 0)
                CallColor = ColorRangesHelper.GetColor(config.CallColorRanges, callHands.Count / weight / callAverage * 100);
            // Double cells use the tighter 999 limit for their counts.
            RaiseHandsCountString = HandsCountToString(raiseHands.Count, IsDoubleCell);
            CallHandsCountString = HandsCountToString(callHands.Count, IsDoubleCell);
            RaiseHandsCountBrush = WhiteBrushName;
            CallHandsCountBrush = WhiteBrushName;
            // Double cells get smaller text: a cell edge of 30 gives 9 instead of 12.
            RaiseHandsCountFontSize = CellEdge * (IsDoubleCell ? 0.3 : 0.4);
            // Both actions always share the same font size.
            CallHandsCountFontSize = RaiseHandsCountFontSize;
        }
        public int BaseFilterHandsCount
        {
            get
            {
                // A null filter counts both raise and call hands.
                if (IsRaiseFilter == false)
                {
                    return CallHands?.Count ?? 0;
                }
                else if (IsRaiseFilter == true)
                {
                    if (RaiseHands == null) return 0;
                    return RaiseHands.Count;
                }
                // A null list counts as no hands.
                return (RaiseHands?.Count ?? 0) + (CallHands?.Count ?? 0);
            }
        }
        public double CellEdge;

        private string HandsCountToString(int value, bool highNumberFormatting)
        {
            // With high-number formatting, anything above 999 becomes "∞"; otherwise the limit is
            // 9999, so 10000 and above become "∞".
            if (highNumberFormatting)
            {
                if (value > 999) return "∞";
            }
            else
            {
                if (value >= 10000) return "∞";
            }
            return value.ToString(CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Yields call hands first, then raise hands; a null list is skipped and duplicates are
        /// kept.
        /// </summary>
        public IEnumerable<int> GetAllHandsIds()
        {
            if (CallHands != null)
            {
                foreach (var i in CallHands)
                {
                    yield return i;
                }
            }
            if (RaiseHands != null)
            {
                foreach (var i in RaiseHands)
                {
                    yield return i;
                }
            }
        }

        /// <summary>
        /// This class never sets this flag, so it stays false unless a caller changes it.
        /// </summary>
        public bool HasDataToExport;
    }
}
