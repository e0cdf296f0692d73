using System.Collections.Generic;
using System.IO;
using System.Text;

namespace AlnoZa.VideoUtils
{
    /// <summary>A playlist of downloaded files, saved as Playlist.m3u (extended M3U) in a folder.</summary>
    public class M3U
    {
        public const string FileName = "Playlist.m3u";

        private readonly StringBuilder entries = new StringBuilder();

        public void AddTrack(string title, string path, int seconds)
        {
            // Each track is two CRLF-ended lines: the EXTINF line with duration and title, then
            // the path.
            entries.Append("#EXTINF:").Append(seconds).Append(',').Append(title).Append("\r\n");
            entries.Append(path).Append("\r\n");
        }

        public void Save(string folder)
        {
            // The header is added only here, so tracks need none. Any existing playlist in the
            // folder is overwritten.
            File.WriteAllText(Path.Combine(folder, FileName), "#EXTM3U\r\n" + entries, Encoding.UTF8);
        }
    }
}
