using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
	/// <summary>
	/// Mixin to enable a UIElement to be focused.
	/// </summary>
	public class Focusable
	{
		private static Dictionary<string, FrameworkElement> focusedByGroup;

		public static readonly DependencyProperty EnabledProperty;

		public static readonly DependencyProperty FocusGroupProperty;

		public static readonly DependencyProperty IsFocusedProperty;

		static Focusable()
		{
			focusedByGroup = new Dictionary<string, FrameworkElement>();
			EnabledProperty = DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(Focusable),
				new PropertyMetadata(false, EnabledChanged));
			FocusGroupProperty = DependencyProperty.RegisterAttached("FocusGroup", typeof(string), typeof(Focusable),
				new PropertyMetadata(string.Empty));
			IsFocusedProperty = DependencyProperty.RegisterAttached("IsFocused", typeof(bool), typeof(Focusable),
				new PropertyMetadata(false, IsFocusedChanged));
		}

		public static bool GetEnabled(DependencyObject obj)
		{
			return (bool)obj.GetValue(EnabledProperty);
		}

		public static void SetEnabled(DependencyObject obj, bool value)
		{
			obj.SetValue(EnabledProperty, value);
		}

		public static string GetFocusGroup(DependencyObject obj)
		{
			return (string)obj.GetValue(FocusGroupProperty);
		}

		public static void SetFocusGroup(DependencyObject obj, string value)
		{
			obj.SetValue(FocusGroupProperty, value);
		}

		public static bool GetIsFocused(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsFocusedProperty);
		}

		public static void SetIsFocused(DependencyObject obj, bool value)
		{
			obj.SetValue(IsFocusedProperty, value);
		}

		private static void EnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var fe = (FrameworkElement)d;

			// Removed first, so the handler is attached once while Enabled is true and not at all
			// after it turns false.
			fe.PreviewMouseDown -= OnPreviewMouseDown;

			if ((bool)e.NewValue == false)
			{
				return;
			}

			fe.PreviewMouseDown += OnPreviewMouseDown;
		}

		private static void IsFocusedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var fe = d as FrameworkElement;
			if (!(bool)e.NewValue)
			{
				RemoveFocus(fe);
				return;
			}

			AddFocused(fe);

		}

		/// <summary>
		/// Handles every mouse press on an element while its Enabled is true.
		/// </summary>
		private static void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			var fe = sender as FrameworkElement;

			string focusGroup = GetFocusGroup(fe);
			// The dictionary holds at most one focused element per group name; elements with no
			// group share the empty-string key.
			var focused = focusedByGroup.GetValue(focusGroup);
			// Clicking the element that already holds focus in its group changes nothing.
			if (Equals(focused, fe))
			{
				return;
			}

			if (Equals(focused, fe) == false && focused != null)
			{
				// Clearing the previous holder first keeps only one element per group with
				// IsFocused true.
				RemoveFocus(focused);
			}
			AddFocused(fe);
		}

		/// <summary>
		/// Setting IsFocused to true re-enters IsFocusedChanged, which calls this again; the second
		/// pass finds the value unchanged, so the callback does not fire again.
		/// </summary>
		private static void AddFocused(FrameworkElement fe)
		{
			string focusGroup = GetFocusGroup(fe);

			SetIsFocused(fe, true);
			focusedByGroup.AddOrSet(focusGroup, fe);
		}

		/// <summary>
		/// Removes the group's entry only when this element holds it, so clearing another element
		/// leaves the group's holder in place.
		/// </summary>
		private static void RemoveFocus(FrameworkElement fe)
		{
			string focusGroup = GetFocusGroup(fe);

			SetIsFocused(fe, false);
			if (Equals(focusedByGroup.GetValue(focusGroup), fe))
				focusedByGroup.RemoveIfExists(focusGroup);
		}
	}
}
