// Starts the stand-in for the vendor's licence and version server (see Server.cs):
// LicenseServer.exe [port]; without a port, the LicenseServerPort setting or its default.
using System;
using System.Threading;
using ClientServerCommon;

namespace LicenseServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : LicenseServerSettings.Port;
            var server = new Server(port);
            server.Start();
            Console.WriteLine("Licence server stand-in on 127.0.0.1:" + server.Port + ", refusing every licence and trial. Ctrl+C stops it.");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
