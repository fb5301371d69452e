// Stand-in for the session service of the PokerMaster capture library (CalsaLia.PokerMasterCore),
// which follows the app's connections and decodes their messages. This one decrypts each captured
// packet body and logs it.
namespace CalsaLia.PokerMasterCore.Services
{
    public class PokerMasterSessionService
    {
        private readonly PokerMasterBodyDecryptor decryptor;
        private readonly PokerMasterLogger logger;

        public PokerMasterSessionService(IPokerMasterSettings settings, PokerMasterBodyDecryptor decryptor, PokerMasterLogger logger)
        {
            Settings = settings;
            this.decryptor = decryptor;
            this.logger = logger;
        }

        public IPokerMasterSettings Settings { get; }

        public void OnPacketReceived(object sender, PacketReceivedEventArgs packet)
        {
            logger.LogPacket(packet, decryptor.Decrypt(packet.Body));
        }
    }
}
