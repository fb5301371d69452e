/*
 * Sends usage telemetry to Application Insights through one shared TelemetryClient. The static
 * constructor fills the client's context once with a fresh session id, a machine fingerprint as
 * user id, the app version, OS, language and screen size. It also subscribes to
 * application-closing and manual-import events, so those are tracked without callers doing
 * anything. Callers add context properties with SetContextProperty and send events with
 * TrackEvent, which turns alternating name/value arguments into metrics, or with TrackEventOnce,
 * which drops repeats of an event name within the process. The classes below hold the property,
 * metric and event name strings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using Common;
using Common.CompositeEvents;
using static Common.Workflow;
using ZenreVex.Hud;
using ZenreVex.Import;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Extensibility.Implementation;

namespace ZenreVex.Telemetry
{
    public class Telemetric
    {
        public static TelemetryClient Main;
        /// <summary>
        /// Holds the names already sent by TrackEventOnce. It lives only in memory, so "once" means
        /// once per process run.
        /// </summary>
        public static HashSet<string> TrackedOneTimeEvents;

        /// <summary>
        /// Runs on first use of any static member of Telemetric, so the context and the event
        /// subscriptions exist before the first event is sent.
        /// </summary>
        static Telemetric()
        {
            TrackedOneTimeEvents = new HashSet<string>();

            Main = new TelemetryClient { InstrumentationKey = "YOUR_INSTRUMENTATION_KEY" };
            // A new GUID is made per process, so each run of the application counts as its own
            // session.
            Main.Context.Session.Id = Guid.NewGuid().ToString();
            Main.Context.User.Id = new FingerPrintProvider().GetFingerPrint();
            // The account id is the same fingerprint value as the user id.
            Main.Context.User.AccountId = Main.Context.User.Id;
            Main.Context.Component.Version = VersionProvider.VersionString.ToString();
            // InstalledUICulture is the language the OS was installed with, not the current user's
            // UI language.
            Main.Context.Device.Language = CultureInfo.InstalledUICulture.Name;

            Main.Context.Device.OperatingSystem = Environment.OSVersion.VersionString;
            // Reported as width "x" height in WPF device-independent units, e.g. "1920x1080".
            Main.Context.Device.ScreenResolution = SystemParameters.PrimaryScreenWidth + "x" + SystemParameters.PrimaryScreenHeight;
            SetContextProperty(TeleProperties.FingerPrint, new FingerPrintProvider().GetFingerPrint());

            // Sends the closing event with the HUD properties, then flushes so buffered telemetry
            // goes out before the process exits.
            EventAggregator.GetEvent<ApplicationClosing>().Subscribe(x =>
            {
                Main.TrackEvent(TeleEvents.ApplicationClosing, HudTelemetry.GetProperties());
                Main.Flush();
            });

            EventAggregator.GetEvent<ManualImportStarted>().Subscribe(x =>
            {
                Main.TrackEvent(TeleEvents.ImportStarted);
            });
        }

        /// <summary>
        /// Returns the client so calls can be chained. Properties set here are attached to every
        /// item sent afterward.
        /// </summary>
        public static TelemetryClient SetContextProperty(string property, object value)
        {
            // Every value is stored as its string form; a null value is stored as null.
            Main.Context.Properties[property] = value?.ToString();
            return Main;
        }

        /// <summary>
        /// Properties are not attached to the event here. Only the metrics built from the
        /// alternating arguments are sent.
        /// </summary>
        public static TelemetryClient TrackEvent(string eventName, params object[] metrics)
        {
            Main.TrackEvent(eventName, null, GetMetricsDictionary(metrics));
            return Main;
        }

        /// <summary>
        /// The name is recorded before sending. A repeated call with the same name returns
        /// silently, even if its properties or metrics differ.
        /// </summary>
        public static void TrackEventOnce(string eventName, Dictionary<string, string> properties = null, Dictionary<string, double> metrics = null)
        {
            if (TrackedOneTimeEvents.Contains(eventName))
                return;

            TrackedOneTimeEvents.Add(eventName);
            Main.TrackEvent(eventName, properties, metrics);
        }

        /// <summary>
        /// Returns null for no arguments, so TrackEvent then sends an event with no metrics.
        /// </summary>
        private static Dictionary<string, double> GetMetricsDictionary(object[] metrics)
        {
            if (metrics == null || metrics.Length == 0)
                return null;

            var dictionary = new Dictionary<string, double>();
            // Arguments must alternate name, value, so their count must be even. For example,
            // ("Total hands", 120, "Errors count", "3") gives {"Total hands": 120, "Errors count":
            // 3}. Repeating a name makes Dictionary.Add throw ArgumentException.
            for (int i = 0; i < metrics.Length; i += 2)
                dictionary.Add((string)metrics[i], Convert.ToDouble(metrics[i + 1], CultureInfo.InvariantCulture));

            return dictionary;
        }
    }

    /// <summary>
    /// Keys for SetContextProperty. The string values are the names stored in telemetry, so
    /// changing one separates its data from items sent under the old name.
    /// </summary>
    public class TeleProperties
    {
        #region Telemetria properties keys

        public static string FingerPrint = "Finger print";
        public static string SerialKey = "Serial key";
        public static string PosgressPasswordType = "Postgress password";
        public static string HasActiveTrial = "Has active trial";
        public static string HasExpiredTrial = "Has expired trial";
        public static string HasSerialKey = "Has Serial Key";
        public static string HasActiveSubscription = "Has active subscription";
        public static string HasExpiredSubsctiption = "Has expired subscription";
        public static string NLMaxBB = "NL max bb";
        public static string LimMaxBB = "LIM max bb";
        public static string TrnyMaxBuyIn = "Tourney max buy-in";
        public static string SideTrackerAIDatabase = "Side tracker ai database";
        public static string SideTrackerDatabase = "Side tracker database";
		public static string IsImporting = "Is importing";
        public static string PgVersion = "PostgreSQL version";

        public static string UsesPokerMaster = "Uses PokerMaster";
        public static string HasActivePokerMasterSubscription = "Has Active PokerMaster subscription";
        public static string HasActivePokerMasterTrial = "Has Active PokerMaster trial";
        public static string HasExpiredPokerMasterTrial = "Has Expired PokerMaster trial";
        public static string PokerMasterSubscriptionType = "PokerMaster subscription type";

        #endregion
    }

    /// <summary>
    /// Metric names. Each pairs with a numeric value in the name slots of TrackEvent's alternating
    /// arguments.
    /// </summary>
    public class TeleMetrics
    {
        #region Telemetria metrics keys

        public static string ApplicationLoadingTimeSec = "App loading (sec)";
        public static string PlayersInDatabaseCount = "Player in db count";
        public static string FirstActivePlayerHandsCount = "First active player hands count";
        public static string SecondActivePlayerHandsCount = "Second active player hands count";
        public static string ThirdActivePlayerHandsCount = "Third active player hands count";
        public static string ReplayerCustomProfilesCount = "Replayer custom profiles count";
        public static string HandsInDatabaseTotal = "Hands in db total";
        public static string TrialDaysLeft = "Trial days left";
        public static string DaysSubscriptionLeft = "Days subscription left";
        public static string DaysWhenSubscriptionExpired = "Days subscription expired";

        public static string DaysPokerMasterSubscriptionLeft = "Days PokerMaster subscription left";
        public static string DaysPokerMasterTrialLeft = "Days PokerMaster trial left";

        public static string MaxTablesCount = "Max tables count";
        public static string MostOftenTablesCount = "Most often tables count";
        public static string MainRoom = "Main room";
        public static string HandsPerSecond = "Hands per second";
        public static string TotalHands = "Total hands";
        public static string ErrorsCount = "Errors count";
        public static string AvailableMemoryMb = "Available memory (mb)";
        public static string UsedMemoryMb = "Used memory (mb)";
        public static string ConvertionFromOldTime = "Convertion from old (ms)";

        #endregion
    }

    /// <summary>
    /// Event names for TrackEvent and TrackEventOnce. ApplicationClosing and ImportStarted are also
    /// sent by the static constructor's subscriptions.
    /// </summary>
    public class TeleEvents
    {
        public static string ApplicationStarted = "Application started";
        public static string MainWindowLoaded = "Main window loaded";
        public static string ConnectionToDbFailedOnStartUp = "Connection to db failed on startup";
        public static string StartupDbDialogFailed = "Database dialog failed on startup";
        public static string LoadingShutdownTimerElapsed = "Loading shut down timer elapsed";
        public static string ApplicationClosing = "Application closing";
        public static string HudShown = "Hud shown";
        public static string EditorOpened = "Editor opened";
        public static string FilterEditorOpened = "Filter editor opened";
        public static string CustomFilterTested = "Custom filter tested";
        public static string CustomFilterShownInEditorPreview = "Custom filter shown in editors preview";
        public static string ImportFromSideDatabaseStarted = "Import from side database started";
        public static string ImportStarted = "Import started";
        public static string LightImportCompleted = "Light import completed";
        public static string LightImportStopped = "Light import stopped";
        public static string BuildStatsCompleted = "Build stats completed";
        public static string BuildStatsStopped = "Build stats stopped";
        public static string MemoryLimitReahed = "Memory limit reached";
        public static string RunNotFromAdmin = "Run not from admin";
    }

    public class SessionMetrics
    {
    }
}
