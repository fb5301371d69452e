using System.Security.Cryptography;
using ClientServerCommon;

namespace ZenreVex.Common
{
    /// <summary>
    /// The licence server's last answers, stored by the start. The answers stay signed: their
    /// SubscriptionInfo and TrialInfo are decoded with Decryptor on every read.
    /// </summary>
    public static class LicenseProvider
    {
        public static LicenseInfoAnswer LicenseInfoAnswer { get; set; }

        public static TrialInfoAnswer TrialInfoAnswer { get; set; }

        public static RSACryptoServiceProvider Decryptor { get; set; }
    }
}
