// Stands in for the vendor's tag writer library (AlnoZa.TagAdapter.MediaTagsWriter behind IMediaTagsWriter, with its
// TagAdapter and TagAdapterLib namespaces) that writes ID3/MP4 tags and artwork into converted files. It hands on to
// TagLibSharp (NuGet), which is told the file's format by ffprobe (the files are named without an extension).
using System.IO;
using System.Linq;
using AlnoZa.Utils;

namespace AlnoZa.Utils
{
    /// <summary>Writes a converted file's tags.</summary>
    public interface IMediaTagsWriter
    {
        bool Initialized { get; }
        void Init(string key);
        void Write(string filePath, ConversionInfo info);
    }
}

namespace AlnoZa.TagAdapter
{
    public class MediaTagsWriter : IMediaTagsWriter
    {
        public bool Initialized { get; private set; }

        /// <summary>The library's key unlocked the vendor's writer; TagLibSharp needs none.</summary>
        public void Init(string key)
        {
            Initialized = true;
        }

        /// <summary>Writes title, artist, album, genre, year, track, comment and, when asked, the artwork file (if any) into the file.</summary>
        public void Write(string filePath, ConversionInfo info)
        {
            using (TagLib.File file = MediaFile.Open(filePath))
            {
                TagLib.Tag tag = file.Tag;
                tag.Title = info.Title;
                tag.Performers = string.IsNullOrEmpty(info.Artist) ? new string[0] : new[] { info.Artist };
                tag.Album = info.Album;
                tag.Genres = string.IsNullOrEmpty(info.Genre) ? new string[0] : new[] { info.Genre };
                uint year;
                tag.Year = uint.TryParse(info.Year, out year) ? year : 0;
                tag.Track = info.Track > 0 ? (uint)info.Track : 0;
                tag.Comment = info.Comment;
                if (info.AttachPicture && !string.IsNullOrEmpty(info.ArtworkFileName) && File.Exists(info.ArtworkFileName))
                    tag.Pictures = new TagLib.IPicture[] { new TagLib.Picture(info.ArtworkFileName) };
                file.Save();
            }
        }
    }
}

namespace AlnoZa.TagAdapter
{
    /// <summary>Opens a media file in TagLibSharp by its content, whatever its name: ffprobe names the format.</summary>
    internal static class MediaFile
    {
        public static TagLib.File Open(string filePath)
        {
            string[] formats = AlnoZa.AVConverter.Ffmpeg.FormatNames(filePath);
            // "mov,mp4,m4a,..." gives TagLib's "taglib/mp4", "mp3" its "taglib/mp3"; none known: TagLib refuses the file.
            string mimeType = formats.Select(f => "taglib/" + f).FirstOrDefault(TagLib.FileTypes.AvailableTypes.ContainsKey) ?? "taglib/" + formats[0];
            return TagLib.File.Create(new TagLib.File.LocalFileAbstraction(filePath), mimeType, TagLib.ReadStyle.Average);
        }
    }
}

namespace TagAdapter
{
    // 003 imports this namespace (a using directive) and calls nothing of it; this keeps the namespace in the assembly.
    internal static class NamespaceMarker
    {
    }
}

namespace TagAdapter.Comment
{
    // 003 imports this namespace (a using directive) and calls nothing of it; this keeps the namespace in the assembly.
    internal static class NamespaceMarker
    {
    }
}

namespace TagAdapter.Elements
{
    // 003 imports this namespace (a using directive) and calls nothing of it; this keeps the namespace in the assembly.
    internal static class NamespaceMarker
    {
    }
}

namespace TagAdapterLib
{
    // 003 imports this namespace (a using directive) and calls nothing of it; this keeps the namespace in the assembly.
    internal static class NamespaceMarker
    {
    }
}
