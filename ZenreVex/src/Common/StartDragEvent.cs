/*
 * Turning Enabled on hooks three preview mouse handlers on a UIElement. A press stores its
 * position in a private attached property, and a release clears it. A move with the button still
 * down checks the distance from that point and raises a bubbling DragInitiated once. The stored
 * point is the only state and lives on the element itself, so many elements can use this at once.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace ZenreVex.Common
{
    // Raises DragInitiated on an element when the mouse, pressed on it with the left button, has
    // moved beyond the system drag distance.
    public static class StartDragEvent
    {
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached(
            "Enabled", typeof(bool), typeof(StartDragEvent), new PropertyMetadata(false, OnEnabledChanged));

        private static readonly DependencyProperty PressedAtProperty = DependencyProperty.RegisterAttached(
            "PressedAt", typeof(Point?), typeof(StartDragEvent), new PropertyMetadata(null));

        public static readonly RoutedEvent DragInitiatedEvent = EventManager.RegisterRoutedEvent(
            "DragInitiated", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(StartDragEvent));

        public static bool GetEnabled(DependencyObject obj) => (bool)obj.GetValue(EnabledProperty);

        public static void SetEnabled(DependencyObject obj, bool value) => obj.SetValue(EnabledProperty, value);

        public static void AddDragInitiatedHandler(DependencyObject obj, RoutedEventHandler handler)
        {
            (obj as UIElement)?.AddHandler(DragInitiatedEvent, handler);
        }

        private static void OnEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // An object that is not a UIElement is ignored, since it has no mouse events.
            if (!(d is UIElement el))
                return;
            // Unhooking first keeps a repeated true from attaching the handlers twice; removing a
            // handler that was never added does nothing.
            el.PreviewMouseLeftButtonDown -= OnPressed;
            el.PreviewMouseMove -= OnMoved;
            el.PreviewMouseLeftButtonUp -= OnReleased;
            if ((bool)e.NewValue)
            {
                el.PreviewMouseLeftButtonDown += OnPressed;
                el.PreviewMouseMove += OnMoved;
                el.PreviewMouseLeftButtonUp += OnReleased;
            }
        }

        private static void OnPressed(object sender, MouseButtonEventArgs e)
        {
            var el = (UIElement)sender;
            el.SetValue(PressedAtProperty, e.GetPosition(el));
        }

        private static void OnReleased(object sender, MouseButtonEventArgs e)
        {
            ((UIElement)sender).ClearValue(PressedAtProperty);
        }

        private static void OnMoved(object sender, MouseEventArgs e)
        {
            var el = (UIElement)sender;
            var pressedAt = (Point?)el.GetValue(PressedAtProperty);
            // A move with no stored press, or with the left button no longer down, does nothing.
            if (pressedAt == null || e.LeftButton != MouseButtonState.Pressed)
                return;

            var offset = e.GetPosition(el) - pressedAt.Value;
            // Both axes must stay under their limits for the drag to wait: with a limit of 4, a
            // move of (5, 0) starts the drag.
            if (Math.Abs(offset.X) < SystemParameters.MinimumHorizontalDragDistance
                && Math.Abs(offset.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;

            // Cleared first, so further moves raise nothing until the next press.
            el.ClearValue(PressedAtProperty);
            el.RaiseEvent(new RoutedEventArgs(DragInitiatedEvent, el));
        }
    }
}
