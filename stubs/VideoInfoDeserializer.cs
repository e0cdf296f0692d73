// Stands in for the reader of the native download helper's media info (VideoInfoDeserializer of dlhpr's wrapper): it reads
// the JSON that dlhpr.getMediaUrlInfo_raw writes (stubs/Dlhpr.cs) into a settings provider, each value under its key and
// under "from_json_" + key (the two names 003's two download helpers read), and its streams into m_vStreams: an audio stream
// is audio, a video stream has the container's format (video only when it is to be joined with audio) and its frame size,
// and the stream's number in the file is its FormatId.
using System;
using System.Collections.Generic;
using AlnoZa.dlhpr_extern;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlnoZa.Utils
{
    public class VideoInfoDeserializer
    {
        /// <summary>parse's result when the text is not the media info.</summary>
        public const uint NotMediaInfo = 1;
        public List<VssHelpers.StreamDef> m_vStreams = new List<VssHelpers.StreamDef>();
        readonly PropsProvider props;
        string lastError = "";

        public VideoInfoDeserializer(PropsProvider props)
        {
            this.props = props;
        }

        public string getLastError()
        {
            return lastError;
        }

        /// <summary>Reads the media info; 0 when done.</summary>
        public uint parse(string mediaInfo)
        {
            JObject info;
            try
            {
                info = JObject.Parse(mediaInfo);
            }
            catch (JsonException e)
            {
                lastError = e.Message;
                return NotMediaInfo;
            }
            foreach (JProperty p in info.Properties())
            {
                if (p.Value.Type == JTokenType.Array || p.Value.Type == JTokenType.Object)
                    continue;
                props.@set(p.Name, ((JValue)p.Value).Value);
                props.@set("from_json_" + p.Name, ((JValue)p.Value).Value);
            }
            foreach (JObject s in info["streams"] ?? new JArray())
                m_vStreams.Add(new VssHelpers.StreamDef
                {
                    StreamUrl = (string)s["url"],
                    FormatId = (int?)s["index"] ?? 0,
                    Size = (ulong)Math.Max(0, (long?)s["size"] ?? 0),
                    VideoFormat = (string)s["type"] == "audio" ? WebMediaFormatType.MEDIA_FORMAT_TYPE_AUDIO
                        : (string)s["type"] == "video_only" ? WebMediaFormatType.MEDIA_FORMAT_TYPE_VIDEO_ONLY : FormatOf((string)s["extension"]),
                    FrameWidth = (int?)s["width"] ?? 0,
                    FrameHeight = (int?)s["height"] ?? 0,
                });
            return 0;
        }

        static WebMediaFormatType FormatOf(string extension)
        {
            switch (extension)
            {
                case "mp4": case "m4v": return WebMediaFormatType.MEDIA_FORMAT_TYPE_MP4;
                case "webm": return WebMediaFormatType.MEDIA_FORMAT_TYPE_WEBM;
                case "flv": return WebMediaFormatType.MEDIA_FORMAT_TYPE_FLV;
                case "3gp": return WebMediaFormatType.MEDIA_FORMAT_TYPE_3GP;
                case "m4a": case "mp3": case "ogg": case "wav": return WebMediaFormatType.MEDIA_FORMAT_TYPE_AUDIO;
                default: return WebMediaFormatType.MEDIA_FORMAT_TYPE_UNKNOWN;
            }
        }
    }
}
