/*
 * Supplies a new, empty WPF Window as its root view and holds Left, Right and IsTranparent fields.
 */
namespace ZenreVex.DataView
{
    public class WindowLogical : FrameworkElementLogical
    {
        public double Left;
        public double Right;
        public bool IsTranparent;

        public override System.Windows.FrameworkElement GetRootView()
		{
			return new System.Windows.Window();
		}
    }
}
