using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using ZenreVex.Hud;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Replayer
{
    // Replays hands of the HUD's hand list on a table of its own, with the HUD over that table as
    // over a poker client's.
    public partial class ReplayerWindow : ObteTia.MaterialWindow
    {
        private TableHudManager _tableHudManager;

        public ReplayerWindow(IEnumerable<Hand> hands, Hand hand)
        {
            InitializeComponent();
            ViewModel = new ReplayerViewModel(hands, hand);
            DataContext = ViewModel;
            ShowSeats();
            ViewModel.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName != nameof(ReplayerViewModel.CurrentHand))
                    return;
                ShowSeats();
                ShowHud();
            };
            SourceInitialized += (s, e) => ShowHud();
            Closed += (s, e) => _tableHudManager?.Dispose();
        }

        public ReplayerViewModel ViewModel { get; }

        // The seat views of the old hand let their seats go (a null DataContext) before the new
        // hand's seats get theirs.
        private void ShowSeats()
        {
            foreach (FrameworkElement seatView in SeatsGrid.Children)
                seatView.DataContext = null;
            SeatsGrid.Children.Clear();
            foreach (var seat in ViewModel.CurrentHand?.Seats ?? new List<ReplayerSeatViewModel>())
                SeatsGrid.Children.Add(new ReplayerSeatView { DataContext = seat });
        }

        // The HUD is built off the UI thread, as for the tables; hands of the replayer are not
        // held to the licence's stakes.
        private void ShowHud()
        {
            var hand = ViewModel.CurrentHand?.Hand;
            var hwnd = new WindowInteropHelper(this).Handle;
            if (hand == null || hwnd == IntPtr.Zero)
                return;

            var tableHudManager = _tableHudManager ?? (_tableHudManager = new TableHudManager(hwnd, hand.Room, true));
            var viewModel = ViewModel;
            Task.Run(() =>
            {
                try
                {
                    var hudData = HudDataHelper.GetHudDataOnHandStart(hand, HandSources.Replayer, hand.HeroPlayer, tableHudManager.Log, new List<string>(), null, viewModel);
                    if (hudData == null)
                        return;
                    hudData.TableHudManager = tableHudManager;
                    if (!tableHudManager.IsHudCreated)
                        tableHudManager.CreateHud(hudData);
                    else
                        tableHudManager.UpdateHudForNewHand(hudData);
                }
                catch (Exception ex)
                {
                    tableHudManager.Log.LogException("in ReplayerWindow.ShowHud", ex);
                }
            });
        }

        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
