// Stands in for the vendor's troubleshooter (AlnoZa.Troubleshooter.Troubleshooter with its AlnoZa.TroubleShooter library),
// a window that tests what downloading and converting need and lets the user mend the proxy. Here it tests the converter
// (ffmpeg on the PATH) and the temp folder; it changes no proxy setting, so its proxy events are never raised.
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using AlnoZa.AppFxApi;
using AlnoZa.Utils;

namespace AlnoZa.TroubleShooter.Defs
{
    /// <summary>The outcome of an item that the test log (automation mode) records.</summary>
    public enum TestResult
    {
        Unknown,
        Success,
        DetectionSuccess,
        DetectionFailed,
        ParsingFailed,
        DownloadingSuccess,
        DownloadingFailed,
        DownloadFailed,
        DownloadCompleted,
        ConversionSuccess,
        ConversionFailed,
        PlaylistFailed,
        PlaylistCompleted,
        PlaylistConversionSuccess,
    }
}

namespace AlnoZa.TroubleShooter.Functionality
{
    // 003 imports this namespace (a using directive) and calls nothing of it; this keeps the namespace in the assembly.
    internal static class NamespaceMarker
    {
    }
}

namespace AlnoZa.Troubleshooter
{
    public class Troubleshooter : Form
    {
        public event VoidDelegate OnProxySettingsChanged;
        public event VoidDelegate ChangeProxy;
        public event VoidDelegate OnProxyChanged;

        readonly ILogWriter log;
        readonly TextBox results = new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical };

        public Troubleshooter(PropsProvider props, ILogWriter log)
        {
            this.log = log;
            Text = "Troubleshooter";
            ClientSize = new Size(420, 200);
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(results);
            Shown += delegate { RunTests(); };
        }

        public DialogResult ShowModal(Form owner)
        {
            return ShowDialog(owner);
        }

        /// <summary>Runs each test and lists its outcome.</summary>
        void RunTests()
        {
            Report("Converter (ffmpeg)", ConverterFound());
            Report("Temp folder writable", TempFolderWritable());
        }

        void Report(string test, bool passed)
        {
            results.AppendText(test + ": " + (passed ? "OK" : "failed") + Environment.NewLine);
            if (log != null)
                log.Info("Troubleshooter: " + test + (passed ? " OK" : " failed"));
        }

        static bool ConverterFound()
        {
            try
            {
                using (Process p = Process.Start(new ProcessStartInfo("ffmpeg", "-version") { UseShellExecute = false, RedirectStandardOutput = true, CreateNoWindow = true }))
                {
                    p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                    return p.ExitCode == 0;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        static bool TempFolderWritable()
        {
            try
            {
                File.Delete(Path.GetTempFileName());
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
