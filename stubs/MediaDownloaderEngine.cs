// Stands in for the vendor's media download engine (AlnoZa.MediaDownloaderEngine): its error-code ranges, its link kinds, and
// the HTTP transfer that the download helper stand-in (stubs/Dlhpr.cs) runs for each download.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using AlnoZa.GarreVik;

namespace AlnoZa.MediaDownloaderEngine
{
    /// <summary>Where the engine's error codes start: HTTP status codes, then the engine's own, then WinInet's.</summary>
    public static class DownloadErrorCodes
    {
        public const uint HttpErrorCodeBase = 100;
        public const uint DvsErrorCodeBase = 1000;
        public const uint WinInetErrorCodeBase = 12000;

        /// <summary>WinInet codes: time-out, name not resolved, no connection.</summary>
        internal const int Timeout = 12002, NameNotResolved = 12007, CannotConnect = 12029;
    }

    public static class DownloadEngine
    {
        public static bool IsSingleVideoUrl(URLType urlType)
        {
            return urlType == URLType.YT_URL_VIDEO;
        }
    }

    /// <summary>
    /// One transfer of a link (http, https or file) into a file, on its own thread: it can be paused, resumed and stopped, and
    /// keeps to a speed limit in KB/s (0: none). Failures end as an HTTP status code, a WinInet code or, when the file can't be
    /// written, the engine's file error (K_CANNOT_DOWNLOAD_FILE_CONTENT) in Error.
    /// </summary>
    internal class HttpDownload
    {
        readonly Uri url;
        readonly string fileName, cookies;
        readonly IWebProxy proxy;
        readonly int maxSpeedKb;
        volatile bool stopRequested;
        Thread thread;

        public HttpDownload(Uri url, string fileName, string cookies, IWebProxy proxy, int maxSpeedKb)
        {
            this.url = url;
            this.fileName = fileName;
            this.cookies = cookies;
            this.proxy = proxy;
            this.maxSpeedKb = maxSpeedKb;
        }

        public long Downloaded { get; private set; }
        public int Error { get; private set; }
        public bool Completed { get; private set; }
        public volatile bool Paused;

        public void Start()
        {
            thread = new Thread(Run) { IsBackground = true };
            thread.Start();
        }

        public void Stop()
        {
            stopRequested = true;
        }

        public void Run()
        {
            try
            {
                using (WebResponse response = Open(url, proxy, cookies, "GET"))
                using (Stream source = response.GetResponseStream())
                using (Stream target = File.Create(fileName))
                {
                    var buffer = new byte[64 * 1024];
                    var clock = Stopwatch.StartNew();
                    int read;
                    while (!stopRequested && (read = source.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        target.Write(buffer, 0, read);
                        Downloaded += read;
                        while (Paused && !stopRequested)
                            Thread.Sleep(100);
                        if (maxSpeedKb > 0 && Downloaded / 1024.0 / maxSpeedKb * 1000 > clock.ElapsedMilliseconds)
                            Thread.Sleep((int)(Downloaded / 1024.0 / maxSpeedKb * 1000 - clock.ElapsedMilliseconds));
                    }
                }
                // A link to one stream of the file (its number after '#') keeps only that stream; ffmpeg's code when it can't.
                if (!stopRequested && url.Fragment.Length > 1)
                    Error = AlnoZa.AVConverter.Ffmpeg.TakeStream(fileName, url.Fragment.Substring(1));
                Completed = !stopRequested && Error == 0;
            }
            catch (Exception e)
            {
                Error = ToErrorCode(e);
            }
        }

        /// <summary>Asks for the size of a link's content (-1 when the server doesn't say); returns the error code, 0 when it answers.</summary>
        public static int GetSize(Uri url, IWebProxy proxy, out long size)
        {
            size = -1;
            try
            {
                using (WebResponse response = Open(url, proxy, null, url.IsFile ? "GET" : "HEAD"))
                    size = response.ContentLength;
                return 0;
            }
            catch (Exception e)
            {
                return ToErrorCode(e);
            }
        }

        public static string Describe(int errorCode)
        {
            return errorCode < DownloadErrorCodes.DvsErrorCodeBase ? "HTTP error " + errorCode : "Connection error " + errorCode;
        }

        static WebResponse Open(Uri url, IWebProxy proxy, string cookies, string method)
        {
            WebRequest request = WebRequest.Create(url);
            if (request is HttpWebRequest)
            {
                request.Method = method;
                request.Proxy = proxy ?? request.Proxy;
                if (!string.IsNullOrEmpty(cookies))
                    request.Headers[HttpRequestHeader.Cookie] = cookies;
            }
            return request.GetResponse();
        }

        static int ToErrorCode(Exception e)
        {
            var web = e as WebException;
            if (web != null && web.Response is HttpWebResponse)
                return (int)((HttpWebResponse)web.Response).StatusCode;
            if (web != null && web.Status == WebExceptionStatus.NameResolutionFailure)
                return DownloadErrorCodes.NameNotResolved;
            if (web != null && web.Status == WebExceptionStatus.Timeout)
                return DownloadErrorCodes.Timeout;
            if (web != null && web.InnerException is FileNotFoundException)
                return 404;
            if (e is FileNotFoundException || e is DirectoryNotFoundException || e is UnauthorizedAccessException)
                return (int)TInternalErrorCode.K_CANNOT_DOWNLOAD_FILE_CONTENT;
            return DownloadErrorCodes.CannotConnect;
        }
    }
}
