using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AlnoZa.AppFxApi;
using AlnoZa.Controls;
using AlnoZa.SlibPinv;
using AlnoZa.Utils;
using App.Native;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class RalveMexSessionTests : IDisposable
    {
        public RalveMexSessionTests()
        {
            RalveMexWindow.ClearSettings();
        }

        public void Dispose()
        {
            RalveMexWindow.ClearSettings();
        }

        /// <summary>
        /// Two videos pasted in one window become Ready rows and are reported to the statistics stand-in; closing saves the
        /// list, and the next window queues both rows again, each with its own address and title.
        /// </summary>
        [Fact]
        public void VideosAddedInOneWindowAreRecordedAndBackInTheNext()
        {
            using (var server = new LocalServer())
            {
                string[] urls = { server.Ffmpeg("-f lavfi -i testsrc=duration=1:size=160x120:rate=10", "clip.mp4"), server.Ffmpeg("-f lavfi -i testsrc=duration=1:size=160x120:rate=10", "clip2.mp4") };
                int reports = File.Exists(StatMgr.LogPath) ? File.ReadAllLines(StatMgr.LogPath).Length : 0;
                using (var window = new RalveMexWindow())
                {
                    Dl2View list = window.Get<Dl2View>("downloadView");
                    window.Paste(string.Join("\n", urls));
                    RalveMexWindow.Pump(() => list.Items.Count == 2 && list.Items.All(item => item.State == DliItem.ItemState.Ready), 20);
                    Assert.Contains(File.ReadAllLines(StatMgr.LogPath).Skip(reports), line => line.Contains(" onMediaItemAdded "));
                }
                using (var window = new RalveMexWindow())
                {
                    Dl2View list = window.Get<Dl2View>("downloadView");
                    RalveMexWindow.Pump(() => list.Items.Count == 2 && list.Items.All(item => item.State == DliItem.ItemState.Ready), 20);
                    Assert.Equal(urls, list.Items.Select(item => item.Url).OrderBy(url => url));
                    Assert.Equal(new[] { "clip", "clip2" }, list.Items.Select(item => item.Title).OrderBy(title => title));
                }
            }
        }

        /// <summary>
        /// With Options ▸ minimise to tray on, minimising hides the window behind the tray icon, and the tray menu's restore
        /// and a click on the icon bring it back; with the option off, minimising leaves the window shown.
        /// </summary>
        [Fact]
        public void MinimisingToTrayHidesTheWindowAndTheTrayIconRestoresIt()
        {
            using (var window = new RalveMexWindow())
            {
                RalveMex.Main main = window.Main;
                ToolStripMenuItem option = window.Get<ToolStripMenuItem>("optionMenuItem5");
                NotifyIcon tray = window.Get<NotifyIcon>("trayIcon");
                option.PerformClick();
                Assert.True(option.Checked && tray.Visible);
                // The window manager restores a window that is shown again.
                main.VisibleChanged += delegate { if (main.Visible) SetHidden(main, false); };

                Minimise(main);
                RalveMexWindow.Pump(() => !main.Visible, 5);
                window.Get<ToolStripMenuItem>("trayRestoreMenuItem").PerformClick();
                RalveMexWindow.Pump(() => main.Visible && main.WindowState == FormWindowState.Normal, 5);

                Minimise(main);
                RalveMexWindow.Pump(() => !main.Visible, 5);
                typeof(NotifyIcon).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(tray, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
                RalveMexWindow.Pump(() => main.Visible && main.WindowState == FormWindowState.Normal, 5);

                option.PerformClick();
                Assert.False(tray.Visible);
                Minimise(main);
                RalveMexWindow.Pump(() => main.WindowState == FormWindowState.Minimized, 5);
                Assert.True(main.Visible);
                SetHidden(main, false);
            }
        }

        /// <summary>
        /// The language menu lists the program's languages with the current one checked; picking another makes it the UI
        /// culture and the stored CurrentCulture that 005 reads, and moves the check.
        /// </summary>
        [Fact]
        public void PickingALanguageChangesTheCultureAndTheCheck()
        {
            string manager = Programs.GetRegKey(Programs.ID.Manager), name = Defs.PN.CurrentCulture.ToString();
            string stored = Regedit.ReadString(false, manager, name, null);
            var culture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                using (var window = new RalveMexWindow())
                {
                    var items = window.Get<ToolStripMenuItem>("formatMenu").DropDownItems.Cast<ToolStripMenuItem>().ToList();
                    Assert.Contains(items, item => (string)item.Tag == "fr-FR");
                    ToolStripMenuItem current = items.Single(item => item.Checked);
                    Assert.Equal(culture.Name, current.Tag);
                    ToolStripMenuItem german = items.Single(item => (string)item.Tag == "de-DE");
                    german.PerformClick();
                    Assert.Equal("de-DE", Thread.CurrentThread.CurrentUICulture.Name);
                    Assert.Equal("de-DE", Regedit.ReadString(false, manager, name, null));
                    Assert.True(german.Checked);
                    Assert.False(current.Checked);
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(manager))
                    if (stored == null)
                        key.DeleteValue(name, false);
                    else
                        key.SetValue(name, stored);
            }
        }

        /// <summary>
        /// Options ▸ check for updates asks the update server the setting names (here on this machine): an update file
        /// listing a newer version brings the update notice and then the bar offering the installer download; an older one
        /// is told as up to date, with no notice. The window's own check at start tells an installed version older than the
        /// one its file lists.
        /// </summary>
        [Fact]
        public void CheckForUpdatesGivesTheNoticeOnlyForANewerVersion()
        {
            string suite = Programs.GetRegKey(Programs.ID.FreeStudio);
            Version version = typeof(RalveMex.Main).Assembly.GetName().Version;
            using (var server = new LocalServer())
            {
                Directory.CreateDirectory(Path.Combine(server.Root, "update"));
                Regedit.WriteValue(false, suite, "UpdateDirectoryUrl", server.Url("update/"));
                try
                {
                    File.WriteAllText(Path.Combine(server.Root, "update", "update.txt"), (version.Major + 1) + ".0\nFaster downloads");
                    // The version file the window reads at start holds no notice part.
                    Directory.CreateDirectory(Path.Combine(server.Root, "update", "xpspecial", "youtube", "YouTube-Converter"));
                    File.WriteAllText(Path.Combine(server.Root, "update", "xpspecial", "youtube", "YouTube-Converter", "update.txt"), "1.0");
                    List<string> shown = CheckForUpdates((window, seen) =>
                    {
                        Assert.True(window.Get<Panel>("bottomPanel").Visible);
                        Assert.True(window.Get<LinkLabel>("updateLink").Visible);
                        Assert.True(window.Get<Thread>("workerThread").Join(10000));
                    });
                    Assert.Equal(new[] { "Update available" }, shown);

                    File.WriteAllText(Path.Combine(server.Root, "update", "update.txt"), "0.1\nOld");
                    // At start, an installed version older than the listed one is told even without the shared component.
                    Regedit.WriteValue(true, Programs.DVS_REG_ROOT, Programs.RVN.Version.ToString(), "1.0");
                    File.WriteAllText(Path.Combine(server.Root, "update", "xpspecial", "youtube", "YouTube-Converter", "update.txt"), "2.0" + NativeInterop.GetResourceString(18208) + "1.0#");
                    shown = CheckForUpdates((window, seen) =>
                    {
                        RalveMexWindow.Pump(() => seen.Count == 2, 10);
                        Assert.False(window.Get<Panel>("bottomPanel").Visible);
                    });
                    Assert.Contains(NativeInterop.GetResourceString(43788), shown);
                    Assert.DoesNotContain("Update available", shown);
                }
                finally
                {
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Programs.DVS_REG_ROOT, true))
                        key?.DeleteValue(Programs.RVN.Version.ToString(), false);
                    using (RegistryKey key = Registry.CurrentUser.OpenSubKey(suite, true))
                        key.DeleteValue("UpdateDirectoryUrl", false);
                }
            }
        }

        [System.Runtime.InteropServices.DllImport("libX11")]
        static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
        [System.Runtime.InteropServices.DllImport("libX11")]
        static extern int XChangeProperty(IntPtr display, IntPtr window, IntPtr property, IntPtr type, int format, int mode, IntPtr[] data, int count);
        [System.Runtime.InteropServices.DllImport("libX11")]
        static extern int XFlush(IntPtr display);

        /// <summary>The user minimises the window: it asks to be iconified, and the window manager marks it hidden.</summary>
        static void Minimise(Form form)
        {
            form.WindowState = FormWindowState.Minimized;
            SetHidden(form, true);
        }

        /// <summary>
        /// What a window manager does when the user minimises or restores a window (Xvfb runs none): it marks the window
        /// hidden or not in its _NET_WM_STATE.
        /// </summary>
        static void SetHidden(Form form, bool hidden)
        {
            Assembly forms = typeof(Form).Assembly;
            IntPtr display = (IntPtr)forms.GetType("System.Windows.Forms.XplatUIX11").GetField("DisplayHandle", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Type hwndType = forms.GetType("System.Windows.Forms.Hwnd");
            object hwnd = hwndType.GetMethod("ObjectFromHandle", BindingFlags.Public | BindingFlags.Static).Invoke(null, new object[] { form.Handle });
            IntPtr window = (IntPtr)hwndType.GetField("whole_window", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(hwnd);
            IntPtr[] state = hidden ? new[] { XInternAtom(display, "_NET_WM_STATE_HIDDEN", false) } : new IntPtr[0];
            XChangeProperty(display, window, XInternAtom(display, "_NET_WM_STATE", false), (IntPtr)4, 32, 0, state, state.Length);
            XFlush(display);
        }

        /// <summary>Clicks Options ▸ check for updates, closes ("Later") each window the check opens and gives their titles.</summary>
        static List<string> CheckForUpdates(Action<RalveMexWindow, List<string>> after)
        {
            var shown = new List<string>();
            using (var watch = new System.Windows.Forms.Timer { Interval = 50 })
            {
                watch.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList())
                    {
                        shown.Add(form.Text);
                        Button later = form.Controls.OfType<Button>().FirstOrDefault(button => button.Text == "Later");
                        if (later != null)
                            later.PerformClick();
                        else
                            form.Close();
                    }
                };
                // Started before the window, whose own check at start can give a notice while it opens.
                watch.Start();
                using (var window = new RalveMexWindow())
                {
                    window.Get<ToolStripMenuItem>("optionMenuItem2").PerformClick();
                    RalveMexWindow.Pump(() => shown.Count > 0, 10);
                    RalveMexWindow.Pump(() => !Application.OpenForms.Cast<Form>().Any(f => f.Modal), 5);
                    after(window, shown);
                }
            }
            return shown;
        }
    }
}
