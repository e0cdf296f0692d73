using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlnoZa.Controls;
using AlnoZa.DialogForms;
using AlnoZa.GarreVik;
using AlnoZa.Utils;
using Stubs;
using Xunit;

namespace Tests
{
    public class HostServicesTests
    {
        /// <summary>
        /// A short served clip downloaded through the window with "shut down when done" ticked: the batch end shows the
        /// shutdown warning, and answered with its OK button the request lands in the stand-in's record, once, as a power off.
        /// </summary>
        [Fact]
        public void BatchEndWithShutdownOptionShowsTheWarningAndRecordsTheRequest()
        {
            string record = Path.Combine(Path.GetTempPath(), "ShutdownRequest.txt");
            // The old record is removed so that File.Exists waits for this run's request.
            File.Delete(record);
            // Stored settings are cleared before and after, so options don't carry between tests.
            RalveMexWindow.ClearSettings();
            using (var server = new LocalServer())
            using (var window = new RalveMexWindow())
            {
                string url = server.Ffmpeg("-f lavfi -i testsrc=duration=1:size=160x120:rate=25 -f lavfi -i sine=duration=1 -shortest", "clip.mp4");
                window.Get<ToolStripMenuItem>("optionMenuItem3").PerformClick();
                window.Paste(url);
                Button download = window.Get<Button>("sessionButton");
                RalveMexWindow.Pump(() => download.Enabled, 20);

                bool warned = false;
                // This is the Windows Forms timer: it ticks on this thread while the modal warning
                // pumps messages, so it can press the warning's OK.
                var answer = new Timer { Interval = 100 };
                answer.Tick += delegate
                {
                    ShutDownWarningForm warning = Application.OpenForms.OfType<ShutDownWarningForm>().FirstOrDefault();
                    // No warning yet; the next tick looks again.
                    if (warning == null)
                        return;
                    warned = true;
                    warning.Controls.OfType<Button>().First(button => button.DialogResult == DialogResult.OK).PerformClick();
                };
                answer.Start();
                download.PerformClick();
                // The record file appearing is the end signal.
                RalveMexWindow.Pump(() => File.Exists(record), 30);
                answer.Stop();

                Assert.True(warned);
                // One line means the request was made once.
                Assert.Single(File.ReadAllLines(record));
                Assert.Contains("power off", File.ReadAllText(record));
            }
            File.Delete(record);
            RalveMexWindow.ClearSettings();
        }

        /// <summary>
        /// With no row selected the list's open-folder item opens the output folder, the Help menu's website item its page,
        /// a completed row's Play its converted file, and 006's driver link its address: each is handed to xdg-open (here a
        /// script on the PATH that writes down what it is given), and the windows stay up.
        /// </summary>
        [Fact]
        public void OpenFolderHelpLinkPlayAndGpuDriverLinkAreHandedToXdgOpen()
        {
            // A unique folder prepended to PATH, so its xdg-open is found before the system one.
            // The script appends each argument as a line.
            string bin = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string opened = Path.Combine(bin, "opened.txt");
            Directory.CreateDirectory(bin);
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" >> \"" + opened + "\"\n");
            // Without the execute bit the script could not run. It is waited on before use.
            Process.Start("chmod", "+x \"" + Path.Combine(bin, "xdg-open") + "\"").WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            try
            {
                RalveMexWindow.ClearSettings();
                Regedit.WriteValue(false, RalveMexWindow.SettingsKey, "OutputFolder", bin);
                using (var server = new LocalServer())
                using (var window = new RalveMexWindow())
                {
                    window.Get<ToolStripMenuItem>("openFolderListMenuItem").PerformClick();
                    window.Get<ToolStripMenuItem>("websiteMenuItem").PerformClick();
                    // Both are launched without waiting, so their order is not fixed and the lines
                    // are compared sorted.
                    RalveMexWindow.Pump(() => File.Exists(opened) && File.ReadAllLines(opened).Length == 2, 10);
                    Assert.Equal(new[] { bin, App.Native.NativeInterop.GetResourceString(25636) }.OrderBy(line => line), File.ReadAllLines(opened).OrderBy(line => line));

                    DliItem row = RalveMexConversionTests.Download(window, "mp3", server.Ffmpeg("-f lavfi -i sine=duration=1", "song.mp3"))[0];
                    Assert.Equal(DliItem.ItemState.Completed, row.State);
                    RalveMexDownloadTests.ClickRow(window.Get<Dl2View>("downloadView"), row, 2);
                    // The third line is Play's, read at index 2.
                    RalveMexWindow.Pump(() => File.ReadAllLines(opened).Length == 3, 10);
                    Assert.Equal((row.UserData as DliItemInfo).OutputFileNameAfterConversion, File.ReadAllLines(opened)[2]);
                    Assert.False(window.Main.IsDisposed);
                }

                // The probe is forced to report no driver so that the driver link is shown. It is
                // reset in finally.
                SystemHelper.Probe = transcoder => SystemHelper.ETranscoderAvailability.kNoDriverFound;
                using (var check = new PrerequisiteCheck.Main())
                {
                    check.Show();
                    LinkLabel driver = RalveMexWindow.Field<LinkLabel>(check, "installDriverLink");
                    RalveMexWindow.Pump(() => driver.Visible, 10);
                    // LinkLabel has no public click, so OnLinkClicked is invoked through
                    // reflection to raise LinkClicked.
                    typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(driver, new object[] { new LinkLabelLinkClickedEventArgs(driver.Links[0]) });
                    RalveMexWindow.Pump(() => File.ReadAllLines(opened).Length == 4, 10);
                    Assert.Equal((string)driver.Links[0].LinkData, File.ReadAllLines(opened)[3]);
                    Assert.False(check.IsDisposed);
                }
            }
            finally
            {
                // The static probe and PATH are restored so later tests see the normal ones.
                SystemHelper.Probe = null;
                Environment.SetEnvironmentVariable("PATH", path);
                Directory.Delete(bin, true);
                RalveMexWindow.ClearSettings();
            }
        }

        /// <summary>002's engine: a Save after a failed Open keeps the Open's error, for a missing file (404) and a refused
        /// connection alike.</summary>
        [Fact]
        public void SaveAfterFailedOpenKeepsTheOpensError()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".mp4");
            string refused;
            IGarreVik engine = new GarreVikEngine();
            using (var server = new LocalServer())
            {
                // The 404 is a protocol error, reported as server refused, and Save must leave it
                // standing.
                engine.Open(server.Url("missing.mp4"));
                engine.Save(path, 0);
                Assert.Equal(TInternalErrorCode.K_SERVER_REFUSED_REQUEST, (TInternalErrorCode)engine.GetLastErrorCode());
                // The URL is kept past the server's disposal, so the next Open finds nothing
                // listening.
                refused = server.Url("clip.mp4");
            }
            engine.Open(refused);
            engine.Save(path, 0);
            Assert.Equal(TInternalErrorCode.K_HTTP_SEND_REQUEST_FAILED, (TInternalErrorCode)engine.GetLastErrorCode());
            // No file is written, since Save never downloaded.
            Assert.False(File.Exists(path));
        }
    }
}
