/*
 * Shows a hand's showdown board cards as a draggable HUD element, and keeps other board views with
 * equal HudDeltaParams moving with it. OnBoardChanged stores the board string and sets
 * RequiresUpdate. GetRootView then builds a bordered card view with HideAfterLoaded(8000) and
 * binds drag handling to it. After a drag, the pixel offset is turned into a fraction of the
 * table's prescale client area and published as ShowdownBoardViewMoved. Every instance subscribes
 * to that event in its constructor, so peers can apply the same fraction to their own table size
 * in BoardLogicalMoved.
 */
using System.Windows;
using System.Windows.Controls;
using Common;
using static Common.Workflow;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Hud.Helpers;

namespace ZenreVex.Hud.Controls
{
    public class ShowdownHudBoardViewLogical : FrameworkElementLogical
    {
        private readonly HudDeltaParams _hudDeltaParams;
        private string _board;
        private readonly StatisticsViewContext _statisticsViewContext;

        public ShowdownHudBoardViewLogical(StatisticsViewContext context, HudDeltaParams hudDeltaParams)
        {
            _statisticsViewContext = context;
            _hudDeltaParams = hudDeltaParams;
            // Subscribing here means this instance also receives the events it publishes itself.
            // BoardLogicalMoved filters those out.
            EventAggregator.GetEvent<ShowdownBoardViewMoved>().Subscribe(BoardLogicalMoved);
        }

        public HudDeltaParams HudDeltaParams
        {
            get { return _hudDeltaParams; }
        }

        public void OnBoardChanged(string board)
        {
            // A null board is ignored and the previous board is kept. An empty or whitespace board
            // is stored, but GetRootView then returns null.
            if (board == null)
                return;

            _board = board;
            RequiresUpdate = true;
        }

        public override FrameworkElement GetRootView()
        {
            if (!string.IsNullOrWhiteSpace(_board))
            {
                Border container =
                    CardsStringToViewConverter.Convert(_board)
                                              .HideAfterLoaded(8000)
                                              .WithMargin(4, 2, 4, 2)
                                              .PackIntoBorder("#323232".ToBrush(), 3);

                HudMovingHelper.BindToMovingEvents(container, (sender, args) =>
                {
                    var el = (FrameworkElement)sender;

                    // With no table manager or no client area, no fraction can be computed, so the
                    // drag is not broadcast.
                    var tableArea = _statisticsViewContext.TableHudManager?.GetTablePrescaleClientArea();
                    if (!tableArea.HasValue)
                        return;

                    // IsOutParentGrid and ShiftToVisibleArea throw when they find no Grid
                    // ancestor. This check returns early unless the direct parent is a Grid.
                    if (!(el.Parent is Grid))
                        return;

                    // For example, a 50-pixel drag on a table area 1000 wide gives X = 0.05.
                    var delta = HudMovingHelper.GetDeltaRelativeSize(tableArea.Value, args.Delta);

                    // A view dropped outside its grid has its margin clamped back inside. Adding
                    // that correction makes peers follow the clamped position rather than the raw
                    // drag.
                    if (HudMovingHelper.IsOutParentGrid(el))
                        delta = delta.Shift(HudMovingHelper.ShiftToVisibleArea(el, tableArea.Value));

                    EventAggregator.GetEvent<ShowdownBoardViewMoved>().Publish(new ShowdownBoardViewMovedEventArgs()
                    {
                        Delta = delta,
                        ViewLogical = this
                    }); 
                });

                return SetProperties(container);
            }

            return null;
        }

        private void BoardLogicalMoved(ShowdownBoardViewMovedEventArgs args)
        {
            // No peer moves when nothing is shown, when the event came from this instance (its
            // view has already moved), or when the HudDeltaParams differ.
            if (RootView == null || args.ViewLogical == this || !args.ViewLogical.HudDeltaParams.Equals(HudDeltaParams))
                return;

            var tableArea = _statisticsViewContext.TableHudManager?.GetTablePrescaleClientArea();
            if (!tableArea.HasValue)
                return;

            // The fraction is scaled by this table's own area, so 0.05 on an 800-wide area moves
            // the view 40 pixels.
            HudMovingHelper.ShiftByRelativeDelta(RootView, tableArea.Value, args.Delta);
        }
    }
}
