/*
 * Code-behind of a WPF user control; its constructor only loads the control's XAML markup.
 */
using ZenreVex.Model;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Config
{
    public partial class ConfigHudGeneralView : UserControl
    {
        public ConfigHudGeneralView()
        {
            InitializeComponent();
        }
    }
}
