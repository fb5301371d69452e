/*
 * Builds the popup windows opened from statistics table cells. GetFilterStatPopupWindow picks a
 * preflop or postflop stat view from the cell's filter and pairs it with that filter's
 * description. GetAssignedPopupWindow resolves an id to a popup and hosts it in a PopupWindow that
 * can save notes. AssignPopupOnClick opens that assigned popup when a cell gets a left click. Each
 * window's move, pin and close behaviour comes from chained extension calls, and a null result
 * means there is nothing to show.
 */
namespace ZenreVex.DataView;

using System.Linq;
using System.Windows;
using Common;
using DataModel;
using Model;
using global::Common;
using Config;

public static class StatsTableCellPopupHelper
{
    public static Window GetFilterStatPopupWindow(
        StatCellContent statCellContent,
        StatisticsViewData data, StatisticsViewContext context)
    {
        // Works on the clone so the flags below do not touch the caller's context; they mark this
        // as a stats popup rather than the main or an assigned one.
        context = context.Clone();
        context.IsMainPopup = false;
        context.IsAssignedPopup = false;
        context.IsStatsPopup = true;

        // Missing stat data and an unknown filter both give null, so callers must check before
        // showing.
        if (data.StatData == null) return null;
            
        var filter = statCellContent.EntityId.GetFilter();
        if (filter == null) return null;
        // The two branches differ only in the view type; both windows get the same move, pin,
        // open-main and close chain.
        if (filter.IsPreflopFilter())
        {
            return new PopupWithDescriptionWindow(
                    new PreflopStatPopupView(
                            statCellContent.EntityId, data, context)
                        .WithMargin(8)
                        .PackedIntoDarkScrollViewer()
                        .WithMargin(-8),
                    filter.GetDescriptionView()
                ).ReduceHeightToFitWorkingArea().ToMoveWindowByLeftMouse().ToPinOnMoved(true).ToPinOnRightClick()
                .ToOpenMainPopupOnClickWithoutMove(data.Player, data.GameTypeOption, context, data.CurrentHand)
                .ToCloseOnLeftClick();
        }
            
        return new PopupWithDescriptionWindow(
                new PostflopStatPopupView(
                        statCellContent.EntityId, data, context
                    )
                    .WithMargin(8)
                    .PackedIntoDarkScrollViewer()
                    .WithMargin(-8),
                filter.GetDescriptionView()
            ).ReduceHeightToFitWorkingArea().ToMoveWindowByLeftMouse().ToPinOnMoved(true).ToPinOnRightClick()
            .ToOpenMainPopupOnClickWithoutMove(data.Player, data.GameTypeOption, context, data.CurrentHand)
            .ToCloseOnLeftClick();
    }

    public static Window GetAssignedPopupWindow(int popupOnHoverId, StatisticsViewData data,
        StatisticsViewContext context)
    {
        // The id is tried first as a PopupProfile; if that gives no Popup, it is searched as a
        // StatPage id across every profile's popup, and a found page is wrapped alone in a new
        // Popup.
        var popupOnHover = popupOnHoverId.GetEntity<PopupProfile>();

        PopupViewLogical viewLogical = null;
        if (popupOnHover?.Popup != null) viewLogical = new PopupViewLogical(popupOnHover.Popup, data, context);
        else
        {
            var popup = Workflow.Get<Repository<PopupProfile>>().ListObjects
                .SelectMany(x => x.Popup?.StatPages ?? Enumerable.Empty<StatPage>())
                .FirstOrDefault(x => x.Id == popupOnHoverId);
            if (popup != null) viewLogical = new PopupViewLogical(new Popup(new[] { popup }), data, context);
        }

        // When neither lookup finds anything, no window is created and the result is null.
        if (viewLogical == null) return null;
        var popupWindow = new PopupWindow().ToMoveWindowByLeftMouse(true)
            .ToPinOnMouseClick(true);
        // The root view and its BorderLogical are linked both ways before InitializePopup receives
        // them.
        var borderLogical = new BorderLogical(viewLogical);
        var view = borderLogical.GetRootView();
        view.SetLogicalView(borderLogical);
        borderLogical.RootView = view;
        popupWindow.Content = view;
        view.InitializePopup(borderLogical, viewLogical);
        popupWindow.SetEnabled(true); // notes
        popupWindow.SetInstance(new SaveNotesInWindowHelper(popupWindow));
        // Gives the window the player from the data along with the notes helper above.
        popupWindow.SetPlayer(data.Player);
        return popupWindow.ToOpenMainPopupOnClickWithoutMove(data.Player, data.GameTypeOption,
                context, data.CurrentHand)
            .ToCloseOnRightClick().ToCloseOnLeftClick();
    }

    public static void AssignPopupOnClick(FrameworkElement el, int assignedPopupId,
        StatisticsViewData data, StatisticsViewContext context)
    {
        // The click handler captures the data and this context, so each subscribed cell keeps
        // what it was given. The popup itself is not the HUD.
        var popupContext = context.Clone(x => x.IsHud = false);
            
        el.MouseLeftButtonDown += (s, e) =>
        {
            // The DisablePopups setting applies only to clicks from a HUD; elsewhere a click
            // always tries to open the popup.
            if (context.IsHud)
            {
                if (ConfigHudGeneral.I.DisablePopups) return;
            }

            // A new window is built on each click, using popupContext, so IsHud is false inside
            // the popup.
            var window = GetAssignedPopupWindow(assignedPopupId, data, popupContext);
            if (window != null)
            {
                // Turns off the pin-on-click that GetAssignedPopupWindow turned on, and also
                // allows moving with the right mouse.
                window
                    .ToPinOnMouseClick(false)
                    .ToPinOnMoved(false)
                    .ToMoveByRightMouse()
                    .ToMoveWindowByLeftMouse()
                    .ToCloseOnRightClick()
                    .ToCloseOnLeftClick();
                    
                window.Show();
                // The click is marked handled only when a window opened, so other handlers still
                // get clicks that show nothing.
                e.Handled = true;
            }
        };
    }
}
