/*
 * Runs live hands through the live path end to end. Captured datagrams or hand actions reach the
 * hub, which turns them into a hand and its text. The hub saves the text under the room, the
 * hand's date and the table, and imports it into the handhistory table. Each test starts on a
 * fresh database and reads stored hands back with a query. The first test goes through the real
 * UDP listener, and the other two call the hub directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using CalsaLia.Tests.Start;
using CalsaLiaLive.HandHistoryConverter;
using CalsaLiaLive.LiveActions;
using Common;
using Npgsql;
using Xunit;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.Hud;
using ZenreVex.Live;
using ZenreVex.ParseAndProcess;
using ZenreVex.PokerMaster;
using ZenreVex.Poker;

namespace CalsaLia.Tests.Live
{
    /// <summary>
    /// Live hands from the capture stand-in to the saved text and the database of .ci/run's
    /// PostgreSQL server. The PokerMaster licence answer is the licence-server stand-in's refusal
    /// (LicenseStartTests stores it) or none; both refuse the HUD of a cash hand and saving a hand
    /// without the hero.
    /// </summary>
    [Collection("Database")]
    public class LiveCaptureTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with a fresh database.
        /// </summary>
        public LiveCaptureTests()
        {
            DatabaseStartTests.UseFreshDatabase();
        }

        [Fact]
        public async Task CapturedHeroHand_IsSavedAsWpnText_AndImported_WithoutHud()
        {
            var config = ConfigPokerMaster.I;
            // The config instance is shared, so this run uses a free port and a new directory to
            // stay off other listeners and files.
            config.CapturePort = FreeUdpPort();
            config.HhDirectory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            new LiveModule().Initialize();
            // Initialize starts listening in the background, so the datagram is sent only once a
            // UDP listener is active on the port.
            while (!IPGlobalProperties.GetIPGlobalProperties().GetActiveUdpListeners().Any(x => x.Port == config.CapturePort))
                await Task.Delay(50);

            // The README's datagram: source and destination address and port, then the body.
            var header = new byte[] { 127, 0, 0, 1, 0x9c, 0x40, 127, 0, 0, 1, 0x1f, 0x90 };
            // The body is the hand serialized to JSON and is placed after the header.
            var datagram = header.Concat(Encoding.UTF8.GetBytes(JsonHelper.ToJson(LiveHands.ThreeSeatHand(2001)))).ToArray();
            using (var capture = new UdpClient())
                capture.Send(datagram, datagram.Length, new IPEndPoint(IPAddress.Loopback, config.CapturePort));

            string stored = null;
            // Import runs after the send returns. The database is polled every 50 ms, up to 200
            // times, which is about 10 seconds.
            for (int i = 0; i < 200 && stored == null; i++)
            {
                await Task.Delay(50);
                stored = StoredHand(2001);
            }
            var path = $"{config.HhDirectory}\\PokerMaster\\2024\\5\\6\\Table A.txt";
            var saved = File.ReadAllText(path);
            File.Delete(path);

            Assert.StartsWith("Game started at: 2024/05/06 07:08:09" + Environment.NewLine + "Game ID: 2001 1/2 PM Table A", saved);
            // The database holds exactly the saved text, and no table HUD is opened for this cash
            // hand.
            Assert.Equal(saved, stored);
            Assert.Empty(Workflow.Get<HudManager>().TableHudManagers);
        }

        [Fact]
        public void HandWithoutHero_IsNeitherSavedNorImported()
        {
            var directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // The hub is built here with its parts, and its saver writes under a temp directory.
            var hub = new PokerMasterLiveActionsHub(new LiveActionsToHandConverter(), new WPNLiveHhConverter("PM "), new LiveHhSaver { Directory = directory },
                new LiveActionPostProcessor(), LogSessions.Live);

            // Without a hero there is neither a file nor a row; both are checked by game number
            // 2002.
            hub.HandleLiveHandActions(LiveHands.ThreeSeatHand(2002, hero: false), IntPtr.Zero);

            Assert.False(File.Exists($"{directory}\\PokerMaster\\2024\\5\\6\\Table A.txt"));
            Assert.Null(StoredHand(2002));
        }

        [Fact]
        public void EndedHand_CarriesItsSavedText_ToTheHandPlot()
        {
            var directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var hub = new HandKeepingHub(new LiveActionsToHandConverter(), new WPNLiveHhConverter("PM "), new LiveHhSaver { Directory = directory },
                new LiveActionPostProcessor(), LogSessions.Live);

            hub.HandleLiveHandActions(LiveHands.ThreeSeatHand(2003), IntPtr.Zero);

            var saved = File.ReadAllText($"{directory}\\PokerMaster\\2024\\5\\6\\Table A.txt");
            // The hand the hub passed to AutoImportHh yields a plot whose history is the saved
            // text.
            Assert.Equal(saved, HandPlotInfo.FromHand(hub.Hand).HandHistory);
        }

        // The hub as the live module makes it, keeping the hand it hands on.
        private class HandKeepingHub : PokerMasterLiveActionsHub
        {
            public Hand Hand;

            public HandKeepingHub(ILiveHandActionsConverter liveActionsConverter, ILiveActionHhConverter hhConverter, ILiveHandsSaver liveHandsSaver, ILiveActionPostProcessor postProcessor, SessionAdvanced log)
                : base(liveActionsConverter, hhConverter, liveHandsSaver, postProcessor, log)
            {
            }

            /// <summary>
            /// Keeps the hand, then hands it on unchanged.
            /// </summary>
            public override void AutoImportHh(LiveHandActions liveHandActions, Hand hand)
            {
                Hand = hand;
                base.AutoImportHh(liveHandActions, hand);
            }
        }

        private static string StoredHand(long gameNumber)
        {
            using (var connection = ConnectionProvider.OpenConnection())
            using (var command = new NpgsqlCommand("SELECT hh FROM handhistory WHERE room_id = @room AND game_number = @gameNumber", connection))
            {
                command.Parameters.AddWithValue("room", (int)Rooms.PokerMaster);
                command.Parameters.AddWithValue("gameNumber", gameNumber);
                // ExecuteScalar gives null when no row matches, so a missing hand comes back as
                // null.
                return (string)command.ExecuteScalar();
            }
        }

        private static int FreeUdpPort()
        {
            // Binding to port 0 lets the system pick a free port. The socket closes on return, so
            // the listener can then take that port.
            using (var socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                return ((IPEndPoint)socket.Client.LocalEndPoint).Port;
        }
    }
}
