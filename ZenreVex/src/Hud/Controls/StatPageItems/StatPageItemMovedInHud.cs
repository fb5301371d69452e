using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using Microsoft.Practices.Prism.Events;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Hud.Helpers;
using ZenreVex.Model;

namespace ZenreVex.Hud.Controls.StatPageItems
{
    public class StatPageItemMovedInHud : CompositePresentationEvent<StatPageItemMovedInHudEventArgs>
    {
    }

    public class StatPageItemMovedInHudEventArgs
    {
        public StatPageItemViewLogical StatPageItemViewLogical { get; set; }

        public Point Delta { get; set; }
    }

    // An item of a stat page showing one player's statistics: in a popup, or in the HUD as a
    // panel of the player's seat (with HudDeltaParams), which the user drags and clicks for the
    // player's main popup.
    public class StatPageItemViewLogical : BorderLogical
    {
        private readonly StatPageItem _item;
        private readonly StatisticsViewData _data;
        private readonly StatisticsViewContext _context;

        public StatPageItemViewLogical(StatPageItem item, StatisticsViewData data, StatisticsViewContext context, HudDeltaParams hudDeltaParams)
            : base(StatsTableViewLogical.CreateContentLogical(item.Content, data, context, null))
        {
            _item = item;
            _data = data;
            _context = context;
            HudDeltaParams = hudDeltaParams;
            if (hudDeltaParams != null)
                Workflow.EventAggregator.GetEvent<StatPageItemMovedInHud>().Subscribe(OnStatPageItemMoved);
        }

        public HudDeltaParams HudDeltaParams { get; set; }

        public override FrameworkElement GetRootView()
        {
            var border = new Border
            {
                // Nearly transparent rather than null, so the whole panel takes the mouse.
                Background = "#01000000".ToBrush(),
                BorderBrush = _item.Border?.BorderBrush?.ToBrush(),
                BorderThickness = new Thickness(_item.Border?.BorderBrush == null ? 0 : _item.Border.EdgeValue),
                Width = _item.Bounds.Width > 0 ? _item.Bounds.Width : double.NaN,
                Height = _item.Bounds.Height > 0 ? _item.Bounds.Height : double.NaN
            };
            if (HudDeltaParams != null)
            {
                HudMovingHelper.BindToMovingEvents(border, OnRootViewMoved);
                OpenMainPopupOnClick(border);
            }
            return border;
        }

        public override FrameworkElement UpdateRootView(FrameworkElement rootView)
        {
            return rootView;
        }

        // A click that did not drag the panel, and that no cell took for its own popup, opens the
        // player's main popup unless the HUD's popups are off.
        private void OpenMainPopupOnClick(Border border)
        {
            Thickness? pressedAt = null;
            border.AddHandler(UIElement.MouseLeftButtonDownEvent, (MouseButtonEventHandler)((s, e) => pressedAt = e.Handled ? (Thickness?)null : border.Margin), true);
            border.MouseLeftButtonUp += (s, e) =>
            {
                var wasPressedAt = pressedAt;
                pressedAt = null;
                if (wasPressedAt != border.Margin || ConfigHudGeneral.I.DisablePopups)
                    return;
                StatisticsPopupService.ShowMainPopup(_data.Nickname, _data.Player.Room, _data.GameTypeOption, _context.Clone(x => x.IsHud = false), _data.CurrentHand);
            };
        }

        private void OnRootViewMoved(object sender, MovingHelper.MovedEventArgs e)
        {
            var rootView = (FrameworkElement)sender;
            var area = _context.TableHudManager?.GetTablePrescaleClientArea();
            if (!area.HasValue || !(rootView.Parent is Grid))
                return;
            var delta = HudMovingHelper.GetDeltaRelativeSize(area.Value, e.Delta);
            if (HudMovingHelper.IsOutParentGrid(rootView))
                delta = delta.Shift(HudMovingHelper.ShiftToVisibleArea(rootView, area.Value));
            Workflow.EventAggregator.GetEvent<StatPageItemMovedInHud>().Publish(new StatPageItemMovedInHudEventArgs { StatPageItemViewLogical = this, Delta = delta });
        }

        // The same panel on the other tables of this room, size and profile moves along.
        private void OnStatPageItemMoved(StatPageItemMovedInHudEventArgs args)
        {
            if (RootView == null || args.StatPageItemViewLogical == this || !args.StatPageItemViewLogical.HudDeltaParams.Equals(HudDeltaParams))
                return;
            var area = _context.TableHudManager?.GetTablePrescaleClientArea();
            if (area.HasValue)
                HudMovingHelper.ShiftByRelativeDelta(RootView, area.Value, args.Delta);
        }
    }
}
