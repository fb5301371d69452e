// Stand-in for the logging adapter of the PokerMaster capture library (CalsaLia.PokerMasterCore).
using Common;

namespace CalsaLia.PokerMasterCore.Services
{
    public class PokerMasterLogger
    {
        private readonly SessionAdvanced session;

        public PokerMasterLogger(SessionAdvanced session)
        {
            this.session = session;
        }

        public void LogMessage(string message)
        {
            session.LogMessage(message);
        }

        public void LogPacket(PacketReceivedEventArgs packet, string body)
        {
            session.LogString($"PM {packet.IPSource}:{packet.Source.Port}->{packet.IPDestination}:{packet.Destination.Port}", body);
        }
    }
}
