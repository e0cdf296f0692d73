using System;
using System.IO;

namespace AlnoZa.Utils
{
    public static class IOUtils
    {
        /// <summary>Deletes the file if it is there; a file in use or no path is left alone. True when no file is left.</summary>
        public static bool safe_delete(string path)
        {
            try
            {
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                    File.Delete(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public static class FileFunc
    {
        public static bool fileDelete(string path)
        {
            return IOUtils.safe_delete(path);
        }
    }
}
