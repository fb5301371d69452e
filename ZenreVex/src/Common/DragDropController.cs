/*
 * Two attached properties switch static handlers on and off. A source's press records the start
 * point in one field shared by all sources, and a move past the system drag distance starts a drag
 * carrying a List<object>. DragOver and Drop on a target both go through Find, which looks up by
 * reflection the IDropReceiver<T> interfaces of the target's DataContext and asks OnDragOver about
 * each dragged object. Drop then calls Receive with the accepted object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ZenreVex.PopupHudEditor;

namespace ZenreVex.Common
{
    // Drag and drop between view models inside the editor. A drag source hands on its
    // DataContext (or, for an IMultipleDragSource, the objects it lists); a drop target's
    // DataContext takes the first of them for which it is an IDropReceiver<T>.
    public static class DragDropController
    {
        public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.RegisterAttached(
            "IsDragSource", typeof(bool), typeof(DragDropController), new PropertyMetadata(false, OnIsDragSourceChanged));

        public static readonly DependencyProperty IsDropTargetProperty = DependencyProperty.RegisterAttached(
            "IsDropTarget", typeof(bool), typeof(DragDropController), new PropertyMetadata(false, OnIsDropTargetChanged));

        /// <summary>
        /// Null when no press is pending; cleared when a drag starts, so one press starts at most
        /// one drag.
        /// </summary>
        private static Point? _dragStart;

        public static void SetIsDragSource(UIElement element, bool value)
        {
            element.SetValue(IsDragSourceProperty, value);
        }

        public static bool GetIsDragSource(UIElement element)
        {
            return (bool)element.GetValue(IsDragSourceProperty);
        }

        public static void SetIsDropTarget(UIElement element, bool value)
        {
            element.SetValue(IsDropTargetProperty, value);
        }

        public static bool GetIsDropTarget(UIElement element)
        {
            return (bool)element.GetValue(IsDropTargetProperty);
        }

        private static void OnIsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            // Removing first keeps a repeated true from subscribing twice, and false leaves no
            // handler.
            element.PreviewMouseLeftButtonDown -= OnMouseDown;
            element.PreviewMouseMove -= OnMouseMove;
            if ((bool)e.NewValue)
            {
                element.PreviewMouseLeftButtonDown += OnMouseDown;
                element.PreviewMouseMove += OnMouseMove;
            }
        }

        private static void OnIsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            element.DragOver -= OnDragOver;
            element.Drop -= OnDrop;
            if ((bool)e.NewValue)
            {
                // Without AllowDrop, WPF raises no drag events on the element.
                element.AllowDrop = true;
                element.DragOver += OnDragOver;
                element.Drop += OnDrop;
            }
        }

        private static void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Relative to the window root, so moves over child elements are compared in the same
            // frame.
            _dragStart = e.GetPosition(null);
        }

        private static void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed || _dragStart == null)
                return;

            var shift = e.GetPosition(null) - _dragStart.Value;
            // The drag starts once either axis reaches its threshold: with thresholds of 4, a
            // shift of (3, 2) waits and a shift of (3, 5) starts.
            if (Math.Abs(shift.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(shift.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;

            _dragStart = null;
            var source = (FrameworkElement)sender;
            var datas = source.DataContext is IMultipleDragSource multiple
                ? multiple.GetDragDatas()
                : new List<object> { source.DataContext };
            // The list from GetDragDatas is pruned in place.
            datas.RemoveAll(x => x == null);
            if (datas.Count == 0)
                return;

            // Keyed by the type List<object>, the key Find reads back; the call returns only when
            // the drag ends.
            DragDrop.DoDragDrop(source, new DataObject(typeof(List<object>), datas), DragDropEffects.Copy | DragDropEffects.Move);
            e.Handled = true;
        }

        private static void OnDragOver(object sender, DragEventArgs e)
        {
            // Only Copy is shown, although the source also allows Move.
            e.Effects = Find(sender, e) != null ? DragDropEffects.Copy : DragDropEffects.None;
            e.Handled = true;
        }

        private static void OnDrop(object sender, DragEventArgs e)
        {
            // A miss gives the default pair, whose null receiver stops the drop here.
            var (receiver, data) = Find(sender, e) ?? default;
            if (receiver == null)
                return;

            // Receive is taken from the matched interface, so a DataContext that receives several
            // types gets the overload for this object.
            receiver.GetMethod("Receive").Invoke(((FrameworkElement)sender).DataContext, new[] { data });
            e.Handled = true;
        }

        // The receiving interface of the target and the first dragged object it accepts.
        private static (Type, object)? Find(object sender, DragEventArgs e)
        {
            var target = ((FrameworkElement)sender).DataContext;
            if (target == null || !(e.Data.GetData(typeof(List<object>)) is List<object> datas))
                return null;

            var receivers = target.GetType().GetInterfaces()
                                  .Where(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IDropReceiver<>)).ToList();
            foreach (var data in datas)
            {
                // Only the first interface whose type argument fits the object is asked; if it
                // declines, the next object is tried.
                var receiver = receivers.FirstOrDefault(x => x.GetGenericArguments()[0].IsInstanceOfType(data));
                if (receiver != null && (bool)receiver.GetMethod("OnDragOver").Invoke(target, new[] { data }))
                    return (receiver, data);
            }
            return null;
        }
    }
}
