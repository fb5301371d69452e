using System.Security.Cryptography;

namespace ClientServerCommon
{
    /// <summary>
    /// Licence data signed with the server's private RSA key. Open verifies the signature with the
    /// server's public key on every call, so data changed or made up on the client is refused.
    /// </summary>
    public class SignedData
    {
        public byte[] Data { get; set; }

        public byte[] Signature { get; set; }

        public static SignedData Sign<T>(T value, RSACryptoServiceProvider privateKey)
        {
            var data = MessageWire.Serialize(value);
            return new SignedData { Data = data, Signature = privateKey.SignData(data, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1) };
        }

        public T Open<T>(RSACryptoServiceProvider decryptor)
        {
            if (Data == null || Signature == null || !decryptor.VerifyData(Data, Signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
                throw new CryptographicException("Licence data does not carry the server's signature.");
            return MessageWire.Deserialize<T>(Data);
        }
    }
}
