// Stand-in for the session service of the PokerMaster capture library (CalsaLia.PokerMasterCore),
// which follows the app's connections and decodes their messages. This one decrypts each captured
// packet body and logs it.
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

        public void OnPacketReceived(object sender, PacketReceivedEventArgs packet)
        {
            Logger.LogPacket(packet, decryptor.Decrypt(packet.Body));
        }
    }
}
