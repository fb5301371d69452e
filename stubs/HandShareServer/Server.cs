// Stand-in for the maker's hand-sharing web service, to which the hand plot's link button posts a
// hand history. It speaks plain HTTP on a loopback port: a POST stores its body (the hand
// history, UTF-8) in memory and answers with the address of the hand, http://host:port/hands/N;
// a GET of that address answers with the hand history as text. Hands live as long as the process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace HandShareServer
{
    public class Server : IDisposable
    {
        private readonly TcpListener listener;
        private readonly List<string> hands = new List<string>();

        public Server(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public void Start()
        {
            listener.Start();
            Task.Run(AcceptAsync);
        }

        public void Dispose()
        {
            listener.Stop();
        }

        private async Task AcceptAsync()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception ex) when (ex is ObjectDisposedException || ex is SocketException)
                {
                    return;
                }
                var _ = Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            // A client that stops sending is given up after a while.
            client.ReceiveTimeout = 10000;
            using (client)
            using (var stream = client.GetStream())
            {
                try
                {
                    var head = ReadHead(stream);
                    var requestLine = head[0].Split(' ');
                    var headers = head.Skip(1).Select(x => x.Split(new[] { ':' }, 2)).Where(x => x.Length == 2)
                        .ToDictionary(x => x[0].Trim().ToLowerInvariant(), x => x[1].Trim());

                    if (requestLine[0] == "POST")
                    {
                        if (headers.TryGetValue("expect", out var expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                            Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
                        var body = new byte[headers.TryGetValue("content-length", out var length) ? int.Parse(length) : 0];
                        for (int read = 0, count; read < body.Length; read += count)
                        {
                            if ((count = stream.Read(body, read, body.Length - read)) == 0)
                                throw new IOException("The request ended before its body did");
                        }

                        int id;
                        lock (hands)
                        {
                            hands.Add(Encoding.UTF8.GetString(body));
                            id = hands.Count;
                        }
                        var host = headers.TryGetValue("host", out var hostHeader) ? hostHeader : "127.0.0.1:" + Port;
                        Answer(stream, "200 OK", $"http://{host}/hands/{id}");
                        return;
                    }

                    string hand = null;
                    var path = requestLine[1];
                    if (requestLine[0] == "GET" && path.StartsWith("/hands/") && int.TryParse(path.Substring("/hands/".Length), out var number))
                    {
                        lock (hands)
                            hand = number >= 1 && number <= hands.Count ? hands[number - 1] : null;
                    }
                    if (hand == null)
                        Answer(stream, "404 Not Found", "No such hand");
                    else
                        Answer(stream, "200 OK", hand);
                }
                catch (Exception ex) when (ex is IOException || ex is FormatException || ex is IndexOutOfRangeException)
                {
                    Console.WriteLine("A request failed: " + ex.Message);
                }
            }
        }

        // The request line and the headers, up to the empty line.
        private static List<string> ReadHead(Stream stream)
        {
            var bytes = new List<byte>();
            while (bytes.Count < 4 || bytes[bytes.Count - 4] != '\r' || bytes[bytes.Count - 3] != '\n' || bytes[bytes.Count - 2] != '\r' || bytes[bytes.Count - 1] != '\n')
            {
                int b = stream.ReadByte();
                if (b < 0)
                    throw new IOException("The request ended before its headers did");
                bytes.Add((byte)b);
            }
            return Encoding.ASCII.GetString(bytes.ToArray()).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        private static void Answer(Stream stream, string status, string text)
        {
            var body = Encoding.UTF8.GetBytes(text);
            Write(stream, $"HTTP/1.1 {status}\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n");
            stream.Write(body, 0, body.Length);
        }

        private static void Write(Stream stream, string text)
        {
            var bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
