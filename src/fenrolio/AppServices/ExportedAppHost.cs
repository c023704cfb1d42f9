using System;
using System.Net;

namespace VL.AppServices
{
    /// <summary>
    /// Start-up settings shared by the editor and exported apps.
    /// </summary>
    static class ExportedAppHost
    {
        /// <summary>
        /// .NET Framework apps only offer the protocols of the OS defaults when the strong-crypto switches are set;
        /// set them, and allow TLS 1.2 (and 1.3 where known) on top of the system defaults for web requests.
        /// </summary>
        public static void EnsureStrongCryptoAndDefaultTlsIsEnabled()
        {
            AppContext.SetSwitch("Switch.System.Net.DontEnableSchUseStrongCrypto", false);
            AppContext.SetSwitch("Switch.System.Net.DontEnableSystemDefaultTlsVersions", false);
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12 | (SecurityProtocolType)12288 /* Tls13 */;
        }
    }
}
