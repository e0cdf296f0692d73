using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AlnoZa.Controls;
using AlnoZa.Utils;
using Xunit;

namespace Tests
{
    /// <summary>The ways a video gets into 003's list: paste, import, command line, playlists.</summary>
    public class RalveMexAddingTests : IDisposable
    {
        const string Clip = "-f lavfi -i testsrc=duration=1:size=320x240:rate=25 -f lavfi -i sine=duration=1 -shortest";

        /// <summary>Each test starts with an empty list and leaves none behind (the window keeps its list between runs).</summary>
        public RalveMexAddingTests()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (Directory.Exists(RalveMexWindow.ListStore))
                Directory.Delete(RalveMexWindow.ListStore, true);
        }

        static DliItem[] Rows(RalveMexWindow window)
        {
            return window.Get<Dl2View>("downloadView").Items.Cast<DliItem>().ToArray();
        }

        /// <summary>Clicks the button with that text in the next other window that opens (a message box), as a user answers it.</summary>
        static Func<bool> Answer(string button)
        {
            bool answered = false;
            EventHandler click = null;
            click = delegate
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal))
                    foreach (Button b in form.Controls.OfType<Button>().Where(b => b.Text == button && b.Visible))
                    {
                        Application.Idle -= click;
                        answered = true;
                        b.PerformClick();
                        return;
                    }
            };
            Application.Idle += click;
            return () => answered;
        }

        [Fact]
        public void PastedLinkGivesAReadyRowWithTitleAndAddressAndTheSameLinkAgainAsksAndAddsNone()
        {
            using (var server = new LocalServer())
            using (var window = new RalveMexWindow())
            {
                string url = server.Ffmpeg(Clip, "clip.mp4");
                window.Paste(url);
                RalveMexWindow.Pump(() => Rows(window).Length == 1 && Rows(window)[0].State == DliItem.ItemState.Ready, 20);
                DliItem row = Rows(window)[0];
                Assert.Equal("clip", row.Title);
                Assert.Equal(url, row.Url);
                // The media info comes from the file: its frame size, duration and both streams (ffprobe).
                Assert.Equal("MP4 320x240", row.SelectedFormat);
                Assert.Equal(1, row.Duration);
                Assert.NotEmpty(row.EstimatedSize);
                Assert.Equal(new[] { "MP4 320x240", "Audio" }, ((DliItemInfo)row.UserData).StreamDefs.Select(d => d.ToLongString()));

                Func<bool> asked = Answer("No");
                window.Paste(url);
                Assert.True(asked());
                RalveMexWindow.Pump(() => true, 1);
                Assert.Single(Rows(window));
            }
        }

        /// <summary>Two links pasted at once give a row each; text that holds no link adds none and says so.</summary>
        [Fact]
        public void TwoPastedLinksGiveTwoRowsAndTextWithNoLinkNone()
        {
            using (var server = new LocalServer())
            using (var window = new RalveMexWindow())
            {
                string a = server.Ffmpeg(Clip, "a.mp4"), b = server.Ffmpeg(Clip, "b.mp4");
                window.Paste(a + "\n" + b + "\n");
                RalveMexWindow.Pump(() => Rows(window).Count(r => r.State == DliItem.ItemState.Ready) == 2, 20);
                Assert.Equal(new[] { a, b }, Rows(window).Select(r => r.Url).OrderBy(u => u));

                Func<bool> told = Answer("OK");
                window.Paste("no link here");
                Assert.True(told());
                Assert.Equal(2, Rows(window).Length);
            }
        }

        /// <summary>A pasted web page adds a row for each media file it links, whether its address is written out or relative to
        /// the page's; a link pasted after the page gets its row too.</summary>
        [Fact]
        public void PastedPageAddsTheMediaFilesItLinks()
        {
            using (var server = new LocalServer())
            using (var window = new RalveMexWindow())
            {
                string a = server.Ffmpeg(Clip, "a.mp4"), b = server.Ffmpeg(Clip, "b.mp4"), c = server.Ffmpeg(Clip, "c.mp4");
                File.WriteAllText(Path.Combine(server.Root, "page.html"), "<html><body><a href=\"" + a + "\">A</a> <a href='b.mp4'>B</a> <a href=\"page.html\">here</a></body></html>");
                window.Paste(server.Url("page.html") + "\n" + c);
                RalveMexWindow.Pump(() => Rows(window).Count(r => r.State == DliItem.ItemState.Ready) == 3, 20);
                Assert.Equal(new[] { a, b, c }, Rows(window).Select(r => r.Url).OrderBy(u => u));
            }
        }

        /// <summary>File > Import reads a list of links from a file picked in the open-file dialog; each gets its row.</summary>
        [Fact]
        public void ImportedUrlListFileGivesARowPerLink()
        {
            using (var server = new LocalServer())
            using (var window = new RalveMexWindow())
            {
                string a = server.Ffmpeg(Clip, "a.mp4"), b = server.Ffmpeg(Clip, "b.mp4");
                string list = Path.Combine(server.Root, "list.txt");
                File.WriteAllText(list, a + "\r\n" + b + "\r\n");
                bool picked = false;
                RalveMexWindow.OnDialog<Form>(() => window.Get<ToolStripMenuItem>("importUrlListMenuItem").PerformClick(), dialog =>
                {
                    picked = true;
                    All(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = list;
                    All(dialog).OfType<Button>().First(c => c.Text == "Open").PerformClick();
                });
                Assert.True(picked);
                RalveMexWindow.Pump(() => Rows(window).Count(r => r.State == DliItem.ItemState.Ready) == 2, 20);
                Assert.Equal(new[] { a, b }, Rows(window).Select(r => r.Url).OrderBy(u => u));
            }
        }

        static System.Collections.Generic.IEnumerable<Control> All(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in All(c))
                    yield return d;
            }
        }

        /// <summary>
        /// A link given on the command line (mono RalveMex.exe URL) gets its row in the window the start opens: with the
        /// option to download at once, the clip lands in the output folder.
        /// </summary>
        [Fact]
        public void CommandLineUrlIsAddedAndDownloaded()
        {
            string settings = RalveMexWindow.SettingsKey, manager = Programs.GetRegKey(Programs.ID.Manager);
            string autoDownload = Regedit.ReadString(false, settings, "AutoDownload", null), folder = Regedit.ReadString(false, settings, "OutputFolder", null);
            string check = Regedit.ReadString(false, manager, "ShowPrerequisiteForm", null);
            using (var server = new LocalServer())
            {
                string url = server.Ffmpeg(Clip, "clip.mp4"), output = Path.Combine(server.Root, "out");
                Directory.CreateDirectory(output);
                Regedit.WriteValue(false, settings, "AutoDownload", "True");
                Regedit.WriteValue(false, settings, "OutputFolder", output);
                Regedit.WriteValue(false, manager, "ShowPrerequisiteForm", 1);
                long size = new FileInfo(Path.Combine(server.Root, "clip.mp4")).Length;
                using (Process program = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RalveMex.exe") + "\" " + url) { UseShellExecute = false }))
                    try
                    {
                        RalveMexWindow.Pump(() => program.HasExited || Directory.GetFiles(output).Any(f => new FileInfo(f).Length == size), 30);
                        Assert.False(program.HasExited);
                    }
                    finally
                    {
                        if (!program.HasExited)
                            program.Kill();
                        program.WaitForExit();
                        Regedit.WriteValue(false, settings, "AutoDownload", autoDownload ?? "False");
                        Regedit.WriteValue(false, settings, "OutputFolder", folder ?? "");
                        if (check == null)
                            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(manager, true))
                                key.DeleteValue("ShowPrerequisiteForm", false);
                        else
                            Regedit.WriteValue(false, manager, "ShowPrerequisiteForm", int.Parse(check));
                    }
            }
        }

        /// <summary>
        /// A pasted M3U playlist gives one playlist row; its format button opens the playlist window, which lists the first
        /// 20 entries (an unactivated copy's limit), sorts them by title both ways and searches them; after "uncheck all" and
        /// two clicked check boxes, two videos are checked.
        /// </summary>
        [Fact]
        public void M3UPlaylistGivesAPlaylistRowWhoseFormListsSortsAndChecksItsEntries()
        {
            using (var server = new LocalServer())
            using (var window = new RalveMexWindow())
            {
                server.Ffmpeg(Clip, "v00.mp4");
                var m3u = new System.Text.StringBuilder("#EXTM3U\n");
                for (int i = 0; i < 25; i++)
                {
                    if (i > 0)
                        File.Copy(Path.Combine(server.Root, "v00.mp4"), Path.Combine(server.Root, "v" + i.ToString("00") + ".mp4"));
                    m3u.Append("#EXTINF:1,v" + i.ToString("00") + "\nv" + i.ToString("00") + ".mp4\n");
                }
                File.WriteAllText(Path.Combine(server.Root, "list.m3u"), m3u.ToString());
                window.Paste(server.Url("list.m3u"));
                RalveMexWindow.Pump(() => Rows(window).Length == 1 && Rows(window)[0].State == DliItem.ItemState.Ready, 30);
                DliItem row = Rows(window)[0];
                Assert.Equal(DliItem.ItemKind.Playlist, row.Kind);
                Assert.Equal(server.Url("list.m3u"), row.Url);

                string[] listed = null, byTitle = null, byTitleDown = null, found = null;
                RalveMexWindow.OnDialog<RalveMex.PlaylistForm>(() => Click(window.Get<Dl2View>("downloadView"), row), form =>
                {
                    Func<string[]> titles = () => RalveMexWindow.Field<Dl2View>(form, "downloadListView").Items.Select(r => r.Title).ToArray();
                    listed = titles();
                    RalveMexWindow.Field<ToolStripMenuItem>(form, "menuItemSortByTitle").PerformClick();
                    byTitle = titles();
                    RalveMexWindow.Field<ToolStripMenuItem>(form, "menuItemSortByTitle").PerformClick();
                    byTitleDown = titles();
                    RalveMexWindow.Field<Control>(form, "searchBox").Text = "v1";
                    found = titles();
                    RalveMexWindow.Field<Control>(form, "searchBox").Text = "";
                    RalveMexWindow.Field<ToolStripMenuItem>(form, "menuItemProperties").PerformClick();
                    Dl2View list = RalveMexWindow.Field<Dl2View>(form, "downloadListView");
                    foreach (DliItem r in list.Items.Take(2).ToArray())
                        Click(list, r, true);
                    RalveMexWindow.Field<Button>(form, "closeButton").PerformClick();
                });
                Assert.NotNull(listed);
                Assert.Equal(20, listed.Length);
                Assert.Equal(Enumerable.Range(0, 20).Select(i => "v" + i.ToString("00")), byTitle);
                Assert.Equal(Enumerable.Reverse(byTitle), byTitleDown);
                Assert.Equal(Enumerable.Range(10, 10).Select(i => "v" + i.ToString("00")), found.OrderBy(t => t));
                Assert.Equal(2, row.CheckedVideoCount);
                // The window looks into the listed videos in the background, one at a time behind a gate that all its
                // helpers share (a static of VideoDownloadHelper); closing it while one runs leaves that gate shut for
                // the windows of later tests in this process.
                var gate = (System.Threading.WaitHandle)typeof(RalveMex.Main).Assembly.GetType("RalveMex.VideoDownloadHelper")
                    .GetField("detectionEvent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
                RalveMexWindow.Pump(() => ((DliItemInfo)row.UserData).SubItems.All(v => ((DliItemInfo)v.UserData).ItemsReadyToDownload || v.State == DliItem.ItemState.Failed)
                    && gate.WaitOne(0), 30);
            }
        }

        /// <summary>
        /// During a slow playlist download, the playlist window reopened with a double click on the row pauses the downloading
        /// entry with its Pause (its file stops growing) and resumes it with its Start; the entry completes and the playlist goes on to the next.
        /// </summary>
        [Fact]
        public void PlaylistWindowPausesADownloadingEntryAndItsStartResumesItAndThePlaylistGoesOn()
        {
            using (var server = new LocalServer())
            {
                RalveMexWindow.ClearSettings();
                Regedit.WriteValue(false, RalveMexWindow.SettingsKey, "OutputFolder", Path.Combine(server.Root, "out"));
                Regedit.WriteValue(false, RalveMexWindow.SettingsKey, "SaveOriginalFiles", "True");
                using (var window = new RalveMexWindow())
                {
                    server.Ffmpeg("-f lavfi -i testsrc=duration=3:size=320x240:rate=25 -f lavfi -i sine=duration=3 -shortest", "v0.mp4");
                    File.Copy(Path.Combine(server.Root, "v0.mp4"), Path.Combine(server.Root, "v1.mp4"));
                    File.WriteAllText(Path.Combine(server.Root, "list.m3u"), "#EXTM3U\nv0.mp4\nv1.mp4\n");
                    window.Paste(server.Url("list.m3u"));
                    RalveMexWindow.Pump(() => Rows(window).Length == 1 && Rows(window)[0].State == DliItem.ItemState.Ready && window.Get<Button>("sessionButton").Enabled, 30);
                    DliItem row = Rows(window)[0], entry = ((DliItemInfo)row.UserData).SubItems[0];
                    server.DelayMs = 1000;
                    window.Get<Button>("sessionButton").PerformClick();
                    RalveMexWindow.Pump(() => entry.State == DliItem.ItemState.Downloading, 20);
                    string file = ((DliItemInfo)entry.UserData).OutputFileNameAfterDownloading;
                    long paused = -1, later = -2;
                    RalveMexWindow.OnDialog<RalveMex.PlaylistForm>(() => typeof(Control).GetMethod("OnMouseDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Invoke(window.Get<Dl2View>("downloadView"), new object[] { new MouseEventArgs(MouseButtons.Left, 2, 20, 12, 0) }), form =>
                    {
                        Dl2View list = RalveMexWindow.Field<Dl2View>(form, "downloadListView");
                        RalveMexDownloadTests.ClickRow(list, entry, 0);
                        RalveMexWindow.Pump(() => entry.State == DliItem.ItemState.Paused, 5);
                        DateTime settled = DateTime.Now.AddSeconds(2), end = settled.AddSeconds(3);
                        RalveMexWindow.Pump(() => DateTime.Now > settled, 5);
                        paused = new FileInfo(file).Length;
                        RalveMexWindow.Pump(() => DateTime.Now > end, 5);
                        later = new FileInfo(file).Length;
                        server.DelayMs = 0;
                        RalveMexDownloadTests.ClickRow(list, entry, 0);
                        RalveMexWindow.Pump(() => row.State == DliItem.ItemState.Completed, 30);
                        RalveMexWindow.Field<Button>(form, "closeButton").PerformClick();
                    });
                    Assert.Equal(paused, later);
                    Assert.All(((DliItemInfo)row.UserData).SubItems, v => Assert.Equal(DliItem.ItemState.Completed, v.State));
                    Assert.Equal(File.ReadAllBytes(Path.Combine(server.Root, "v0.mp4")), File.ReadAllBytes(file));
                }
                RalveMexWindow.ClearSettings();
            }
        }

        /// <summary>A left click on the row's format text, or on its check box, as the mouse gives it.</summary>
        static void Click(Dl2View list, DliItem row, bool checkBox = false)
        {
            System.Drawing.Point at = list.PointToClient(list.GetRowSpecialPoint(row));
            typeof(Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(list, new object[] { new MouseEventArgs(MouseButtons.Left, 1, checkBox ? 10 : at.X, checkBox ? at.Y - 25 : at.Y, 0) });
        }
    }
}