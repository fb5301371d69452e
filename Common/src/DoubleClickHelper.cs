/*
 * Turns a double press of a mouse button on an element into a command call and an observer
 * notification. Giving Command or DoubleClickObserver a non-null value switches Enabled on, and
 * Enabled turning true attaches one preview handler, for the right button if ByRightClick is true
 * at that moment and for the left button otherwise. On a press with ClickCount 2 the handler runs
 * Command with CommandParameter, then notifies the observer, then marks the event handled.
 */
using System.Windows;
using System.Windows.Input;

namespace Common
{
    public class DoubleClickHelper
    {
        #region Обработчик дабл клика
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(DoubleClickHelper),
                new PropertyMetadata(null, (a, b) =>
                {
                    // Enabled is switched on only while it is false, so replacing one command with
                    // another attaches no second handler; setting Command back to null leaves the
                    // handler attached, and the null check at click time makes it do nothing.
                    if (GetEnabled(a) == false && b.NewValue != null)
                        SetEnabled(a, true);//подключаем, если мы задали Command
                }));

        public static ICommand GetCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(CommandProperty);
        }

        public static void SetCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(CommandProperty, value);
        }

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.RegisterAttached("CommandParameter", typeof(object), typeof(DoubleClickHelper),
                new PropertyMetadata(null));

        public static object GetCommandParameter(DependencyObject obj)
        {
            return obj.GetValue(CommandParameterProperty);
        }

        public static void SetCommandParameter(DependencyObject obj, object value)
        {
            obj.SetValue(CommandParameterProperty, value);
        }

        public static readonly DependencyProperty EnabledProperty =
            DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(DoubleClickHelper),
                new PropertyMetadata(false, (a, b) =>
                {
                    // Only the change to true attaches a handler; Enabled going false detaches
                    // nothing.
                    if ((bool)b.NewValue)
                    {
                        var el = (FrameworkElement)a;

                        // ByRightClick is read just once, here, so a value set after Enabled has
                        // already turned true has no effect on which button is watched.
                        if (GetByRightClick(a))//если передали в разметке, 
                            el.PreviewMouseRightButtonDown += (s, e1) =>
                            {
                                // Only the second press counts: in a triple click the third press
                                // has ClickCount 3 and is ignored.
                                if (e1.ClickCount == 2)
                                {
                                    // Command and parameter are read when the press happens, so
                                    // later changes to them apply; CanExecute is not consulted
                                    // before Execute.
                                    GetCommand(el)?.Execute(GetCommandParameter(el));//выполняем команду

                                    GetDoubleClickObserver(el)?.OnDoubleClick();

                                    // Marking the preview event handled stops the bubbling
                                    // mouse-down event from reaching ordinary handlers on this
                                    // element and its ancestors.
                                    e1.Handled = true;
                                }
                            };
                        else
                            el.PreviewMouseLeftButtonDown += (s, e1) =>
                            {
                                if (e1.ClickCount == 2)
                                {
                                    GetCommand(el)?.Execute(GetCommandParameter(el));//выполняем команду

                                    GetDoubleClickObserver(el)?.OnDoubleClick();

                                    e1.Handled = true;
                                }
                            };
                    }
                }));

        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        public static readonly DependencyProperty DoubleClickObserverProperty =
            DependencyProperty.RegisterAttached("DoubleClickObserver", typeof(IDoubleClickObserver), typeof(DoubleClickHelper),
                new PropertyMetadata(null, (a, b) =>
                {
                    // The same rule as for Command: a non-null observer turns Enabled on once, and
                    // a null observer leaves the handler in place.
                    if (GetEnabled(a) == false && b.NewValue != null)
                        SetEnabled(a, true);//подключаем, если мы задали observer
                }));

        public static IDoubleClickObserver GetDoubleClickObserver(DependencyObject obj)
        {
            return (IDoubleClickObserver)obj.GetValue(DoubleClickObserverProperty);
        }

        public static void SetDoubleClickObserver(DependencyObject obj, IDoubleClickObserver value)
        {
            obj.SetValue(DoubleClickObserverProperty, value);
        }

        /// <summary>
        /// Default false means the left button is watched.
        /// </summary>
        public static readonly DependencyProperty ByRightClickProperty =
            DependencyProperty.RegisterAttached("ByRightClick", typeof(bool), typeof(DoubleClickHelper), new PropertyMetadata(false));

        public static bool GetByRightClick(DependencyObject obj)
        {
            return (bool)obj.GetValue(ByRightClickProperty);
        }

        public static void SetByRightClick(DependencyObject obj, bool value)
        {
            obj.SetValue(ByRightClickProperty, value);
        }
        #endregion
    }
}
