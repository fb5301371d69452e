/*
 * Closes a window on a left or right mouse click, chosen by flags kept as attached properties on
 * the window itself. Both setup methods set their flags and then share one hook, installed once
 * per window. The hook reads the flags at each release, so calling a setup method again changes
 * how the same hook behaves.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Common
{
    // A click closes the window only when the window did not move between the button press and
    // release, so dragging a popup does not close it.
    public static class WindowAttachedProperties
    {
        private static readonly DependencyProperty CloseOnLeftClickProperty =
            DependencyProperty.RegisterAttached("CloseOnLeftClick", typeof(bool), typeof(WindowAttachedProperties), new PropertyMetadata(false));

        private static readonly DependencyProperty CloseOnRightClickProperty =
            DependencyProperty.RegisterAttached("CloseOnRightClick", typeof(bool), typeof(WindowAttachedProperties), new PropertyMetadata(false));

        private static readonly DependencyProperty CloseOnRightClickConditionProperty =
            DependencyProperty.RegisterAttached("CloseOnRightClickCondition", typeof(Func<bool>), typeof(WindowAttachedProperties), new PropertyMetadata(null));

        private static readonly DependencyProperty IsClickHookedProperty =
            DependencyProperty.RegisterAttached("IsClickHooked", typeof(bool), typeof(WindowAttachedProperties), new PropertyMetadata(false));

        /// <summary>
        /// Calling again replaces both the flag and the condition; a null condition means the right
        /// click always closes.
        /// </summary>
        public static Window ToCloseOnRightClick(this Window window, bool enabled = true, Func<bool> condition = null)
        {
            window.SetValue(CloseOnRightClickProperty, enabled);
            window.SetValue(CloseOnRightClickConditionProperty, condition);
            HookClicks(window);
            return window;
        }

        public static Window ToCloseOnLeftClick(this Window window)
        {
            window.SetValue(CloseOnLeftClickProperty, true);
            HookClicks(window);
            return window;
        }

        private static void HookClicks(Window window)
        {
            // Guards against a second set of handlers, which would run Close twice for one click.
            if ((bool)window.GetValue(IsClickHookedProperty))
                return;
            window.SetValue(IsClickHookedProperty, true);

            // Kept per window in the closures; null means no press has been seen since the last
            // release.
            Point? pressedAt = null;
            window.PreviewMouseDown += (s, e) => pressedAt = new Point(window.Left, window.Top);
            // Not the preview event: a click that a control inside has handled does not close.
            window.MouseUp += (s, e) =>
            {
                var wasPressedAt = pressedAt;
                pressedAt = null;
                // A release without a recorded press compares null with a point and so never
                // closes.
                if (wasPressedAt != new Point(window.Left, window.Top))
                    return;

                // && binds tighter than ||, so the condition is asked only for the right button,
                // and only when its flag is on.
                var close = e.ChangedButton == MouseButton.Left && (bool)window.GetValue(CloseOnLeftClickProperty)
                            || e.ChangedButton == MouseButton.Right && (bool)window.GetValue(CloseOnRightClickProperty)
                            && (((Func<bool>)window.GetValue(CloseOnRightClickConditionProperty))?.Invoke() ?? true);
                if (close)
                {
                    // Marks the release handled so it does not travel on as an unhandled click
                    // after the window closes.
                    e.Handled = true;
                    window.Close();
                }
            };
        }
    }
}
