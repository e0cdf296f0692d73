using System;
using System.IO;
using System.Drawing;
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
    public class RalveMexDownloadTests : IDisposable
    {
        const string Clip = "-f lavfi -i testsrc=duration=2:size=160x120:rate=25 -f lavfi -i sine=duration=2 -shortest";

        /// <summary>A window on a machine with no settings and no stored list, saving into its own folder.</summary>
        static RalveMexWindow Start(string outputFolder, bool autoRetry = true, bool subtitles = false)
        {
            RalveMexWindow.ClearSettings();
            Regedit.WriteValue(false, RalveMexWindow.SettingsKey, "OutputFolder", outputFolder);
            // The downloaded file stays as it came, beside what the preset converts it to.
            Regedit.WriteValue(false, RalveMexWindow.SettingsKey, "SaveOriginalFiles", true.ToString());
            Regedit.WriteValue(false, RalveMexWindow.SettingsKey, "AutoRedownloadFailedVideos", autoRetry.ToString());
            Regedit.WriteValue(false, RalveMexWindow.SettingsKey, "DownloadSubtitles", subtitles.ToString());
            return new RalveMexWindow();
        }

        /// <summary>The list and settings the windows stored on closing go, as they were not there before.</summary>
        public void Dispose()
        {
            RalveMexWindow.ClearSettings();
        }

        static Dl2View List(RalveMexWindow window)
        {
            return window.Get<Dl2View>("downloadView");
        }

        /// <summary>Copies the link and clicks Paste; waits until its row is detected and can be downloaded (or fails).</summary>
        static DliItem Paste(RalveMexWindow window, string url)
        {
            int count = List(window).Items.Count;
            window.Paste(url);
            RalveMexWindow.Pump(() => List(window).Items.Count > count, 10);
            DliItem row = List(window).Items[0];
            // A Ready row is startable once the window has enabled Download, which it does just after.
            RalveMexWindow.Pump(() => row.State == DliItem.ItemState.Failed || (row.State == DliItem.ItemState.Ready && window.Get<Button>("sessionButton").Enabled), 20);
            return row;
        }

        /// <summary>What the list showed of a downloading row when it last drew it: its progress, and whether Stop was up.</summary>
        sealed class DrawnProgress
        {
            public float Progress;
            public bool StopShown;

            public DrawnProgress(RalveMexWindow window, DliItem row)
            {
                List(window).Paint += delegate
                {
                    if (row.State == DliItem.ItemState.Downloading)
                    {
                        Progress = row.Progress;
                        StopShown = window.Get<IconButton>("actionButton").Visible;
                    }
                };
            }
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

        /// <summary>Right-click on the row (the menu selects it unless it is selected), then a click on the menu item.</summary>
        static void ContextMenu(RalveMexWindow window, DliItem row, string item)
        {
            Dl2View list = List(window);
            Cursor.Position = list.PointToScreen(new Point(20, list.Items.IndexOf(row) * 56 + 12));
            ContextMenuStrip menu = window.Get<ContextMenuStrip>("listContextMenu");
            menu.Show(Cursor.Position);
            Application.DoEvents();
            window.Get<ToolStripMenuItem>(item).PerformClick();
            menu.Close();
            Application.DoEvents();
        }

        /// <summary>Adds the row to the selection: a click with Ctrl held on the real keyboard of the display.</summary>
        static void CtrlClickRow(RalveMexWindow window, DliItem row)
        {
            Dl2View list = List(window);
            Cursor.Position = list.PointToScreen(new Point(20, list.Items.IndexOf(row) * 56 + 12));
            list.Focus();
            Xdotool("keydown Control_L");
            DateTime end = DateTime.Now.AddSeconds(0.5);
            RalveMexWindow.Pump(() => DateTime.Now > end, 5);
            ClickRow(list, row);
            Xdotool("keyup Control_L");
        }

        static void Xdotool(string arguments)
        {
            using (var xdotool = System.Diagnostics.Process.Start("xdotool", arguments))
                xdotool.WaitForExit();
        }

        /// <summary>A click on a row as a user makes it (slot: the row's buttons from the right, -1 the row's title).</summary>
        internal static void ClickRow(Dl2View list, DliItem row, int slot = -1)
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
            using (var window = Start(Path.Combine(server.Root, "out")))
            {
                string url = server.Ffmpeg(Clip, "clip.mp4");
                server.DelayMs = 600;
                DliItem row = Paste(window, url);
                Assert.Equal(DliItem.ItemState.Ready, row.State);
                Assert.True(window.Get<Button>("sessionButton").Enabled, "download enabled");

                var drawn = new DrawnProgress(window, row);
                window.Get<Button>("sessionButton").PerformClick();
                Wait("progress drawn", row, () => drawn.Progress > 0, 20);
                Assert.True(drawn.StopShown, "stop shown");

                server.DelayMs = 0;
                Wait("completed", row, () => row.State == DliItem.ItemState.Completed, 30);
                string file = Path.Combine(server.Root, "out", "s63588");
                Assert.Equal(File.ReadAllBytes(Path.Combine(server.Root, "clip.mp4")), File.ReadAllBytes(file));
                Assert.Equal(file, (row.UserData as DliItemInfo).OutputFileNameAfterDownloading);
            }
        }

        [Fact]
        public void StopDeletesThePartialFileAndTheRowStartsAgain()
        {
            using (var server = new LocalServer())
            using (var window = Start(Path.Combine(server.Root, "out")))
            {
                DliItem row = Paste(window, server.Ffmpeg(Clip, "clip.mp4"));
                server.DelayMs = 2000;
                window.Get<Button>("sessionButton").PerformClick();
                Wait("downloading", row, () => row.State == DliItem.ItemState.Downloading, 20);
                string file = (row.UserData as DliItemInfo).OutputFileNameAfterDownloading;
                Assert.True(File.Exists(file));

                window.Get<IconButton>("actionButton").PerformClick();
                Assert.False(File.Exists(file));
                Assert.Equal(DliItem.ItemState.Ready, row.State);
                Assert.True(window.Get<Button>("sessionButton").Visible && window.Get<Button>("sessionButton").Enabled, "download again");

                server.DelayMs = 0;
                ClickRow(List(window), row, 1);
                Wait("completed", row, () => row.State == DliItem.ItemState.Completed, 30);
                Assert.Equal(File.ReadAllBytes(Path.Combine(server.Root, "clip.mp4")), File.ReadAllBytes((row.UserData as DliItemInfo).OutputFileNameAfterDownloading));
            }
        }

        [Fact]
        public void PauseAllThenResumeAllCompletesEachRow()
        {
            using (var server = new LocalServer())
            using (var window = Start(Path.Combine(server.Root, "out"), false))
            {
                DliItem first = Paste(window, server.Ffmpeg(Clip, "a.mp4"));
                DliItem second = Paste(window, server.Ffmpeg(Clip, "b.mp4"));
                server.DelayMs = 1000;
                window.Get<Button>("sessionButton").PerformClick();
                DliItem running = null;
                RalveMexWindow.Pump(() => (running = List(window).Items.FirstOrDefault(r => r.State == DliItem.ItemState.Downloading)) != null, 20);
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(List(window), new object[] { new KeyEventArgs(Keys.Control | Keys.A) });
                // The Downloads menu offers to pause a selection that is downloading.
                ToolStripMenuItem downloads = window.Get<ToolStripMenuItem>("downloadsMenu");
                downloads.ShowDropDown();
                Assert.True(window.Get<ToolStripMenuItem>("pauseMenuItem").Enabled);
                downloads.HideDropDown();
                Click(window.Get<ToolStripMenuItem>("startMenuItem"));
                Wait("paused", running, () => running.State == DliItem.ItemState.Paused, 5);
                // The other row takes the free slot.
                DliItem other = running == first ? second : first;
                Wait("other", other, () => other.State == DliItem.ItemState.Downloading, 20);
                Click(window.Get<ToolStripMenuItem>("stopMenuItem"));
                server.DelayMs = 0;
                Wait("first", first, () => first.State == DliItem.ItemState.Completed, 30);
                Wait("second", second, () => second.State == DliItem.ItemState.Completed, 30);
                foreach (DliItem row in new[] { first, second })
                    Assert.Equal(File.ReadAllBytes(Path.Combine(server.Root, Path.GetFileName(new Uri(row.Url).LocalPath))),
                        File.ReadAllBytes((row.UserData as DliItemInfo).OutputFileNameAfterDownloading));
            }
        }

        [Fact]
        public void FailingLinkEndsFailedAndRetryFetchesItOnceServed()
        {
            using (var server = new LocalServer())
            using (var window = Start(Path.Combine(server.Root, "out"), false))
            {
                DliItem row = Paste(window, server.Url("late.mp4"));
                Assert.Equal(DliItem.ItemState.Failed, row.State);
                server.Ffmpeg(Clip, "late.mp4");

                // Retry of the selection adds the link again, which is found now.
                ContextMenu(window, row, "retryMenuItem");
                RalveMexWindow.Pump(() => List(window).Items.Count == 2, 10);
                DliItem again = List(window).Items[0];
                Wait("detected", again, () => again.State == DliItem.ItemState.Ready, 20);
                Assert.Equal(row.Url, again.Url);

                // Retry of the failed rows downloads the row itself, with its progress and Stop.
                server.DelayMs = 600;
                var drawn = new DrawnProgress(window, row);
                ContextMenu(window, row, "startMenuItem3");
                Wait("progress drawn", row, () => drawn.Progress > 0, 20);
                Assert.True(drawn.StopShown, "stop shown");
                server.DelayMs = 0;
                Wait("completed", row, () => row.State == DliItem.ItemState.Completed, 30);
                Assert.Equal(File.ReadAllBytes(Path.Combine(server.Root, "late.mp4")), File.ReadAllBytes((row.UserData as DliItemInfo).OutputFileNameAfterDownloading));
                Assert.Equal(DliItem.ItemState.Ready, again.State);
            }
        }

        [Fact]
        public void SubtitlesServedBesideTheVideoAreSavedAsSrt()
        {
            using (var server = new LocalServer())
            using (var window = Start(Path.Combine(server.Root, "out"), true, true))
            {
                string url = server.Ffmpeg(Clip, "clip.mp4");
                File.WriteAllText(Path.Combine(server.Root, "clip.xml"),
                    "<?xml version=\"1.0\" encoding=\"utf-8\"?><transcript><text start=\"0.5\" dur=\"1.25\">Hello &amp;amp; welcome</text></transcript>");
                DliItem row = Paste(window, url);
                window.Get<Button>("sessionButton").PerformClick();
                Wait("completed", row, () => row.State == DliItem.ItemState.Completed, 30);
                Assert.Equal("1\r\n00:00:00,500 --> 00:00:01,750\r\nHello & welcome\r\n\r\n",
                    File.ReadAllText(Directory.GetFiles(Path.Combine(server.Root, "out"), "*s10954").Single()));
            }
        }

        /// <summary>The row fails with the engine's file error; once the automatic retries have failed too, Download is back in
        /// place of Stop, as after a batch the user started.</summary>
        [Fact]
        public void AnOutputFolderThatCantBeWrittenFailsWithTheFileErrorAndDownloadIsBackAfterTheRetries()
        {
            using (var server = new LocalServer())
            {
                string url = server.Ffmpeg(Clip, "clip.mp4");
                // The output folder would be inside a file.
                using (var window = Start(Path.Combine(server.Root, "clip.mp4", "out")))
                {
                    DliItem row = Paste(window, url);
                    window.Get<Button>("sessionButton").PerformClick();
                    Wait("failed", row, () => row.State == DliItem.ItemState.Failed, 30);
                    Assert.Equal((uint)AlnoZa.GarreVik.TInternalErrorCode.K_CANNOT_DOWNLOAD_FILE_CONTENT, (row.UserData as DliItemInfo).LastError);
                    Wait("download back", row, () => row.State == DliItem.ItemState.Failed && window.Get<Button>("sessionButton").Visible
                        && !window.Get<IconButton>("actionButton").Visible && window.Get<int>("retryCountdown") <= 0, 30);
                }
            }
        }

        [Fact]
        public void RemovingTwoSelectedRowsFromTheContextMenuLeavesTheThird()
        {
            using (var server = new LocalServer())
            using (var window = Start(Path.Combine(server.Root, "out")))
            {
                DliItem a = Paste(window, server.Ffmpeg(Clip, "a.mp4"));
                DliItem b = Paste(window, server.Ffmpeg(Clip, "b.mp4"));
                DliItem c = Paste(window, server.Ffmpeg(Clip, "c.mp4"));
                ClickRow(List(window), a);
                CtrlClickRow(window, c);
                Assert.Equal(new[] { a, c }, List(window).SelectedItems);
                ContextMenu(window, c, "removeItemMenuItem");
                Assert.Equal(new[] { b }, List(window).Items);
                Assert.False(window.Main.IsDisposed);
            }
        }
    }
}
