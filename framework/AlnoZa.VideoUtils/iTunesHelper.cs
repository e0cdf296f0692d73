using Microsoft.Win32;

namespace AlnoZa.VideoUtils
{
    public static class iTunesHelper
    {
        /// <summary>True when iTunes is installed (its key under HKLM\SOFTWARE\Apple Computer, Inc.).</summary>
        public static bool IsITtunesInstalled
        {
            get
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Apple Computer, Inc.\\iTunes"))
                    return key != null;
            }
        }
    }
}
