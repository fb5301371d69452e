// Stand-in for the capture hub of the PokerMaster capture library (CalsaLia.PokerMasterCore). The
// real hub captures the PokerMaster app's traffic through the WinPcap driver; this one receives
// captured packets replayed as UDP datagrams on the loopback port of the settings (format in
// PacketReceivedEventArgs) and hands them to the registered PokerMasterSessionService.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Common;

namespace CalsaLia.PokerMasterCore
{
    using Services;

    public class PokerMasterHub
    {
        public event EventHandler<PacketReceivedEventArgs> PacketReceived;

        /// <summary>
        /// Receives until the process ends; without its port there is no capture.
        /// </summary>
        public void Start()
        {
            var sessionService = Workflow.Get<PokerMasterSessionService>();
            PacketReceived += sessionService.OnPacketReceived;

            UdpClient capture;
            try
            {
                capture = new UdpClient(new IPEndPoint(IPAddress.Loopback, sessionService.Settings.CapturePort));
            }
            catch (SocketException e)
            {
                sessionService.Logger.LogMessage("Capture can't listen on port " + sessionService.Settings.CapturePort + ": " + e.Message);
                return;
            }

            using (capture)
            {
                while (true)
                {
                    IPEndPoint sender = null;
                    var datagram = capture.Receive(ref sender);
                    PacketReceivedEventArgs packet;
                    try
                    {
                        packet = PacketReceivedEventArgs.FromDatagram(datagram);
                    }
                    catch (InvalidDataException)
                    {
                        // Not a captured packet; the capture goes on.
                        continue;
                    }
                    PacketReceived?.Invoke(this, packet);
                }
            }
        }
    }
}
