/*
 * Hooks an element into the popup tree hover behavior by storing the function that creates its
 * popup window, turning on hover detection with PopupTreeHelper's hover handler, and attaching a
 * leave handler. The two constructors do the same steps, one for UIElement and one for
 * FrameworkContentElement.
 */
using System;
using System.Windows;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    public class PopupTreeController
    {
        private readonly Func<Window> _getPopupWindowFunc;

        public PopupTreeController(UIElement el, Func<Window> getPopupWindowFunc, int mouseHoverDelayMs = 0)
        {
            PopupTreeHelper.SetCreatePopupFunc(el, getPopupWindowFunc);
            MouseHovering.SetEnable(el, true);
            MouseHovering.AddMouseHoverHandler(el, PopupTreeHelper.OnMouseHovered);
            // With a delay of 0, MouseHovering's own delay setting is left as it is.
            if (mouseHoverDelayMs != 0)
            {
                MouseHovering.SetDelayMs(el, mouseHoverDelayMs);
            }
            el.MouseLeave += PopupTreeHelper.OnMousLeaveRootElement;
        }

        public PopupTreeController(FrameworkContentElement el, Func<Window> getPopupWindowFunc,
            int mouseHoverDelayMs = 0)
        {
            PopupTreeHelper.SetCreatePopupFunc(el, getPopupWindowFunc);
            MouseHovering.SetEnable(el, true);
            MouseHovering.AddMouseHoverHandler(el, PopupTreeHelper.OnMouseHovered);
            if (mouseHoverDelayMs != 0)
            {
                MouseHovering.SetDelayMs(el, mouseHoverDelayMs);
            }
            el.MouseLeave += PopupTreeHelper.OnMousLeaveRootElement;
        }
    }
}
