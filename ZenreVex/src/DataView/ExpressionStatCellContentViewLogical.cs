/*
 * Shows one statistics cell as text by evaluating an expression stat against the current game-type
 * stat data and picking a foreground color from the cell's color ranges. Update works out the text
 * and color, GetRootView turns the result into a TextBlock, and OnColorDependancyFilterDataChanged
 * recolors the cell from another stat's value and sets RequiresUpdate. GetRootView reads the stat
 * that Update looks up, so until Update has run the tooltip shows the "not found" text.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;
using Common;
using System.Linq;

namespace ZenreVex.DataView
{
    public class ExpressionStatCellContentViewLogical: TextBlockLogical
    {
        private readonly StatCellContent<ExpressionStat> _statCellContent;
        private readonly StatisticsViewData _viewData;
        private readonly StatisticsViewContext _viewContext;
        private double? _originalStatValue;
        private ExpressionStat _expressionStat;

        public ExpressionStatCellContentViewLogical(StatCellContent<ExpressionStat> statCellContent, StatisticsViewData viewData, StatisticsViewContext viewContext)
        {
            _statCellContent = statCellContent;
            _viewData = viewData;
            _viewContext = viewContext;
            HorizontalAlignment = statCellContent.HorizontalAlignment;
            VerticalAlignment = statCellContent.VerticalAlignment;
        }
        
        public void OnColorDependancyFilterDataChanged()
        {
            // Colors by the value of the stat named by ColorRangesDependancyId; if there is no
            // data or no range matches, the current foreground is kept.
            string foreground = ColorRangesHelper.GetColor(_statCellContent.ColorRanges, _viewData.GameTypeStatData?.GetStatData(_statCellContent.ColorRangesDependancyId)?.StatValueDouble()) ?? FontOptions.Foreground;
            // RequiresUpdate is only set when the color actually changes.
            if (foreground != null && foreground != FontOptions.Foreground)
            {
                FontOptions.Foreground = foreground;
                RequiresUpdate = true;
            }
        }

        public void Update()
        {
            // FontOptions is rebuilt on each call, so a color set by an earlier Update or recolor
            // does not carry over.
            FontOptions = (_statCellContent.FontOptions ?? Common.FontOptions.Default).Clone();
            _expressionStat = _statCellContent.EntityId.GetEntity<ExpressionStat>();
            object statValue = _expressionStat == null ? null : ExpressionHelper.TryEvaluate(_expressionStat.Expression, _viewData.GameTypeStatData);
            // Shows "--" when there is no value or it is NaN, when restrictions apply and the stat
            // depends on the board or the hole cards, or when the stat is locked and its pack is
            // not purchased.
            if (statValue == null || double.IsNaN(Convert.ToDouble(statValue, CultureInfo.InvariantCulture))
                || (_viewContext.IsRestrictionsApplied && _expressionStat != null && (_expressionStat.DependsOnBoard() || _expressionStat.DependsOnHoleCardsPs()))
                || (_expressionStat != null && _expressionStat.IsLocked && !_viewContext.IsPackPurchased(_expressionStat.PackId)))
            {
                Text = "--";
            }
            else if (double.IsInfinity(Convert.ToDouble(statValue, CultureInfo.InvariantCulture)))
            {
                Text = "∞";
            }
            else
            {
                double doubleStatValue = Convert.ToDouble(statValue, CultureInfo.InvariantCulture);
                // For example, 99.9999995 is within 1e-06 of 100, so it is shown as 99 when this
                // option is on.
                if (ConfigDataViewGeneral.I.Display99InsteadOf100 && doubleStatValue.IsAlmostEqual(100, 1e-06))
                {
                    doubleStatValue = 99;
                }
                // Values below MaxValueToDisplayOneDecimal keep one decimal and others are rounded
                // to whole numbers; with a limit of 10, 7.46 gives "7.5".
                Text = StatValueHelper.AddPrecedingZeroIfNeeded(doubleStatValue < ConfigDataViewGeneral.I.MaxValueToDisplayOneDecimal ? Math.Round(doubleStatValue, 1).ToString(CultureInfo.InvariantCulture) : Math.Round(doubleStatValue).ToString(CultureInfo.InvariantCulture), _viewContext);
                if (doubleStatValue > 1000)
                {
                    // This replaces the text set above, and the int cast drops the fraction, so
                    // 1234.7 is passed as 1234.
                    Text = BigNumberHelper.GetFormatted((int)doubleStatValue);
                }
                if (IsRequiredToSetFontColor())
                {
                    FontOptions.Foreground = ColorRangesHelper.GetColor(_statCellContent.ColorRanges, Convert.ToDouble(statValue, CultureInfo.InvariantCulture)) ?? FontOptions.Foreground;
                }
            }
            // This runs for "--" and "∞" too, and its color replaces the one chosen inside the
            // else branch.
            if (IsRequiredToSetFontColor())
            {
                double? value;
                if (_viewContext.IsRestrictionsApplied || _statCellContent.ColorRangesDependancyId == 0)
                {
                    // A missing value counts as 0, so the cell can still be colored.
                    value = Convert.ToDouble(statValue ?? 0, CultureInfo.InvariantCulture);
                }
                else
                {
                    value = _viewData.GameTypeStatData?.GetStatData(_statCellContent.ColorRangesDependancyId)?.StatValueDouble();
                }
                // Under restrictions, only the first two color ranges are used.
                var colorRanges = _viewContext.IsRestrictionsApplied ? _statCellContent.ColorRanges.Take(2).ToList() : _statCellContent.ColorRanges;
                FontOptions.Foreground = ColorRangesHelper.GetColor(colorRanges, value) ?? FontOptions.Foreground;
            }
            bool IsRequiredToSetFontColor()
            {
                if (_statCellContent.ColorRanges != null)
                {
                    return _statCellContent.ColorRanges.Count > 0;
                }
                return false;
            }
        }

        public override System.Windows.FrameworkElement GetRootView()
        {
            TextBlock textBlock = base.GetRootView().Cast<TextBlock>();
            textBlock.ToolTip = _expressionStat?.Name ?? string.Format("Expression stat not found ({0})", _statCellContent.EntityId);
            textBlock.LineStackingStrategy = System.Windows.LineStackingStrategy.BlockLineHeight;
            textBlock.LineHeight = textBlock.FontSize;
            return this.SetProperties(textBlock);
        }

        public override string ToString()
        {
            return string.Format("{0} [ES: {1}]", Text, _expressionStat?.Name);
        }
    }
}
