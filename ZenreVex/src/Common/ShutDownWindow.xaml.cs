using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// Shown while the shutdown saves what auto-import changed.
    /// </summary>
    public partial class ShutDownWindow : Window
    {
        public ShutDownWindow()
        {
            InitializeComponent();
        }
    }
}
