/*
 * Stand-in for Windows' WinHTTP (winhttp.dll), which Mono doesn't have. It keeps WinHTTP's names
 * and constant values for just what Proxy.cs uses. WinHttpGetProxyForUrl does the real work: it
 * reads the PAC script at lpszAutoConfigUrl and runs its FindProxyForURL with Jint.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;

namespace mebatch
{
    public class Win32Api
    {
        public const int WINHTTP_AUTOPROXY_CONFIG_URL = 0x00000002;
        public const int WINHTTP_AUTO_DETECT_TYPE_DHCP = 0x00000001;
        public const int WINHTTP_AUTO_DETECT_TYPE_DNS_A = 0x00000002;
        public const int ERROR_WINHTTP_BAD_AUTO_PROXY_SCRIPT = 12166;
        public const int ERROR_WINHTTP_UNABLE_TO_DOWNLOAD_SCRIPT = 12167;

        [ThreadStatic]
        private static int iLastError;

        public struct WINHTTP_AUTOPROXY_OPTIONS
        {
            public int dwFlags;
            public int dwAutoDetectFlags;
            public string lpszAutoConfigUrl;
        }

        public struct WINHTTP_PROXY_INFO
        {
            public string lpszProxy;
        }

        /// <summary>
        /// Ignores every argument and returns a fixed handle of 1, where WinHTTP opens a real
        /// session.
        /// </summary>
        public static IntPtr WinHttpOpen(string pwszUserAgent, int dwAccessType, IntPtr pwszProxyName, IntPtr pwszProxyBypass, int dwFlags)
        {
            return new IntPtr(1);
        }

        public static bool WinHttpCloseHandle(IntPtr hInternet)
        {
            return true;
        }

        public static int GetLastError()
        {
            return iLastError;
        }

        /// <summary>
        /// Ignores hSession, dwFlags and dwAutoDetectFlags and only fetches lpszAutoConfigUrl, so
        /// DHCP or DNS auto-detection never happens, unlike WinHTTP.
        /// </summary>
        public static bool WinHttpGetProxyForUrl(IntPtr hSession, string lpcwszUrl, ref WINHTTP_AUTOPROXY_OPTIONS pAutoProxyOptions, ref WINHTTP_PROXY_INFO pProxyInfo)
        {
            string sScript;
            try
            {
                using (WebClient objClient = new WebClient())
                    sScript = objClient.DownloadString(pAutoProxyOptions.lpszAutoConfigUrl);
            }
            catch (Exception)
            {
                iLastError = ERROR_WINHTTP_UNABLE_TO_DOWNLOAD_SCRIPT;
                return false;
            }
            try
            {
                Jint.Engine objEngine = new Jint.Engine();
                objEngine.SetValue("isPlainHostName", new Func<string, bool>(host => host.IndexOf('.') < 0));
                objEngine.SetValue("dnsDomainIs", new Func<string, string, bool>((host, domain) => host.EndsWith(domain, StringComparison.OrdinalIgnoreCase)));
                objEngine.SetValue("shExpMatch", new Func<string, string, bool>((str, pattern) =>
                    Regex.IsMatch(str, "^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$")));
                objEngine.Execute(sScript);
                pProxyInfo.lpszProxy = objEngine.Invoke("FindProxyForURL", lpcwszUrl, new Uri(lpcwszUrl).Host).ToString();
                return true;
            }
            catch (Exception)
            {
                iLastError = ERROR_WINHTTP_BAD_AUTO_PROXY_SCRIPT;
                return false;
            }
        }
    }
}
