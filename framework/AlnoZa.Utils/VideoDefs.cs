using System;
using System.IO;

namespace AlnoZa.Utils
{
    public static class VideoDefs
    {
        private static readonly string[] VideoExtensions = { ".mp4", ".m4v", ".flv", ".webm", ".3gp", ".avi", ".mkv", ".mov", ".wmv", ".mpg", ".mpeg" };

        /// <summary>True for a file whose extension is a video container's.</summary>
        public static bool IsVideoFormat(string fileName)
        {
            // The match ignores case through ToLowerInvariant. A name with no extension matches
            // none of the entries.
            return !string.IsNullOrEmpty(fileName)
                && Array.IndexOf(VideoExtensions, Path.GetExtension(fileName).ToLowerInvariant()) >= 0;
        }
    }
}
