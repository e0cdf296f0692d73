using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlnoZa.Controls;
using AlnoZa.Presets;
using AlnoZa.Utils;
using Xunit;

namespace Tests
{
    /// <summary>003: downloads converted with the chosen preset, their tags, the M3U after the batch, the stream menu.</summary>
    public class RalveMexConversionTests : IDisposable
    {
        /// <summary>The output folder of each test, set in settings that start as on a new machine; they, the stored
        /// download list and the folder are removed after the test.</summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public RalveMexConversionTests()
        {
            RalveMexWindow.ClearSettings();
            Directory.CreateDirectory(folder);
            Regedit.WriteValue(false, RalveMexWindow.SettingsKey, "OutputFolder", folder);
        }

        public void Dispose()
        {
            RalveMexWindow.ClearSettings();
            Directory.Delete(folder, true);
        }

        /// <summary>Pastes the links one by one, waits for their rows, chooses the first preset making that kind of file,
        /// clicks Download and waits until every row has ended; the rows.</summary>
        internal static DliItem[] Download(RalveMexWindow window, string extension, params string[] urls)
        {
            Dl2View list = window.Get<Dl2View>("downloadView");
            foreach (string url in urls)
            {
                window.Paste(url);
                RalveMexWindow.Pump(() => list.Items.Cast<DliItem>().Any(i => (i.UserData as DliItemInfo).OriginalUrl == url && i.State == DliItem.ItemState.Ready), 10);
            }
            ComboBox presets = window.Get<ComboBox>("presetComboBox");
            presets.SelectedIndex = presets.Items.Cast<ComboBoxItem<Preset>>().ToList().FindIndex(p => p.Value != null && p.Value.Extension == extension);
            RalveMexWindow.Pump(() => window.Get<Button>("sessionButton").Enabled, 10);
            window.Get<Button>("sessionButton").PerformClick();
            RalveMexWindow.Pump(() => list.Items.Cast<DliItem>().All(i => i.State == DliItem.ItemState.Completed || i.State == DliItem.ItemState.Failed), 20);
            return urls.Select(url => list.Items.Cast<DliItem>().Single(i => (i.UserData as DliItemInfo).OriginalUrl == url)).ToArray();
        }

        static string Probe(string entries, string file)
        {
            using (Process p = Process.Start(new ProcessStartInfo("ffprobe", "-v error -show_entries " + entries + " -of default=nw=1:nk=1 \"" + file + "\"") { UseShellExecute = false, RedirectStandardOutput = true }))
                return p.StandardOutput.ReadToEnd().Trim();
        }

        /// <summary>A served clip, pasted and downloaded with an MP3 preset, ends as an MP3 file in place of the download,
        /// carrying the row's title as its title tag and the picture served beside the clip as its artwork.</summary>
        [Fact]
        public void PastedClipConvertedWithMp3PresetIsMp3AndCarriesItsTitleAndArtwork()
        {
            using (var server = new LocalServer())
            using (var window = new RalveMexWindow())
            {
                string url = server.Ffmpeg("-f lavfi -i testsrc=duration=1:size=160x120:rate=10 -f lavfi -i sine=duration=1 -shortest", "clip.mp4");
                server.Ffmpeg("-f lavfi -i testsrc=size=64x48 -frames:v 1", "clip.jpg");
                DliItem item = Download(window, "mp3", url)[0];
                Assert.Equal(DliItem.ItemState.Completed, item.State);
                string converted = (item.UserData as DliItemInfo).OutputFileNameAfterConversion;
                Assert.False(File.Exists((item.UserData as DliItemInfo).OutputFileNameAfterDownloading));
                Assert.Equal("mp3", Probe("format=format_name", converted));
                Assert.Equal("clip", Probe("format_tags=title", converted));
                Assert.Equal("mjpeg,64,48", Probe("stream=codec_name,width,height -select_streams v", converted).Replace("\n", ","));
            }
        }

        /// <summary>Automatic tagging (Downloads menu) looks up the converted file's tags and writes them: the artist and
        /// album another tagger put in the file after conversion end up in the row's tags and stay in the file.</summary>
        [Fact]
        public void AutomaticTaggingWritesTheTagsItLooksUp()
        {
            using (var server = new LocalServer())
            using (var window = new RalveMexWindow())
            {
                DliItem item = Download(window, "mp3", server.Ffmpeg("-f lavfi -i sine=duration=1", "song.mp3"))[0];
                string converted = (item.UserData as DliItemInfo).OutputFileNameAfterConversion;
                using (TagLib.File file = TagLib.File.Create(new TagLib.File.LocalFileAbstraction(converted), "taglib/mp3", TagLib.ReadStyle.Average))
                {
                    file.Tag.Performers = new[] { "Band" };
                    file.Tag.Album = "Record";
                    file.Save();
                }
                ToolStripMenuItem autoTags = window.Get<ToolStripMenuItem>("startMenuItem2");
                ((ToolStripMenuItem)autoTags.OwnerItem).ShowDropDown();
                autoTags.PerformClick();
                RalveMexWindow.Pump(() => ((item.UserData as DliItemInfo).ConvItem.Info as ConversionInfo).Artist == "Band", 5);
                RalveMexWindow.Pump(() => Probe("format_tags=album", converted) == "Record" && Probe("format_tags=title", converted) == "song", 5);
                Assert.Equal("Band", Probe("format_tags=artist", converted));
            }
        }

        /// <summary>A pasted M3U playlist of two clips downloaded with an MP3 preset (converted after all downloads, so that
        /// their files, all named from one hidden string, don't take each other's names): its files carry tracks 1 and 2 in
        /// the playlist's order, and the default comment from the settings.</summary>
        [Fact]
        public void PlaylistsFilesAreNumberedInItsOrderAndCarryTheComment()
        {
            Regedit.WriteValue(false, RalveMexWindow.SettingsKey, "DefaultComment", "from the list");
            Regedit.WriteValue(false, RalveMexWindow.SettingsKey, "ConversionAfterDownload", "True");
            using (var server = new LocalServer())
            using (var window = new RalveMexWindow())
            {
                server.Ffmpeg("-f lavfi -i sine=duration=1", "one.mp3");
                server.Ffmpeg("-f lavfi -i sine=duration=1", "two.mp3");
                File.WriteAllText(Path.Combine(server.Root, "list.m3u"), "#EXTM3U\none.mp3\ntwo.mp3\n");
                DliItem playlist = Download(window, "mp3", server.Url("list.m3u"))[0];
                Assert.Equal(DliItem.ItemState.Completed, playlist.State);
                string[] converted = (playlist.UserData as DliItemInfo).SubItems.Select(v => (v.UserData as DliItemInfo).OutputFileNameAfterConversion).ToArray();
                Assert.Equal(new[] { "01", "02" }, converted.Select(file => Probe("format_tags=track", file)));
                Assert.All(converted, file => Assert.Equal("from the list", Probe("format_tags=comment", file)));
            }
        }

        /// <summary>A text file served as .mp4 downloads, but the converter can't read it: the row ends Failed.</summary>
        [Fact]
        public void FileTheConverterCannotReadEndsFailed()
        {
            using (var server = new LocalServer())
            using (var window = new RalveMexWindow())
            {
                File.WriteAllText(Path.Combine(server.Root, "text.mp4"), "not a video");
                DliItem item = Download(window, "mp3", server.Url("text.mp4"))[0];
                Assert.Equal(DliItem.ItemState.Failed, item.State);
            }
        }

        /// <summary>With the M3U option on (and conversion after all downloads), the end of a batch of two clips converted
        /// to MP3 writes Playlist.m3u in the output folder, listing both converted files.</summary>
        [Fact]
        public void BatchEndWritesM3UOfTheConvertedFiles()
        {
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
        }

        /// <summary>A served file with two video streams and one audio stream: a click on the row's format text opens the
        /// stream menu listing all three; the smaller picture chosen there instead of the larger one is what gets downloaded
        /// (kept beside the MP3 with "save original files"), joined with the audio.</summary>
        [Fact]
        public void StreamMenuOffersEveryStreamAndTheChosenOneIsDownloaded()
        {
            Regedit.WriteValue(false, RalveMexWindow.SettingsKey, "SaveOriginalFiles", "True");
            using (var server = new LocalServer())
            using (var window = new RalveMexWindow())
            {
                string url = server.Ffmpeg("-f lavfi -i testsrc=duration=1:size=160x120:rate=10 -f lavfi -i testsrc=duration=1:size=320x240:rate=10 "
                    + "-f lavfi -i sine=duration=1 -map 0 -map 1 -map 2 -shortest", "two.mp4");
                window.Paste(url);
                Dl2View list = window.Get<Dl2View>("downloadView");
                RalveMexWindow.Pump(() => list.Items.Count == 1 && list.Items[0].State == DliItem.ItemState.Ready, 10);
                DliItem item = list.Items[0];
                ComboBox presets = window.Get<ComboBox>("presetComboBox");
                presets.SelectedIndex = presets.Items.Cast<ComboBoxItem<Preset>>().ToList().FindIndex(p => p.Value != null && p.Value.Extension == "mp3");

                Point format = list.PointToClient(list.GetRowSpecialPoint(item));
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { new MouseEventArgs(MouseButtons.Left, 1, format.X, format.Y, 0) });
                ContextMenuStrip menu = window.Get<ContextMenuStrip>("contextMenuStrip");
                RalveMexWindow.Pump(() => menu.Visible, 5);
                ToolStripItem[] streams = menu.Items.Cast<ToolStripItem>().Where(i => i.Tag is VssHelpers.StreamDef).ToArray();
                Assert.Equal(3, streams.Length);
                Assert.Contains(streams, i => i.Text.Contains("320x240") && ((ToolStripMenuItem)i).Checked);
                streams.Single(i => i.Text.Contains("160x120")).PerformClick();
                menu.Close();

                window.Get<Button>("sessionButton").PerformClick();
                RalveMexWindow.Pump(() => item.State == DliItem.ItemState.Completed || item.State == DliItem.ItemState.Failed, 20);
                Assert.Equal(DliItem.ItemState.Completed, item.State);
                string downloaded = (item.UserData as DliItemInfo).OutputFileNameAfterDownloading;
                Assert.Equal("160,120", Probe("stream=width,height -select_streams v", downloaded).Replace("\n", ","));
                Assert.Equal("audio", Probe("stream=codec_type -select_streams a", downloaded));
            }
        }
    }
}
