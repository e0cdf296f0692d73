using System;
using AlnoZa.dlhpr_extern;

namespace AlnoZa.Utils
{
    /// <summary>
    /// File extensions of the stream formats, the entries of the "popular" menu and the sort keys of the lists.
    /// </summary>
    public class MediaFormatHelper
    {
        public enum SortType
        {
            ById,
            ByTitle,
            ByDuration,
            BySize,
            ByUploadDate,
            ByDownloadDate,
        }

        public enum PopularListCategory
        {
            Common,
            Latest,
            LatestFunny,
        }

        /// <summary>A page of the "popular" menu: its address, title, group and the name of its image resource.</summary>
        public class PopularListItem
        {
            public PopularListItem(string url, string title, uint groupId, PopularListCategory category, string imageResourceName)
            {
                Url = url;
                Title = title;
                GroupId = groupId;
                Category = category;
                ImageResourceName = imageResourceName;
            }

            public string Url { get; set; }
            public string Title { get; set; }
            public uint GroupId { get; set; }
            public PopularListCategory Category { get; set; }
            public string ImageResourceName { get; set; }
        }

        private static readonly string[] Extensions = { "", "flv", "mp4", "3gp", "webm", "m4a", "mp4", "jpg" };

        /// <summary>The format of a file extension ("mp4" or ".mp4"); audio extensions give AUDIO; UNKNOWN for others.</summary>
        public static WebMediaFormatType GetFormatByExt(string extension)
        {
            string ext = (extension ?? string.Empty).TrimStart('.').ToLowerInvariant();
            switch (ext)
            {
                case "flv": return WebMediaFormatType.MEDIA_FORMAT_TYPE_FLV;
                case "mp4": case "m4v": return WebMediaFormatType.MEDIA_FORMAT_TYPE_MP4;
                case "3gp": return WebMediaFormatType.MEDIA_FORMAT_TYPE_3GP;
                case "webm": return WebMediaFormatType.MEDIA_FORMAT_TYPE_WEBM;
                case "m4a": case "mp3": case "aac": case "ogg": case "wav": return WebMediaFormatType.MEDIA_FORMAT_TYPE_AUDIO;
                case "jpg": case "jpeg": return WebMediaFormatType.MEDIA_FORMAT_TYPE_JPEG;
                default: return WebMediaFormatType.MEDIA_FORMAT_TYPE_UNKNOWN;
            }
        }

        /// <summary>The extension, without the dot, a stream of that format is saved with; empty for UNKNOWN.</summary>
        public static string GetExtByFormat(WebMediaFormatType format)
        {
            int index = (int)format;
            return index >= 0 && index < Extensions.Length ? Extensions[index] : string.Empty;
        }

        public static string fileExtensionByFormat(WebMediaFormatType format)
        {
            return GetExtByFormat(format);
        }
    }
}
