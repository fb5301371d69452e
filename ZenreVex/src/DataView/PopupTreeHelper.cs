using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Ties each element that opens a popup to its popup window through attached properties. Every
    /// window in one chain of nested popups shares a tree Guid, so a whole tree can be closed at
    /// once, or only the popups below a given level.
    /// </summary>
    public class PopupTreeHelper
    {
        /// <summary>
        /// Tree identifier. The default Guid.Empty means the object belongs to no popup tree, and
        /// ClosePopupsTree ignores it.
        /// </summary>
        public static readonly DependencyProperty GuidProperty =
            DependencyProperty.RegisterAttached("Guid", typeof(Guid), typeof(PopupTreeHelper),
                new FrameworkPropertyMetadata(Guid.Empty));
        /// <summary>
        /// Set on each popup window to point back to the element that opened it.
        /// </summary>
        public static readonly DependencyProperty ParentElementProperty =
            DependencyProperty.RegisterAttached("ParentElement", typeof(DependencyObject), typeof(PopupTreeHelper),
                new PropertyMetadata(null));
        /// <summary>
        /// Set both on the opening element and on that element's window. CloseAllChildPopups
        /// follows this link from window to window to reach every nested popup.
        /// </summary>
        public static readonly DependencyProperty ChildPopupWindowProperty =
            DependencyProperty.RegisterAttached("ChildPopupWindow", typeof(Window), typeof(PopupTreeHelper),
                new PropertyMetadata(null));
        /// <summary>
        /// Factory that OnMouseHovered calls on each hover that opens a popup. It may return null
        /// to open nothing. If it was never set, calling it throws, and OnMouseHovered catches and
        /// logs that.
        /// </summary>
        public static readonly DependencyProperty CreatePopupFuncProperty =
            DependencyProperty.RegisterAttached("CreatePopupFunc", typeof(Func<Window>), typeof(PopupTreeHelper),
                new PropertyMetadata(null));
        public static readonly DependencyProperty ParentDrawnElementProperty =
            DependencyProperty.RegisterAttached("ParentDrawnElement", typeof(object), typeof(PopupTreeHelper),
                new PropertyMetadata(null));
        /// <summary>
        /// Screen position of the mouse when the popup was shown. It is stored on the popup window,
        /// not on the opener.
        /// </summary>
        public static readonly DependencyProperty MouseLocationWhenOpenedProperty =
            DependencyProperty.RegisterAttached("MouseLocationWhenOpened", typeof(Point), typeof(PopupTreeHelper),
                new PropertyMetadata(default(Point)));
        /// <summary>
        /// Base delay for closing popups. Both GetDelayMs overloads return it unchanged, so every
        /// delayed close here waits 300 ms.
        /// </summary>
        public const int BaseClosingPopupsDelaysMs = 300;

        public static Point GetMouseLocationWhenOpened(DependencyObject obj)
        {
            return (Point) obj.GetValue(MouseLocationWhenOpenedProperty);
        }

        public static void SetMouseLocationWhenOpened(DependencyObject obj, Point value)
        {
            obj.SetValue(MouseLocationWhenOpenedProperty, value);
        }

        public static object GetParentDrawnElement(DependencyObject obj)
        {
            return obj.GetValue(ParentDrawnElementProperty);
        }

        public static void SetParentDrawnElement(DependencyObject obj, object value)
        {
            obj.SetValue(ParentDrawnElementProperty, value);
        }

        public static Func<Window> GetCreatePopupFunc(DependencyObject obj)
        {
            return (Func<Window>) obj.GetValue(CreatePopupFuncProperty);
        }

        public static void SetCreatePopupFunc(DependencyObject obj, Func<Window> value)
        {
            obj.SetValue(CreatePopupFuncProperty, value);
        }

        public static Guid GetGuid(DependencyObject obj)
        {
            return (Guid)obj.GetValue(GuidProperty);
        }

        public static void SetGuid(DependencyObject obj, Guid value)
        {
            obj.SetValue(GuidProperty, value);
        }

        public static DependencyObject GetParentElement(DependencyObject obj)
        {
            return (DependencyObject)obj.GetValue(ParentElementProperty);
        }

        public static void SetParentElement(DependencyObject obj, DependencyObject value)
        {
            obj.SetValue(ParentElementProperty, value);
        }

        public static Window GetChildPopupWindow(DependencyObject obj)
        {
            return (Window)obj.GetValue(ChildPopupWindowProperty);
        }

        public static void SetChildPopupWindow(DependencyObject obj, Window value)
        {
            obj.SetValue(ChildPopupWindowProperty, value);
        }

        /// <summary>
        /// Hover handler for an element that opens popups. It builds the popup, links it into the
        /// tree and shows it.
        /// </summary>
        public static void OnMouseHovered(object sender, RoutedEventArgs e)
        {
            try
            {
                // A content element (FrameworkContentElement) opens popups too.
                DependencyObject el = (DependencyObject)sender;

                // Repeated hover events must not stack duplicate popups. A popup that is hidden or
                // closed does not block this, so a new one is created.
                if (GetChildPopupWindow(el)?.IsVisible == true)
                {
                    //child popup windon is already open
                    return;
                }

                Window popupWindow = GetCreatePopupFunc(el)();

                //create a new popup
                if (popupWindow != null)
                {
                    // Calls the Window overload. The popup inherits the tree Guid of the opener's
                    // window, or starts a new tree.
                    SetGuid(el, popupWindow);
                    SetParentElement(popupWindow, el);
                    // Linking from both the element and its window lets CloseAllChildPopups reach
                    // this popup from either level. A later popup opened from the same window
                    // replaces this link.
                    SetChildPopupWindow(el, popupWindow);
                    SetMouseLocationWhenOpened(popupWindow, Common.MouseHelper.GetMousePositionOnScreen());

                    Window parentWindow = el.FindParentWindow();
                    if (parentWindow != null)
                    {
                        SetChildPopupWindow(parentWindow, popupWindow);
                    }

                    // The delayed mouse-leave handler is attached before Show so it is in place
                    // once the window is visible.
                    Common.Controls.AttachedEvents.MouseLeaveDelayed.AddMouseLeaveDelayedHandler(popupWindow, OnMouseLeavePopup);

                    popupWindow.Show();
                }
            }
            catch (Exception ex)
            {
                // Failures, including a missing factory, are logged here and not passed on to the
                // event source.
                Common.LogSessions.Main.LogExceptionUnique("in PopupTreeHelper.OnMouseHovered", ex);
            }
        }

        /// <summary>
        /// Decides how much of the tree to close when the mouse leaves a popup window, based on
        /// what is now under the mouse.
        /// </summary>
        public static void OnMouseLeavePopup(object sender, RoutedEventArgs e)
        {
            UIElement element = Common.HitTestHelper.GetElementUnderMouse();

            Window popupWindow = (Window)sender;
            Guid guid = GetGuid(popupWindow);

            //if mouse isn't over the tree, close it
            if (element == null)
            {
                // Nothing of the application is under the mouse, so the whole tree closes, except
                // pinned windows.
                ClosePopupsTree(guid);
                return;
            }

            //if mouse is over the element that opened the popup, do nothing
            if (Equals(popupWindow, GetChildPopupWindow(element)))
            {
                return;
            }

            //if mouse is over any part of popup tree, close only its child popups
            Window parentWindow = element.FindParentWindow();
            if (parentWindow != null)
            {
                Guid parentGuid = GetGuid(parentWindow);
                // The mouse is back on another window of the same tree, such as the parent popup.
                // Everything below that window closes, including this popup, while the window
                // itself stays.
                if (parentGuid.Equals(guid))
                {
                    CloseAllChildPopups(parentWindow);
                    return;
                }
            }

            //close the tree otherwise
            ClosePopupsTree(guid);
        }

        /// <summary>
        /// Leave handler for the element that opened a popup. Each branch passes
        /// ExecuteWithDelayAsync a close action, a predicate and a delay. The predicate reads the
        /// mouse position again when it runs.
        /// </summary>
        public static async void OnMousLeaveRootElement(object sender, MouseEventArgs e)
        {
            UIElement element = Common.HitTestHelper.GetElementUnderMouse();

            DependencyObject rootElement = (DependencyObject)sender;
            // Is Guid.Empty if this element never opened a popup, in which case ClosePopupsTree
            // does nothing.
            Guid guid = GetGuid(rootElement);

            if (element == null)
            {
                //if mouse isn't over any part of the element, close all popup tree

                await global::Common.ActionDelayHelper.ExecuteWithDelayAsync(
                    () => { ClosePopupsTree(guid); },
                    () =>
                    {
                        // The child window is read inside the predicate, so a popup opened during
                        // the delay is taken into account.
                        UIElement el = Common.HitTestHelper.GetElementUnderMouse();

                        //child popup window of the popup tree
                        Window childPopupWindow = GetChildPopupWindow(rootElement);

                        if (el == null)
                        {
                            return true;
                        }
                        else
                        {
                            if (childPopupWindow == null)
                            {
                                return true;
                            }

                            //if mouse is over child popup window tree or itself, do nothing
                            return !Equals(el.FindParentWindow(), childPopupWindow);
                        }


                    },
                    GetDelayMs(null, BaseClosingPopupsDelaysMs));

                return;
            }

            //if mouse is over the element whose child popup is the root element, do nothing
            if (Equals(GetChildPopupWindow(element), rootElement))
            {
                return;
            }

            Window parentWindow = element.FindParentWindow();
            // The mouse is still inside the same popup tree, for example on a sibling element of
            // the root's window. Only the popups below the root are closed.
            if (parentWindow != null && GetGuid(parentWindow).Equals(guid))
            {
                //mouse is over the same popup tree, close child popups only
                Window childPopupWindow = GetChildPopupWindow(rootElement);
                if (childPopupWindow == null)
                {
                    return;
                }

                await global::Common.ActionDelayHelper.ExecuteWithDelayAsync(
                    () => { CloseAllChildPopups(rootElement); },
                    () =>
                    {
                        UIElement el = Common.HitTestHelper.GetElementUnderMouse();
                        // No element under the mouse gives a null window, which never equals the
                        // child popup, so the predicate returns true.
                        Window elWindow = el == null ? null : el.FindParentWindow();

                        return !Equals(elWindow, childPopupWindow);
                    },
                    GetDelayMs(childPopupWindow, BaseClosingPopupsDelaysMs));

                return;
            }

            //close the tree otherwise
            Window childPopup = GetChildPopupWindow(rootElement);
            // Without an open child popup there is nothing this leave could close.
            if (childPopup == null)
            {
                return;
            }

            await global::Common.ActionDelayHelper.ExecuteWithDelayAsync(
                () => { ClosePopupsTree(guid); },
                () =>
                {
                    UIElement el = Common.HitTestHelper.GetElementUnderMouse();
                    Window elWindow = el == null ? null : el.FindParentWindow();

                    return !Equals(elWindow, childPopup);
                },
                GetDelayMs(childPopup, BaseClosingPopupsDelaysMs));
        }

        /// <summary>
        /// Returns true when the element under the mouse, or its window, carries the given tree
        /// Guid. An empty spot under the mouse gives false.
        /// </summary>
        public static bool IsMouseOverPopupTree(Guid popupTreeGuid)
        {
            UIElement element = Common.HitTestHelper.GetElementUnderMouse();
            if (element == null)
            {
                return false;
            }
            else
            {
                // The tree guid is set on each popup window, so the element's window is checked.
                return GetGuid((DependencyObject)element.FindParentWindow() ?? element) == popupTreeGuid;
            }
        }

        /// <summary>
        /// Example: on the first hover from a window with no tree Guid, a new Guid G goes to both
        /// the element and the popup. A hover on an element inside that popup finds G on its
        /// window, so the nested popup also gets G.
        /// </summary>
        public static void SetGuid(DependencyObject rootElement, Window popupWindow)
        {
            //set parent window's guid to the window
            //otherwise, if it's the first element in the tree, create new guid for it

            Window parentWindow = rootElement.FindParentWindow();
            Guid guid;

            // Guid.Empty on the parent window means it is not a popup, so a new tree begins here.
            if (parentWindow != null && GetGuid(parentWindow) != Guid.Empty)
            {
                guid = GetGuid(parentWindow);
            }
            else
            {
                guid = Guid.NewGuid();
            }

            SetGuid(rootElement, guid);
            SetGuid(popupWindow, guid);
        }

        public static void ClosePopupsTree(Guid guid)
        {
            // Every window outside a tree reads Guid.Empty. Without this check, the filter would
            // match all of them.
            if (guid != Guid.Empty)
            {
                // Pinned windows are left open even when they belong to the tree.
                global::Common.AppWindowsHelper.CloseWindows((x) => GetGuid(x) == guid && Common.PinableWindowHelper.GetIsPinned(x) == false);
            }
        }

        public static void CloseAllChildPopupsOfParentWindow(DependencyObject el)
        {
            Window parentWnd = el.FindParentWindow();
            // A null parent window is handled by the null check in CloseAllChildPopups.
            CloseAllChildPopups(parentWnd);
        }

        /// <summary>
        /// Walks the chain obj, child, child's child, and so on. A pinned window is not closed, but
        /// the walk still goes on to the windows below it.
        /// </summary>
        public static void CloseAllChildPopups(DependencyObject obj)
        {
            if (obj == null)
                return;

            Window childWnd = GetChildPopupWindow(obj);
            while (childWnd != null)
            {
                Common.PinableWindowHelper.CloseIfNotPinned(childWnd);

                // The next link is read from the window that was just handled, after the close
                // call.
                childWnd = GetChildPopupWindow(childWnd);
            }
        }

        /// <summary>
        /// The window argument does not affect the result. For example, GetDelayMs(null, 300)
        /// returns 300.
        /// </summary>
        public static int GetDelayMs(Window wnd, int baseDelayMs = BaseClosingPopupsDelaysMs)
        {
            return baseDelayMs;
        }

        /// <summary>
        /// The popup bounds and mouse positions do not affect the result, which is always
        /// baseDelayMs.
        /// </summary>
        public static int GetDelayMs(double popupX, double popupY, double popupWidth, double popupHeight,
            Point initialMousePosition, Point currentMousePosition, int baseDelayMs)
        {
            return baseDelayMs;
        }
    }
}
