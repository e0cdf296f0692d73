using System;
using System.Text.RegularExpressions;

namespace AlnoZa.Utils
{
    /// <summary>
    /// The table of the suite's programs: their numbers, readable names and registry keys.
    /// </summary>
    public static class Programs
    {
        public enum ID
        {
            Unknown = 0,
            Manager = 1,
            FreeStudio = 2,
            FreeYouTubeToDVDConverter = 3,
            FreeDVDVideoBurner = 4,
            FreeYouTubeToMP3Converter = 5,
            FreeYouTubeToMP3ConverterClassic = 6,
            FreeYTVDownloader = 7,
            FreeYTVDownloaderClassic = 8,
            FreeYouTubeToiPodConverter = 9,
            FreeYouTubeToiPhoneConverter = 10,
            FreeDailymotionDownload = 11,
            FreeInstagramDownload = 12,
            FreeNicoVideoDownload = 13,
            FreeCoubDownload = 14,
        }

        /// <summary>The suite's own registry key, under HKCU (settings) and HKLM (installation); DVS_REG_ROOT is the
        /// same path ending with a separator, for a program's or section's name to be appended (the name of
        /// GetRegKey).</summary>
        public const string DVS_REG_KEY = "Software\\AlnoZa";
        public const string DVS_REG_ROOT = DVS_REG_KEY + "\\";
        public const string APP_PATHS_REG_KEY = "Software\\Microsoft\\Windows\\CurrentVersion\\App Paths";
        /// <summary>HKCU: the programs started when the user logs on (value name: program, value: its path).</summary>
        public const string STARTUP_REG_KEY = "Software\\Microsoft\\Windows\\CurrentVersion\\Run";

        /// <summary>The suite's helper programs in the shared bin folder, by file name.</summary>
        public enum ToolID
        {
            SettingsHelper,
            insthpr,
            DVSSysReport,
        }

        /// <summary>Values of the installation under HKLM DVS_REG_ROOT.</summary>
        public enum RVN
        {
            Version,
            SharedDir,
        }

        /// <summary>The program of that name ("FreeStudio"); Unknown for a name of none.</summary>
        public static ID GetProgramID(string name)
        {
            ID id;
            return Enum.TryParse(name, out id) && Enum.IsDefined(typeof(ID), id) ? id : ID.Unknown;
        }

        public static string GetHumanName(string name)
        {
            return GetHumanName(GetProgramID(name));
        }

        /// <summary>The program's executable as installed (its App Paths entry under HKLM); empty when it is not installed.</summary>
        public static string GetAppPath(string name)
        {
            return Regedit.ReadString(true, APP_PATHS_REG_KEY + "\\" + name + ".exe", "", string.Empty);
        }

        /// <summary>The program's page on the web site, under the site's root ("free-studio" for FreeStudio).</summary>
        public static string GetProgramPageUrlSubstring(ID id)
        {
            return GetHumanName(id).ToLowerInvariant().Replace(' ', '-');
        }

        public static string GetProgramPageUrlSubstring(string name)
        {
            return GetProgramPageUrlSubstring(GetProgramID(name));
        }

        /// <summary>The program's readable name ("Free Studio" for FreeStudio); empty for a number with no program.</summary>
        public static string GetHumanName(ID id)
        {
            if (id == ID.Unknown || !Enum.IsDefined(typeof(ID), id))
                return string.Empty;
            return Regex.Replace(id.ToString(), "(?<=[a-z0-9])(?=[A-Z])", " ");
        }

        /// <summary>The registry key that holds one program's settings.</summary>
        public static string GetRegKey(ID id)
        {
            return DVS_REG_KEY + "\\" + id;
        }
    }
}
