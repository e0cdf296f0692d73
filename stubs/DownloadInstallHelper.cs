// Stands in for the vendor's update installer module (AlnoZa.Updates / DownloadInstallHelper): it downloads the new
// installer of a program from the update server into the temp folder, reporting progress, completion or the error.
using System;
using System.ComponentModel;
using System.IO;
using System.Net;

namespace AlnoZa.Utils
{
    public class DownloadInstallHelper
    {
        public delegate void OnProgressEventHandler(double percentage);
        public delegate void OnCompletedEventHandler();
        public delegate void OnErrorEventHandler(int errorCode);

        public OnProgressEventHandler progressEventHandler;
        public OnCompletedEventHandler completedEventHandler;
        public OnErrorEventHandler errorEventHandler;

        readonly ILogWriter log;
        readonly Programs.ID programId;
        WebClient client;

        public DownloadInstallHelper(ILogWriter log, Programs.ID programId)
        {
            this.log = log;
            this.programId = programId;
        }

        public bool IsRunning { get { return client != null; } }
        /// <summary>Where the installer is saved.</summary>
        public string OutputFilename { get; private set; }

        /// <summary>Starts downloading the installer at url; the events follow on the download's thread.</summary>
        public void Start(string url)
        {
            if (IsRunning)
                return;
            OutputFilename = Path.Combine(Path.GetTempPath(), programId + "-setup" + Path.GetExtension(new Uri(url).AbsolutePath));
            client = new WebClient();
            client.DownloadProgressChanged += (s, e) => { if (progressEventHandler != null) progressEventHandler(e.ProgressPercentage); };
            client.DownloadFileCompleted += OnDownloadFileCompleted;
            client.DownloadFileAsync(new Uri(url), OutputFilename);
        }

        /// <summary>Cancels a download that runs.</summary>
        public void Stop()
        {
            if (client != null)
                client.CancelAsync();
        }

        void OnDownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            client.Dispose();
            client = null;
            if (e.Cancelled)
                return;
            if (e.Error == null)
            {
                if (completedEventHandler != null)
                    completedEventHandler();
                return;
            }
            var web = e.Error as WebException;
            int code = web != null && web.Response is HttpWebResponse ? (int)((HttpWebResponse)web.Response).StatusCode : web != null ? (int)web.Status : -1;
            if (log != null)
                log.Error("DownloadInstallHelper: downloading " + OutputFilename + " failed: " + e.Error.Message);
            if (errorEventHandler != null)
                errorEventHandler(code);
        }
    }
}

namespace AlnoZa.Updates
{
    // 003 imports this namespace (a using directive) and calls nothing of it; this keeps the namespace in the assembly.
    internal static class NamespaceMarker
    {
    }
}
