// Starts the stand-in for the hand-sharing web service (see Server.cs):
// HandShareServer.exe [port]; without a port, 47702, the default of ConfigHandShare.Port.
using System;
using System.Threading;

namespace HandShareServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var server = new Server(args.Length > 0 ? int.Parse(args[0]) : 47702);
            server.Start();
            Console.WriteLine("Hand-sharing stand-in on http://127.0.0.1:" + server.Port + "/. Ctrl+C stops it.");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
