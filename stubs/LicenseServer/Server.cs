// Stand-in for the vendor's licence and version server, which CalsaLia reaches through
// ClientServerCommon.EncryptedMessageSender. It listens on a loopback port and answers every
// request for real (key exchange, AES-encrypted answers, licence data signed with its own RSA key
// made at start), but it never grants anything: the licence, trial and PokerMaster answers always
// say that there is no active subscription and no active trial, and the version answer says that
// the asking version is supported and no update is required.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading.Tasks;
using ClientServerCommon;

namespace LicenseServer
{
    public class Server : IDisposable
    {
        private readonly RSACryptoServiceProvider key = new RSACryptoServiceProvider(2048);
        private readonly TcpListener listener;

        public Server(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public void Start()
        {
            listener.Start();
            Task.Run(AcceptAsync);
        }

        public void Dispose()
        {
            listener.Stop();
        }

        private async Task AcceptAsync()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception ex) when (ex is ObjectDisposedException || ex is SocketException)
                {
                    return;
                }
                var _ = Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                var reader = new BinaryReader(stream);
                var writer = new BinaryWriter(stream);
                try
                {
                    var kind = reader.ReadByte();
                    if (kind == MessageWire.KeyRequest)
                    {
                        writer.Write(key.ToXmlString(false));
                    }
                    else if (kind == MessageWire.EncryptedRequest)
                    {
                        var sessionKey = key.Decrypt(MessageWire.ReadBlock(reader), true);
                        var iv = MessageWire.ReadBlock(reader);
                        var request = MessageWire.Deserialize<Request>(MessageWire.ReadBlock(reader).Decrypt(sessionKey, iv));
                        var answerIv = MessageWire.NewIv();
                        MessageWire.WriteBlock(writer, answerIv);
                        MessageWire.WriteBlock(writer, MessageWire.Serialize(Answer(request)).Encrypt(sessionKey, answerIv));
                    }
                    writer.Flush();
                }
                catch (Exception ex)
                {
                    // A request that cannot be read gets no answer: the connection is closed.
                    Console.Error.WriteLine("Request refused: " + ex.Message);
                }
            }
        }

        private Answer Answer(Request request)
        {
            switch (request)
            {
                case VersionInfoRequest version:
                    return new VersionInfoAnswer { IsUnsupported = false, IsRequired = false, CurrentVersion = version.CurrentClientVersion };
                case LicenseInfoRequest _:
                    return new LicenseInfoAnswer { SignedSubscriptionInfo = SignedData.Sign(new SubscriptionInfo { IsActive = false, DateEnds = DateTime.Now }, key) };
                case TrialInfoRequest _:
                    return new TrialInfoAnswer { SignedTrialInfo = SignedData.Sign(new TrialInfo { IsActive = false, DaysLeft = 0, DateEnds = DateTime.Now }, key) };
                case PokerMasterLicenseRequest _:
                    return new PokerMasterLicenseAnswer { SignedTrialInfo = SignedData.Sign(new PokerMasterTrialInfo { IsActive = false }, key) };
                default:
                    throw new NotSupportedException("Unknown request " + request.GetType().Name);
            }
        }
    }
}
