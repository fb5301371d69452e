/*
 * Builds the contents of stat popups and the helpers around them. The preflop view puts a
 * StatPopupHeader line above a 13x13 chart whose cells come from the stat's preflop diagram hands,
 * split into raises and calls; the postflop view puts the header above a postflop diagram.
 * PopupWithDescriptionWindow docks an optional description, such as the one GetDescriptionView
 * builds from a filter's steps, under its content. The last extension opens the player's main
 * popup when a window is clicked without being dragged.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    // The detail of a preflop stat: its value and the player's hands of it on the 13x13 chart.
    public class PreflopStatPopupView : StackPanel
    {
        /// <summary>
        /// Static, so one cache is shared by all preflop popups.
        /// </summary>
        private static readonly BrushCache ChartBrushes = new BrushCache();
        private static readonly PreflopDiagramSize ChartSize = new PreflopDiagramSize(0, 260);

        public PreflopStatPopupView(int filterId, StatisticsViewData data, StatisticsViewContext context)
            : this(filterId, data, context, filterId.GetFilter())
        {
        }

        /// <summary>
        /// A null filter leaves the header name blank, draws a call chart rather than a raise
        /// chart, and builds no second diagram.
        /// </summary>
        public PreflopStatPopupView(int filterId, StatisticsViewData data, StatisticsViewContext context, Filter customFilter)
        {
            Children.Add(StatPopupHeader.Create(customFilter, data.StatData, context));
            var hands = data.StatData.GetPreflopDiagramData().Hands
                .Where(x => !(ConfigPreflopDiagram.I.ExcludeIfFacedRaiseOrBetInHudPopups && x.FacedRaiseOrBet)).ToList();
            // Each lookup maps a cell number to hand ids; a missing key gives an empty group,
            // which calls[x] and raises[x] below rely on.
            var raises = hands.Where(x => x.IsRaise).ToLookup(x => x.CellNmb, x => x.HandId);
            var calls = hands.Where(x => !x.IsRaise).ToLookup(x => x.CellNmb, x => x.HandId);
            // A raise chart only when the filter's last preflop action by the player is a raise;
            // with no such action or no filter it is not.
            bool isRaiseDiagram = customFilter?.GetActions(Streets.Preflop).LastOrDefault(x => x.IsPlayersAction)?.Type == ActionTypes.Raise;
            // Only cells holding at least one raise or call get render data; cell numbers run from
            // 0 to 168.
            var cells = Enumerable.Range(0, 169).Where(x => raises.Contains(x) || calls.Contains(x))
                .Select(x => new PreflopDiagramCellRenderData((byte)x, calls[x].ToList(), raises[x].ToList(), GetAverage(raises), GetAverage(calls),
                    isRaiseDiagram, data.Player, customFilter?.BuildSecondDiagram == true, ChartSize, ConfigPreflopDiagram.I))
                .ToList();

            var chart = new Grid { Width = ChartSize.Edge, Height = ChartSize.Edge, Background = PreflopDiagramBrushProvider.GetBackgroundBrush(ChartSize.Id) };
            // Each cell gets a thirteenth of the chart's edge.
            chart.Children.Add(new PreflopDiagramDataRendered(cells, ChartSize.Edge / 13, ChartBrushes, ChartSize));
            // The foreground layer lies over the cells without taking hits, so the mouse still
            // reaches the cells below.
            chart.Children.Add(new Rectangle { Fill = PreflopDiagramBrushProvider.GetForegroundBrush(ChartSize.Id), IsHitTestVisible = false });
            Children.Add(chart);
        }

        // Hands per combination over the cells that have any, as the colour ranges measure them.
        private static double GetAverage(ILookup<int, int> handsByCell)
        {
            // If two cells hold 4 and 3 hands and have weights 4 and 1, the average is (1 + 3) / 2
            // = 2; with no cells it is 0.
            return handsByCell.Select(x => (double)x.Count() / PreflopDiagramHelper.GetCellWeight(x.Key)).DefaultIfEmpty(0).Average();
        }
    }

    // The detail of a postflop stat: its value and the hand values its hands made.
    public class PostflopStatPopupView : StackPanel
    {
        public PostflopStatPopupView(int filterId, StatisticsViewData data, StatisticsViewContext context)
            : this(filterId, data, context, filterId.GetFilter())
        {
        }

        public PostflopStatPopupView(int filterId, StatisticsViewData data, StatisticsViewContext context, Filter customFilter)
        {
            Children.Add(StatPopupHeader.Create(customFilter, data.StatData, context));
            // Without a filter only the header is shown.
            if (customFilter != null)
                Children.Add(new PostflopDiagramViewLogical(customFilter, data.StatData).GetRootView());
        }
    }

    public static class StatPopupHeader
    {
        // "Name: 37.5 (3/8)", and the value against the hero where there is one.
        public static TextBlock Create(Filter filter, StatData statData, StatisticsViewContext context)
        {
            var text = new TextBlock { Margin = new Thickness(0, 0, 0, 4) };
            text.Inlines.Add(new Run(filter?.Name ?? "") { FontWeight = FontWeights.Bold });
            text.Inlines.Add(new Run(": " + Describe(statData.StatValue, context)));
            // The vs-hero part is added only when there were opportunities against the hero.
            if (statData.VsHeroOpps > 0)
                text.Inlines.Add(new Run(", vs hero " + Describe(statData.VsHeroStatValue, context)) { TextDecorations = TextDecorations.Underline });
            return text;
        }

        private static string Describe(StatValue value, StatisticsViewContext context)
        {
            return StatValueHelper.AddPrecedingZeroIfNeeded(value.ValueString, context) + " (" + value.Cases + "/" + value.Opps + ")";
        }
    }

    public class PopupWithDescriptionWindow : PopupWindow
    {
        public PopupWithDescriptionWindow(FrameworkElement content, FrameworkElement descriptionOrNull)
            : base(5, 5)
        {
            var panel = new DockPanel();
            // The description is added first and docked to the bottom, so the content, added last,
            // fills the space left above it.
            if (descriptionOrNull != null)
            {
                var description = new Border { BorderBrush = System.Windows.Media.Brushes.Gray, BorderThickness = new Thickness(0, 1, 0, 0), Child = descriptionOrNull };
                DockPanel.SetDock(description, Dock.Bottom);
                panel.Children.Add(description);
            }
            panel.Children.Add(content);
            Content = panel;
        }
    }

    public static class FilterDescriptionExtensions
    {
        // The filter's steps street by street, with its name first where asked; null when there is
        // nothing to show (a pack filter whose description is hidden).
        public static FrameworkElement GetDescriptionView(this Filter filter, bool withName = false)
        {
            var text = new TextBlock { Margin = new Thickness(4), TextWrapping = TextWrapping.Wrap, MaxWidth = 350 };
            if (withName)
                text.Inlines.Add(new Run(filter.Name) { FontWeight = FontWeights.Bold });
            if (!filter.IsAutoDescriptionHidden)
            {
                // Only streets with actions get a heading; each action's inlines then follow, each
                // on its own line.
                foreach (var street in new[] { Streets.Preflop, Streets.Flop, Streets.Turn, Streets.River }.Where(x => filter.GetActions(x).Count > 0))
                {
                    AddLine(text, new Run(street + ":"));
                    foreach (var inline in filter.GetActions(street).SelectMany(x => x.GetDescriptionInlines()))
                        AddLine(text, inline);
                }
            }
            // Also null for a call without the name when the filter has no actions on any street.
            return text.Inlines.Count == 0 ? null : text;
        }

        private static void AddLine(TextBlock text, Inline inline)
        {
            // Line breaks go between lines only, never before the first one.
            if (text.Inlines.Count > 0)
                text.Inlines.Add(new LineBreak());
            text.Inlines.Add(inline);
        }
    }

    public static class MainPopupWindowExtensions
    {
        // A click on the window that did not move it opens the player's main popup.
        public static Window ToOpenMainPopupOnClickWithoutMove(this Window window, NicknameRoom player, GameTypeOption gameType, StatisticsViewContext context, Hand currentHand)
        {
            // Records the window's position at the press; the release compares it with the
            // position then, and equal positions mean the window was not moved.
            Point? pressedAt = null;
            window.PreviewMouseLeftButtonDown += (s, e) => pressedAt = new Point(window.Left, window.Top);
            window.MouseLeftButtonUp += (s, e) =>
            {
                var wasPressedAt = pressedAt;
                // Cleared on every release, so a release with no press recorded through this
                // window compares null and opens nothing.
                pressedAt = null;
                if (wasPressedAt == new Point(window.Left, window.Top))
                    StatisticsPopupService.ShowMainPopup(player.Nickname, player.Room, gameType, context.Clone(), currentHand);
            };
            return window;
        }
    }
}
