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

        /// <summary>Opens an address, a file or a folder with the program the desktop has for it: through the shell on
        /// Windows, elsewhere through xdg-open (Mono can't shell-open them). Throws when it can't be handed over.</summary>
        public static void ShellOpen(string target)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                Process.Start(target);
            else
                Process.Start(new ProcessStartInfo("xdg-open", "\"" + target + "\"") { UseShellExecute = false });
        }

        /// <summary>The same for a start info that names the target: on Windows it is started as it is, elsewhere its file
        /// name goes to xdg-open.</summary>
        public static void ShellOpen(ProcessStartInfo startInfo)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                Process.Start(startInfo);
            else
                ShellOpen(startInfo.FileName);
        }
    }
}
