using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace ClientServerCommon
{
    /// <summary>
    /// What client and server write on a connection. The client sends one message and the server
    /// answers it: KeyRequest is answered with the server's public RSA key (XML string);
    /// EncryptedRequest carries the client's AES session key encrypted with that RSA key, an IV and
    /// the AES-encrypted Request, and is answered with an IV and the AES-encrypted Answer.
    /// </summary>
    public static class MessageWire
    {
        public const byte KeyRequest = 0;
        public const byte EncryptedRequest = 1;

        private const int MaxBlockLength = 1 << 20;

        public static void WriteBlock(BinaryWriter writer, byte[] block)
        {
            writer.Write(block.Length);
            writer.Write(block);
        }

        public static byte[] ReadBlock(BinaryReader reader)
        {
            var length = reader.ReadInt32();
            if (length < 0 || length > MaxBlockLength)
                throw new InvalidDataException("Block length " + length + " is out of range.");
            var block = reader.ReadBytes(length);
            if (block.Length != length)
                throw new EndOfStreamException();
            return block;
        }

        public static byte[] NewIv()
        {
            var iv = new byte[16];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(iv);
            }
            return iv;
        }

        public static byte[] Serialize<T>(T value)
        {
            using (var stream = new MemoryStream())
            {
                new XmlSerializer(typeof(T)).Serialize(stream, value);
                return stream.ToArray();
            }
        }

        public static T Deserialize<T>(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }
    }
}
