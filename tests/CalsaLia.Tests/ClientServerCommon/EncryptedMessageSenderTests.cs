using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using ClientServerCommon;
using LicenseServer;
using Xunit;
using ZenreVex.Common;

namespace CalsaLia.Tests.ClientServerCommon
{
    public class EncryptedMessageSenderTests : IClassFixture<EncryptedMessageSenderTests.StandIn>
    {
        // One stand-in for the class: making its RSA key takes seconds under Mono.
        public class StandIn : IDisposable
        {
            public readonly Server Server = new Server(0);

            public StandIn() => Server.Start();

            public void Dispose() => Server.Dispose();
        }

        private readonly Server server;

        public EncryptedMessageSenderTests(StandIn standIn) => server = standIn.Server;

        private class Observer : ILoadStatusObserver
        {
            public readonly ConcurrentQueue<string> Events = new ConcurrentQueue<string>();

            public void OnStatusChanged(string status) => Events.Enqueue(status);

            public void OnConnectionLost() => Events.Enqueue("lost");

            public void OnReconnected() => Events.Enqueue("reconnected");
        }

        [Fact]
        public async Task KeyExchangeReportsLostConnectionUntilServerAnswers()
        {
            // Starting and stopping a listener on port 0 gives a port that was free a moment ago,
            // so the sender's first attempts find nothing listening there.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var sender = new EncryptedMessageSender { Host = "127.0.0.1", Port = port, RetryDelayMs = 20 };
            var observer = new Observer();
            var keyExchange = sender.RequestKeyUntilConnectedAsync(observer);

            var clock = Stopwatch.StartNew();
            while (observer.Events.IsEmpty && clock.ElapsedMilliseconds < 5000)
                await Task.Delay(10);
            Assert.False(keyExchange.IsCompleted);

            // The next retry finds the server.
            sender.Port = server.Port;
            // WhenAny returns the key exchange task itself only if it ends within five seconds;
            // otherwise the delay wins and the assertion fails.
            Assert.Same(keyExchange, await Task.WhenAny(keyExchange, Task.Delay(5000)));
            Assert.Equal(new[] { "lost", "reconnected" }, observer.Events.ToArray());
            Assert.NotNull(sender.Decryptor);
        }
    }
}
