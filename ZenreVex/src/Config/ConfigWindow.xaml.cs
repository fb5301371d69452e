/*
 * Builds the settings dialog in code. Each page gets a view, a view model as its DataContext, and,
 * when one is given, a save callback kept in _saves. Pages come from fixed types and from every
 * type marked with both [Config] and [AutoView]; such a type's view model type comes from
 * [ViewModel], and its view is generated by reflection over that view model's properties. Clicking
 * OK first moves focus so pending text edits reach their properties, then runs every save and
 * closes with a true result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    // One page per group of settings. Each page edits a copy of its settings; OK saves every
    // page into the live settings, Cancel drops the edits.
    public partial class ConfigWindow : Window
    {
        /// <summary>
        /// Filled by AddPage in page order; OnOkClick runs the saves in that order.
        /// </summary>
        private readonly List<Action> _saves = new List<Action>();

        public ConfigWindow()
        {
            InitializeComponent();

            var hudGeneral = new ConfigViewModelBase<ConfigHudGeneral>();
            AddPage("HUD", new ConfigHudGeneralView(), hudGeneral, hudGeneral.Save);

            var dataViewGeneral = new ConfigDataViewGeneralViewModel(new ConfigDataViewGeneral().Load());
            AddPage("Stat values", CreateAutoView(dataViewGeneral), dataViewGeneral, dataViewGeneral.Save);

            // These pages come in the order GetTypes returns, which the runtime does not promise.
            foreach (var type in GetType().Assembly.GetTypes().Where(x => x.IsDefined(typeof(ConfigAttribute)) && x.IsDefined(typeof(AutoViewAttribute))))
            {
                var viewModelType = type.GetCustomAttribute<ViewModelAttribute>().ViewModelType;
                // Load is invoked by reflection on a fresh instance. The view model type needs a
                // public constructor accepting the loaded object, a bool and a null third
                // argument.
                var copy = type.GetMethod("Load").Invoke(Activator.CreateInstance(type), null);
                var viewModel = Activator.CreateInstance(viewModelType, copy, true, null);
                // The title is the type name after its first six characters, split into words: a
                // type named ConfigStatColors gets "Stat colors". A name shorter than "Config"
                // throws. Save is also found and called by reflection, but only when OK is
                // clicked.
                AddPage(SplitWords(type.Name.Substring("Config".Length)), CreateAutoView(viewModel), viewModel,
                    () => viewModelType.GetMethod("Save").Invoke(viewModel, null));
            }

            var notes = new ConfigNotesViewModel { AvailableFontSizes = new List<double> { 8, 9, 10, 11, 12, 13, 14, 16, 18, 20 } };
            // The preview shows the same view model through a template from the window's
            // resources, so it follows the page's edits.
            notes.Preview = new ContentControl { Content = notes, ContentTemplate = (DataTemplate)FindResource("NotesPreviewTemplate") };
            AddPage("Notes", new ConfigNotesView(), notes, notes.Save);

            var preflopDiagram = new ConfigPreflopDiagramViewModel();
            AddPage("Preflop charts", new ConfigPreflopDiagramView(), preflopDiagram, preflopDiagram.Save);

            // A game type is chosen by its name; its editor is built for it.
            var gameTypes = new ConfigGameTypesViewModel();
            var gameTypeChoice = new ComboBox { MinWidth = 200, HorizontalAlignment = HorizontalAlignment.Left };
            // Each name is read from the item's Parent cast to GameTypeOption, so list index i
            // names GameTypes[i], which the handler below relies on.
            gameTypeChoice.ItemsSource = gameTypes.GameTypes.Select(x => ((GameTypeOption)x.Parent).Name).ToList();
            var gameTypeEditor = new ContentControl { Margin = new Thickness(0, 8, 0, 0) };
            // Hooked before the first selection is set, so setting index 0 below builds the first
            // editor; every change builds a new editor.
            gameTypeChoice.SelectionChanged += (s, e) => gameTypeEditor.Content = CreateAutoView(gameTypes.GameTypes[gameTypeChoice.SelectedIndex]);
            // An empty list leaves nothing selected and no editor shown.
            gameTypeChoice.SelectedIndex = gameTypes.GameTypes.Count > 0 ? 0 : -1;
            var gameTypesView = new StackPanel();
            gameTypesView.Children.Add(gameTypeChoice);
            gameTypesView.Children.Add(gameTypeEditor);
            AddPage("Game types", gameTypesView, gameTypes, gameTypes.Save);

            var maintainance = new ConfigMaintainanceViewModel { FiltersMaintainance = new FiltersMaintainaceViewModel() };
            // Passed no save, so OK runs nothing for this page.
            AddPage("Maintenance", CreateAutoView(maintainance), maintainance, null);
        }

        private void AddPage(string header, FrameworkElement view, object viewModel, Action save)
        {
            view.DataContext = viewModel;
            // Each page is wrapped in a scroll viewer, so a long page stays reachable.
            Pages.Items.Add(new TabItem { Header = header, Content = new ScrollViewer { Content = view.WithMargin(12) } });
            if (save != null)
                _saves.Add(save);
        }

        // The [AutoView] page: a check box for each bool property, a text box for each number, two
        // for each range, and a colour picker for each colour.
        private static FrameworkElement CreateAutoView(object viewModel)
        {
            var panel = new StackPanel { DataContext = viewModel };
            // DeclaredOnly skips inherited properties, so only the view model's own public
            // properties get editors.
            foreach (var property in viewModel.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                // The path is the property name, resolved against the panel's DataContext.
                var binding = new Binding(property.Name);
                if (property.PropertyType == typeof(bool))
                {
                    var checkBox = new CheckBox { Content = SplitWords(property.Name) };
                    checkBox.SetBinding(ToggleButton.IsCheckedProperty, binding);
                    panel.Children.Add(checkBox.WithMargin(0, 4));
                    continue;
                }

                FrameworkElement editor;
                if (property.PropertyType == typeof(int) || property.PropertyType == typeof(double))
                {
                    editor = new TextBox { Width = 80 };
                    // The binding converts the typed text to the number; text that does not
                    // convert leaves the property unchanged.
                    editor.SetBinding(TextBox.TextProperty, binding);
                }
                else if (property.PropertyType == typeof(RangeViewModel))
                {
                    var range = new StackPanel { Orientation = Orientation.Horizontal };
                    // Bound to the nested Left and Right of the RangeViewModel, so each typed
                    // bound passes through its undo-recording setter.
                    range.Children.Add(new TextBox { Width = 60 }.Do(x => x.SetBinding(TextBox.TextProperty, new Binding(property.Name + ".Left"))));
                    range.Children.Add(new TextBlock { Text = " – ", VerticalAlignment = VerticalAlignment.Center });
                    range.Children.Add(new TextBox { Width = 60 }.Do(x => x.SetBinding(TextBox.TextProperty, new Binding(property.Name + ".Right"))));
                    editor = range;
                }
                else if (property.PropertyType == typeof(ColorPickerViewModel))
                {
                    editor = new ContentControl();
                    // The picker view model is shown as content, leaving its look to a matching
                    // data template.
                    editor.SetBinding(ContentControl.ContentProperty, binding);
                }
                else
                {
                    // A property of any other type gets no row.
                    continue;
                }

                var row = new DockPanel();
                // A fixed 300-wide label sits first in the row, and the editor follows it.
                row.Children.Add(new TextBlock { Text = SplitWords(property.Name), Width = 300, VerticalAlignment = VerticalAlignment.Center });
                editor.HorizontalAlignment = HorizontalAlignment.Left;
                row.Children.Add(editor);
                panel.Children.Add(row.WithMargin(0, 4));
            }
            return panel;
        }

        private static string SplitWords(string name)
        {
            // Spaces go between a lowercase letter and a following capital or digit, and between a
            // digit and a following capital: "Show3BetStats" becomes "Show 3 Bet Stats", and then
            // "Show 3 bet stats" below.
            var words = Regex.Replace(name, "(?<=[a-z])(?=[A-Z0-9])|(?<=[0-9])(?=[A-Z])", " ");
            // Keeps the first character as it is and lowercases the rest; an empty name throws,
            // since Substring(0, 1) needs one character.
            return words.Substring(0, 1) + words.Substring(1).ToLowerInvariant();
        }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            // Takes the focus from a text box, whose binding hands its text on then.
            ((Button)sender).Focus();
            // The saves run in the order the pages were added. An exception in one stops the rest
            // and leaves the dialog open.
            _saves.ForEach(x => x());
            // Setting DialogResult closes a window that was opened with ShowDialog.
            DialogResult = true;
        }
    }
}
