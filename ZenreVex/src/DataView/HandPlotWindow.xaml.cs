/*
 * Code-behind for the hand plot window, which only loads its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Логика взаимодействия для HandPlotWindow.xaml
    /// </summary>
    public partial class HandPlotWindow : ObteTia.MaterialWindow
    {
        public HandPlotWindow()
        {
            InitializeComponent();
        }
    }
}
