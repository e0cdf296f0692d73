namespace AlnoZa.Presets
{
    /// <summary>
    /// A conversion preset: the audio and video format a job produces.
    /// </summary>
    public class Preset
    {
        public int AudioFormat { get; set; }
        public int AudioBitrate { get; set; }
        public int AudioSampleRate { get; set; }
        public int AudioChannels { get; set; }

        public int VideoWidth { get; set; }
        public int VideoHeight { get; set; }
        public int VideoBitrate { get; set; }
        public double VideoFrameRate { get; set; }

        public string Name { get; set; }
        public string Category { get; set; }
        public string Description { get; set; }
        /// <summary>The output file's extension, without the dot ("mp4").</summary>
        public string Extension { get; set; }
        /// <summary>Options for the engine beyond the fields above; empty for none.</summary>
        public string AdditionalParams { get; set; } = string.Empty;
        /// <summary>0 none (audio only), 1 H.264, 2 VP8.</summary>
        public int VideoCodec { get; set; }
        /// <summary>0 MP4, 1 WebM, 2 MP3.</summary>
        public int Container { get; set; }

        /// <summary>The picture height the preset asks of a stream (0: audio only).</summary>
        public int Quality
        {
            get { return VideoHeight; }
        }

        /// <summary>The preset for the log: "MP4 HD (720p) [Video] mp4 1280x720 5000k, audio 192k".</summary>
        public string AsString()
        {
            return string.Format("{0} [{1}] {2} {3}x{4} {5}k, audio {6}k", Name, Category, Extension, VideoWidth, VideoHeight,
                VideoBitrate, AudioBitrate);
        }

        /// <summary>A preset with no picture (no frame size).</summary>
        public bool IsAudioOnly()
        {
            return VideoWidth == 0 || VideoHeight == 0;
        }
    }
}
