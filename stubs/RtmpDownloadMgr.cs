// Stands in for the RTMP downloader (RtmpDownloadDotNet.RtmpDownloadMgr over the native RtmpDownloader library) that saves
// RTMP/RTMPE streams of DRM-protected items, with the help of a third-party plug-in. Neither the library nor the plug-in can
// be had here: the plug-in is never installed, initialize() fails, and a started download fails at once.
using System;
using RtmpDownloader;

namespace RtmpDownloader
{
    public delegate void DownloadProgressHandler(ulong downloadId, long downloadedBytes, float percent, float speed, float secondsLeft);
    public delegate void DownloadStartedHandler(ulong downloadId);
    public delegate void DownloadCompleteHandler(ulong downloadId);
    public delegate void DownloadFailedHandler(ulong downloadId, int state, int errorCode);
    public delegate void DownloadOptionsChangedHandler(ulong downloadId, int changed);
}

namespace RtmpDownloadDotNet
{
    public class RtmpDownloadMgr
    {
        /// <summary>The error a download gets: the RTMP library is missing.</summary>
        public const int LibraryMissing = 1;

        public event DownloadProgressHandler DownloadProgressEvent;
        public event DownloadStartedHandler DownloadStartedEvent;
        public event DownloadCompleteHandler DownloadCompleteEvent;
        public event DownloadFailedHandler DownloadFailedEvent;
        public event DownloadOptionsChangedHandler DownloadOptionsChangedEvent;

        ulong lastId;

        /// <summary>Loads the RTMP library from the program's folder; it isn't there.</summary>
        public void initialize(string programFolder)
        {
            throw new DllNotFoundException("The RTMP downloader library is not available in " + programFolder + ".");
        }

        public bool isInitialized()
        {
            return false;
        }

        /// <summary>No download ever runs here, so there is nothing to stop or release.</summary>
        public void uninitialize()
        {
        }

        public bool is3rdPluginInstalled()
        {
            return false;
        }

        /// <summary>Gives the download an id and reports it failed, since there is no library to run it.</summary>
        public long startDownload(string protocol, string url, string title, string outputFile, int formatId)
        {
            ulong id = ++lastId;
            if (DownloadFailedEvent != null)
                DownloadFailedEvent(id, 0, LibraryMissing);
            return (long)id;
        }

        public bool existsDownload(ulong downloadId)
        {
            return false;
        }

        public void stopDownload(ulong downloadId)
        {
        }

        public void stopDownloadAll()
        {
        }

        public string getDownloadOutput(ulong downloadId)
        {
            return "";
        }
    }
}
