/*
 * Creates a WPF TabItem titled with Header. AddChild sets the child as Content, so each later
 * child replaces the earlier one.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
	public class TabItemLogical : FrameworkElementLogical
	{
		public string Header;

		public override FrameworkElement GetRootView()
		{
			return new TabItem
			{
				Header = Header
			};
		}

		public override void AddChild(FrameworkElement rootView, FrameworkElement child)
		{
			((TabItem)rootView).Content = child;
		}
	}
}
