/*
 * Lets XAML collapse an element whenever it is disabled. Setting the attached Enable flag to true
 * immediately matches Visibility to IsEnabled and subscribes OnIsEnabledChanged, which keeps the
 * two matched on every later change. An enabled element is Visible and a disabled one is
 * Collapsed; Hidden is never used.
 */
using System.Windows;

namespace ZenreVex.Common
{
	public class CollapseOnDisabled
	{
		public static readonly DependencyProperty EnableProperty = DependencyProperty.RegisterAttached(
			"Enable", typeof(bool), typeof(CollapseOnDisabled), new PropertyMetadata(false, OnEnableStateChanged));

		public static bool GetEnable(DependencyObject obj) => (bool)obj.GetValue(EnableProperty);
		public static void SetEnable(DependencyObject obj, bool value) => obj.SetValue(EnableProperty, value);

		private static void OnEnableStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var el = d as UIElement;

			// Setting Enable to false leaves the current visibility and removes the handler, which
			// is attached once while Enable is true.
			el.IsEnabledChanged -= OnIsEnabledChanged;
			if ((bool)e.NewValue)
			{
				if (!el.IsEnabled)
					el.Visibility = Visibility.Collapsed;
				else
					el.Visibility = Visibility.Visible;

				el.IsEnabledChanged += OnIsEnabledChanged;
			}
		}

		/// <summary>
		/// One handler is shared by every element with Enable true, and the sender tells it which
		/// element changed.
		/// </summary>
		private static void OnIsEnabledChanged(object s, DependencyPropertyChangedEventArgs args)
		{
			var el = (UIElement)s;
			if (el.IsEnabled)
				el.Visibility = Visibility.Visible;
			else
				el.Visibility = Visibility.Collapsed;
		}
	}
}
