/*
 * Runs a command when one chosen event fires on an element. Command going from null to a value
 * hooks Loaded, and ElLoaded subscribes a handler to the event picked by EventType, with the
 * Subscribed flag keeping it to one subscription per element. The handlers read Command and
 * CommandParameter at the moment the event fires and pass them to ExecuteCommand. ElUnloaded
 * undoes the subscription for the current EventType.
 */
using System.Windows;
using System.Windows.Input;

namespace Common
{
    public class EventToCommand
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(EventToCommand),
                new PropertyMetadata(null, (a, b) =>
                {
                    var el = a as FrameworkElement;
                    // Hooks Loaded only when Command goes from null to a value, and at most once, so
                    // replacing one command with another adds no second Loaded handler. An element
                    // that has already loaded subscribes at once.
                    if (el != null && b.OldValue == null && b.NewValue != null)//подключаем, если мы задали Command
                        if (GetSubscribed(el) == false)
                        {
                            // Removing before adding keeps at most one ElLoaded handler on the
                            // element even if this path runs more than once.
                            el.Loaded -= ElLoaded;
                            el.Loaded += ElLoaded;
                            // An element that is already loaded will not raise Loaded again right
                            // away, so ElLoaded is called directly; it ignores the event args, so
                            // null is fine.
                            if (el.IsLoaded)
                                ElLoaded(el, null);
                        }
                }));

        public static ICommand GetCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(CommandProperty);
        }

        public static void SetCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(CommandProperty, value);
        }

        /// <summary>
        /// EventType is read when ElLoaded subscribes, so it has to hold its final value before the
        /// element loads; a change after that does not move the subscription.
        /// </summary>
        public static readonly DependencyProperty EventTypeProperty =
            DependencyProperty.RegisterAttached("EventType", typeof(EventToCommandEventTypes), typeof(EventToCommand),
                new PropertyMetadata(EventToCommandEventTypes.MouseEnter));

        public static EventToCommandEventTypes GetEventType(DependencyObject obj)
        {
            return (EventToCommandEventTypes)obj.GetValue(EventTypeProperty);
        }

        public static void SetEventType(DependencyObject obj, EventToCommandEventTypes value)
        {
            obj.SetValue(EventTypeProperty, value);
        }

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.RegisterAttached("CommandParameter", typeof(object), typeof(EventToCommand),
                new PropertyMetadata(null));

        public static object GetCommandParameter(DependencyObject obj)
        {
            return obj.GetValue(CommandParameterProperty);
        }

        public static void SetCommandParameter(DependencyObject obj, object value)
        {
            obj.SetValue(CommandParameterProperty, value);
        }

        /// <summary>
        /// Set once ElLoaded subscribes, so a repeated Loaded event, such as after the element is
        /// moved in the tree, adds no second handler.
        /// </summary>
        public static readonly DependencyProperty SubscribedProperty =
            DependencyProperty.RegisterAttached("Subscribed", typeof(bool), typeof(EventToCommand), new PropertyMetadata(false));

        public static bool GetSubscribed(DependencyObject obj)
        {
            return (bool)obj.GetValue(SubscribedProperty);
        }

        public static void SetSubscribed(DependencyObject obj, bool value)
        {
            obj.SetValue(SubscribedProperty, value);
        }

        private static void ElUnloaded(object sender, RoutedEventArgs e)
        {
            var el = sender as FrameworkElement;

            // The event to remove is chosen from the current EventType, matching the one ElLoaded
            // subscribed to as long as EventType has not changed since.
            switch (GetEventType(el)) {
                case EventToCommandEventTypes.MouseEnter:
                    el.MouseEnter -= MouseEvent;
                    break;
                case EventToCommandEventTypes.MouseLeftButtonDown:
                    el.MouseLeftButtonDown -= MouseEvent;
                    break;
                case EventToCommandEventTypes.MouseLeave:
                    el.MouseLeave -= MouseEvent;
                    break;
                case EventToCommandEventTypes.LostFocus:
                    el.PreviewLostKeyboardFocus -= LostKeyboardFocus;
                    break;
                default:
                    // For a value outside the four handled cases, no event handler was added, so
                    // the Loaded and Unloaded hooks are removed instead.
                    el.Unloaded -= ElUnloaded;
                    el.Loaded -= ElLoaded;
                    break;
            }
        }

        private static void ElLoaded(object sender, RoutedEventArgs e)
        {
            var el = sender as FrameworkElement;

            // With no command at load time nothing is subscribed; setting Command later goes
            // through the property callback, which calls ElLoaded again while the element is
            // loaded.
            if (GetCommand(el) == null || GetSubscribed(el))
                return;

            // The flag is set before the switch, so an EventType with no matching case also counts
            // as subscribed.
            SetSubscribed(el, true);

            switch (GetEventType(el)) {
                case EventToCommandEventTypes.MouseEnter:
                    el.MouseEnter += MouseEvent;
                    break;
                case EventToCommandEventTypes.MouseLeftButtonDown:
                    el.MouseLeftButtonDown += MouseEvent;
                    break;
                case EventToCommandEventTypes.MouseLeave:
                    el.MouseLeave += MouseEvent;
                    break;
                case EventToCommandEventTypes.LostFocus:
                    // LostFocus uses the tunneling preview event, so it fires before focus
                    // actually moves and also when a descendant of the element loses keyboard
                    // focus.
                    el.PreviewLostKeyboardFocus += LostKeyboardFocus;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A separate handler is needed because this event passes KeyboardFocusChangedEventArgs
        /// rather than mouse args.
        /// </summary>
        private static void LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var el = sender as UIElement;
            ExecuteCommand(GetCommand(el), GetCommandParameter(el));
        }

        /// <summary>
        /// Shared by all three mouse events; MouseLeftButtonDown passes MouseButtonEventArgs, which
        /// derives from MouseEventArgs, so one signature fits.
        /// </summary>
        private static void MouseEvent(object sender, MouseEventArgs e)
        {
            var el = sender as UIElement;
            ExecuteCommand(GetCommand(el), GetCommandParameter(el));
        }

        private static void ExecuteCommand(ICommand command, object parameter)
        {
            // CanExecute is checked first; a command cleared to null after subscription does
            // nothing.
            if (command != null && command.CanExecute(parameter))
                command.Execute(parameter);
        }
    }
}
