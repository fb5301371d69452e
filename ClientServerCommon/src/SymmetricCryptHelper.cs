using System.Security.Cryptography;

namespace ClientServerCommon
{
    /// <summary>
    /// AES-CBC with PKCS7 padding. Called both as SymmetricCryptHelper.Encrypt(bytes, key, iv) and
    /// as the extension bytes.Encrypt(key, iv).
    /// </summary>
    public static class SymmetricCryptHelper
    {
        public static byte[] Encrypt(this byte[] data, byte[] key, byte[] iv)
        {
            using (var aes = Aes.Create())
            using (var encryptor = aes.CreateEncryptor(key, iv))
            {
                return encryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }

        public static byte[] Decrypt(this byte[] data, byte[] key, byte[] iv)
        {
            using (var aes = Aes.Create())
            using (var decryptor = aes.CreateDecryptor(key, iv))
            {
                return decryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }
    }
}
