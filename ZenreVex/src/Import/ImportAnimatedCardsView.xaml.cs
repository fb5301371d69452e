/*
 * WPF code-behind whose constructor builds the elements declared in the view's XAML.
 */
namespace ZenreVex.Import
{
    public partial class ImportAnimatedCardsView
    {
        public ImportAnimatedCardsView()
        {
            InitializeComponent();
        }
    }
}
