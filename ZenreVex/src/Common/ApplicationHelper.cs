/*
 * Coordinates application shutdown. ShutDown guards re-entry with IsShuttingDown, closes every
 * window and may show a ShutDownWindow when the PsdCache reports changes since auto import. It
 * then hands off to ShutDownExecute. That method publishes ApplicationClosing, stops the bundled
 * database server if it is active, disposes the GCNotifier and finally calls Application.Shutdown.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Database;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Common
{
	public class ApplicationHelper
	{
		public static bool IsShuttingDown;

		public static bool IsUnhandledExceptionCatched;

		public static void ShutDown()
		{
			LogSessions.Main.EnterMethod("ApplicationHelper.ShutDown");
			// Once the flag is set, a repeated call only logs a warning and returns.
			if (IsShuttingDown)
			{
				LogSessions.Main.LogWarning("Trying to shutdown when IsShuttingDown == true");
				LogSessions.Main.LeaveMethod("ApplicationHelper.ShutDown");
				return;
			}
			IsShuttingDown = true;
			LogSessions.Main.LogMessage("Shutting down. IsMainThread = " + DispatcherHelper.IsMainThread());
			DispatcherHelper.InvokeIfNotSTA(delegate
			{
				CloseAllWindows();
				// IsInitialized is checked before Get, and a null cache counts as unchanged
				// through ?? false.
				if (Workflow.IsInitialized<PsdCache>() && (Workflow.Get<PsdCache>()?.HasChangedAfterAutoImport() ?? false))
				{
					new ShutDownWindow().Show();
				}
			});
			// On the main thread, the rest of the shutdown runs as a background task so the UI
			// thread is not held by the server stop; elsewhere it runs inline.
			if (DispatcherHelper.IsMainThread())
			{
				Task.Factory.StartNew(ShutDownExecute);
			}
			else
			{
				ShutDownExecute();
			}
			LogSessions.Main.LeaveMethod("ApplicationHelper.ShutDown");
		}

		private static void ShutDownExecute()
		{
			LogSessions.Main.EnterMethod("ApplicationHelper.ShutDownExecute");
			IEventAggregator eventAggregator = Workflow.EventAggregator;
			if (eventAggregator != null)
			{
				eventAggregator.GetEvent<global::Common.CompositeEvents.ApplicationClosing>().Publish(null);
			}
			// Subscribers have already been notified of closing before the server is stopped.
			if (PgBundledServerHelper.IsServerActive(ConfigDbServer.I.DataDirectory, LogSessions.Database))
			{
				LogSessions.Database.LogMessage("Stopping bundled server");
				PgBundledServerHelper.StopServer(ConfigDbServer.I.DataDirectory, LogSessions.Database);
				LogSessions.Database.LogMessage("BundledServerStopped");
			}
			DispatcherHelper.InvokeIfNotSTA(delegate
			{
				Workflow.Get<GCNotifier>()?.Dispose();
				Application.Current.Shutdown();
			});
			LogSessions.Main.LeaveMethod("ApplicationHelper.ShutDownExecute");
		}

		public static void CloseAllWindows()
		{
			// Closing a window removes it from Application.Current.Windows, so iterating backwards
			// avoids skipping entries; swallowed exceptions let the remaining windows still close.
			for (int index = Application.Current.Windows.Count - 1; index >= 0; index--)
			{
				try
				{
					Application.Current.Windows[index]?.Close();
				}
				catch (Exception)
				{
				}
			}
		}
	}
}
