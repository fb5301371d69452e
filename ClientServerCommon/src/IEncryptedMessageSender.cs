using System.Security.Cryptography;

namespace ClientServerCommon
{
    public interface IEncryptedMessageSender
    {
        /// <summary>
        /// The server's public key from the key exchange; licence answers are verified with it.
        /// </summary>
        RSACryptoServiceProvider Decryptor { get; }
    }
}
