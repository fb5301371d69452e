/*
 * Builds a WPF DockPanel as the root view and appends each added child to its Children collection.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
	public class DockPanelLogical : FrameworkElementLogical
	{
		public override FrameworkElement GetRootView()
		{
			return new DockPanel();
		}

		public override void AddChild(FrameworkElement rootView, FrameworkElement child)
		{
			(rootView as DockPanel).Children.Add(child);
		}
	}
}
