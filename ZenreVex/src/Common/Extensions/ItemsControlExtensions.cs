/*
 * Scrolls an ItemsControl so that a given item ends up centred in its viewport. The public method
 * first tries the private ScrollIntoView, which finds the item's container, the nearest enclosing
 * ScrollContentPresenter and the IScrollInfo that actually scrolls, then sets offsets that centre
 * the container. If that fails and the control is a ListView, its built-in scrolling brings the
 * item into view, and centring is retried on the dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;

namespace ZenreVex.Common.Extensions
{
    public static class ItemsControlExtensions
    {
        public static void ScrollToCenterOfView(this ItemsControl itemsControl, object item)
        {
            // This fails when the container isn't generated yet, as for a virtualized item off
            // screen, or when no scroll presenter lies between the container and the control.
            if (!itemsControl.ScrollIntoView(item))
            {
                if (itemsControl is ListView listView)
                    listView.ScrollIntoView(item);

                // Loaded priority runs the retry after layout, when a container should exist; the
                // retry's result is ignored.
                itemsControl.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(
                    delegate
                    {
                        itemsControl.ScrollIntoView(item);
                    }));
            }
        }

        private static bool ScrollIntoView(this ItemsControl itemsControl, object item)
        {
            var uiElement = itemsControl.ItemContainerGenerator.ContainerFromItem(item) as UIElement;

            if (uiElement == null)
                return false;

            ScrollContentPresenter contentPresenter = null;
            for (Visual parent = uiElement; parent != null && parent != itemsControl; parent = VisualTreeHelper.GetParent(parent) as Visual)
                if ((contentPresenter = parent as ScrollContentPresenter) != null)
                    break;

            if (contentPresenter == null)
                return false;

            // With logical scrolling, the content itself or the first visual child of an
            // ItemsPresenter owns the offsets; otherwise the presenter scrolls in pixels.
            IScrollInfo scrollInfo = contentPresenter.CanContentScroll
                ? contentPresenter.Content as IScrollInfo ?? GetScrollInfo(contentPresenter.Content as ItemsPresenter) as IScrollInfo ??
                  contentPresenter
                : contentPresenter;

            var size = uiElement.RenderSize;
            var point = uiElement.TransformToAncestor((Visual) scrollInfo).Transform(new Point(size.Width / 2, size.Height / 2));
            // Adding the current offsets turns the viewport-relative centre into a position within
            // the whole extent.
            point.Y += scrollInfo.VerticalOffset;
            point.X += scrollInfo.HorizontalOffset;

            if (scrollInfo is StackPanel || scrollInfo is VirtualizingStackPanel)
            {
                // Stack panels that scroll logically use item units, so the centre along the stack
                // axis is the item's index plus half an item.
                var index = itemsControl.ItemContainerGenerator.IndexFromContainer(uiElement) + 0.5;

                if ((scrollInfo is StackPanel ? ((StackPanel) scrollInfo).Orientation : ((VirtualizingStackPanel) scrollInfo).Orientation) == Orientation.Vertical)
                    point.Y = index;
                else
                    point.X = index;
            }

            if (scrollInfo.CanVerticallyScroll)
                scrollInfo.SetVerticalOffset(EnsureInViewport(point.Y, scrollInfo.ViewportHeight, scrollInfo.ExtentHeight));

            if (scrollInfo.CanHorizontallyScroll)
                scrollInfo.SetHorizontalOffset(EnsureInViewport(point.X, scrollInfo.ViewportWidth, scrollInfo.ExtentWidth));

            return true;
        }

        /// <summary>
        /// Puts the centre in the middle of the viewport, clamped to the scrollable range: centre
        /// 500, viewport 200, extent 1000 gives 400, and centre 50 gives 0; in item units, index
        /// 7.5 with 5 visible items gives 5.
        /// </summary>
        private static double EnsureInViewport(double offset, double viewport, double extent)
        {
            return Math.Min(extent - viewport, Math.Max(0.0, offset - viewport / 2.0));
        }

        private static DependencyObject GetScrollInfo(Visual visual)
        {
            if (visual == null)
                return null;
            return VisualTreeHelper.GetChildrenCount(visual) == 0 ? null : VisualTreeHelper.GetChild(visual, 0);
        }
    }
}
