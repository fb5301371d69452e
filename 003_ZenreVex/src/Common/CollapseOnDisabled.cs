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
			// Assumes the target is a UIElement; other objects fail here.
			var el = d as UIElement;

			// Setting Enable to false leaves the current visibility and the handler in place.
			if ((bool)e.NewValue)
			{
				if (!el.IsEnabled)
					el.Visibility = Visibility.Collapsed;
				else
					el.Visibility = Visibility.Visible;

				// The handler is never removed, and each true assignment adds another one.
				el.IsEnabledChanged += (s, args) =>
				{
					if (el.IsEnabled)
						el.Visibility = Visibility.Visible;
					else
						el.Visibility = Visibility.Collapsed;
				};
			}
		}
	}
}
