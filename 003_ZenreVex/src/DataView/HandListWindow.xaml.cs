using System.Collections.Generic;
using System.Windows;

namespace ZenreVex.DataView
{
    public partial class HandListWindow : Window
    {
        public HandListWindow(List<HandViewProps> hands)
        {
            InitializeComponent();
            HandsList.ItemsSource = hands;
        }
    }
}
