using System.Windows;

namespace ZenreVex.Common
{
    // A pinned popup stays open when the popups around it close.
    public static class PinableWindowHelper
    {
        public static readonly DependencyProperty IsPinnedProperty = DependencyProperty.RegisterAttached(
            "IsPinned", typeof(bool), typeof(PinableWindowHelper), new PropertyMetadata(false));

        public static bool GetIsPinned(Window window) => (bool)window.GetValue(IsPinnedProperty);

        public static void SetIsPinned(Window window, bool value) => window.SetValue(IsPinnedProperty, value);

        public static void CloseIfNotPinned(Window window)
        {
            if (!GetIsPinned(window))
                window.Close();
        }
    }
}
