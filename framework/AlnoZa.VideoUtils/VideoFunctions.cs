using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using AlnoZa.Utils;

namespace AlnoZa.VideoUtils
{
    public static class VideoFunctions
    {
        /// <summary>The folder iTunes takes new files and playlists from by itself ("Automatically Add to iTunes").</summary>
        private static string ITunesAutoAddFolder
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyMusic),
                    Path.Combine("iTunes", Path.Combine("iTunes Media", "Automatically Add to iTunes")));
            }
        }

        /// <summary>Hands the files to iTunes as a playlist of that name: an M3U playlist of them in iTunes' automatic-add
        /// folder. False when the folder is not there (iTunes not set up).</summary>
        public static bool CreateITunesPlaylist(IList<string> files, string playlistName)
        {
            if (!Directory.Exists(ITunesAutoAddFolder))
                return false;
            List<string> lines = new List<string> { "#EXTM3U" };
            lines.AddRange(files);
            File.WriteAllLines(Path.Combine(ITunesAutoAddFolder, FileUtils.MakeSafeName(playlistName) + ".m3u"), lines.ToArray());
            return true;
        }

        /// <summary>True when the media file holds a video stream, as ffprobe tells; where ffprobe cannot be run, when its
        /// extension is a video container's.</summary>
        public static bool containsVideoStream(string file)
        {
            try
            {
                ProcessStartInfo info = new ProcessStartInfo("ffprobe",
                    "-v error -select_streams v -show_entries stream=codec_type -of csv=p=0 \"" + file + "\"");
                info.UseShellExecute = false;
                info.RedirectStandardOutput = true;
                info.CreateNoWindow = true;
                using (Process probe = Process.Start(info))
                {
                    string output = probe.StandardOutput.ReadToEnd();
                    probe.WaitForExit();
                    return output.Contains("video");
                }
            }
            catch (Exception)
            {
                return VideoDefs.IsVideoFormat(file);
            }
        }
    }
}
