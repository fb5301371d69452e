using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ZenreVex.Replayer;

namespace ZenreVex.DataView
{
    public partial class HandListWindow : Window
    {
        private readonly List<HandViewProps> _hands;

        public HandListWindow(List<HandViewProps> hands)
        {
            InitializeComponent();
            _hands = hands;
            HandsList.ItemsSource = hands;
        }

        // A double click or "Show hand" tells the chosen hand in a hand plot.
        private void OnShowHand(object sender, RoutedEventArgs e)
        {
            if (HandsList.SelectedItem is HandViewProps row)
                new HandPlotWindow { Content = new HandPlotView(HandPlotInfo.FromHand(row.Hand), new HandPlotOptions()) }.Show();
        }

        // "Replay" replays the chosen hand, with the other hands of the list to choose from.
        private void OnReplay(object sender, RoutedEventArgs e)
        {
            if (HandsList.SelectedItem is HandViewProps row)
                new ReplayerWindow(_hands.Select(x => x.Hand), row.Hand).Show();
        }
    }
}
