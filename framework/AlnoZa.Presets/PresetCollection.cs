/*
 * Builds a fixed, ordered list of seven presets in its constructor: four MP4 video sizes, then
 * three MP3 bitrates. Callers reach a preset by its index in Presets. DefaultPreset is a fixed
 * index into that order, and DefaultCategory reads the category of the preset at that index.
 * Categories lists the two category names that the add helpers assign.
 */
using System.Collections.Generic;

namespace AlnoZa.Presets
{
    /// <summary>The presets a program offers, in order: video (MP4) sizes, then MP3 qualities.</summary>
    public class PresetCollection
    {
        /// <summary>The presets; Length is the callers' other name for Count.</summary>
        public class PresetList : List<Preset>
        {
            /// <summary>
            /// Length only forwards Count, so both names give the same number.
            /// </summary>
            public int Length
            {
                get { return Count; }
            }
        }

        private const string VideoCategory = "Video";
        private const string AudioCategory = "Audio";

        private readonly PresetList presets = new PresetList();
        private readonly List<string> categories = new List<string> { VideoCategory, AudioCategory };

        public PresetCollection()
        {
            // The order of these calls sets each preset's index. Adding or removing an entry
            // before the 720p one moves what DefaultPreset points at.
            AddVideo("MP4 Full HD (1080p)", 1920, 1080, 8000);
            AddVideo("MP4 HD (720p)", 1280, 720, 5000);
            AddVideo("MP4 (480p)", 854, 480, 2500);
            AddVideo("MP4 (360p)", 640, 360, 1000);
            AddAudio("MP3 High quality (320 kbps)", 320);
            AddAudio("MP3 Standard quality (192 kbps)", 192);
            AddAudio("MP3 Economy quality (128 kbps)", 128);
        }

        public PresetList Presets
        {
            get { return presets; }
        }

        public List<string> Categories
        {
            get { return categories; }
        }

        /// <summary>The index of the preset used when none is chosen: MP4 HD (720p).</summary>
        public int DefaultPreset
        {
            // Index 1 is the second preset added, "MP4 HD (720p)", so DefaultCategory gives
            // "Video".
            get { return 1; }
        }

        /// <summary>The category of the default preset.</summary>
        public string DefaultCategory
        {
            get { return presets[DefaultPreset].Category; }
        }

        private void AddVideo(string name, int width, int height, int bitrate)
        {
            // Every video preset gets codec 1 and container 0 (H.264 in MP4, by Preset's codes)
            // and the same audio: 192 kbps, 44100 Hz, 2 channels. Description is the frame size,
            // for example "1280x720".
            presets.Add(new Preset
            {
                Name = name, Category = VideoCategory, Extension = "mp4", Description = width + "x" + height,
                VideoWidth = width, VideoHeight = height, VideoBitrate = bitrate, VideoCodec = 1, Container = 0,
                AudioBitrate = 192, AudioSampleRate = 44100, AudioChannels = 2,
            });
        }

        private void AddAudio(string name, int bitrate)
        {
            // VideoWidth and VideoHeight stay 0, so IsAudioOnly is true and Quality is 0.
            // Container 2 is MP3, and Description reads, for example, "320 kbps".
            presets.Add(new Preset
            {
                Name = name, Category = AudioCategory, Extension = "mp3", Description = bitrate + " kbps",
                Container = 2, AudioBitrate = bitrate, AudioSampleRate = 44100, AudioChannels = 2,
            });
        }
    }
}
