using System;
using System.IO;

namespace AlnoZa.Utils
{
    /// <summary>
    /// The suite's folders.
    /// </summary>
    public static class FileUtils
    {
        public enum DvsFolderType
        {
            AppData,
        }

        /// <summary>The suite's folder of that kind, ending with a separator: AppData is AlnoZa in the user's application data.</summary>
        public static string GetDvsPath(DvsFolderType type)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "AlnoZa") + Path.DirectorySeparatorChar;
        }
    }
}
