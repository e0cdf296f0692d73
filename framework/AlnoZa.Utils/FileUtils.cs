using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace AlnoZa.Utils
{
    /// <summary>
    /// The suite's folders, and the file names and folders the programs make and open.
    /// </summary>
    public static class FileUtils
    {
        public enum DvsFolderType
        {
            AppData,
            /// <summary>The suite's helper programs (SettingsHelper, insthpr, ...).</summary>
            CommonBin,
        }

        public enum BrareniaFolderType
        {
            AppData,
        }

        /// <summary>The folder the programs run from, ending with a separator.</summary>
        public static string InstallDir
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        /// <summary>The suite's folder of that kind, ending with a separator: AppData is AlnoZa in the user's application
        /// data, CommonBin is CommonBin in the install folder.</summary>
        public static string GetDvsPath(DvsFolderType type)
        {
            if (type == DvsFolderType.CommonBin)
                return Path.Combine(InstallDir, "CommonBin") + Path.DirectorySeparatorChar;
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "AlnoZa") + Path.DirectorySeparatorChar;
        }

        /// <summary>A file or folder in the suite's folder of that kind.</summary>
        public static string GetDvsPath(DvsFolderType type, string name)
        {
            return Path.Combine(GetDvsPath(type), name);
        }

        /// <summary>A sub folder of the suite's application-data folder (the older brand's name for it).</summary>
        public static string GetBrareniaPath(BrareniaFolderType type, string subFolder)
        {
            return Path.Combine(GetDvsPath(DvsFolderType.AppData), subFolder);
        }

        public static string CombinePath(string folder, string name)
        {
            return Path.Combine(folder, name);
        }

        public static string GetMyVideoFolderPath()
        {
            return UserFolder(Environment.SpecialFolder.MyVideos, "Videos");
        }

        public static string GetMyMusicFolderPath()
        {
            return UserFolder(Environment.SpecialFolder.MyMusic, "Music");
        }

        /// <summary>The user's folder of that kind; where the system names none (Mono), that name in the home folder.</summary>
        private static string UserFolder(Environment.SpecialFolder folder, string name)
        {
            string path = Environment.GetFolderPath(folder);
            return string.IsNullOrEmpty(path) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), name) : path;
        }

        /// <summary>The name with every character a file name cannot hold made '_', trimmed of spaces and dots.</summary>
        public static string MakeSafeName(string name)
        {
            char[] chars = (name ?? string.Empty).ToCharArray();
            List<char> invalid = new List<char>(Path.GetInvalidFileNameChars());
            invalid.AddRange(new[] { '<', '>', ':', '"', '/', '\\', '|', '?', '*' });
            for (int i = 0; i < chars.Length; i++)
                if (invalid.Contains(chars[i]))
                    chars[i] = '_';
            return new string(chars).Trim(' ', '.');
        }

        /// <summary>The path, or when a file is there the first free "name (n).ext" beside it.</summary>
        public static string AppendIndexToFileName(string path)
        {
            string folder = Path.GetDirectoryName(path) ?? string.Empty;
            string name = Path.GetFileNameWithoutExtension(path);
            string ext = Path.GetExtension(path);
            string candidate = path;
            for (int index = 1; File.Exists(candidate); index++)
                candidate = Path.Combine(folder, name + " (" + index + ")" + ext);
            return candidate;
        }

        /// <summary>The path with its file name shortened so that the whole stays within 259 characters (Windows' limit).</summary>
        public static string MakeCorrectPathLenght(string path)
        {
            const int MaxPath = 259;
            if (string.IsNullOrEmpty(path) || path.Length <= MaxPath)
                return path;
            string folder = Path.GetDirectoryName(path) ?? string.Empty;
            string name = Path.GetFileNameWithoutExtension(path);
            string ext = Path.GetExtension(path);
            int keep = Math.Max(1, name.Length - (path.Length - MaxPath));
            return Path.Combine(folder, name.Substring(0, Math.Min(keep, name.Length)) + ext);
        }

        /// <summary>A path for a new temporary file in folder (the system's temporary folder when empty), named after the
        /// title and the tag, that no file has yet.</summary>
        public static string GetTempFileName(string title, string folder, string tag)
        {
            if (string.IsNullOrEmpty(folder))
                folder = Path.GetTempPath();
            string stem = MakeSafeName(title + (string.IsNullOrEmpty(tag) ? "" : "_" + tag));
            string path;
            do
                path = Path.Combine(folder, stem + "_" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".tmp");
            while (File.Exists(path));
            return path;
        }

        /// <summary>Free bytes on the drive that holds the folder; 0 when it cannot be told.</summary>
        public static ulong GetFreeSpaceOnDriveEx(string folder)
        {
            try
            {
                DriveInfo best = null;
                string full = Path.GetFullPath(folder);
                foreach (DriveInfo drive in DriveInfo.GetDrives())
                    if (drive.IsReady && full.StartsWith(drive.RootDirectory.FullName, StringComparison.OrdinalIgnoreCase)
                        && (best == null || drive.RootDirectory.FullName.Length > best.RootDirectory.FullName.Length))
                        best = drive;
                return best == null ? 0 : (ulong)best.AvailableFreeSpace;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>Deletes the folder's files and sub folders, but not the files named in keep (null: keep none).</summary>
        public static void EmptyDirectory(string folder, IList<string> keep)
        {
            if (!Directory.Exists(folder))
                return;
            foreach (string file in Directory.GetFiles(folder))
                if (keep == null || !keep.Contains(Path.GetFileName(file)))
                    File.Delete(file);
            foreach (string dir in Directory.GetDirectories(folder))
                Directory.Delete(dir, true);
        }

        /// <summary>Opens the folder in the file manager.</summary>
        public static void OpenDirectory(string folder)
        {
            ProcUtils.ShellOpen(folder);
        }

        /// <summary>Opens the folder that holds the file (on Windows with the file selected).</summary>
        public static void OpenContainingFolder(string file)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                Process.Start("explorer.exe", "/select,\"" + file + "\"");
            else
                OpenDirectory(Path.GetDirectoryName(file));
        }

        public static void CopyToClipboard(string text)
        {
            Clipboard.SetText(text);
        }
    }
}
