using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AlnoZa.AppFxApi;
using AlnoZa.Resources;
using AlnoZa.Utils;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The main window of 003 as Startup.Bootstrapper builds it (splash, new Main, SetSplash, shown), with 006's check kept
    /// away by its own "don't show again" value for the run; disposing closes the window and puts that value back.
    /// </summary>
    sealed class RalveMexWindow : IDisposable
    {
        public readonly RalveMex.Main Main;
        readonly string dontShowCheck;
        static readonly string manager = Programs.GetRegKey(Programs.ID.Manager), check = Defs.PN.ShowPrerequisiteForm.ToString();

        public RalveMexWindow()
        {
            dontShowCheck = Regedit.ReadString(false, manager, check, null);
            Regedit.WriteValue(false, manager, check, 1);
            Splash splash = Splash.ShowSplash("RalveMex", new Bitmap((Stream)global::Startup.Bootstrapper.OpenManifestResource(
                typeof(CommonData).Assembly, StringLiterals.LiteralTable.Get(67574))));
            Main = new RalveMex.Main();
            Main.SetSplash(splash);
            Main.Show();
            Pump(() => splash.IsDisposed, 20);
        }

        /// <summary>Runs the message loop until the condition holds; fails after the given seconds.</summary>
        public static void Pump(Func<bool> until, int seconds)
        {
            DateTime deadline = DateTime.Now.AddSeconds(seconds);
            while (!until())
            {
                Assert.True(DateTime.Now < deadline, "timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>Puts the text on the clipboard and clicks Paste.</summary>
        public void Paste(string text)
        {
            Clipboard.SetText(text);
            Get<Button>("browseButton").PerformClick();
        }

        public T Get<T>(string field)
        {
            return Field<T>(Main, field);
        }

        /// <summary>A private field of a window or dialog.</summary>
        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Runs open, which shows a modal dialog of type T, and act on the dialog once it is up; act closes it. When act fails,
        /// the dialog is closed and the failure is thrown once open has returned.
        /// </summary>
        public static void OnDialog<T>(Action open, Action<T> act) where T : Form
        {
            Exception error = null;
            EventHandler idle = null;
            idle = delegate
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && f.Modal);
                if (form == null)
                    return;
                Application.Idle -= idle;
                try { act(form); }
                catch (Exception e) { error = e; form.Close(); }
            };
            Application.Idle += idle;
            open();
            Application.Idle -= idle;
            if (error != null)
                throw error;
        }

        /// <summary>The program's settings key (HKCU), under the Id its constructor sets.</summary>
        public static readonly string SettingsKey = Programs.GetRegKey(Programs.ID.FreeYouTubeToiPodConverter);

        /// <summary>The folder of the program's stored download list and history.</summary>
        public static readonly string ListStore = FileUtils.GetDvsPath(FileUtils.DvsFolderType.AppData, "RalveMex");

        /// <summary>Removes the program's stored settings and download list, so the window starts as on a new machine.</summary>
        public static void ClearSettings()
        {
            Registry.CurrentUser.DeleteSubKeyTree(SettingsKey, false);
            if (Directory.Exists(ListStore))
                Directory.Delete(ListStore, true);
        }

        public void Dispose()
        {
            // A row still at work makes the window ask before closing: the test answers Yes, as a user leaving would.
            EventHandler confirm = delegate
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
                    foreach (Button yes in box.Controls.OfType<Button>().Where(b => b.Text.Replace("&", "") == "Yes"))
                        yes.PerformClick();
            };
            Application.Idle += confirm;
            if (!Main.IsDisposed)
                Main.Close();
            Application.Idle -= confirm;
            if (dontShowCheck == null)
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(manager, true))
                    key.DeleteValue(check, false);
            else
                Regedit.WriteValue(false, manager, check, int.Parse(dontShowCheck));
        }
    }

    /// <summary>Serves a folder over HTTP on 127.0.0.1 at a free port; DelayMs pauses after each 16 KB sent.</summary>
    sealed class LocalServer : IDisposable
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        public readonly string Prefix;
        public volatile int DelayMs;
        readonly HttpListener listener = new HttpListener();

        public LocalServer()
        {
            Directory.CreateDirectory(Root);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Prefix = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(Prefix);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Url(string name)
        {
            return Prefix + name;
        }

        /// <summary>Makes a file in the served folder with ffmpeg (arguments before the output name).</summary>
        public string Ffmpeg(string arguments, string name)
        {
            using (Process p = Process.Start(new ProcessStartInfo("ffmpeg", "-y -loglevel error " + arguments + " \"" + Path.Combine(Root, name) + "\"") { UseShellExecute = false }))
                p.WaitForExit();
            return Url(name);
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(delegate
                {
                    try
                    {
                        string file = Path.Combine(Root, Uri.UnescapeDataString(context.Request.Url.AbsolutePath.TrimStart('/')));
                        if (!File.Exists(file))
                            context.Response.StatusCode = 404;
                        else
                        {
                            byte[] data = File.ReadAllBytes(file);
                            context.Response.ContentLength64 = data.Length;
                            for (int at = 0; at < data.Length; at += 16384)
                            {
                                context.Response.OutputStream.Write(data, at, Math.Min(16384, data.Length - at));
                                if (DelayMs > 0)
                                    Thread.Sleep(DelayMs);
                            }
                        }
                        context.Response.Close();
                    }
                    catch (Exception)
                    {
                    }
                });
            }
        }

        public void Dispose()
        {
            listener.Close();
            try { Directory.Delete(Root, true); }
            catch (Exception) { }
        }
    }
}
