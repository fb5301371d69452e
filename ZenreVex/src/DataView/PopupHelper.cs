/*
 * Declares two WPF attached properties for windows: a flag marking a main popup, false by default,
 * and the player the popup belongs to. The static Get and Set pairs follow attached-property
 * naming, so XAML and code both reach the values by the names registered here.
 */
using System.Windows;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    // Marks the main popup windows and the player each shows.
    public static class PopupHelper
    {
        public static readonly DependencyProperty IsMainPopupProperty = DependencyProperty.RegisterAttached(
            "IsMainPopup", typeof(bool), typeof(PopupHelper), new PropertyMetadata(false));

        public static readonly DependencyProperty PlayerProperty = DependencyProperty.RegisterAttached(
            "Player", typeof(NicknameRoom), typeof(PopupHelper), new PropertyMetadata(default(NicknameRoom)));

        public static bool GetIsMainPopup(Window window) => (bool)window.GetValue(IsMainPopupProperty);

        public static void SetIsMainPopup(Window window, bool value) => window.SetValue(IsMainPopupProperty, value);

        public static NicknameRoom GetPlayer(Window window) => (NicknameRoom)window.GetValue(PlayerProperty);

        public static void SetPlayer(Window window, NicknameRoom value) => window.SetValue(PlayerProperty, value);
    }
}
