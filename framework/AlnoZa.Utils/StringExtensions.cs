using System.IO;

namespace AlnoZa.Utils
{
    public static class StringExtensions
    {
        /// <summary>Neither null nor empty.</summary>
        public static bool isValueSet(this string text)
        {
            return !string.IsNullOrEmpty(text);
        }

        /// <summary>A file of that path is there.</summary>
        public static bool IsFileExist(this string path)
        {
            return File.Exists(path);
        }
    }
}
