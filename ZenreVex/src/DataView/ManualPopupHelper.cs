/*
 * Opens the statistics popup for one player as a topmost window and fills it with one tab per stat
 * page. OpenMainPopup builds the window through its logical model, tags it with player data, then
 * calls InitializePopup, which places the tab control in the window and adds every tab and stat
 * page view. Only the chosen tab is built at once; the other tabs' items are queued at background
 * dispatcher priority, top to bottom. Switching tabs builds that tab's still unbuilt items at
 * normal priority, ahead of the queued background work.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	public static class ManualPopupHelper
	{
		public static Window OpenMainPopup(StatisticsViewData data, StatisticsViewContext context, PopupProfile popupProfile, 
			int firstSelectedTabIndex = 0)
		{
			// An empty page list logs a warning and returns null, so callers must handle a null
			// window.
			if (popupProfile.Popup.StatPages.Count == 0)
			{
				LogSessions.Main.LogWarning("Trying to open popup with StatPages.Count == 0");
				return null;
			}
			var popupViewLogical = new MainPopupLogical(data, context, popupProfile);
			var popupWindowLogical = new PopupWindowLogical(popupViewLogical) { PinOnMoved = false };
			var popup = ((Window)popupWindowLogical.GetRootView()).ToForceGCOnClosed(GCHelper.CollectAndLog);
			popup.Title = data.Nickname;

			// The window becomes the root view of its logical model and is tagged with it, so the
			// tab control can be added through popupWindowLogical.AddChild in InitializePopup.
			popupWindowLogical.RootView = popup;
			ManualTreeHelper.SetLogicalView(popup, popupWindowLogical);
			SaveNotesInWindowHelper.SetEnabled(popup, true);

			SaveNotesInWindowHelper.SetPlayer(popup, data.Psd.Player);
			// The offsets shift the window left 50 and up 75 from the cursor, kept within the
			// monitor.
			WindowPositionHelper.SetToOpenNearMouseToFitMonitor(popup, -50, -75);

			PopupHelper.SetIsMainPopup(popup, true);
			PopupHelper.SetPlayer(popup, data.Player);
			InitializePopup(popup, popupWindowLogical, popupViewLogical, firstSelectedTabIndex);

			popup.Topmost = true;//делает окно поверх других всегда
			// Shown only after every view is attached and the first tab is built.
			popup.Show();

			return popup;
		}

		public static FrameworkElement InitializePopup(this FrameworkElement parentView, FrameworkElementLogical parentViewLogical,
			FrameworkElementLogical popupViewLogical, int firstSelectedTabIndex = 0)
		{
			// Creates and attaches the tab control's root view but does not build its content;
			// firstSelectedTabIndex must be a valid index into popupViewLogical.Children.
			FrameworkElement popupView = popupViewLogical.AddRootViewToParent(parentView, parentViewLogical);
			var popupTabControl = (TabControl)popupView;

			// Tabs other than the start tab are only queued at this point, so selecting one builds
			// whatever has not yet run.
			popupTabControl.SelectionChanged += (s, e) =>
			{
				BuildVisualTreeOnSelectionChanged(popupTabControl.SelectedItem.Cast<TabItem>());
			};
			
			foreach (var statPageViewLogical in popupViewLogical.Children)
			{
				// Each tab gets its view, then its stat page root view goes inside it, so every
				// tab exists before any content is built.
				var statPageRootView = statPageViewLogical.AddRootViewToParent(popupView, popupViewLogical);
				if (statPageViewLogical.FirstChild != null)
					statPageViewLogical.FirstChild.AddRootViewToParent(statPageRootView, statPageViewLogical);
			}
			var firstTabItem = popupViewLogical.Children[firstSelectedTabIndex];
			(popupView.Cast<ItemsControl>().Items[firstSelectedTabIndex] as FrameworkElement).BuildVisualTree(firstTabItem.FirstChild);
	
			//Порядок прогрузки вложеннных элементов StatPageView: вертикальный сверху вниз
			for (int i = 0; i < popupViewLogical.Children.Count; i++)
			{
				if (i != firstSelectedTabIndex)
				{
					var statPageLogical = popupViewLogical.Children[i].FirstChild.Cast<StatPageViewLogical>();
					if (statPageLogical != null && popupTabControl.Items.Count > i)
					{
						var tabitemView = popupTabControl.Items[i].Cast<TabItem>().Content.Cast<FrameworkElement>();
						foreach (var statPageItemLogical in statPageLogical.Children)
						{
							// Background priority lets the window show and respond first; each
							// stat page item is its own dispatcher task, run in list order.
							DispatcherHelper.Invoke(() => { tabitemView.BuildVisualTree(statPageItemLogical); }, System.Windows.Threading.DispatcherPriority.Background);
						}
					}
				}
			}
			return popupView;
		}

		/// <summary>
		/// The tab's attached logical view is its tab model, and its first child is the stat page.
		/// BuildNotInitializedChildren skips items that background tasks have already built, so
		/// items are not built twice.
		/// </summary>
		private static void BuildVisualTreeOnSelectionChanged(TabItem tabItem)
		{
			if (tabItem == null)
				return;
			var statPageLogical = ManualTreeHelper.GetLogicalView(tabItem).FirstChild.Cast<StatPageViewLogical>();
			if (statPageLogical != null)
			{
				var statPageRootView = (FrameworkElement)tabItem.Content;
				DispatcherHelper.Invoke(() => { statPageRootView.BuildNotInitializedChildren(statPageLogical); }, System.Windows.Threading.DispatcherPriority.Normal);
			}
		}
	}
}
