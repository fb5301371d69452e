/*
 * Code-behind of the popup header view, which only loads its XAML.
 */
namespace ZenreVex.DataView
{
    public partial class MainPopupHeaderView
    {
        public MainPopupHeaderView()
        {
            InitializeComponent();
        }
    }
}
