// Stand-in for the captured-packet event data of the PokerMaster capture library
// (CalsaLia.PokerMasterCore). The real library fills it from the WinPcap capture driver; here
// PokerMasterHub reads it from a replayed datagram: source IPv4 address and port, destination IPv4
// address and port (4 + 2 + 4 + 2 bytes, ports big-endian), then the packet body.
using System;
using System.IO;
using System.Linq;
using System.Net;

namespace CalsaLia.PokerMasterCore.Services
{
    public class PacketReceivedEventArgs : EventArgs
    {
        private const int HeaderLength = 12;

        public PacketReceivedEventArgs(IPEndPoint source, IPEndPoint destination, byte[] body)
        {
            Source = source;
            Destination = destination;
            Body = body;
        }

        public IPEndPoint Source { get; }

        public IPEndPoint Destination { get; }

        public IPAddress IPSource => Source.Address;

        public IPAddress IPDestination => Destination.Address;

        public byte[] Body { get; }

        public static PacketReceivedEventArgs FromDatagram(byte[] datagram)
        {
            if (datagram.Length < HeaderLength)
                throw new InvalidDataException("A captured packet needs a " + HeaderLength + "-byte address header, got " + datagram.Length + " bytes");

            return new PacketReceivedEventArgs(ReadEndPoint(datagram, 0), ReadEndPoint(datagram, 6), datagram.Skip(HeaderLength).ToArray());
        }

        private static IPEndPoint ReadEndPoint(byte[] datagram, int offset)
        {
            var address = new IPAddress(datagram.Skip(offset).Take(4).ToArray());
            return new IPEndPoint(address, (datagram[offset + 4] << 8) | datagram[offset + 5]);
        }
    }
}
