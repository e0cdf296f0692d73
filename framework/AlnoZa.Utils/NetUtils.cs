using System;

namespace AlnoZa.Utils
{
    /// <summary>
    /// Web pages in the user's browser, and the proxy settings of the programs.
    /// </summary>
    public static class NetUtils
    {
        /// <summary>How the programs reach the web (the UseProxy setting).</summary>
        public enum ProxyConfiguration
        {
            NoProxy = 0,
            SystemProxy = 1,
            ManualProxy = 2,
        }

        /// <summary>Opens the address in the default browser; 0 when it was handed over, 1 when that failed.</summary>
        public static ulong OpenUrlInBrowser(string url)
        {
            try
            {
                ProcUtils.ShellOpen(url);
                return 0;
            }
            catch (Exception)
            {
                return 1;
            }
        }

        /// <summary>Opens the suite's store page (in the user's language); 0 on success.</summary>
        public static ulong OpenStoreUrl()
        {
            return OpenUrlInBrowser(LocaleUtils.FormatDvsStringWithCultureID(DvsUrls.StoreUrl, false, 0, false));
        }

        /// <summary>"host:port" of a proxy.</summary>
        public static string MakeFullAdress(string address, string port)
        {
            return string.IsNullOrEmpty(port) ? address : address + ":" + port;
        }
    }
}
