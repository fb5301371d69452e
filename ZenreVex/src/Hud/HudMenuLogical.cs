/*
 * Drives a draggable HUD menu overlay and keeps menus on matching tables in step. GetRootView
 * builds the view, its view model and its drag behaviour from GameType, HudProfileId,
 * SwitchProfileDialogObserver and TableHwnd, so these must be set before it is called. When the
 * user drags a menu, MovedHandlerTableScalable converts the drag delta relative to the table's
 * prescale client area and publishes a HudMenuMoved event. Each instance subscribes in its
 * constructor. Instances other than the sender whose HudDeltaParams are equal apply that relative
 * shift to their own RootView against their own client area.
 */
using System;
using Common;

namespace ZenreVex.Hud
{
    public class HudMenuLogical :
        ZenreVex.DataView.FrameworkElementLogical
    {
        private readonly DataView.StatisticsViewContext _context;

        public HudMenuLogical(DataView.StatisticsViewContext context)
        {
            _context = context;
            // The publisher also receives its own event, so OnHudMenuMoved has to filter itself
            // out.
            global::Common.Workflow.EventAggregator.GetEvent<HudMenuMoved>().Subscribe(OnHudMenuMoved);
        }
        
        public Model.GameTypeOption GameType
        {
            get;
            set;
        }

        public int HudProfileId
        {
            get;
            set;
        }

        public Common.ISwitchProfileDialogObserver SwitchProfileDialogObserver { get; set; }

        public HudDeltaParams HudDeltaParams { get; set; }

        public IntPtr TableHwnd
        {
            get;
            set;
        }

        public bool IsReplayer { get; set; }

        public override System.Windows.FrameworkElement GetRootView()
        {
            var hudView = new HudMenuView();
            hudView.DataContext = new HudMenuViewModel(GameType, HudProfileId, SwitchProfileDialogObserver, TableHwnd);
            // Sets a brush with alpha 1, which is nearly invisible but non-null. WPF hit-testing
            // then sees the whole menu area, which dragging relies on.
            hudView.Background = "#01000000".ToBrush();

            global::Common.MovingHelper.SetEnabled(hudView, true);
            global::Common.MovingHelper.SetContainerType(hudView, global::Common.MovingHelper.ContainerTypes.Hud);
            global::Common.MovingHelper.SetMoveByLeftMouse(hudView, true);
            global::Common.MovingHelper.SetSubsribeOnPreviewEvents(hudView, true);
            global::Common.MovingHelper.SetAllowCaptureMouse(hudView, false);
            global::Common.MovingHelper.SetPublishBoolEventContinuosly(hudView, true);
            // Drags are handled here and broadcast, rather than only moving this view.
            global::Common.MovingHelper.AddMovedHandler(hudView, this.MovedHandlerTableScalable);

            return hudView;
        }

        private void MovedHandlerTableScalable(object sender, global::Common.MovingHelper.MovedEventArgs e)
        {
            var hud = (System.Windows.FrameworkElement)sender;
            var workingArea = this._context.TableHudManager?.GetTablePrescaleClientArea();
            var gridParent = hud.FindParent<System.Windows.Controls.Grid>();

            // With no table manager, no client area, or no Grid ancestor, the move is not
            // broadcast.
            if (!workingArea.HasValue || gridParent == null)
            {
                return;
            }

            // The delta is made relative to the working area so that each receiver can rescale it
            // against its own table's area in MovedHandler.
            var deltaSize = Hud.Helpers.HudMovingHelper.GetDeltaRelativeSize(workingArea.Value, e.Delta);

            if (Hud.Helpers.HudMovingHelper.IsOutParentGrid(hud))
            {
                // If the drag pushed the menu outside its parent grid, the published delta
                // includes the shift that brings it back into the visible area.
                deltaSize = deltaSize.Shift(Hud.Helpers.HudMovingHelper.ShiftToVisibleArea(hud, workingArea.Value));
            }

            global::Common.Workflow.EventAggregator.GetEvent<HudMenuMoved>().Publish(new HudMenuMovedEventArgs
                                                                              {
                                                                                  HudMenuLogical = this,
                                                                                  Delta = deltaSize
                                                                              });
        }
        
        private void MovedHandler(HudMenuMovedEventArgs args)
        {
            // Ignores its own event and menus whose delta parameters differ, comparing them
            // without regard to IsReplayer.
            if (!args.HudMenuLogical.HudDeltaParams.EqualsIgnoringIsReplayer(this.HudDeltaParams) || args.HudMenuLogical == this)
                return;

            // A replayer menu and a live-table menu follow each other only when
            // SynscronizeHUDWithRealGame is enabled.
            if (!Config.ConfigReplayer.I.SynscronizeHUDWithRealGame && this.IsReplayer != args.HudMenuLogical.IsReplayer)
                return;

            var manager = this._context.TableHudManager;
            if (manager == null)
                return;

            var workingArea = manager.GetTablePrescaleClientArea();
            if (workingArea.HasValue)
                Hud.Helpers.HudMovingHelper.ShiftByRelativeDelta(this.RootView, workingArea.Value, args.Delta);
        }

        private void OnHudMenuMoved(HudMenuMovedEventArgs args)
        {
            if (args.HudMenuLogical != this)
                this.MovedHandler(args);
        }
    }
}
