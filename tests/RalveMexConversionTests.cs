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
        /// <summary>Pastes the links one by one, waits for their rows, chooses the first preset making that kind of file,
        /// clicks Download and waits until every row has ended; the rows.</summary>
        static DliItem[] Download(RalveMexWindow window, string extension, params string[] urls)
        {
            Dl2View list = window.Get<Dl2View>("downloadView");
            foreach (string url in urls)
            {
                Clipboard.SetText(url);
                window.Get<Button>("browseButton").PerformClick();
                RalveMexWindow.Pump(() => list.Items.Cast<DliItem>().Any(i => (i.UserData as DliItemInfo).OriginalUrl == url && i.State == DliItem.ItemState.Ready), 10);
            }
            ComboBox presets = window.Get<ComboBox>("presetComboBox");
            presets.SelectedIndex = presets.Items.Cast<ComboBoxItem<Preset>>().ToList().FindIndex(p => p.Value != null && p.Value.Extension == extension);
            window.Get<Button>("sessionButton").PerformClick();
            RalveMexWindow.Pump(() => list.Items.Cast<DliItem>().All(i => i.State == DliItem.ItemState.Completed || i.State == DliItem.ItemState.Failed), 20);
            return urls.Select(url => list.Items.Cast<DliItem>().Single(i => (i.UserData as DliItemInfo).OriginalUrl == url)).ToArray();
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
                DliItem item = Download(window, "mp3", url)[0];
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
                DliItem item = Download(window, "mp3", server.Url("text.mp4"))[0];
                Assert.Equal(DliItem.ItemState.Failed, item.State);
            }
            Directory.Delete(folder, true);
        }

        /// <summary>With the M3U option on (and conversion after all downloads), the end of a batch of two clips converted
        /// to MP3 writes Playlist.m3u in the output folder, listing both converted files.</summary>
        [Fact]
        public void BatchEndWritesM3UOfTheConvertedFiles()
        {
            string folder = NewOutputFolder();
            Regedit.WriteValue(false, RalveMexWindow.SettingsKey, "CreateM3UPlaylist", "True");
            Regedit.WriteValue(false, RalveMexWindow.SettingsKey, "ConversionAfterDownload", "True");
            using (var server = new LocalServer())
            using (var window = new RalveMexWindow())
            {
                string clip = "-f lavfi -i testsrc=duration=1:size=160x120:rate=10 -f lavfi -i sine=duration=1 -shortest";
                DliItem[] items = Download(window, "mp3", server.Ffmpeg(clip, "one.mp4"), server.Ffmpeg(clip, "two.mp4"));
                string[] converted = items.Select(i => (i.UserData as DliItemInfo).OutputFileNameAfterConversion).ToArray();
                Assert.All(converted, file => Assert.Equal("mp3", Probe("format=format_name", file)));
                string[] listed = File.ReadAllLines(Path.Combine(folder, "Playlist.m3u")).Where(line => !line.StartsWith("#")).ToArray();
                Assert.Equal(converted.OrderBy(f => f), listed.OrderBy(f => f));
            }
            Directory.Delete(folder, true);
        }
    }
}
