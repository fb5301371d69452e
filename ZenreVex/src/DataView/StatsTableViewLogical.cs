/*
 * Turns a stats table model into view logicals. StatsTableViewLogical sizes its grid from the
 * furthest cell edges, then adds a StatsTableCellViewLogical for each cell that the current hand
 * and display options allow. Each cell wraps the logical that CreateContentLogical picks for its
 * content, which may itself be a nested table, and places its border in the grid by column, row
 * and spans. Text cells also implement IAssignPopupHelper to attach their assigned popup on hover
 * or click.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    // A stats table: a grid whose columns and rows fit their cells.
    public class StatsTableViewLogical : GridLogical
    {
        public StatsTableViewLogical(StatsTable table, StatisticsViewData data, StatisticsViewContext context)
        {
            // A cell at column 0 spanning 2 and one at column 3 spanning 1 give 4 columns; a table
            // without cells gets none.
            AddColumns(table.Cells.Select(x => x.Column + x.ColumnSpan).DefaultIfEmpty(0).Max());
            AddRows(table.Cells.Select(x => x.Row + x.RowSpan).DefaultIfEmpty(0).Max());
            foreach (var cell in table.Cells)
            {
                // A hero-only cell needs a current hand where this player is marked hero, so
                // without a hand it is hidden; && binds before ||.
                if (cell.ShowOnlyOnHero && data.CurrentHand?.FindPlayer(data.Nickname)?.IsHero != true || !StatPageViewLogical.IsShown(cell.DisplayOptions, data))
                    continue;
                Children.Add(new StatsTableCellViewLogical(cell, data, context));
            }
        }

        public override FrameworkElement UpdateRootView(FrameworkElement rootView)
        {
            // The built view is returned as it is; nothing in it is updated afterwards.
            return rootView;
        }

        // The logical of what a table cell or a page item holds; null for a content shown nowhere
        // outside the editor (badges).
        public static FrameworkElementLogical CreateContentLogical(ProtoObject content, StatisticsViewData data, StatisticsViewContext context, StatsTableCell cell)
        {
            switch (content)
            {
                case StatsTable table:
                    return new StatsTableViewLogical(table, data, context);
                // Cases are tested in order and the first match wins, so these come before the
                // general StatCellContent case.
                case StatCellContent<ExpressionStat> expression:
                    var expressionLogical = new ExpressionStatCellContentViewLogical(expression, data, context);
                    expressionLogical.Update();
                    return expressionLogical;
                case BlindsVsStealCellContent blinds:
                    // The blinds' answers to a steal are kept under the negative ids of the
                    // required stats (AutoImportHelper); the cell shows them together.
                    var stats = blinds.GetRequiredStatsToImport().Select(x => data.GameTypeStatData?.GetStatData(-1 - (int)x)).NotNull().ToList();
                    // Cases and opportunities are summed before dividing, so 2/5 and 1/3 give 3/8.
                    var value = StatValueHelper.GetStatValue(stats.Sum(x => x.Cases), stats.Sum(x => x.Opportunities));
                    return new TextBlockLogical
                    {
                        Text = StatValueHelper.AddPrecedingZeroIfNeeded(value.ValueString, context),
                        FontOptions = blinds.FontOptions,
                        HorizontalAlignment = blinds.HorizontalAlignment,
                        VerticalAlignment = blinds.VerticalAlignment
                    };
                case StatCellContent stat:
                    // Without a cell, as for a page item, the logical gets column and row 0 and
                    // spans of 1.
                    var filterLogical = new FilterCellContentViewLogical(stat.EntityId.GetFilter(), cell?.Column ?? 0, cell?.Row ?? 0, cell?.ColumnSpan ?? 1, cell?.RowSpan ?? 1);
                    filterLogical.Update(stat, data, context);
                    return filterLogical;
                case HandsCounterCellContent counter:
                    // With a filter, the hands where the player had its opportunity.
                    var hands = counter.FilterId == 0 ? data.HandsCount : (int)(data.GameTypeStatData?.GetOpportunities(counter.FilterId) ?? 0);
                    return new TextBlockLogical
                    {
                        Text = hands.ToString(),
                        FontOptions = counter.FontOptions,
                        HorizontalAlignment = counter.HorizontalAlignment,
                        VerticalAlignment = counter.VerticalAlignment
                    };
                case TextCellContent text:
                    return new TextCellContentViewLogical(text, data, context);
                default:
                    // Also null for any content type not listed.
                    return null;
            }
        }
    }

    // A table cell: its background, border and padding around its content, at its place in the
    // table's grid.
    public class StatsTableCellViewLogical : BorderLogical
    {
        private readonly StatsTableCell _cell;

        public StatsTableCellViewLogical(StatsTableCell cell, StatisticsViewData data, StatisticsViewContext context)
            : base(StatsTableViewLogical.CreateContentLogical(cell.Content, data, context, cell))
        {
            _cell = cell;
        }

        public override FrameworkElement GetRootView()
        {
            var border = new Border
            {
                Background = (_cell.Background?.Value?.Background ?? CellBackground.Default.Background).ToBrush(),
                BorderBrush = _cell.Border?.Value?.BorderBrush?.ToBrush(),
                BorderThickness = _cell.BorderThickness.ToThickness(),
                Padding = _cell.Padding.ToThickness()
            };
            Grid.SetColumn(border, _cell.Column);
            Grid.SetRow(border, _cell.Row);
            Grid.SetColumnSpan(border, _cell.ColumnSpan);
            Grid.SetRowSpan(border, _cell.RowSpan);
            return border;
        }

        public override FrameworkElement UpdateRootView(FrameworkElement rootView)
        {
            return rootView;
        }
    }

    // A text cell; its assigned popup opens on hovering, or on a click where the settings ask so.
    public class TextCellContentViewLogical : TextBlockLogical, IAssignPopupHelper
    {
        private readonly TextCellContent _content;
        private readonly StatisticsViewData _data;
        private readonly StatisticsViewContext _context;

        public TextCellContentViewLogical(TextCellContent content, StatisticsViewData data, StatisticsViewContext context)
        {
            _content = content;
            _data = data;
            _context = context;
            Text = content.Text;
            HorizontalAlignment = content.HorizontalAlignment;
            VerticalAlignment = content.VerticalAlignment;
            FontOptions = (content.TemplatableFontOptions?.Value ?? FontOptions.Default).Clone();
            // The colour comes from the stat named by ColorRangesDependancyId; when no range
            // yields a colour, the template's foreground stays.
            if (content.ColorRanges != null && content.ColorRanges.Count > 0)
                FontOptions.Foreground = ColorRangesHelper.GetColor(content.ColorRanges, data.GameTypeStatData?.GetStatData(content.ColorRangesDependancyId)?.StatValueDouble()) ?? FontOptions.Foreground;
        }

        public void AssignPopup(FrameworkElement element)
        {
            // Nothing is attached when no popup is assigned or its id is 0.
            if (!_content.IsPopupAssigned || _content.AssignedPopupId == 0)
                return;
            if (ConfigStatsPopupGeneral.I.OpenAssignedPopupOnMouseClick)
            {
                StatsTableCellPopupHelper.AssignPopupOnClick(element, _content.AssignedPopupId, _data, _context.Clone(x => x.IsAssignedPopup = true));
                return;
            }
            // In a HUD with popups disabled the factory returns null; otherwise the popup is built
            // with IsHud off and IsAssignedPopup on.
            new PopupTreeController(element, () => !(_context.IsHud && ConfigHudGeneral.I.DisablePopups)
                ? StatsTableCellPopupHelper.GetAssignedPopupWindow(_content.AssignedPopupId, _data, _context.Clone(x =>
                {
                    x.IsHud = false;
                    x.IsAssignedPopup = true;
                }))
                : null, ConfigStatsPopupGeneral.HoverDelay(_context.IsHud));
        }
    }
}
