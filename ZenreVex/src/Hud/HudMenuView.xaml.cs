using System.Windows.Controls;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Interaction logic for HudMenuView.xaml
    /// </summary>
    public partial class HudMenuView : UserControl
    {
        public HudMenuView()
        {
            InitializeComponent();
        }
    }
}
