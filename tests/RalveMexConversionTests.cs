using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AlnoZa.Controls;
using AlnoZa.Presets;
using AlnoZa.Utils;
using Xunit;

namespace Tests
{
    /// <summary>003: downloads converted with the chosen preset, their tags, the M3U after the batch, the stream menu.</summary>
    public class RalveMexConversionTests
    {
        /// <summary>Pastes the link, waits for its row, chooses the first preset making that kind of file, clicks Download
        /// and waits until the row has ended; the row.</summary>
        static DliItem Download(RalveMexWindow window, string url, string extension)
        {
            Clipboard.SetText(url);
            window.Get<Button>("browseButton").PerformClick();
            Dl2View list = window.Get<Dl2View>("downloadView");
            RalveMexWindow.Pump(() => list.Items.Cast<DliItem>().Any(i => (i.UserData as DliItemInfo).OriginalUrl == url && i.State == DliItem.ItemState.Ready), 10);
            DliItem item = list.Items.Cast<DliItem>().First(i => (i.UserData as DliItemInfo).OriginalUrl == url);
            ComboBox presets = window.Get<ComboBox>("presetComboBox");
            presets.SelectedIndex = presets.Items.Cast<ComboBoxItem<Preset>>().ToList().FindIndex(p => p.Value != null && p.Value.Extension == extension);
            window.Get<Button>("sessionButton").PerformClick();
            RalveMexWindow.Pump(() => item.State == DliItem.ItemState.Completed || item.State == DliItem.ItemState.Failed, 20);
            return item;
        }

        static string Probe(string entries, string file)
        {
            using (Process p = Process.Start(new ProcessStartInfo("ffprobe", "-v error -show_entries " + entries + " -of default=nw=1:nk=1 \"" + file + "\"") { UseShellExecute = false, RedirectStandardOutput = true }))
                return p.StandardOutput.ReadToEnd().Trim();
        }

        static string NewOutputFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            RalveMexWindow.ClearSettings();
            Regedit.WriteValue(false, RalveMexWindow.SettingsKey, "OutputFolder", folder);
            return folder;
        }

        /// <summary>A served clip, pasted and downloaded with an MP3 preset, ends as an MP3 file (no longer the MP4) that
        /// carries the row's title as its title tag.</summary>
        [Fact]
        public void PastedClipConvertedWithMp3PresetIsMp3AndCarriesItsTitle()
        {
            string folder = NewOutputFolder();
            using (var server = new LocalServer())
            using (var window = new RalveMexWindow())
            {
                string url = server.Ffmpeg("-f lavfi -i testsrc=duration=1:size=160x120:rate=10 -f lavfi -i sine=duration=1 -shortest", "clip.mp4");
                DliItem item = Download(window, url, "mp3");
                Assert.Equal(DliItem.ItemState.Completed, item.State);
                string converted = (item.UserData as DliItemInfo).OutputFileNameAfterConversion;
                Assert.Equal(new[] { converted }, Directory.GetFiles(folder));
                Assert.Equal("mp3", Probe("format=format_name", converted));
                Assert.Equal("clip", Probe("format_tags=title", converted));
            }
            Directory.Delete(folder, true);
        }

        /// <summary>A text file served as .mp4 downloads, but the converter can't read it: the row ends Failed.</summary>
        [Fact]
        public void FileTheConverterCannotReadEndsFailed()
        {
            string folder = NewOutputFolder();
            using (var server = new LocalServer())
            using (var window = new RalveMexWindow())
            {
                File.WriteAllText(Path.Combine(server.Root, "text.mp4"), "not a video");
                DliItem item = Download(window, server.Url("text.mp4"), "mp3");
                Assert.Equal(DliItem.ItemState.Failed, item.State);
            }
            Directory.Delete(folder, true);
        }
    }
}
