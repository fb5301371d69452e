/*
 * Attached properties turn on mouse dragging for any element. Enabling one subscribes shared
 * static handlers. A press starts a drag when its button and the Condition allow it, mouse moves
 * shift the element's margin or the window's position, and a release or a lost button ends the
 * drag. The drag state lives in static fields, so only one element moves at a time. Positions are
 * measured in a reference container rather than in the element, because the element's own frame
 * moves along with it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Common
{
    // Drags an element (by its margin) or a window (by its position) with the mouse. Moved
    // reports the shift, on every mouse move or once when the button is released.
    public static class MovingHelper
    {
        // Where the pointer is measured: in the nearest Grid around the element, or in the whole
        // HUD surface (the element's root visual).
        public enum ContainerTypes
        {
            Grid,
            Hud
        }

        public delegate void MovedEventHandler(object sender, MovedEventArgs e);

        public class MovedEventArgs : EventArgs
        {
            public MovedEventArgs(Point delta)
            {
                Delta = delta;
            }

            public Point Delta { get; }
        }

        // One mouse drags one element at a time.
        private static UIElement dragged;
        /// <summary>
        /// The button that started the drag; only its release, or finding it no longer pressed,
        /// ends the drag.
        /// </summary>
        private static MouseButton dragButton;
        /// <summary>
        /// The timestamp of the press that started the drag. It identifies that same press when it
        /// reaches other enabled elements on its route.
        /// </summary>
        private static int dragStartTimestamp;
        /// <summary>
        /// The pointer position at the last applied step, in the reference returned by
        /// GetReference.
        /// </summary>
        private static Point lastPosition;
        /// <summary>
        /// The sum of all steps since the press, reported once at the end when continuous
        /// publishing is off.
        /// </summary>
        private static Vector totalDelta;

        /// <summary>
        /// Changing this property adds or removes the mouse handlers. The other properties are read
        /// on each event, so they may change while the element is in use.
        /// </summary>
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached(
            "Enabled", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false, OnEnabledChanged));

        public static bool GetEnabled(UIElement el) => (bool)el.GetValue(EnabledProperty);

        public static void SetEnabled(UIElement el, bool value) => el.SetValue(EnabledProperty, value);

        /// <summary>
        /// Neither button moves an element by default, so a button property must be set as well as
        /// Enabled.
        /// </summary>
        public static readonly DependencyProperty MoveByLeftMouseProperty = DependencyProperty.RegisterAttached(
            "MoveByLeftMouse", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false));

        public static bool GetMoveByLeftMouse(UIElement el) => (bool)el.GetValue(MoveByLeftMouseProperty);

        public static void SetMoveByLeftMouse(UIElement el, bool value) => el.SetValue(MoveByLeftMouseProperty, value);

        public static readonly DependencyProperty MoveByRightMouseProperty = DependencyProperty.RegisterAttached(
            "MoveByRightMouse", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false));

        public static bool GetMoveByRightMouse(UIElement el) => (bool)el.GetValue(MoveByRightMouseProperty);

        public static void SetMoveByRightMouse(UIElement el, bool value) => el.SetValue(MoveByRightMouseProperty, value);

        /// <summary>
        /// With the default Grid, measuring stops at the nearest Grid ancestor.
        /// </summary>
        public static readonly DependencyProperty ContainerTypeProperty = DependencyProperty.RegisterAttached(
            "ContainerType", typeof(ContainerTypes), typeof(MovingHelper), new PropertyMetadata(ContainerTypes.Grid));

        public static ContainerTypes GetContainerType(UIElement el) => (ContainerTypes)el.GetValue(ContainerTypeProperty);

        public static void SetContainerType(UIElement el, ContainerTypes value) => el.SetValue(ContainerTypeProperty, value);

        // Asked when a drag starts; false keeps the element where it is.
        public static readonly DependencyProperty ConditionProperty = DependencyProperty.RegisterAttached(
            "Condition", typeof(Func<bool>), typeof(MovingHelper), new PropertyMetadata(null));

        public static Func<bool> GetCondition(UIElement el) => (Func<bool>)el.GetValue(ConditionProperty);

        public static void SetCondition(UIElement el, Func<bool> value) => el.SetValue(ConditionProperty, value);

        // Listen to the Preview (tunnelling) mouse events, which arrive even when a child such
        // as a button handles the click.
        public static readonly DependencyProperty SubsribeOnPreviewEventsProperty = DependencyProperty.RegisterAttached(
            "SubsribeOnPreviewEvents", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false));

        public static bool GetSubsribeOnPreviewEvents(UIElement el) => (bool)el.GetValue(SubsribeOnPreviewEventsProperty);

        public static void SetSubsribeOnPreviewEvents(UIElement el, bool value) => el.SetValue(SubsribeOnPreviewEventsProperty, value);

        /// <summary>
        /// Capture keeps move and release events coming to the element after the pointer leaves it.
        /// It is on by default.
        /// </summary>
        public static readonly DependencyProperty AllowCaptureMouseProperty = DependencyProperty.RegisterAttached(
            "AllowCaptureMouse", typeof(bool), typeof(MovingHelper), new PropertyMetadata(true));

        public static bool GetAllowCaptureMouse(UIElement el) => (bool)el.GetValue(AllowCaptureMouseProperty);

        public static void SetAllowCaptureMouse(UIElement el, bool value) => el.SetValue(AllowCaptureMouseProperty, value);

        // True: Moved is raised with each step while dragging; false: once with the whole shift.
        public static readonly DependencyProperty PublishBoolEventContinuoslyProperty = DependencyProperty.RegisterAttached(
            "PublishBoolEventContinuosly", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false));

        public static bool GetPublishBoolEventContinuosly(UIElement el) => (bool)el.GetValue(PublishBoolEventContinuoslyProperty);

        public static void SetPublishBoolEventContinuosly(UIElement el, bool value) => el.SetValue(PublishBoolEventContinuoslyProperty, value);

        /// <summary>
        /// This property is private, so handlers are added only through AddMovedHandler, which
        /// combines them into one multicast delegate.
        /// </summary>
        private static readonly DependencyProperty MovedHandlerProperty = DependencyProperty.RegisterAttached(
            "MovedHandler", typeof(MovedEventHandler), typeof(MovingHelper), new PropertyMetadata(null));

        public static void AddMovedHandler(UIElement el, MovedEventHandler handler)
        {
            // Adding a handler to a null delegate gives just that handler, so the first add needs
            // no special case.
            el.SetValue(MovedHandlerProperty, (MovedEventHandler)el.GetValue(MovedHandlerProperty) + handler);
        }

        public static Window ToMoveWindowByLeftMouse(this Window window, bool enabled = true)
        {
            SetMoveByLeftMouse(window, enabled);
            // Setting Enabled when it is already true raises no change callback, so handlers are
            // never attached twice.
            SetEnabled(window, true);
            return window;
        }

        public static Window ToMoveByRightMouse(this Window window, bool enabled = true)
        {
            SetMoveByRightMouse(window, enabled);
            SetEnabled(window, true);
            return window;
        }

        private static void OnEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var el = (UIElement)d;
            // Each handler goes on both the Preview and the bubbling event. IsOwnPhase then
            // ignores the phase that is not selected, so the choice can change without subscribing
            // again.
            var handlers = new (RoutedEvent, Delegate)[]
            {
                (UIElement.PreviewMouseDownEvent, (MouseButtonEventHandler)OnMouseDown),
                (UIElement.MouseDownEvent, (MouseButtonEventHandler)OnMouseDown),
                (UIElement.PreviewMouseMoveEvent, (MouseEventHandler)OnMouseMove),
                (UIElement.MouseMoveEvent, (MouseEventHandler)OnMouseMove),
                (UIElement.PreviewMouseUpEvent, (MouseButtonEventHandler)OnMouseUp),
                (UIElement.MouseUpEvent, (MouseButtonEventHandler)OnMouseUp)
            };
            // Delegates made from the same static method compare equal, so RemoveHandler finds the
            // ones that AddHandler added.
            foreach (var (routedEvent, handler) in handlers)
            {
                if ((bool)e.NewValue)
                    el.AddHandler(routedEvent, handler);
                else
                    el.RemoveHandler(routedEvent, handler);
            }
        }

        private static bool IsOwnPhase(UIElement el, RoutedEventArgs e)
        {
            // Tunnelling events count only when SubsribeOnPreviewEvents is true, and bubbling
            // events only when it is false.
            return (e.RoutedEvent.RoutingStrategy == RoutingStrategy.Tunnel) == GetSubsribeOnPreviewEvents(el);
        }

        private static void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            var el = (UIElement)sender;
            // An outer element already took this press.
            if (dragged != null && e.Timestamp == dragStartTimestamp || !IsOwnPhase(el, e))
                return;

            // Buttons other than left and right never start a drag. A missing Condition counts as
            // true.
            var byButton = e.ChangedButton == MouseButton.Left ? GetMoveByLeftMouse(el)
                : e.ChangedButton == MouseButton.Right && GetMoveByRightMouse(el);
            if (!byButton || !(GetCondition(el)?.Invoke() ?? true))
                return;

            // From here this element owns the drag until EndDrag. The stored timestamp makes other
            // elements on the same press's route skip it.
            dragged = el;
            dragButton = e.ChangedButton;
            dragStartTimestamp = e.Timestamp;
            // The start point is taken in the same reference that later moves use, so every step
            // is a difference within one frame.
            lastPosition = e.GetPosition(GetReference(el));
            totalDelta = new Vector();
            // Without capture, the element stops receiving moves once the pointer leaves its
            // bounds.
            if (GetAllowCaptureMouse(el))
                el.CaptureMouse();
        }

        private static void OnMouseMove(object sender, MouseEventArgs e)
        {
            // Moves meant for other elements, or raised in the phase that is not selected, are
            // ignored.
            if (sender != dragged || !IsOwnPhase(dragged, e))
                return;

            var el = dragged;
            // The button state is checked on every move, so a release that was missed, for example
            // outside the element, still ends the drag.
            var pressed = dragButton == MouseButton.Left ? e.LeftButton : e.RightButton;
            if (pressed != MouseButtonState.Pressed)
            {
                EndDrag();
                return;
            }

            var position = e.GetPosition(GetReference(el));
            var step = position - lastPosition;
            // Zero steps are skipped, so no Moved event ever carries a zero delta.
            if (step.X == 0 && step.Y == 0)
                return;

            if (el is Window window)
            {
                // The pointer keeps its place in the moved window, so lastPosition stays.
                window.Left += step.X;
                window.Top += step.Y;
            }
            else
            {
                var element = (FrameworkElement)el;
                var margin = element.Margin;
                // Example: a margin of 10,10 with a step of (3,-2) becomes 13,8, and Right and
                // Bottom are kept.
                element.Margin = new Thickness(margin.Left + step.X, margin.Top + step.Y, margin.Right, margin.Bottom);
                // The container's frame does not move, so the next step is measured from this
                // position.
                lastPosition = position;
            }

            // Example: steps of (3,0) and then (2,1) give a totalDelta of (5,1).
            totalDelta += step;
            if (GetPublishBoolEventContinuosly(el))
                RaiseMoved(el, step);
        }

        private static void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Only the release of the starting button ends the drag; releasing any other button
            // leaves it running.
            if (sender == dragged && e.ChangedButton == dragButton && IsOwnPhase(dragged, e))
                EndDrag();
        }

        private static void EndDrag()
        {
            var el = dragged;
            // The drag is cleared before the capture is released, so any mouse event raised during
            // the release finds no active drag.
            dragged = null;
            if (el.IsMouseCaptured)
                el.ReleaseMouseCapture();
            // With continuous publishing the steps were already reported, so nothing more is sent.
            // A press without movement sends nothing either way.
            if (!GetPublishBoolEventContinuosly(el) && (totalDelta.X != 0 || totalDelta.Y != 0))
                RaiseMoved(el, totalDelta);
        }

        private static void RaiseMoved(UIElement el, Vector delta)
        {
            ((MovedEventHandler)el.GetValue(MovedHandlerProperty))?.Invoke(el, new MovedEventArgs(new Point(delta.X, delta.Y)));
        }

        private static IInputElement GetReference(UIElement el)
        {
            // A window is its own reference, because dragging changes its screen position rather
            // than its layout.
            if (el is Window)
                return el;

            DependencyObject reference = el;
            // Walks up the visual tree: Grid mode stops at the first Grid ancestor, and Hud mode
            // runs to the root. An element with no parent measures in itself. Example: for an
            // element in a Canvas inside a Grid inside a Window, Grid mode gives the Grid and Hud
            // mode gives the Window.
            for (var parent = VisualTreeHelper.GetParent(el); parent != null; parent = VisualTreeHelper.GetParent(parent))
            {
                reference = parent;
                if (parent is Grid && GetContainerType(el) == ContainerTypes.Grid)
                    break;
            }
            return (IInputElement)reference;
        }
    }
}
