// Stand-in for the connection key of the PokerMaster capture library (CalsaLia.PokerMasterCore).
using System.Net;

namespace CalsaLia.PokerMasterCore.Services
{
    /// <summary>
    /// One direction of a captured connection; equal when all four parts are equal.
    /// </summary>
    public struct SourceDestination
    {
        public SourceDestination(IPAddress ipSource, int portSource, IPAddress ipDestination, int portDestination)
        {
            IPSource = ipSource;
            PortSource = portSource;
            IPDestination = ipDestination;
            PortDestination = portDestination;
        }

        public IPAddress IPSource { get; }

        public int PortSource { get; }

        public IPAddress IPDestination { get; }

        public int PortDestination { get; }
    }
}
