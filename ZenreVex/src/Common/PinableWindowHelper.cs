/*
 * Marks a window as pinned through an attached IsPinned flag, and lets a left click, a right click
 * or a move pin it, each trigger switched on separately. CloseIfNotPinned is the close call that
 * respects the flag. Each To… method stores its switch on the window and hooks the mouse and move
 * handlers once. The handlers read the switches when the event fires, so turning a switch off
 * later stops that trigger without unhooking anything.
 */
using System.Windows;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
    // A pinned popup stays open when the popups around it close.
    public static class PinableWindowHelper
    {
        public static readonly DependencyProperty IsPinnedProperty = DependencyProperty.RegisterAttached(
            "IsPinned", typeof(bool), typeof(PinableWindowHelper), new PropertyMetadata(false));

        private static readonly DependencyProperty PinOnMouseClickProperty = DependencyProperty.RegisterAttached(
            "PinOnMouseClick", typeof(bool), typeof(PinableWindowHelper), new PropertyMetadata(false));

        private static readonly DependencyProperty PinOnRightClickProperty = DependencyProperty.RegisterAttached(
            "PinOnRightClick", typeof(bool), typeof(PinableWindowHelper), new PropertyMetadata(false));

        private static readonly DependencyProperty PinOnMovedProperty = DependencyProperty.RegisterAttached(
            "PinOnMoved", typeof(bool), typeof(PinableWindowHelper), new PropertyMetadata(false));

        /// <summary>
        /// Set once the handlers are attached, so calling several To… methods on one window does
        /// not hook them twice.
        /// </summary>
        private static readonly DependencyProperty IsPinHookedProperty = DependencyProperty.RegisterAttached(
            "IsPinHooked", typeof(bool), typeof(PinableWindowHelper), new PropertyMetadata(false));

        public static bool GetIsPinned(Window window) => (bool)window.GetValue(IsPinnedProperty);

        public static void SetIsPinned(Window window, bool value) => window.SetValue(IsPinnedProperty, value);

        public static void CloseIfNotPinned(Window window)
        {
            if (!GetIsPinned(window))
                window.Close();
        }

        public static Window ToPinOnMouseClick(this Window window, bool enabled = true)
        {
            window.SetValue(PinOnMouseClickProperty, enabled);
            HookPins(window);
            return window;
        }

        public static Window ToPinOnRightClick(this Window window, bool enabled = true)
        {
            window.SetValue(PinOnRightClickProperty, enabled);
            HookPins(window);
            return window;
        }

        // A popup the user drags away stays where he put it.
        public static Window ToPinOnMoved(this Window window, bool enabled = true)
        {
            window.SetValue(PinOnMovedProperty, enabled);
            HookPins(window);
            return window;
        }

        private static void HookPins(Window window)
        {
            if ((bool)window.GetValue(IsPinHookedProperty))
                return;
            window.SetValue(IsPinHookedProperty, true);

            // PreviewMouseUp tunnels down from the window, so a release over any child is seen
            // before the child can handle it.
            window.PreviewMouseUp += (s, e) =>
            {
                // && binds tighter than ||, so this reads as a left release with click pinning on,
                // or a right release with right-click pinning on.
                if (e.ChangedButton == MouseButton.Left && (bool)window.GetValue(PinOnMouseClickProperty)
                    || e.ChangedButton == MouseButton.Right && (bool)window.GetValue(PinOnRightClickProperty))
                    SetIsPinned(window, true);
            };
            MovingHelper.AddMovedHandler(window, (s, e) =>
            {
                // The switch is read at move time, so a window hooked by another To… method
                // ignores moves unless this switch is on.
                if ((bool)window.GetValue(PinOnMovedProperty))
                    SetIsPinned(window, true);
            });
        }
    }
}
