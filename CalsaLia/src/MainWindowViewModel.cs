/*
 * Gives the main window a fixed title, made of the program name followed by the executing
 * assembly's version.
 */
using System.Reflection;
using Common;

namespace CalsaLia
{
    public class MainWindowViewModel : ObservableObject
    {
        public string Title { get; } = "CalsaLia " + Assembly.GetExecutingAssembly().GetName().Version;
    }
}
