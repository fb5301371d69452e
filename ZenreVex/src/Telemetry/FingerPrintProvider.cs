using System;
using System.Security.Cryptography;
using System.Text;

namespace ZenreVex.Telemetry
{
    /// <summary>
    /// Identifies this machine and Windows user without sending their names: a hash of what
    /// stays the same between runs.
    /// </summary>
    public class FingerPrintProvider
    {
        public string GetFingerPrint()
        {
            var source = string.Join("|", Environment.MachineName, Environment.UserName, Environment.ProcessorCount, Environment.OSVersion.Platform, Environment.SystemDirectory);
            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(source));
                return BitConverter.ToString(hash, 0, 16).Replace("-", "");
            }
        }
    }
}
