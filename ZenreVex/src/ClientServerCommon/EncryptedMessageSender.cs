/*
 * Talks to a server over TCP, one connection per exchange, in two stages.
 * RequestKeyUntilConnectedAsync fetches the server's RSA public key as XML, makes a random session
 * key and keeps it beside its RSA-encrypted form. Each later request is serialized, encrypted with
 * that session key and a new IV, and sent together with the encrypted session key. The answer is
 * read as an IV and a body, then decrypted with the same key and deserialized. Both public calls
 * retry through UntilConnectedAsync until the exchange succeeds.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading.Tasks;
using ZenreVex.Common;

namespace ClientServerCommon
{
    /// <summary>
    /// Client of the licence and version server (MessageWire describes the exchange). Each call
    /// opens a connection to Host:Port and retries until the server answers, telling the observer
    /// when the connection is lost and when it is back.
    /// </summary>
    public class EncryptedMessageSender : IEncryptedMessageSender
    {
        /// <summary>
        /// Set only by RequestKey and read by every Request, so the key request must have finished
        /// before any other request is sent.
        /// </summary>
        private byte[] sessionKey;
        /// <summary>
        /// The session key encrypted with the server's RSA public key; it travels with every
        /// request.
        /// </summary>
        private byte[] encryptedSessionKey;

        public EncryptedMessageSender()
        {
            Host = LicenseServerSettings.Host;
            Port = LicenseServerSettings.Port;
        }

        public string Host { get; set; }

        public int Port { get; set; }

        public int RetryDelayMs { get; set; } = 3000;

        /// <summary>
        /// Used as the socket's send and receive timeouts, in milliseconds.
        /// </summary>
        public int TimeoutMs { get; set; } = 30000;

        public RSACryptoServiceProvider Decryptor { get; private set; }

        public Task RequestKeyUntilConnectedAsync(ILoadStatusObserver observer)
        {
            return UntilConnectedAsync(RequestKey, observer);
        }

        public Task<TAnswer> RequestUntilConnectedAsync<TAnswer>(Request<TAnswer> request, ILoadStatusObserver observer)
            where TAnswer : Answer
        {
            return UntilConnectedAsync(() => (TAnswer)Request(request), observer);
        }

        /// <summary>
        /// Other exception types end the loop and reach the caller. Example: with the server down
        /// for two attempts, the observer gets one OnConnectionLost, the loop waits RetryDelayMs
        /// twice, and then the observer gets one OnReconnected along with the result.
        /// </summary>
        private async Task<T> UntilConnectedAsync<T>(Func<T> exchange, ILoadStatusObserver observer)
        {
            var lost = false;
            while (true)
            {
                try
                {
                    // The exchange blocks on the socket, so it runs on the thread pool.
                    var result = await Task.Run(exchange);
                    if (lost)
                        observer.OnReconnected();
                    return result;
                }
                catch (Exception ex) when (ex is IOException || ex is SocketException)
                {
                    if (!lost)
                    {
                        lost = true;
                        observer.OnConnectionLost();
                    }
                }
                await Task.Delay(RetryDelayMs);
            }
        }

        private bool RequestKey()
        {
            var publicKey = Exchange(writer => writer.Write(MessageWire.KeyRequest), reader => reader.ReadString());
            var decryptor = new RSACryptoServiceProvider();
            decryptor.FromXmlString(publicKey);
            // The session key is 32 bytes from the cryptographic random generator.
            var key = new byte[32];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(key);
            }
            // true selects OAEP padding.
            encryptedSessionKey = decryptor.Encrypt(key, true);
            sessionKey = key;
            Decryptor = decryptor;
            return true;
        }

        private Answer Request(Request request)
        {
            // A fresh IV for each request; the answer brings its own IV.
            var iv = MessageWire.NewIv();
            var body = MessageWire.Serialize(request).Encrypt(sessionKey, iv);
            return Exchange(
                writer =>
                {
                    writer.Write(MessageWire.EncryptedRequest);
                    MessageWire.WriteBlock(writer, encryptedSessionKey);
                    MessageWire.WriteBlock(writer, iv);
                    MessageWire.WriteBlock(writer, body);
                },
                reader =>
                {
                    var answerIv = MessageWire.ReadBlock(reader);
                    return MessageWire.Deserialize<Answer>(MessageWire.ReadBlock(reader).Decrypt(sessionKey, answerIv));
                });
        }

        private T Exchange<T>(Action<BinaryWriter> write, Func<BinaryReader, T> read)
        {
            using (var client = new TcpClient())
            {
                client.SendTimeout = TimeoutMs;
                client.ReceiveTimeout = TimeoutMs;
                client.Connect(Host, Port);
                using (var stream = client.GetStream())
                {
                    var writer = new BinaryWriter(stream);
                    write(writer);
                    // Flushed so the whole request is sent before the read waits for the answer;
                    // one connection serves exactly one exchange.
                    writer.Flush();
                    return read(new BinaryReader(stream));
                }
            }
        }
    }
}
