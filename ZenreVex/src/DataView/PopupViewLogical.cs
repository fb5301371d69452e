/*
 * Models a popup as a tab control holding one tab per stat page. The constructor builds the tab
 * models once from the popup's pages, and GetRootView creates the styled tab control from the
 * popup settings current when it is called. AddChild puts child views into that tab control's
 * Items.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	public class PopupViewLogical: FrameworkElementLogical
	{
		private Popup _popup;
		/// <summary>
		/// These styles are looked up in application resources once per instance, on first use.
		/// </summary>
		private readonly Lazy<Style> ManualPopupStyle = new Lazy<Style>(() => (Style)Application.Current.FindResource("ManualPopupStyle"));
		private readonly Lazy<Style> MainPopupTabItemSmallerTabsStyle = new Lazy<Style>(() => (Style)Application.Current.FindResource("MainPopupTabItemSmallerTabsStyle"));

		// A tab per stat page of the popup.
		public PopupViewLogical(Popup popup, StatisticsViewData data, StatisticsViewContext context)
		{
			_popup = popup;
			for (int i = 0; i < popup.StatPages.Count; i++)
			{
				// Headers are numbered from 1, so the third page is shown as "Page 3".
				var tab = new TabItemLogical { Header = "Page " + (i + 1) };
				tab.Children.Add(new StatPageViewLogical(popup.StatPages[i], data, context));
				Children.Add(tab);
			}
		}

		public Popup Popup
		{
			get => _popup;
			set => _popup = value;
		}
		
		public override FrameworkElement GetRootView()
		{
			// TabsPlacement maps the default value to Top, LeftTop to Left and any other value to
			// Bottom.
			var popupTabControl = new ObteTia.MaterialTabControl()
			{
				Background = Popup.Background.ToBrush(),
				TabStripPlacement = Popup.TabsPlacement == default(PopupTabsPlacement) ? Dock.Top : 
					Popup.TabsPlacement == PopupTabsPlacement.LeftTop ? Dock.Left : Dock.Bottom,
				Style = ManualPopupStyle.Value,
				HeaderBackgroundBrush = Popup.Background.ToBrush()
			};

			if (Popup.IsSmallerTabsSize)
			{
				popupTabControl.ItemContainerStyle = MainPopupTabItemSmallerTabsStyle.Value;
				// The smaller tabs also get a selection marker of size 2.
				popupTabControl.SelectionMarkerSize = 2;
			}
			return popupTabControl;
		}

		public override void AddChild(FrameworkElement rootView, FrameworkElement child)
		{
			// rootView must be a TabControl; each child is added after the existing items, so tabs
			// keep the order in which they are added.
			var tabControl = rootView as TabControl;
			tabControl.Items.Add(child);
		}
	}
}
