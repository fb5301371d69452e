/*
 * Shows one seat's showdown cards, and its all-in equity when known, as a draggable HUD element
 * over a poker table, and keeps related seat views moving together. Seat info arrives through
 * OnShowdownSeatHudInfoChanged, which keeps only updates for this seat and sets RequiresUpdate.
 * GetRootView then builds the bordered panel from that info. Dragging the panel runs
 * RootView_Moved, which turns the drag into a delta relative to the table's client area and
 * publishes it through the event aggregator. Every other instance with equal HudDeltaParams
 * applies the same relative shift in OnShowdownSeatViewMoved.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;
using static Common.Workflow;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Hud.Entities;
using ZenreVex.Hud.Helpers;
using Point = System.Windows.Point;

namespace ZenreVex.Hud.Controls
{
    public class ShowdownHudSeatViewLogical : FrameworkElementLogical
    {
        private readonly int _seatNmb;
        private readonly StatisticsViewContext _context;

        private ShowdownSeatHudInfo _info;
        public readonly HudDeltaParams HudDeltaParams;
        public int SeatNmb { get { return _seatNmb; } }

        public ShowdownHudSeatViewLogical(StatisticsViewContext context, HudDeltaParams hudDeltaParams, int seatNmb)
        {
            _context = context;
            HudDeltaParams = hudDeltaParams;
            _seatNmb = seatNmb;
            // Every instance subscribes in its constructor, so each one receives moves published
            // by any seat view.
            EventAggregator.GetEvent<ShowdownSeatViewMoved>().Subscribe(OnShowdownSeatViewMoved);
        }

        /// <summary>
        /// Updates meant for other seats are ignored.
        /// </summary>
        public void OnShowdownSeatHudInfoChanged(ShowdownSeatHudInfo info)
        {
            if (info.SeatNmb == SeatNmb)
            {
                _info = info;
                RequiresUpdate = true;
            }
        }

        public override FrameworkElement GetRootView()
        {
            // With no info or no cards yet, the method returns null and no view is shown.
            if (_info != null && _info.Cards != null)
            {
                var panel = new StackPanel().WithChildren(
                    CardsStringToViewConverter.Convert(_info.Cards.AbbreviationAhJs).PackIntoBorder("#323232".ToBrush(), 3).WithPadding(4)
                );
                if (_info.AllinEquity.HasValue)
                {
                    panel.AddChild(new TextBlock
                    {
                        Text = string.Format("{0}%", _info.AllinEquity.Value.Rounded(0)),
                        Foreground = Brushes.White,
                        FontSize = 13
                    }.AlignToCenter());
                }

                var border = panel
                    .PackIntoBorder("#323232".ToBrush(), 0.7)
                    .WithPadding(4);
                // Drag events feed RootView_Moved, which spreads the move to sibling views.
                HudMovingHelper.BindToMovingEvents(border, RootView_Moved);
                border.ToolTip = _info.Nickname;
                return SetProperties(border).HideAfterLoaded(8000);
            }
            return null;
        }
        /// <summary>
        /// Drags are ignored when the table area is unknown or the view is not hosted directly in a
        /// Grid.
        /// </summary>
        private void RootView_Moved(object sender, MovingHelper.MovedEventArgs e)
        {
            var rootView = (FrameworkElement)sender;

            var area = _context.TableHudManager?.GetTablePrescaleClientArea();
            if (!area.HasValue)
            {
                return;
            }
            if (!(rootView.Parent is Grid))
            {
                return;
            }
            // The pixel delta becomes a fraction of the table client area, so sibling views can
            // apply it on their own table regardless of window size.
            var delta = HudMovingHelper.GetDeltaRelativeSize(area.Value, e.Delta);
            // A drag that pushes the view outside its parent grid is corrected so the view lands
            // back in the visible area.
            if (HudMovingHelper.IsOutParentGrid(rootView))
            {
                delta = delta.Shift(HudMovingHelper.ShiftToVisibleArea(rootView, area.Value));
            }

            // This instance also receives its own event, and its handler skips it because the view
            // has already moved.
            EventAggregator.GetEvent<ShowdownSeatViewMoved>().Publish(new ShowdownSeatViewMovedEventArgs
            {
                Delta = delta,
                ViewLogical = this
            });
        }

        /// <summary>
        /// Mirrors a sibling's move only when this view has been built, the sender is another
        /// instance, and both share equal HudDeltaParams.
        /// </summary>
        private void OnShowdownSeatViewMoved(ShowdownSeatViewMovedEventArgs args)
        {
            if (RootView == null)
            {
                return;
            }
            if (args.ViewLogical == this)
            {
                return;
            }
            if (!args.ViewLogical.HudDeltaParams.Equals(HudDeltaParams))
            {
                return;
            }
            var area = _context.TableHudManager?.GetTablePrescaleClientArea();
            if (!area.HasValue)
            {
                return;
            }
            // The relative delta is scaled back to this table's client area before shifting.
            HudMovingHelper.ShiftByRelativeDelta(RootView, area.Value, args.Delta);
        }
    }
}
