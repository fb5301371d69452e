using System.Windows;

namespace ZenreVex.RangeResearch
{
    public partial class RangeResearchWindow : Window
    {
        public RangeResearchWindow()
        {
            InitializeComponent();
            DataContext = new RangeResearchViewModel();
        }
    }
}
