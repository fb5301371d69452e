/*
 * Provides SmartInspect log sessions. Named sessions are created once in the static constructor.
 * Per-table, per-window, per-player-and-table and per-connection sessions are created on demand
 * and cached, so each key reuses one session. Enable must run first: it points SmartInspect at a
 * pipe and a rotating file, applies the current ConfigLogging, and subscribes so later changes
 * reset the Active flags. RemoveSession takes a table or player-and-table session out of its
 * cache.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Common;
using Gurock.SmartInspect;
using CalsaLia.PokerMasterCore.Services;
using ZenreVex.Config;
using ZenreVex.Poker;
using CalsaLiaLive;
using Si = Gurock.SmartInspect.SiAuto;

namespace ZenreVex.Common {
    public class LogSessions
    {
        public static SessionAdvanced Main;
        public static SessionAdvanced Network;
        public static SessionAdvanced Import;
		public static SessionAdvanced AutoImport;
		public static SessionAdvanced Database;
		public static SessionAdvanced UserActions;
		public static SessionAdvanced Hud;
		public static SessionAdvanced Config;
		public static SessionAdvanced Replayer;
		public static SessionAdvanced RangeResearch;
		public static SessionAdvanced Notes;
		public static SessionAdvanced Editor;
		public static SessionAdvanced FilterEditor;
		public static SessionAdvanced SideSoftwareMessages;
		public static SessionAdvanced TrafficSniffer;
		public static SessionAdvanced PokerMaster;
		public static SessionAdvanced Live;
		static Dictionary<string, SessionAdvanced> tables;
		static Dictionary<IntPtr, SessionAdvanced> tablesHudSas;
		static Dictionary<NickTableStruct, SessionAdvanced> nickTableSas;
		static Dictionary<SourceDestination, SessionAdvanced> pokerMasters;
		public static string LogsDirectory;

		/// <summary>
		/// lockObj is set here because its declaration has no initializer, and locking a null
		/// reference throws.
		/// </summary>
		static LogSessions()
		{
			Editor = new SessionAdvanced(Si.Si, "Editor");
			FilterEditor = new SessionAdvanced(Si.Si, "FilterEditor");
			SideSoftwareMessages = new SessionAdvanced(Si.Si, "Messages");
			TrafficSniffer = new SessionAdvanced(Si.Si, "TrafficSniffer");
			PokerMaster = new SessionAdvanced(Si.Si, "PokerMaster");
			Live = new SessionAdvanced(Si.Si, "Live");

			tables = new Dictionary<string, SessionAdvanced>();
			tablesHudSas = new Dictionary<IntPtr, SessionAdvanced>();
			nickTableSas = new Dictionary<NickTableStruct, SessionAdvanced>();
			pokerMasters = new Dictionary<SourceDestination, SessionAdvanced>();

			// This is resolved from the current directory when the type loads, so a working
			// directory of C:\App sends logs to C:\App\logs.
			LogsDirectory = Environment.CurrentDirectory + @"\logs";
			lockObj = new object();
			Hud = new SessionAdvanced(Si.Si, "Hud");
			Config = new SessionAdvanced(Si.Si, "Config");
			Replayer = new SessionAdvanced(Si.Si, "Replayer");
			RangeResearch = new SessionAdvanced(Si.Si, "RangeResearch");
			Notes = new SessionAdvanced(Si.Si, "Notes");

			Main = new SessionAdvanced(Si.Si, "Main");
			Network = new SessionAdvanced(Si.Si, "Network");
			Import = new SessionAdvanced(Si.Si, "Import");
			AutoImport = new SessionAdvanced(Si.Si, "AutoImport");
			Database = new SessionAdvanced(Si.Si, "Database");
			UserActions = new SessionAdvanced(Si.Si, "UserActions");
		}

		public static void Enable()
		{
			// initialize logger
			Si.Si.AppName = "CalsaLia";
			string logDir = LogsDirectory;
			DirectoryHelper.CreateIfNotExists(logDir);
			string logFile = logDir + "\\logs.sil";
			// This is a SmartInspect connection string: a pipe connection plus a log file capped
			// at 1000MB and rotated weekly.
			Si.Si.Connections = $"pipe(), file(filename=\"{logFile}\", maxsize=\"1000MB\", rotate=weekly)";
			Si.Si.Enabled = true;

			Si.Main.ClearAll();
			// Calling the handler once applies the current settings now; the subscription handles
			// later changes.
			OnConfigLoggingOnChanged(ConfigLogging.I);
			Workflow.EventAggregator.GetEvent<global::Common.CompositeEvents.SingletonChanged<ConfigLogging>>().Subscribe(OnConfigLoggingOnChanged);
		}

		static void OnConfigLoggingOnChanged(ConfigLogging config)
		{
			// GetTableSession and GetSession(string) add to these dictionaries under the same
			// lock, and enumerating one while it is being added to would throw.
			lock (lockObj)
			{
				tables.Values.ForEach(x => x.Active = ConfigLogging.I.EnableHudLogging);
				tablesHudSas.Values.ForEach(x => x.Active = ConfigLogging.I.EnableHudLogging);
				nickTableSas.Values.ForEach(x => x.Active = ConfigLogging.I.EnableHudLogging);
			}

			// The Active flags come from ConfigLogging.I; the passed config is only written to the
			// log.
			Main.LogString("ConfigLogging", JsonHelper.Serialize(config));
			AutoImport.Active = ConfigLogging.I.EnableAutoImportLogging;
			Database.Active = ConfigLogging.I.EnableDatabaseLogging;
			Hud.Active = ConfigLogging.I.EnableHudLogging;
			PokerMaster.Active = ConfigLogging.I.IsPokerMasterLoggingEnabled;
		}

		public static void OnStart()
		{
            Main.LogObject("CurrentUICulture", Thread.CurrentThread.CurrentUICulture.ToString());
            Main.LogString("Default language", LanguageHelper.GetDefaultLanguage().ToString());
            Main.LogString("Current Language", ConfigLanguage.I.Language.ToString());
            Main.LogSystem();//just in case tray icon freeze. This can help find if it happen when PC power down or at CalsaLia start
            Main.LogString("Version", FileVersionInfo.GetVersionInfo("CalsaLia.exe").FileVersion);
            Main.LogObject("CurrentCulture", Thread.CurrentThread.CurrentCulture.ToString());
		}

		static object lockObj;
		/// <summary>
		/// Returns the cached session for this player and table, or creates one named
		/// "nickname,table" whose Active follows EnableHudLogging.
		/// </summary>
		public static SessionAdvanced GetSession(NicknameRoom player, string tableName)
		{
            var key = new NickTableStruct
            {
                player = player,
                table = tableName,
            };
			if (nickTableSas.TryGetValue(key, out var value)) {
				return value;
			}

			value = new SessionAdvanced(Si.Si, player.Nickname + "," + tableName) {
				Active = ConfigLogging.I.EnableHudLogging
			};
			nickTableSas.Add(key, value);
			return value;
		}

		public static SessionAdvanced GetPokerMasterSession(PacketReceivedEventArgs e) {
			SessionAdvanced session;
			// Connection sessions use their own lock, not lockObj, and the config-change handler
			// does not touch them.
			lock (pokerMasters) {
				var key = new SourceDestination(e.IPSource, e.Source.Port, e.IPDestination, e.Destination.Port);
				if (!pokerMasters.TryGetValue(key, out session)) {
					string name = $"PM {key.IPSource}:{key.PortSource}->{key.PortDestination}";
					pokerMasters[key] = session = new SessionAdvanced(Si.Si, name);
				}

				return session;
			}
		}

		public static SessionAdvanced GetTableSession(IntPtr tableHwnd)
		{
			SessionAdvanced value;

			lock(lockObj) {
				if (!tablesHudSas.TryGetValue(tableHwnd, out value)) {
					value = new SessionAdvanced(Si.Si, tableHwnd.ToString()) {
						Active = ConfigLogging.I.EnableHudLogging
					};
					tablesHudSas.Add(tableHwnd, value);
				}
			}

			return value;
		}

		public static SessionAdvanced GetSession(string tableName)
		{
			SessionAdvanced value;

			lock(lockObj) {
				// Dictionary keys cannot be null, so every null name shares this one fallback
				// session.
				tableName = tableName ?? "Null TableNameMask";
				if (!tables.TryGetValue(tableName, out value)) {
					value = new SessionAdvanced(Si.Si, tableName) {
						Active = ConfigLogging.I.EnableHudLogging
					};
					tables.Add(tableName, value);
				}
			}

			return value;
		}

		public static void RemoveSession(Session ses)
		{
			lock (lockObj) {
				// Searches tables first and stops on a hit, otherwise tries nickTableSas; window
				// and connection sessions are never searched, and ses must be a SessionAdvanced or
				// the cast throws.
				if (tables.RemoveFirstValue((SessionAdvanced) ses)) { return; }
				nickTableSas.RemoveFirstValue((SessionAdvanced) ses);
			}
		}

		/// <summary>
		/// As a struct key it compares field by field, so lookups match when the table name and the
		/// NicknameRoom are equal by NicknameRoom's own equality.
		/// </summary>
		struct NickTableStruct
		{
			public NicknameRoom player;
			public string table;
		}
    }
}
