using System;
using System.Diagnostics;

namespace AlnoZa.Utils
{
    public static class ProcUtils
    {
        /// <summary>Download managers that take over the browser's downloads and with them the programs' own.</summary>
        private static readonly string[] ThirdPartyDownloaders = { "idman", "fdm", "flashget", "orbitdm", "getright" };

        /// <summary>True when one of those download managers runs.</summary>
        public static bool Is3rdPartyRunning()
        {
            foreach (Process process in Process.GetProcesses())
            {
                string name;
                try
                {
                    name = process.ProcessName.ToLowerInvariant();
                }
                catch (Exception)
                {
                    continue;
                }
                if (Array.IndexOf(ThirdPartyDownloaders, name) >= 0)
                    return true;
            }
            return false;
        }
    }
}
