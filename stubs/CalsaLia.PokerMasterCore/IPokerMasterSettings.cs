// Stand-in for the settings contract of the PokerMaster capture library (CalsaLia.PokerMasterCore),
// which captures and decodes the traffic of the third-party PokerMaster app and is not to be had.
namespace CalsaLia.PokerMasterCore.Services
{
    public interface IPokerMasterSettings
    {
        /// <summary>
        /// Loopback UDP port on which PokerMasterHub receives the captured packets.
        /// </summary>
        int CapturePort { get; }
    }
}
