using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using Common;
using ZenreVex.DataView;

namespace ZenreVex.Hud
{
    // Owns the overlay window of one table's HUD; every member runs on the UI thread. The window
    // is transparent and never activated: clicks on empty parts reach the table, and only the
    // HUD panels take the mouse. Its grid lays the HUD out in the prescaled client area and is
    // scaled to the table's real client area.
    public class TableHudViewManager : IDisposable
    {
        private const int GWL_EXSTYLE = -20;
        private const int WS_EX_NOACTIVATE = 0x08000000;
        private const int WS_EX_TOOLWINDOW = 0x00000080;

        private static readonly TimeSpan FollowInterval = TimeSpan.FromMilliseconds(50);

        private Window _window;
        private Grid _rootGrid;
        private DispatcherTimer _timer;
        private TableHudManager _tableHudManager;
        private HudViewLogical _hudView;
        private SessionAdvanced _log;
        private Rect? _placedArea;
        // True while the HUD shows the table's newest live hand: changes of its views that are
        // pending are then applied on every tick, not only when a hand update arrives.
        private Func<bool> _requiresUpdate;

        public void Create(HudViewLogical hudView, HudData hudData, SessionAdvanced log)
        {
            _log = log;
            _tableHudManager = hudData.TableHudManager;
            _rootGrid = new Grid { HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top };
            _window = new Window
            {
                WindowStyle = WindowStyle.None,
                AllowsTransparency = true,
                Background = Brushes.Transparent,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                ShowActivated = false,
                Topmost = true,
                Content = _rootGrid
            };
            _window.SourceInitialized += (s, e) =>
            {
                var hwnd = new WindowInteropHelper(_window).Handle;
                SetWindowLong(hwnd, GWL_EXSTYLE, GetWindowLong(hwnd, GWL_EXSTYLE) | WS_EX_NOACTIVATE | WS_EX_TOOLWINDOW);
            };

            ShowHudView(hudView);
            FollowTable();

            _timer = new DispatcherTimer { Interval = FollowInterval };
            _timer.Tick += OnTimerTick;
            _timer.Start();
        }

        public void OnNewHandReceived(HudViewLogical hudView, HudData hudData, Func<bool> requiresUpdate)
        {
            _requiresUpdate = requiresUpdate;
            _rootGrid.Children.Clear();
            ShowHudView(hudView);
        }

        public void OnHandUpdate(Func<bool> requiresUpdate)
        {
            _requiresUpdate = requiresUpdate;
            UpdateViews();
        }

        public void Dispose()
        {
            _timer?.Stop();
            _window?.Close();
        }

        private void ShowHudView(HudViewLogical hudView)
        {
            _hudView = hudView;
            _rootGrid.BuildVisualTree(hudView);
            ClearRequiresUpdate(hudView);
        }

        private void UpdateViews()
        {
            ManualTreeHelper.UpdateVisualTree(_hudView);
            ClearRequiresUpdate(_hudView);
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            try
            {
                if (!WinApiHelper.IsWindow(_tableHudManager.TableHwnd))
                {
                    _timer.Stop();
                    _window.Hide();
                    Workflow.EventAggregator.GetEvent<TableClosed>().Publish(_tableHudManager.TableHwnd);
                    return;
                }

                FollowTable();

                if (_requiresUpdate != null && _requiresUpdate())
                    UpdateViews();
            }
            catch (Exception ex)
            {
                _log.LogExceptionUnique("in TableHudViewManager.OnTimerTick", ex);
            }
        }

        // Keeps the window on the table's client area; hidden while the table has none (gone or
        // minimised).
        private void FollowTable()
        {
            Rect? area = _tableHudManager.GetTableClientArea();
            if (!area.HasValue)
            {
                _window.Hide();
                return;
            }

            if (area != _placedArea)
            {
                var tableArea = HudScaleHelper.GetHudTableArea(area.Value);
                _window.Left = area.Value.Left;
                _window.Top = area.Value.Top;
                _window.Width = area.Value.Width;
                _window.Height = area.Value.Height;
                _rootGrid.Width = tableArea.PrescaledClientArea.Width;
                _rootGrid.Height = tableArea.PrescaledClientArea.Height;
                _rootGrid.LayoutTransform = new ScaleTransform(tableArea.ScaleX, tableArea.ScaleY);
                _placedArea = area;
            }

            if (!_window.IsVisible)
                _window.Show();
        }

        private static void ClearRequiresUpdate(FrameworkElementLogical logical)
        {
            logical.RequiresUpdate = false;
            foreach (var child in logical.Children)
                ClearRequiresUpdate(child);
        }

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hwnd, int index);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hwnd, int index, int newLong);
    }
}
