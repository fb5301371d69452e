using System.Windows;

namespace ZenreVex.Common
{
    // One child of a ChromePanel during a drag: where it stood when the drag began and where it
    // stands now.
    public class ChromeSlot
    {
        public int InitialIndex { get; set; }

        public int CurrentIndex { get; set; }

        public Rect Bounds { get; set; }

        public Rect InitialBounds { get; set; }

        public bool IsDragInitiatorSlot { get; set; }

        public FrameworkElement Item { get; set; }

        public Point BoundsCenter => new Point(Bounds.X + Bounds.Width / 2, Bounds.Y + Bounds.Height / 2);

        // The margin that shifts the item from its layout slot to Bounds without changing its
        // size, as ChromePanel moves the dragged item.
        public Thickness GetMarginFromInitialBounds()
        {
            var dx = Bounds.X - InitialBounds.X;
            var dy = Bounds.Y - InitialBounds.Y;
            return new Thickness(dx, dy, -dx, -dy);
        }
    }
}
