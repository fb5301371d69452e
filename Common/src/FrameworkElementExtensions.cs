/*
 * Fluent helpers for building WPF elements in code. Most of them set one layout property and
 * return the same element so calls can chain, e.g. new TextBlock().WithMargin(4).AlignToCenter().
 * Others wrap an element in a new Border or ScrollViewer, hide it on a timer, shift its margin,
 * find an ancestor, or run an animation with a completion callback.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Common
{
    public static class FrameworkElementExtensions
    {
        public static T WithMargin<T>(this T el, double uniform) where T : FrameworkElement
        {
            el.Margin = new Thickness(uniform);
            return el;
        }

        public static T WithMargin<T>(this T el, double horizontal, double vertical) where T : FrameworkElement
        {
            // The horizontal value goes to left and right, the vertical one to top and bottom:
            // WithMargin(8, 2) gives 8,2,8,2.
            el.Margin = new Thickness(horizontal, vertical, horizontal, vertical);
            return el;
        }

        public static T WithMargin<T>(this T el, double left, double top, double right, double bottom) where T : FrameworkElement
        {
            el.Margin = new Thickness(left, top, right, bottom);
            return el;
        }

        public static Border WithPadding(this Border border, double uniform)
        {
            border.Padding = new Thickness(uniform);
            return border;
        }

        public static Border PackIntoBorder(this FrameworkElement el, Brush background, double cornerRadius)
        {
            // Returns the new Border, not the element, so any chained calls that follow style the
            // frame.
            return new Border { Child = el, Background = background, CornerRadius = new CornerRadius(cornerRadius) };
        }

        public static Border PackIntoBorder(this FrameworkElement el, string background, double cornerRadius)
        {
            // Converts the colour string with ToBrush, then frames the element exactly as the
            // Brush overload does.
            return el.PackIntoBorder(background.ToBrush(), cornerRadius);
        }

        // The background is the one of the framed stat popups.
        public static FrameworkElement PackedIntoDarkScrollViewer(this FrameworkElement el)
        {
            // Vertical scrolling appears only when needed. Horizontal scrolling is disabled, so
            // the content is measured to the viewer's width and must wrap or clip.
            return new ScrollViewer
            {
                Content = el,
                Background = "#353535".ToBrush(),
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled
            };
        }

        // Collapses the element the given time after each time it is loaded.
        public static T HideAfterLoaded<T>(this T el, int ms) where T : FrameworkElement
        {
            // Each Loaded event makes its own timer. The Tick handler captures that timer and
            // stops it on the first tick, so each timer fires only once. The helper itself never
            // makes the element visible again.
            el.Loaded += (s, e) =>
            {
                var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(ms) };
                timer.Tick += (ts, te) =>
                {
                    timer.Stop();
                    el.Visibility = Visibility.Collapsed;
                };
                timer.Start();
            };
            return el;
        }

        public static T AlignLeftCenter<T>(this T el) where T : FrameworkElement
        {
            return el.Align(HorizontalAlignment.Left, VerticalAlignment.Center);
        }

        public static T AlignLeftTop<T>(this T el) where T : FrameworkElement
        {
            return el.Align(HorizontalAlignment.Left, VerticalAlignment.Top);
        }

        public static T AlignRightCenter<T>(this T el) where T : FrameworkElement
        {
            return el.Align(HorizontalAlignment.Right, VerticalAlignment.Center);
        }

        public static T AlignToCenter<T>(this T el) where T : FrameworkElement
        {
            return el.Align(HorizontalAlignment.Center, VerticalAlignment.Center);
        }

        /// <summary>
        /// Shared by the four named Align helpers. It is private, so callers choose one of those
        /// fixed combinations.
        /// </summary>
        private static T Align<T>(this T el, HorizontalAlignment horizontal, VerticalAlignment vertical) where T : FrameworkElement
        {
            el.HorizontalAlignment = horizontal;
            el.VerticalAlignment = vertical;
            return el;
        }

        public static TextBlock WithInlines(this TextBlock textBlock, params Inline[] inlines)
        {
            // The inlines are appended after any already present, in the order given.
            textBlock.Inlines.AddRange(inlines);
            return textBlock;
        }

        // Elements placed by their top-left margin move by changing Left and Top only.
        public static void ShiftMargin(this FrameworkElement el, double dx, double dy)
        {
            var margin = el.Margin;
            // Example: a margin of 10,10,0,0 shifted by (5, -3) becomes 15,7,0,0.
            el.Margin = new Thickness(margin.Left + dx, margin.Top + dy, margin.Right, margin.Bottom);
        }

        // The nearest ancestor of the type, through the visual tree and, where that ends, the
        // logical tree; null when there is none.
        public static T FindParent<T>(this DependencyObject obj) where T : DependencyObject
        {
            var parent = GetParent(obj);
            // The walk starts at the parent, so obj itself is never returned, even when it is a T.
            while (parent != null && !(parent is T))
                parent = GetParent(parent);
            // When the walk runs out, parent is null, and casting null gives null.
            return (T)parent;
        }

        private static DependencyObject GetParent(DependencyObject obj)
        {
            // VisualTreeHelper accepts only Visual or Visual3D. Other objects, such as content
            // elements, go straight to their logical parent.
            var parent = obj is Visual || obj is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetParent(obj) : null;
            return parent ?? LogicalTreeHelper.GetParent(obj);
        }

        public static Window FindParentWindow(this DependencyObject obj)
        {
            // Window.GetWindow returns the hosting window, or null when the object is not inside
            // one.
            return Window.GetWindow(obj);
        }

        public static void Animate(this UIElement el, DependencyProperty property, AnimationTimeline animation, Action onCompleted)
        {
            // The handler is subscribed before BeginAnimation because the clock created there
            // takes the timeline's Completed handlers. Reusing one animation object adds another
            // callback on each call.
            animation.Completed += (s, e) => onCompleted?.Invoke();
            el.BeginAnimation(property, animation);
        }
    }
}
