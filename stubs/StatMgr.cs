// Stands in for the usage-statistics client (AlnoZa.SlibPinv.StatMgr over the native statistics library) that reports added,
// downloaded and failed items, ad and signature errors to the vendor's statistics web service. That service can't be had
// here: the stand-in keeps the reports on this machine, in Events and as lines of statistics.log in the temporary folder,
// and sends nothing.
using System;
using System.Collections.Generic;
using System.IO;

namespace AlnoZa.SlibPinv
{
    /// <summary>A failure of the statistics library: its system error and its own error code.</summary>
    public class StatMgrException : Exception
    {
        public StatMgrException(int systemError, int customError, string message)
            : base(message)
        {
            SystemError = systemError;
            CustomError = customError;
        }

        public int SystemError { get; private set; }
        public int CustomError { get; private set; }
    }

    public class StatMgr
    {
        /// <summary>The error of a report made before initialize().</summary>
        public const int NotInitialized = 1;
        readonly List<string> events = new List<string>();
        bool initialized;

        /// <summary>The file each report is added to as a line.</summary>
        public static readonly string LogPath = Path.Combine(Path.GetTempPath(), "statistics.log");

        /// <summary>The reports made so far, one line each: the event's name and its values.</summary>
        public IList<string> Events
        {
            get { lock (events) return events.ToArray(); }
        }

        public void initialize()
        {
            initialized = true;
        }

        public bool isInitialized()
        {
            return initialized;
        }

        public void onMediaItemAdded(int urlType) { Report("onMediaItemAdded", urlType); }
        public void onMediaItemAdded(int urlType, long size) { Report("onMediaItemAdded", urlType, size); }
        public void onMediaItemAdded(int urlType, string urlHash) { Report("onMediaItemAdded", urlType, urlHash); }
        public void onMediaItemRequiresAuthAdded() { Report("onMediaItemRequiresAuthAdded"); }
        public void onMediaItemDownloaded(int urlType) { Report("onMediaItemDownloaded", urlType); }
        public void onMediaItemDownloaded(bool successful) { Report("onMediaItemDownloaded", successful); }
        public void onMediaItemDownloaded(int urlType, long size) { Report("onMediaItemDownloaded", urlType, size); }
        public void onMediaItemDownloaded(int urlType, string urlHash) { Report("onMediaItemDownloaded", urlType, urlHash); }
        public void onMediaItemDownloaded(int urlType, long size, string urlHash) { Report("onMediaItemDownloaded", urlType, size, urlHash); }
        public void onDownloadMediaItemFailed(int errorCode) { Report("onDownloadMediaItemFailed", errorCode); }
        public void onDownloadMediaItemFailed(int errorCode, string url) { Report("onDownloadMediaItemFailed", errorCode, url); }
        public void onConvertMediaItemFailed(int errorCode) { Report("onConvertMediaItemFailed", errorCode); }
        public void onAdsShowError(string error) { Report("onAdsShowError", error); }
        public void onSignatureError(string first, string second, string third) { Report("onSignatureError", first, second, third); }

        /// <summary>Sends the reports to the statistics service; there is none, so they stay in Events.</summary>
        public void flushStatistics()
        {
            if (!initialized)
                throw new StatMgrException(0, NotInitialized, "The statistics manager is not initialized.");
        }

        void Report(string name, params object[] values)
        {
            if (!initialized)
                throw new StatMgrException(0, NotInitialized, "The statistics manager is not initialized.");
            string line = name + " " + string.Join(" ", values);
            lock (events)
            {
                events.Add(line);
                File.AppendAllText(LogPath, DateTime.Now.ToString("s") + " " + line + Environment.NewLine);
            }
        }
    }
}
