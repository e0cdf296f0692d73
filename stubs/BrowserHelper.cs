// Stands in for the vendor's browser integration (AlnoZa.Utils.BrowserHelper): the "download with ..." item in the context
// menus of Internet Explorer and Firefox. IE reads its menu items from the registry (HKCU MenuExt), which this stand-in
// writes; Firefox needs the vendor's browser add-on, which can't be had here. Whether each browser accepts cookies is read
// from its own settings: IE's Internet zone in the registry, Firefox's prefs.js and Chrome's Preferences of the user's profiles.
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;

namespace AlnoZa.Utils
{
    public enum BrowserType
    {
        IEBrowser,
        Firefox,
        Chrome,
    }

    public static class IEBrowser
    {
        /// <summary>False when the Internet zone blocks cookies (policy 1A10 = 3).</summary>
        public static bool CookiesEnabled
        {
            get { return !Equals(Registry.GetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Internet Settings\Zones\3", "1A10", 0), 3); }
        }
    }

    public static class FirefoxBrowser
    {
        /// <summary>False when a profile blocks all cookies (network.cookie.cookieBehavior 2).</summary>
        public static bool CookiesEnabled
        {
            get { return !BrowserProfiles.AnyContains(".mozilla/firefox", "prefs.js", "\"network.cookie.cookieBehavior\", 2)"); }
        }
    }

    public static class ChromeBrowser
    {
        /// <summary>False when a profile blocks cookies (default content setting "cookies":2).</summary>
        public static bool CookiesEnabled
        {
            get { return !BrowserProfiles.AnyContains(".config/google-chrome", "Preferences", "\"cookies\":2"); }
        }
    }

    static class BrowserProfiles
    {
        /// <summary>Whether a settings file of that name in a profile under the home folder holds the text.</summary>
        public static bool AnyContains(string profilesFolder, string fileName, string text)
        {
            string root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), profilesFolder);
            try
            {
                return Directory.Exists(root) && Directory.GetFiles(root, fileName, SearchOption.AllDirectories).Any(f => File.ReadAllText(f).Contains(text));
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public static class BrowserHelper
    {
        const string IeMenuKey = @"Software\Microsoft\Internet Explorer\MenuExt\";
        static ILogWriter log;

        public static void SetLogger(ILogWriter logWriter)
        {
            log = logWriter;
        }

        /// <summary>Adds (or removes) the program's item, named after the program, to the browser's link context menu.</summary>
        public static void AddOrRemoveToBrowserCtxMenu(BrowserType browser, string programName, bool add)
        {
            if (browser != BrowserType.IEBrowser)
            {
                if (log != null)
                    log.Info("BrowserHelper: the " + browser + " add-on is not available here.");
                return;
            }
            if (add)
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(IeMenuKey + programName))
                {
                    key.SetValue("", programName);
                    key.SetValue("Contexts", 0x22);
                }
            }
            else
                Registry.CurrentUser.DeleteSubKeyTree(IeMenuKey + programName, false);
            if (log != null)
                log.Debug("BrowserHelper: IE menu item " + (add ? "added" : "removed") + " for " + programName);
        }
    }
}
