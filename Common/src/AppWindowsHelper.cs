using System;
using System.Linq;
using System.Windows;

namespace Common
{
    public static class AppWindowsHelper
    {
        public static Window FindWindow(Func<Window, bool> predicate)
        {
            return Application.Current.Windows.OfType<Window>().FirstOrDefault(predicate);
        }

        public static void CloseWindows(Func<Window, bool> predicate)
        {
            // Closing removes a window from Application.Windows, so the matches are taken first.
            foreach (var window in Application.Current.Windows.OfType<Window>().Where(predicate).ToList())
                window.Close();
        }
    }
}
