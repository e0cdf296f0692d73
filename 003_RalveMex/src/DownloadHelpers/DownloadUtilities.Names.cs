using System;
using System.Collections.Generic;
using System.IO;
using AlnoZa.Presets;

namespace DownloadHelpers
{
    /// <summary>
    /// The names under which the window and the download helper call these helpers.
    /// </summary>
    partial class DownloadUtilities
    {
        /// <summary>Picks the item's stream from the presets and the desired quality.</summary>
        internal static void ApplyDesiredVideoQuality(IList<Preset> presets, int selectedStyle, object dliItem, bool preferMp4)
        {
            ApplyPresetToItem(presets, selectedStyle, dliItem, preferMp4);
        }

        internal static void setVideoAudioPresetForGivenDesiredVideoHeight(IList<Preset> presets, int desiredVideoHeight, object dliItem, bool preferMp4)
        {
            ApplyPresetToItem(presets, desiredVideoHeight, dliItem, preferMp4);
        }

        /// <summary>Creates the folder (and its parents); 0 when it exists afterwards, else the error's HResult.</summary>
        internal static int CreateDirectory(string path, bool recursive)
        {
            try
            {
                Directory.CreateDirectory(path);
                return 0;
            }
            catch (Exception e)
            {
                return e.HResult;
            }
        }

        internal static int CreateOutputDirectory(string path, bool recursive)
        {
            return CreateDirectory(path, recursive);
        }
    }
}
