using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Логика взаимодействия для HandPlotWindowNavigationView.xaml
    /// </summary>
    public partial class HandPlotWindowNavigationView : UserControl
    {
        public HandPlotWindowNavigationView()
        {
            // Loads the control's markup from HandPlotWindowNavigationView.xaml.
            InitializeComponent();
        }
    }
}
