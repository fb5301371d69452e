/*
 * Starts the application in two ways, and both share the same logging and module setup.
 * ComponentLoad is a short synchronous path: it makes sure the bundled database server is running,
 * sets the connection provider, then loads metadata and the core module. LoadAsync is the full
 * startup. It checks for administrator rights, runs first-run updates, and prepares and updates
 * the database. It then initializes the core module and connects to the server through the
 * encrypted sender. Next it checks the client version and stores license or trial answers in
 * static providers. It returns false wherever startup must stop, and true only after the live
 * module has initialized.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.Providers;
using ZenreVex.Database;
using ZenreVex.Live;
using ZenreVex.Model;
using ZenreVex.PokerMaster;
using ZenreVex.Telemetry;
using ClientServerCommon;

namespace ZenreVex
{
	public class Loader
	{
		/// <summary>
		/// Restarted by every LoadAsync call, so it measures time from the start of the latest
		/// load; ComponentLoad never starts it.
		/// </summary>
		public static Stopwatch LoadingClock;

		public static void ComponentLoad()
		{
			LogSessions.Enable();
			LogSessions.OnStart();

			var commonModule = new CommonModule();
			commonModule.Initialize();
			// The server is started only when the check reports it inactive, so calling this when
			// the server is already running does not start a second one.
			var bundledServerActive = PgBundledServerHelper.IsServerActive(ConfigDbServer.I.DataDirectory, LogSessions.Database);
			if (!bundledServerActive)
			{
				PgBundledServerHelper.StartServer(ConfigDbServer.I.DataDirectory, ConfigDbServer.I.BundledServerConnection.Port);
			}

			// Both load paths assign this provider before the core module initializes.
			ConnectionProvider.IConnectionProvider = ConfigDbServer.I;

			ModelModule.LoadProtoMetadata();

			var coreModule = new ZenreVexModule();
			coreModule.Initialize();
			// In both paths this runs only after the core module's Initialize has finished.
			ZenreVexModule.OverrideMetadata();
		}

		/// <summary>
		/// Reports progress through the observer. Returns false without an exception in three
		/// cases: the process is not elevated, the server marks this version unsupported, or a
		/// required update is downloaded.
		/// </summary>
		public static async Task<bool> LoadAsync(ILoadStatusObserver observer)
		{
			LoadingClock = Stopwatch.StartNew();

			LogSessions.Enable();
			LogSessions.OnStart();

			// Without administrator rights the application shuts down and the start goes no further.
			if (!WindowsRolesHelper.IsAdministrator())
			{
				MessageBox.Show("Please, start application from Administrator. (Right click on calsalia's icon -> Run as Administrator)");
				Telemetric.Main.TrackEvent(TeleEvents.RunNotFromAdmin);
				ApplicationHelper.ShutDown();
				return false;
			}
			
			// These first-run updates run before any database work, so they happen even if the
			// connection later fails.
			UpdateFirstRunner.Run(new Update3_1_17());
			UpdateFirstRunner.Run(new UpdateFirstGameType());
			
			observer.OnStatusChanged("Connecting to database...");

			// Both configurations are written as JSON before the first connection attempt.
			LogSessions.Config.LogString("ConfigDbServer", JsonHelper.Serialize(ConfigDbServer.I));
			LogSessions.Config.LogString("ConfigGameTypes", JsonHelper.Serialize(ConfigGameTypes.I));
			await DatabaseLoader.LoadAsync(observer);

			if (!ConfigDbServer.I.IsUsingCustomServer)
			{
				// True only when the database exists but is not built. For example, an existing
				// but partly built database is dropped here and then recreated by the next step. A
				// missing database skips the drop and is simply created.
				var doCreateDatabase = await Task<bool>.Factory.StartNew(
					() => PgDatabaseHelper.DatabaseExists(ConfigDbServer.I.DatabaseName, ConfigDbServer.I.ServerConnection)
					   && !DatabaseService.IsBuilt(ConfigDbServer.I.ServerConnection, ConfigDbServer.I.DatabaseName));

				if (doCreateDatabase)
				{
					PgDatabaseHelper.DropDatabase(ConfigDbServer.I.ServerConnection, ConfigDbServer.I.DatabaseName);
				}

				await DatabaseLoader.CreateDatabaseIfNotExists(ConfigDbServer.I.DatabaseName, ConfigDbServer.I.ServerConnection, observer);
			}

			ConnectionProvider.IConnectionProvider = ConfigDbServer.I;
			// Runs on a worker thread and is awaited, so the schema is current before the version
			// query below.
			await Task.Factory.StartNew(DatabaseService.UpdateDatabase);

			var version = PgDatabaseHelper.GetVersion();
			LogSessions.Database.LogString("PostgreSQL version", version);
			Telemetric.SetContextProperty(TeleProperties.PgVersion, version);

			observer.OnStatusChanged("Loading application...");
			// Module initialization runs off the calling thread. OverrideMetadata runs only after
			// the await, once Initialize has completed.
			await Task.Factory.StartNew(() =>
				{
					var coreModule = new ZenreVexModule();
					coreModule.Initialize();
				});
			ZenreVexModule.OverrideMetadata();
			// The observer is put into its disconnected state here and only returns to the
			// connected state after the key exchange succeeds.
			observer.OnConnectionLost();

			var sender = Workflow.Get<EncryptedMessageSender>();
			// The instance obtained above is registered, so later lookups through Workflow share
			// this sender and its Decryptor.
			Workflow.RegisterInstance(sender);

			await sender.RequestKeyUntilConnectedAsync(observer);
			observer.OnReconnected();
			LogSessions.Main.LogMessage("Connected to server");

			var versionInfo = await sender.RequestUntilConnectedAsync(new VersionInfoRequest { CurrentClientVersion = VersionProvider.VersionString.ToString() }, observer);

			if (versionInfo.IsUnsupported)
			{
				observer.OnStatusChanged(ZenreVex.Properties.MainWindow.UnsupportedVersion);
				// Keeps the unsupported-version message visible for three seconds before startup
				// stops.
				await Task.Delay(3000);
				return false;
			}

			// A required update triggers a download only when the server's current version differs
			// from this client's version string.
			if (versionInfo.IsRequired
			&& versionInfo.CurrentVersion != VersionProvider.VersionString.ToString())
			{
				observer.OnStatusChanged(ZenreVex.Properties.MainWindow.DownloadingRequiredUpdate);
				await UpdateHelper.DownloadAndUpdate(new DownloadProgressObserver());
				return false;
			}

			// Version data is stored only after both version checks have passed.
			VersionProvider.VersionInfo = versionInfo;
			ExternalUrlProvider.ReadLinksFromVersionInfo(versionInfo);

			// The presence of a serial key chooses between the license request and the trial
			// request.
			if (SerialKeyProvider.SerialKey != null)
			{
				Telemetric.SetContextProperty(TeleProperties.HasSerialKey, true);
				var licenseAnswer = sender.RequestUntilConnectedAsync(new LicenseInfoRequest(), observer);

				LicenseProvider.LicenseInfoAnswer = await licenseAnswer;
				// Later reads of the subscription and trial data decode the answers with this
				// decryptor.
				LicenseProvider.Decryptor = sender.Decryptor;

				if (LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).IsActive)
				{
					Telemetric.SetContextProperty(TeleProperties.HasActiveSubscription, true);
					// An active subscription records the days remaining (end date minus now). The
					// else branch reverses the subtraction, so an expired one records days since
					// expiry, also as a positive number.
					Telemetric.Main.TrackMetric(TeleMetrics.DaysSubscriptionLeft, (LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).DateEnds - DateTime.Now).TotalDays);
				}
				else
				{
					Telemetric.SetContextProperty(TeleProperties.HasExpiredSubsctiption, true);
					Telemetric.Main.TrackMetric(TeleMetrics.DaysSubscriptionLeft, (DateTime.Now - LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).DateEnds).TotalDays);
				}

				ModelModule.RemoveHighlyLockedMultiEntities<HudProfile>();
				ModelModule.RemoveHighlyLockedMultiEntities<PopupProfile>();
				Telemetric.SetContextProperty(TeleProperties.NLMaxBB, LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).NlCashMaxBb);
				Telemetric.SetContextProperty(TeleProperties.LimMaxBB, LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).LimCashMaxBb);
				Telemetric.SetContextProperty(TeleProperties.TrnyMaxBuyIn, LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).MaxBuyinInCents);
			}
			else
			{
				Telemetric.SetContextProperty(TeleProperties.HasSerialKey, false);

				var trialInfoAnswer = sender.RequestUntilConnectedAsync(new TrialInfoRequest(), observer);

				LicenseProvider.TrialInfoAnswer = await trialInfoAnswer;
				LicenseProvider.Decryptor = sender.Decryptor;

				Telemetric.SetContextProperty(TeleProperties.HasActiveTrial, LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor).IsActive);
				Telemetric.SetContextProperty(TeleProperties.HasExpiredTrial, !LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor).IsActive);
				Telemetric.Main.TrackMetric(TeleMetrics.TrialDaysLeft, LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor).DaysLeft);
			}

			// This request is made in both branches and reuses LicenseProvider.Decryptor,
			// whichever branch set it.
			var pokerMasterLicenseAsync = sender.RequestUntilConnectedAsync(new PokerMasterLicenseRequest(), observer);
			var pokerMasterLicense = await pokerMasterLicenseAsync;

			PokerMasterLicenseProvider.PokerMasterLicenseAnswer = pokerMasterLicense;
			if (pokerMasterLicense != null)
			{
				pokerMasterLicense.Log(LogSessions.PokerMaster, LicenseProvider.Decryptor);
				// If TrialInfo returns null, both properties are set to null and the days metric
				// falls back to 0.
				Telemetric.SetContextProperty(TeleProperties.HasActivePokerMasterTrial, pokerMasterLicense.TrialInfo(LicenseProvider.Decryptor)?.IsActive);
				Telemetric.SetContextProperty(TeleProperties.HasExpiredPokerMasterTrial, !pokerMasterLicense.TrialInfo(LicenseProvider.Decryptor)?.IsActive);
				Telemetric.Main.TrackMetric(TeleMetrics.DaysPokerMasterTrialLeft, pokerMasterLicense.TrialInfo(LicenseProvider.Decryptor)?.DaysLeft ?? 0);

				var subscriptionInfo = pokerMasterLicense.PokerMasterSubscriptionInfo(LicenseProvider.Decryptor);
				if (subscriptionInfo != null)
				{
					// The relevance flag is set and saved only when subscription info is present.
					ConfigPokerMaster.I.IsRelevantToUser = true;
					ConfigPokerMaster.I.Save();
					Telemetric.SetContextProperty(TeleProperties.HasActivePokerMasterSubscription, subscriptionInfo.IsActive);
					Telemetric.SetContextProperty(TeleProperties.PokerMasterSubscriptionType, subscriptionInfo.IsHyper ? "HYPER" : "STANDARD");
					Telemetric.Main.TrackMetric(TeleMetrics.DaysPokerMasterSubscriptionLeft, subscriptionInfo.DaysLeft);
				}
			}
			else
			{
				LogSessions.PokerMaster.LogMessage("PokerMaster license is NULL");
			}

			// The live module initializes last, on the thread pool, and true is returned only
			// after it finishes.
			await Task.Run(() => new LiveModule().Initialize());

			return true;
		}		
	}
}
