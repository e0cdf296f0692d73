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

        /// <summary>The suite's own registry key, under HKCU (settings) and HKLM (installation).</summary>
        public const string DVS_REG_ROOT = "Software\\AlnoZa";
        public const string DVS_REG_KEY = DVS_REG_ROOT;
        public const string APP_PATHS_REG_KEY = "Software\\Microsoft\\Windows\\CurrentVersion\\App Paths";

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
