namespace ZenreVex.Common
{
    public partial class PopupWindow
    {
        public PopupWindow()
        {
            InitializeComponent();
        }

        // Opens beside the mouse, shifted by (dx, dy).
        public PopupWindow(int dx, int dy)
            : this()
        {
            WindowPositionHelper.SetToOpenNearMouseToFitMonitor(this, dx, dy);
        }
    }
}
