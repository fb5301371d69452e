/*
 * A toggle button that marks its containing window as pinned when checked and unpinned when
 * unchecked, through PinableWindowHelper.SetIsPinned; unless AllowUnpin is true, checking also
 * disables the button.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using Common;

namespace ZenreVex.Common
{
	public class PinButton : ToggleButton
	{
		public bool AllowUnpin
		{
			get => (bool)GetValue(AllowUnpinProperty);
			set => SetValue(AllowUnpinProperty, value);
		}


		public static readonly DependencyProperty AllowUnpinProperty = DependencyProperty.Register(nameof(AllowUnpin),
			typeof(bool), typeof(PinButton), new PropertyMetadata(false));


		protected override void OnChecked(RoutedEventArgs e)
		{
			base.OnChecked(e);

			var window = this.FindParentWindow();

			// With no parent window found, the button still toggles but no pin state is recorded.
			if (window != null)
			{
				PinableWindowHelper.SetIsPinned(window, true);
			}

			if (!AllowUnpin)
			{
				IsEnabled = false;
			}
		}


		protected override void OnUnchecked(RoutedEventArgs e)
		{
			base.OnUnchecked(e);

			var window = this.FindParentWindow();

			if (window != null)
			{
				PinableWindowHelper.SetIsPinned(window, false);
			}
		}
	}
}
