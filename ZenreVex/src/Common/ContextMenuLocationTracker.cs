/*
 * Records the mouse position, relative to the PlacementTarget, at the moment each opted-in
 * ContextMenu opens, and stores it in that menu's OpenLocationPoint attached property. Turning
 * Enable on subscribes ContextMenu_Opened to the menu's Opened event, and turning it off
 * unsubscribes it. Callers read the point with GetOpenLocationPoint once the menu has opened.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;

// A Dependency Property.
namespace ZenreVex.Common
{
	/// <summary>
	/// Tracks and preserves last opened context menu position.
	/// </summary>
	public class ContextMenuLocationTracker
	{
		/// <summary>
		/// Dependency property to allow context menu location tracking.
		/// Usage:
		/// <example>ContextMenuLocationTracker.Enable="True"</example>
		/// </summary>
		public static readonly DependencyProperty EnableProperty =
			DependencyProperty.RegisterAttached("Enable",
				typeof(bool),
				typeof(ContextMenuLocationTracker),
				new PropertyMetadata(false, OnEnableStateChanged));

		public static bool GetEnable(DependencyObject obj)
			=> (bool)obj.GetValue(EnableProperty);

		public static void SetEnable(DependencyObject obj, bool value)
			=> obj.SetValue(EnableProperty, value);

		/// <summary>
		/// Dependency property holds a last opened context menu location.
		/// </summary>
		public static readonly DependencyProperty OpenLocationPointProperty =
			DependencyProperty.RegisterAttached("OpenLocationPoint",
				typeof(Point),
				typeof(ContextMenuLocationTracker),
				new PropertyMetadata(default(Point)));

		public static Point GetOpenLocationPoint(DependencyObject obj)
			=> (Point)obj.GetValue(OpenLocationPointProperty);

		public static void SetOpenLocationPoint(DependencyObject obj, Point value)
			=> obj.SetValue(OpenLocationPointProperty, value);

		private static void OnEnableStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Only ContextMenu instances are tracked; on any other element the flag is stored but
			// has no effect.
			if (!(d is ContextMenu contextMenu))
				return;

			if (!(e.NewValue is bool))
				return;

			if ((bool)e.NewValue)
				contextMenu.Opened += ContextMenu_Opened;
			else
				contextMenu.Opened -= ContextMenu_Opened;
		}

		private static void ContextMenu_Opened(object sender, RoutedEventArgs e)
		{
			// Opened is a routed event, so this skips invocations raised by an element other than
			// the menu the handler was attached to.
			if (sender != e.OriginalSource) return;

			var contextMenu = e.OriginalSource as ContextMenu;
			if (contextMenu == null) return;

			var position = Mouse.GetPosition(contextMenu.PlacementTarget);
			// For a ScrollViewer target the point is passed through Shift with the viewer's
			// horizontal and vertical offsets, so the stored position takes the scrolled content
			// into account.
			if (contextMenu.PlacementTarget is ScrollViewer viewer)
				position = position.Shift(viewer.ContentHorizontalOffset, viewer.VerticalOffset);

			SetOpenLocationPoint(contextMenu, position);
		}
	}
}
