// Stand-in for the session service of the PokerMaster capture library (CalsaLia.PokerMasterCore),
// which follows the app's connections and decodes their messages. This one decrypts each captured
// packet body, logs it and hands it on with its packet.
using System;

namespace CalsaLia.PokerMasterCore.Services
{
    public class PokerMasterSessionService
    {
        private readonly PokerMasterBodyDecryptor decryptor;

        public PokerMasterSessionService(IPokerMasterSettings settings, PokerMasterBodyDecryptor decryptor, PokerMasterLogger logger)
        {
            Settings = settings;
            this.decryptor = decryptor;
            Logger = logger;
        }

        public IPokerMasterSettings Settings { get; }

        public PokerMasterLogger Logger { get; }

        public event Action<PacketReceivedEventArgs, string> BodyReceived;

        public void OnPacketReceived(object sender, PacketReceivedEventArgs packet)
        {
            var body = decryptor.Decrypt(packet.Body);
            Logger.LogPacket(packet, body);
            BodyReceived?.Invoke(packet, body);
        }
    }
}
