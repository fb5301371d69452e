/*
 * An answer that carries a signed subscription record, which SubscriptionInfo opens with the
 * caller's RSA provider.
 */
using System.Security.Cryptography;

namespace ClientServerCommon
{
    public class LicenseInfoAnswer : Answer
    {
        public SignedData SignedSubscriptionInfo { get; set; }

        public SubscriptionInfo SubscriptionInfo(RSACryptoServiceProvider decryptor)
        {
            return SignedSubscriptionInfo.Open<SubscriptionInfo>(decryptor);
        }
    }
}
