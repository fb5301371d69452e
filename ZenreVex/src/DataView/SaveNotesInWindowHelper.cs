/*
 * Attaches a note-taking behaviour to a window through three attached properties. Turning Enabled
 * on creates a helper once and stores it in Instance, whose change handler moves the
 * PreviewTextInput subscription from the old helper to the new one, so one helper at a time
 * receives the window's typing. Each typed text is ignored while notes are disabled, while a text
 * box has keyboard focus, or when neither the element under the mouse nor any of its logical
 * ancestors carries a stat controller. Otherwise a text box seeded with that text opens in its own
 * popup, and the note is saved for the window's Player and the stat's filter. The extension
 * methods return the window, so the setters can be chained.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    // In a popup window with notes enabled, typing while the mouse is on a stat starts a note on
    // that stat for the window's player; Enter saves it, Escape drops it.
    public class SaveNotesInWindowHelper
    {
        /// <summary>
        /// Defaults to false. Turning it off does not unsubscribe anything; OnTextInput reads the
        /// flag on every input instead.
        /// </summary>
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached(
            "Enabled", typeof(bool), typeof(SaveNotesInWindowHelper), new PropertyMetadata(false, OnEnabledChanged));

        /// <summary>
        /// Read when a note starts, so a player set later still receives notes typed after that.
        /// </summary>
        public static readonly DependencyProperty PlayerProperty = DependencyProperty.RegisterAttached(
            "Player", typeof(NicknameRoom), typeof(SaveNotesInWindowHelper), new PropertyMetadata(default(NicknameRoom)));

        /// <summary>
        /// Holds the helper whose handler is subscribed; replacing it moves the subscription, and
        /// setting null removes it.
        /// </summary>
        public static readonly DependencyProperty InstanceProperty = DependencyProperty.RegisterAttached(
            "Instance", typeof(SaveNotesInWindowHelper), typeof(SaveNotesInWindowHelper), new PropertyMetadata(null, OnInstanceChanged));

        private readonly Window _window;

        public SaveNotesInWindowHelper(Window window)
        {
            _window = window;
        }

        public static void SetEnabled(Window window, bool value) => window.SetValue(EnabledProperty, value);

        public static void SetPlayer(Window window, NicknameRoom value) => window.SetValue(PlayerProperty, value);

        public static void SetInstance(Window window, SaveNotesInWindowHelper value) => window.SetValue(InstanceProperty, value);

        private static void OnEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A helper is created only when none is stored, so switching Enabled off and on again
            // does not add a second handler.
            if ((bool)e.NewValue && d.GetValue(InstanceProperty) == null)
                SetInstance((Window)d, new SaveNotesInWindowHelper((Window)d));
        }

        // The window's instance takes its typing.
        private static void OnInstanceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var window = (Window)d;
            if (e.OldValue is SaveNotesInWindowHelper old)
                window.PreviewTextInput -= old.OnTextInput;
            if (e.NewValue is SaveNotesInWindowHelper helper)
                window.PreviewTextInput += helper.OnTextInput;
        }

        private void OnTextInput(object sender, TextCompositionEventArgs e)
        {
            // A focused text box keeps its typing, so normal text entry is not turned into notes.
            if (!(bool)_window.GetValue(EnabledProperty) || Keyboard.FocusedElement is TextBox)
                return;
            // When nothing is under the mouse, or it is not a DependencyObject, the search starts
            // from null and finds no stat.
            var stat = FindStat(Mouse.DirectlyOver as DependencyObject);
            if (stat == null)
                return;

            // Player and stat are captured here, so a Player change while the box is open does not
            // move this note.
            var player = (NicknameRoom)_window.GetValue(PlayerProperty);
            var box = new TextBox { Text = e.Text, MinWidth = 200 };
            // The caret goes after the seeded text, so further keys append to it.
            box.CaretIndex = box.Text.Length;
            var noteWindow = PopupWindow.Create(box);
            box.KeyDown += (s, k) =>
            {
                // Enter on a blank or whitespace-only box saves nothing but still closes it; other
                // keys leave the box open.
                if (k.Key == Key.Enter && !string.IsNullOrWhiteSpace(box.Text))
                    Workflow.Get<PlayerNotesProvider>().AddNote(player, stat.FilterId, box.Text.Trim());
                if (k.Key == Key.Enter || k.Key == Key.Escape)
                    noteWindow.Close();
            };
            noteWindow.Show();
            box.Focus();
            // Marking the input handled keeps this first character from also reaching the window's
            // own controls.
            e.Handled = true;
        }

        private static StatNoteMarkerVisibilityController FindStat(DependencyObject element)
        {
            // Walks logical parents, trying FrameworkElement and then FrameworkContentElement; the
            // walk ends at the root or at an element that is neither, and the nearest controller
            // found wins.
            for (var el = element; el != null; el = (el as FrameworkElement)?.Parent ?? (el as FrameworkContentElement)?.Parent)
            {
                var controller = StatNoteMarkerVisibilityController.GetStatNoteMarkerVisibilityController(el);
                if (controller != null)
                    return controller;
            }
            return null;
        }
    }

    /// <summary>
    /// Fluent forms of the setters; each returns the same window.
    /// </summary>
    public static class SaveNotesInWindowHelperExtensions
    {
        public static Window SetEnabled(this Window window, bool value)
        {
            SaveNotesInWindowHelper.SetEnabled(window, value);
            return window;
        }

        public static Window SetInstance(this Window window, SaveNotesInWindowHelper value)
        {
            SaveNotesInWindowHelper.SetInstance(window, value);
            return window;
        }

        public static Window SetPlayer(this Window window, NicknameRoom value)
        {
            SaveNotesInWindowHelper.SetPlayer(window, value);
            return window;
        }
    }
}
