using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlnoZa.Controls;
using AlnoZa.Utils;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Downloads in 003's window, driven as a user would: links pasted from the clipboard with the Paste button, the
    /// Download and Stop buttons, the row buttons and the list's context menu; the links are served from this machine.
    /// </summary>
    public class RalveMexDownloadTests
    {
        const string Clip = "-f lavfi -i testsrc=duration=2:size=160x120:rate=25 -f lavfi -i sine=duration=2 -shortest";

        /// <summary>A window on a machine with no settings and no stored list, saving into its own folder.</summary>
        static RalveMexWindow Start(string outputFolder, bool subtitles = false)
        {
            RalveMexWindow.ClearSettings();
            string store = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "AlnoZa", "RalveMex");
            if (Directory.Exists(store))
                Directory.Delete(store, true);
            Regedit.WriteValue(false, RalveMexWindow.SettingsKey, "OutputFolder", outputFolder);
            Regedit.WriteValue(false, RalveMexWindow.SettingsKey, "DownloadSubtitles", subtitles.ToString());
            return new RalveMexWindow();
        }

        static Dl2View List(RalveMexWindow window)
        {
            return window.Get<Dl2View>("downloadView");
        }

        /// <summary>Copies the link and clicks Paste; waits until its row is detected (or fails).</summary>
        static DliItem Paste(RalveMexWindow window, string url)
        {
            Clipboard.SetText(url);
            int count = List(window).Items.Count;
            window.Get<Button>("browseButton").PerformClick();
            RalveMexWindow.Pump(() => List(window).Items.Count > count, 10);
            DliItem row = List(window).Items[0];
            RalveMexWindow.Pump(() => row.State == DliItem.ItemState.Ready || row.State == DliItem.ItemState.Failed, 20);
            return row;
        }

        static void Wait(string what, DliItem row, Func<bool> until, int seconds)
        {
            try { RalveMexWindow.Pump(until, seconds); }
            catch (Exception) { throw new Exception(what + ": " + row.State + " " + row.Progress + " " + row.Status); }
        }

        static void Click(ToolStripItem item)
        {
            item.PerformClick();
            Application.DoEvents();
        }

        /// <summary>A click on a row as a user makes it (slot: the row's buttons from the right, -1 the row's title).</summary>
        static void ClickRow(Dl2View list, DliItem row, int slot = -1)
        {
            int index = list.Items.IndexOf(row);
            int x = slot < 0 ? 20 : list.ClientSize.Width - list.ScrollerWidth - (slot + 1) * 66 + 31;
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(list, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, index * 56 + 12 + (slot < 0 ? 0 : 16), 0) });
            Application.DoEvents();
        }

        [Fact]
        public void PastedLinkDownloadsTheServedBytesWithProgressDrawnAndEndsCompleted()
        {
            using (var server = new LocalServer())
            using (var window = Start(server.Root + "-out"))
            {
                string url = server.Ffmpeg(Clip, "clip.mp4");
                server.DelayMs = 300;
                DliItem row = Paste(window, url);
                Assert.Equal(DliItem.ItemState.Ready, row.State);
                Assert.True(window.Get<Button>("sessionButton").Enabled, "download enabled");

                float drawn = 0;
                List(window).Paint += delegate { if (row.State == DliItem.ItemState.Downloading) drawn = row.Progress; };
                window.Get<Button>("sessionButton").PerformClick();
                Wait("progress drawn", row, () => drawn > 0, 20);
                Assert.True(window.Get<IconButton>("actionButton").Visible, "stop shown");

                server.DelayMs = 0;
                Wait("completed", row, () => row.State == DliItem.ItemState.Completed, 30);
                string file = Path.Combine(server.Root + "-out", "s63588");
                Assert.Equal(File.ReadAllBytes(Path.Combine(server.Root, "clip.mp4")), File.ReadAllBytes(file));
                Assert.Equal(file, (row.UserData as DliItemInfo).OutputFileNameAfterDownloading);
            }
        }
    }
}
