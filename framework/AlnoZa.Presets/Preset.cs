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
    }
}
