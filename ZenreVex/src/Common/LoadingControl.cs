/*
 * Shows an indeterminate progress ring until an IRequireLoad source finishes loading on a
 * background task, then swaps in Content with a 200 ms fade. On first load it subscribes to
 * ReloadRequested, and each reload shows the ring again while Reload runs off the UI thread.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ObteTia;
using ObteTia.Controls;

namespace ZenreVex.Common
{
	public class LoadingControl : Border
	{
		public LoadingControl()
		{
			ProgressRing = new MaterialProgressRing { IsIndeterminate = true };
			Child = ProgressRing;
			Loaded += OnLoaded;
		}

		public MaterialProgressRing ProgressRing { get; set; }

		public bool IsDelayedLoadingPerformed { get; set; }

		public FrameworkElement Content { get; set; }

		public IRequireLoad IRequireLoad { get; set; }

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// Loaded can fire again when the control re-enters the visual tree, so the flag limits
			// the subscription and the load to once. IRequireLoad and Content must be set
			// beforehand.
			if (IsDelayedLoadingPerformed)
			{
				return;
			}
			IRequireLoad.ReloadRequested += OnReloadRequested;
			IsDelayedLoadingPerformed = true;
			Task.Factory.StartNew(delegate
			{
				IRequireLoad.Load();
			}).ContinueWith(task => DispatcherHelper.Invoke(delegate
			{
				// A failed load is logged; the content is shown with what it has.
				if (task.Exception != null)
					LogSessions.Main.LogException("in LoadingControl.Load", task.Exception);
				base.Child = Content.AnimateOpacity(200);
			}));
		}

		private async void OnReloadRequested()
		{
			base.Child = ProgressRing;
			await Task.Factory.StartNew(IRequireLoad.Reload);
			base.Child = Content.AnimateOpacity(200);
		}
	}
}
