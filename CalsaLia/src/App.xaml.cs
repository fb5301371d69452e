// ReSharper disable once CheckNamespace

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Threading;
using Common;
using Gurock.SmartInspect;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Telemetry;

namespace CalsaLia
{
    public partial class App
    {
        /// <summary>
        /// Runs startup in a fixed order: apply the configured culture, then three guards that stop
        /// the process (old .NET runtime, 32-bit OS without the bundled server directory, a second
        /// instance), then hook the exception handlers, register shared services and start loading.
        /// Each guard returns right after its shutdown call so none of the later steps run.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            LanguageHelper.OnPreviewApplicatonLoading();
            // Culture is changed only when a custom language is configured; en maps to en-US and
            // any other value maps to ru.
            if (ConfigLanguage.I.CustomLanguage != null)
            {
                var culture = ConfigLanguage.I.CustomLanguage == Languages.en 
                    ? "en-US" 
                    : "ru";

                Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
                // Without this override, WPF elements would format numbers and dates with their
                // default language and ignore the thread culture set above.
                FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement),
                    new FrameworkPropertyMetadata(
                        XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
            }

            // Below 4.6, the only UI shown is a modal prompt. Clicking the hyperlink opens it with
            // the system handler and shuts down. Closing the window instead falls through to the
            // shutdown below.
            if (!DotNetVersionHelper.Is46RCOrHigher())
            {
                var hyperlink = new Hyperlink(new Run(".Net Framework 4.6")) { NavigateUri = new Uri("http://www.google.com/?gws_rd=cr,ssl&ei=CJxOVuD1IYKLuwSsm4CACw#q=.net+framework+4.6") };
                hyperlink.RequestNavigate += (sender, e1) =>
                {
                    Process.Start(e1.Uri.ToString());
                    ApplicationHelper.ShutDown();
                };

                new Window
                {
                    Content = new TextBlock
                    {
                        FontSize = 18,
                        Margin = new Thickness(20),
                    }.WithInlines(new Run("Please, install "), hyperlink),
                    SizeToContent = SizeToContent.WidthAndHeight,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                }.ShowDialog();

                // The null check guards the case where the hyperlink handler has already torn the
                // application down.
                if (Application.Current != null)
                    Application.Current.Shutdown();

                return;
            }

            // A 32-bit OS is accepted only when the directory
            // PgBundledServerHelper.PgsqlBinDirectory exists.
            if (!Environment.Is64BitOperatingSystem && !Directory.Exists(PgBundledServerHelper.PgsqlBinDirectory))
            {
                MessageBox.Show("32bit OS is not supported by this instanse. Please, download 32bit installer of CalsaLia");
                ApplicationHelper.ShutDown();
                return;
            }

            // A second copy shows a message and exits before any handler or service is registered.
            if (ApplicationInstanceHelper.IsAnotherInstanceExisted(5000))
            {
                MessageBox.Show("Another process of \"CalsaLia.exe\" running.");
                Current.Shutdown();
                return;
            }


            // UI-thread exceptions go to MainDispatcher_UnhandledException. Monitor-reported and
            // unobserved task exceptions share UnhandledExceptionMonitor_UnhandledException. Both
            // handlers use IsUnhandledExceptionCatched so that only the first report is shown.
            Dispatcher.UnhandledException += MainDispatcher_UnhandledException;
            UnhandledExceptionMonitor.UnhandledException += UnhandledExceptionMonitor_UnhandledException;

            TaskScheduler.UnobservedTaskException += (sender, args) => UnhandledExceptionMonitor_UnhandledException(args.Exception);


            // These services are registered before LoadAndExecuteAsync starts, so loading runs
            // with them already in place.
            Workflow.RegisterInstance(Current.Dispatcher);
            Workflow.RegisterInstance<IMessageDialogService>(new MessageDialogService());

            Workflow.RegisterInstance(new GCNotifier(new ZenreVex.Common.GCLogger(), 50));

            // With OnExplicitShutdown, closing the splash screen before the main window opens does
            // not end the application. Only an explicit Shutdown call ends it.
            Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            // This async void call is not awaited, so OnStartup returns while loading goes on
            // through the dispatcher.
            LoadAndExecuteAsync();
        }


        /// <summary>
        /// Sets the shared flag first, so a later dispatcher exception from the same failure is
        /// swallowed instead of reported again. During shutdown it only logs. Otherwise it logs,
        /// tracks the error as fatal, shows the dialog and shuts down.
        /// </summary>
        private void UnhandledExceptionMonitor_UnhandledException(Exception ex)
        {
            ApplicationHelper.IsUnhandledExceptionCatched = true;

            if (ApplicationHelper.IsShuttingDown)
                LogSessions.Main.LogException("Unhanlded exception while shutting down in a background thread", ex);
            else
            {
                LogSessions.Main.LogException("Unhandled exception in background thread", ex, Level.Fatal);
                Telemetric.Main.TrackException(ex, new Dictionary<string, string>
                {
                    {"Is Fatal", "true"}
                });

                // Telemetry is flushed before the modal dialog and the shutdown, so the fatal
                // report is sent even if the process ends early.
                Telemetric.Main.Flush();

                // The dialog runs at Send priority. When a waitable result comes back, this thread
                // blocks until the dialog closes, so ShutDown cannot start while the dialog is
                // still open.
                DispatcherHelper
                    .InvokeIfNotSTA(() =>
                    {
                        new CriticalErrorDialogWindow
                        {
                            DataContext = new CriticalErrorDialogViewModel(ex),
                            Topmost = true
                        }.ShowDialog();
                    }, DispatcherPriority.Send)?.Wait();

                ApplicationHelper.ShutDown();
            }
        }

        void MainDispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Exception ex = e.Exception;

            // The background handler may already have logged the error and shown the dialog.
            // Returning here prevents a second report and a second dialog for the same failure;
            // marked handled, the exception does not end the process before that path shuts down.
            if (ApplicationHelper.IsUnhandledExceptionCatched)
            {
                e.Handled = true;
                return;
            }

            // From here on, a background report of the same failure sees the flag and does
            // nothing.
            ApplicationHelper.IsUnhandledExceptionCatched = true;

            if (ApplicationHelper.IsShuttingDown)
            {
                LogSessions.Main.LogException("Unhanlded exception while shutting down in the main thread", ex);
                e.Handled = true;
                return;
            }

            LogSessions.Main.LogException("Unhandled exception in main thread", ex, Level.Fatal);
            Telemetric.Main.TrackException(ex, new Dictionary<string, string>
            {
                {"Is Fatal", "true"}
            });
            Telemetric.Main.Flush();

            // The exception is marked handled before the modal dialog, so the dispatcher does not
            // tear the process down while the user is reading it.
            e.Handled = true;

            new CriticalErrorDialogWindow
            {
                DataContext = new CriticalErrorDialogViewModel(ex),
                Topmost = true
            }.ShowDialog();

            ApplicationHelper.ShutDown();
        }

        /// <summary>
        /// Because this method is async void, an exception thrown after the await is raised on the
        /// dispatcher and reaches MainDispatcher_UnhandledException.
        /// </summary>
        private async void LoadAndExecuteAsync()
        {
            Telemetric.TrackEvent(TeleEvents.ApplicationStarted);

            var splashScreenViewModel = new SplashScreenViewModel();
            Window splashScreen = new SplashScreen {DataContext = splashScreenViewModel};

            splashScreen.Show();

            Stopwatch sw = Stopwatch.StartNew();
            // This step runs synchronously on the UI thread after the splash is shown; its
            // duration is reported as the ConvertionFromOldTime metric.
            ModelModule.LoadProtoMetadata();
            sw.Stop();
            Telemetric.Main.TrackMetric(TeleMetrics.ConvertionFromOldTime, sw.ElapsedMilliseconds);

            // Loader reports progress through the splash view model. A false result shuts down
            // without opening the main window.
            bool isLoadingSucceeded = await Loader.LoadAsync(splashScreenViewModel);
            if (isLoadingSucceeded)
            {
                splashScreen.Close();

                Window window = new MainWindow {DataContext = new MainWindowViewModel()};
                window.Show();
            }
            else
                ApplicationHelper.ShutDown();
        }
    }
}
