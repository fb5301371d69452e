/*
 * Adds a delayed hover event to WPF elements through attached properties. Enabling it hooks
 * MouseEnter and MouseLeave. Entering starts a one-shot DispatcherTimer stored on the element, and
 * leaving stops it. If the mouse is still over the element when the timer ticks, the direct routed
 * MouseHover event is raised on that element.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace ZenreVex.DataView
{
    // Raises MouseHover on an element (a UIElement or a content element) once the mouse has rested
    // on it for DelayMs.
    public static class MouseHovering
    {
        public static readonly RoutedEvent MouseHoverEvent = EventManager.RegisterRoutedEvent(
            "MouseHover", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(MouseHovering));

        /// <summary>
        /// Turning Enable on or off rewires the mouse handlers through OnEnableChanged.
        /// </summary>
        public static readonly DependencyProperty EnableProperty = DependencyProperty.RegisterAttached(
            "Enable", typeof(bool), typeof(MouseHovering), new PropertyMetadata(false, OnEnableChanged));

        /// <summary>
        /// Read on every mouse enter, so a change takes effect from the next one.
        /// </summary>
        public static readonly DependencyProperty DelayMsProperty = DependencyProperty.RegisterAttached(
            "DelayMs", typeof(int), typeof(MouseHovering), new PropertyMetadata(300));

        /// <summary>
        /// A private per-element slot for the pending timer, so leaving can find and stop it.
        /// </summary>
        private static readonly DependencyProperty TimerProperty = DependencyProperty.RegisterAttached(
            "Timer", typeof(DispatcherTimer), typeof(MouseHovering), new PropertyMetadata(null));

        public static void SetEnable(DependencyObject el, bool value) => el.SetValue(EnableProperty, value);

        public static void SetDelayMs(DependencyObject el, int value) => el.SetValue(DelayMsProperty, value);

        /// <summary>
        /// The element must be an IInputElement, as UIElement and ContentElement are. Because the
        /// event is direct, it reaches only handlers on that element.
        /// </summary>
        public static void AddMouseHoverHandler(DependencyObject el, RoutedEventHandler handler)
        {
            ((IInputElement)el).AddHandler(MouseHoverEvent, handler);
        }

        private static void OnEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var el = (IInputElement)d;
            // Unsubscribing first keeps a second true value from adding the handlers twice.
            el.MouseEnter -= OnMouseEnter;
            el.MouseLeave -= OnMouseLeave;
            if ((bool)e.NewValue)
            {
                el.MouseEnter += OnMouseEnter;
                el.MouseLeave += OnMouseLeave;
            }
        }

        private static void OnMouseEnter(object sender, MouseEventArgs e)
        {
            // Any timer still pending from an earlier enter is stopped before a new one replaces
            // it.
            var el = (DependencyObject)sender;
            ((DispatcherTimer)el.GetValue(TimerProperty))?.Stop();
            var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds((int)el.GetValue(DelayMsProperty)) };
            timer.Tick += (s, a) =>
            {
                // The timer stops on its first tick, so each enter raises at most one hover.
                timer.Stop();
                var input = (IInputElement)el;
                if (input.IsMouseOver)
                    input.RaiseEvent(new RoutedEventArgs(MouseHoverEvent, el));
            };
            el.SetValue(TimerProperty, timer);
            timer.Start();
        }

        private static void OnMouseLeave(object sender, MouseEventArgs e)
        {
            ((DispatcherTimer)((DependencyObject)sender).GetValue(TimerProperty))?.Stop();
        }
    }
}
