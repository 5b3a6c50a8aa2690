using System;

namespace mebatch
{
	/// <summary>
    /// This class determines the proxy settings to use for internet resources. 
	/// </summary>
	public class Proxy
	{
		public Proxy()
		{
		}

        #region Proxy methods

        /// <summary>
        /// Get proxy information for a particular URL with a pac
        /// file for specified url and proxy settings
        /// </summary>
        public static string GetProxyForUrlUsingPac(string DestinationUrl, string PacUri)
        {
            // Create Winhttp session
            IntPtr Session = Win32Api.WinHttpOpen("User",
                                                      0,
                                                      IntPtr.Zero,
                                                      IntPtr.Zero,
                                                      0);

            //The following setup should also include username/password attribtues if password protected
            Win32Api.WINHTTP_AUTOPROXY_OPTIONS AutoProxyOptions = new Win32Api.WINHTTP_AUTOPROXY_OPTIONS();
            Win32Api.WINHTTP_PROXY_INFO ProxyInfo = new Win32Api.WINHTTP_PROXY_INFO();

            AutoProxyOptions.dwFlags = Win32Api.WINHTTP_AUTOPROXY_CONFIG_URL;
            AutoProxyOptions.dwAutoDetectFlags = Win32Api.WINHTTP_AUTO_DETECT_TYPE_DNS_A | Win32Api.WINHTTP_AUTO_DETECT_TYPE_DHCP;
            AutoProxyOptions.lpszAutoConfigUrl = PacUri;

            bool res = Win32Api.WinHttpGetProxyForUrl(Session,
                                                       DestinationUrl,
                                                       ref AutoProxyOptions,
                                                       ref ProxyInfo);
            int LastError = Win32Api.GetLastError();
            Win32Api.WinHttpCloseHandle(Session);

            //If we got a proxy back
            if (res == true)
            {
                // Return the actual url of the proxy
                return ProxyInfo.lpszProxy;
            }
            else
            {
                Console.WriteLine("Error: {0}", LastError);
            }

            return null;
        }
        #endregion
    }



}
