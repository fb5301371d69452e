/*
 * An answer that carries a signed trial record, which TrialInfo opens with the caller's RSA
 * provider.
 */
using System.Security.Cryptography;

namespace ClientServerCommon
{
    public class TrialInfoAnswer : Answer
    {
        public SignedData SignedTrialInfo { get; set; }

        public TrialInfo TrialInfo(RSACryptoServiceProvider decryptor)
        {
            return SignedTrialInfo.Open<TrialInfo>(decryptor);
        }
    }
}
