// Stands in for the native download helper dlhpr.dll (URL detection, page and playlist parsing, media info, subtitles and
// downloads) and for its download manager dlmgr.dll. Their parsers for the video sites can't be had here. This stand-in takes
// a link to a media file (http, https or file, known media extension) as one video and a document starting "#EXTM3U" as an M3U
// playlist, reads the links to media files out of a page or a text, reads media info with Debian's ffprobe, finds a web
// video's captions in the timed-text file served beside it, and downloads over HTTP on a worker thread per download. It is
// compiled into 003 (its callers split its output on the program's strings).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using AlnoZa.MediaDownloaderEngine;

namespace AlnoZa.Utils
{
    public static class dlhpr
    {
        public const string s_pszConfig_downloadThreadCount = "downloadThreadCount";
        public const string s_pszConfig_maxDownloadSpeed = "maxDownloadSpeed";
        public const string s_pszConfig_instagramType = "instagramType";
        public const string s_pszConfig_optionsShow3DFormats = "optionsShow3DFormats";
        public const string s_pszConfig_videoCountLimitForPlaylists = "videoCountLimitForPlaylists";

        /// <summary>The code 003 gets when a link holds nothing to download (it retries it once).</summary>
        public const int ErrCantFindContent = 100014;
        /// <summary>A single video, and a page whose media links are read out (003's URLTYPE_PAGE_WITH_EMBEDDED_LINKS).</summary>
        public const int UrlTypeVideo = 0, UrlTypePageWithEmbeddedLinks = 8192;
        /// <summary>
        /// An M3U playlist (content starting "#EXTM3U"): one of the playlist kinds 003 hands to its playlist parser, which
        /// normalises to the kind whose entries are full addresses (003 takes those as they are).
        /// </summary>
        public const int UrlTypePlaylist = (int)AlnoZa.dlhpr_extern.UrlType.k_YT_STACK_PLIST, UrlTypePlaylistOfAddresses = 7110;

        static readonly string[] MediaExtensions = { ".mp4", ".m4v", ".m4a", ".webm", ".flv", ".3gp", ".mkv", ".avi", ".mov", ".mp3", ".ogg", ".wav" };
        static readonly Regex LinkPattern = new Regex(@"(https?|file)://[^\s""'<>]+", RegexOptions.IgnoreCase);
        static readonly Regex LinkAttributePattern = new Regex(@"(?:href|src)\s*=\s*[""']?([^\s""'<>]+)", RegexOptions.IgnoreCase);
        static readonly object sync = new object();
        static readonly Dictionary<string, string> properties = new Dictionary<string, string>();
        static readonly Dictionary<uint, string> jobs = new Dictionary<uint, string>();
        static readonly Dictionary<uint, HttpDownload> downloads = new Dictionary<uint, HttpDownload>();
        static volatile bool playlistStopped;
        static uint lastId;
        static IWebProxy proxy;

        /// <summary>Sets the proxy later requests go through; an empty address means none.</summary>
        public static void init(string address, string port, string userName, string password)
        {
            int p;
            proxy = string.IsNullOrEmpty(address) ? null
                : new WebProxy(address, int.TryParse(port, out p) ? p : 80) { Credentials = string.IsNullOrEmpty(userName) ? null : new NetworkCredential(userName, password) };
        }

        public static void setProperty(string name, string value)
        {
            lock (sync)
                properties[name] = value;
        }

        internal static int GetIntProperty(string name)
        {
            string value;
            int n;
            lock (sync)
                return properties.TryGetValue(name, out value) && int.TryParse(value, out n) ? n : 0;
        }

        /// <summary>
        /// Opens a job for a link. A media file is a video; any other web page is a page with embedded links. Its address
        /// goes into the buffer. Anything else can't be downloaded here.
        /// </summary>
        public static int addJob_raw(string url, StringBuilder info, uint infoSize, ref int urlType, ref uint urlSubtype, ref uint jobId)
        {
            Uri uri;
            if (!Uri.TryCreate((url ?? "").Trim(), UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https" && uri.Scheme != "file"))
                return ErrCantFindContent;
            urlSubtype = 0;
            urlType = IsMediaFile(uri) ? UrlTypeVideo : IsM3U(uri) ? UrlTypePlaylist : uri.IsFile ? -1 : UrlTypePageWithEmbeddedLinks;
            if (urlType < 0)
                return ErrCantFindContent;
            info.Length = 0;
            info.Append(uri.AbsoluteUri);
            lock (sync)
            {
                jobId = ++lastId;
                jobs[jobId] = uri.AbsoluteUri;
            }
            return 0;
        }

        public static void dlhpr_removeJob(uint jobId)
        {
            lock (sync)
                jobs.Remove(jobId);
        }

        static bool IsMediaFile(Uri uri)
        {
            return MediaExtensions.Contains(Path.GetExtension(uri.AbsolutePath).ToLowerInvariant());
        }

        /// <summary>Whether the document is an M3U playlist, by its content; one that can't be read is none.</summary>
        static bool IsM3U(Uri uri)
        {
            try
            {
                return Fetch(uri).TrimStart('\uFEFF', ' ', '\r', '\n').StartsWith("#EXTM3U");
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Reads the page and puts its links to media files, one a line, into the buffer: the addresses in its text and
        /// those of its link attributes, read against the page's own address.</summary>
        public static void parsePageWithEmbeddedLinks(string pageUrl, StringBuilder links, uint linksSize)
        {
            links.Length = 0;
            try
            {
                Uri page = new Uri(pageUrl), link;
                string html = Fetch(page);
                IEnumerable<string> found = LinkPattern.Matches(html).Cast<Match>().Select(m => m.Value)
                    .Concat(LinkAttributePattern.Matches(html).Cast<Match>().Select(m => m.Groups[1].Value));
                foreach (string address in found.Select(a => Uri.TryCreate(page, a, out link) ? link : null).Where(u => u != null && IsMediaFile(u)).Select(u => u.AbsoluteUri).Distinct())
                    links.Append(address).Append('\n');
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Puts the links of a text into the buffer, and each line that holds none as it is (the caller tells links from the
        /// rest), separated by the string the caller splits on. Lines end at a line break or at the string the program's list
        /// store joins its addresses with.
        /// </summary>
        public static void parseUrlsFromText(string text, StringBuilder links, uint linksSize)
        {
            links.Length = 0;
            foreach (string line in (text ?? "").Split(new[] { "\r", "\n", App.Native.NativeInterop.GetResourceString(71262) }, StringSplitOptions.None).Where(l => l.Trim().Length > 0))
                foreach (string entry in LinkPattern.IsMatch(line) ? LinkPattern.Matches(line).Cast<Match>().Select(m => m.Value) : new[] { line.Trim() })
                    links.Append(entry).Append(App.Native.NativeInterop.GetResourceString(11890));
        }

        /// <summary>An M3U playlist keeps its address and becomes the kind whose entries are full addresses; nothing else is normalised.</summary>
        public static int normalizePlaylistUrl(uint jobId, string url, ref int urlType, ref int urlSubtype, StringBuilder normalized, uint normalizedSize)
        {
            if (urlType != UrlTypePlaylist)
                return ErrCantFindContent;
            urlType = UrlTypePlaylistOfAddresses;
            normalized.Length = 0;
            normalized.Append(url);
            return 0;
        }

        /// <summary>
        /// Reads the entries of an M3U playlist (at most videoCountLimitForPlaylists of them) into the large buffer the caller
        /// gives last: each its address (relative to the playlist's), title and seconds from its #EXTINF line (else the file
        /// name and -1), joined and separated by the strings the caller splits on. The header lines the caller reads from the
        /// first buffer need the program's hidden texts, so it stays empty.
        /// </summary>
        public static int parsePlaylist(string url, int urlType, int urlSubtype, StringBuilder info, uint infoSize, StringBuilder urls, uint urlsSize)
        {
            playlistStopped = false;
            info.Length = 0;
            urls.Length = 0;
            var found = new List<string>();
            try
            {
                Uri playlist = new Uri(url);
                string extinf = null;
                foreach (string line in Fetch(playlist).Split('\r', '\n').Select(l => l.Trim()).Where(l => l.Length > 0))
                {
                    if (line.StartsWith("#EXTINF:"))
                        extinf = line.Substring(8);
                    if (line.StartsWith("#"))
                        continue;
                    Uri entry = new Uri(playlist, line);
                    int comma = extinf == null ? -1 : extinf.IndexOf(',');
                    string separator = App.Native.NativeInterop.GetResourceString(12858);
                    found.Add(entry.AbsoluteUri + separator + (comma >= 0 ? extinf.Substring(comma + 1).Trim() : Path.GetFileNameWithoutExtension(entry.LocalPath))
                        + separator + (comma >= 0 ? extinf.Substring(0, comma).Trim() : "-1"));
                    extinf = null;
                }
            }
            catch (Exception)
            {
                return ErrCantFindContent;
            }
            int limit = GetIntProperty(s_pszConfig_videoCountLimitForPlaylists);
            foreach (string entry in limit > 0 ? found.Take(limit) : found)
                urls.Append(entry).Append(App.Native.NativeInterop.GetResourceString(11662));
            return found.Count == 0 || playlistStopped ? ErrCantFindContent : 0;
        }

        /// <summary>Stops the playlist being parsed: its result is dropped.</summary>
        public static void stopParsingPlaylist(string url)
        {
            playlistStopped = true;
        }

        /// <summary>
        /// Writes the job's media info as JSON: title, duration, thumbnail and the file's streams, video and audio, with their codecs and
        /// frame sizes, as Debian's ffprobe reads them from the served file; one stream, the file itself, when ffprobe can't
        /// read it. A link that doesn't answer gives its error code and an "error_text:" line.
        /// </summary>
        public static int getMediaUrlInfo_raw(uint jobId, StringBuilder info, uint infoSize)
        {
            string url;
            lock (sync)
                if (!jobs.TryGetValue(jobId, out url))
                    return ErrCantFindContent;
            // The buffer is written only once the answer is ready.
            long size;
            int error = HttpDownload.GetSize(new Uri(url), proxy, out size);
            if (error != 0)
            {
                info.Length = 0;
                info.Append("error_text:\"" + HttpDownload.Describe(error) + "\"");
                return error;
            }
            Uri uri = new Uri(url);
            JObject probe = Probe(uri);
            var streams = new JArray();
            double duration = 0;
            if (probe != null)
            {
                string extension = ContainerOf(probe);
                double.TryParse((string)probe["format"]["duration"], NumberStyles.Float, CultureInfo.InvariantCulture, out duration);
                var media = probe["streams"].Where(t => ((string)t["codec_type"] == "video" && (int?)t["disposition"]?["attached_pic"] != 1) || (string)t["codec_type"] == "audio").ToList();
                bool hasVideo = media.Any(t => (string)t["codec_type"] == "video");
                // With several video or several audio streams each is a link of its own (its number after '#'): the
                // download keeps only that stream, and a video stream is joined with an audio stream after it.
                bool split = media.Count(t => (string)t["codec_type"] == "video") > 1 || media.Count(t => (string)t["codec_type"] == "audio") > 1;
                foreach (JToken t in media)
                {
                    // A video stream brings the whole file; an audio stream beside video is its own share of it.
                    long bitRate;
                    bool share = hasVideo && (string)t["codec_type"] == "audio" && long.TryParse((string)t["bit_rate"], out bitRate) && duration > 0;
                    streams.Add(new JObject(
                        new JProperty("url", split ? url + "#" + (int)t["index"] : url),
                        new JProperty("index", (int)t["index"]),
                        new JProperty("type", split && (string)t["codec_type"] == "video" ? "video_only" : (string)t["codec_type"]),
                        new JProperty("codec", (string)t["codec_name"]),
                        new JProperty("extension", extension),
                        new JProperty("width", (int?)t["width"] ?? 0),
                        new JProperty("height", (int?)t["height"] ?? 0),
                        new JProperty("size", share ? (long)(long.Parse((string)t["bit_rate"]) * duration / 8) : size)));
                }
            }
            if (streams.Count == 0)
                streams.Add(new JObject(
                    new JProperty("url", url),
                    new JProperty("extension", Path.GetExtension(uri.AbsolutePath).TrimStart('.').ToLowerInvariant()),
                    new JProperty("size", size)));
            // A picture served beside the file (its name, .jpg) is its thumbnail, as a site serves one.
            Uri picture = new Uri(uri, Path.GetFileNameWithoutExtension(uri.LocalPath) + ".jpg");
            long pictureSize;
            info.Length = 0;
            info.Append(new JObject(
                new JProperty("title", Path.GetFileNameWithoutExtension(uri.LocalPath)),
                new JProperty("duration", (int)Math.Round(duration)),
                new JProperty("thumbnail_url", HttpDownload.GetSize(picture, proxy, out pictureSize) == 0 ? picture.AbsoluteUri : ""),
                new JProperty("streams", streams)).ToString(Newtonsoft.Json.Formatting.None));
            return 0;
        }

        /// <summary>ffprobe's JSON of the file's format and streams; null when it can't read it.</summary>
        static JObject Probe(Uri uri)
        {
            try
            {
                var start = new ProcessStartInfo("ffprobe", "-v error -rw_timeout 15000000 -show_format -show_streams -of json \"" + (uri.IsFile ? uri.LocalPath : uri.AbsoluteUri) + "\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                };
                using (System.Diagnostics.Process p = System.Diagnostics.Process.Start(start))
                {
                    p.ErrorDataReceived += delegate { };
                    p.BeginErrorReadLine();
                    string output = p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                    JObject probe = p.ExitCode == 0 ? JObject.Parse(output) : null;
                    return probe != null && probe["format"] != null && probe["streams"] != null ? probe : null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>The container as a file extension, from the content: the format ffprobe found and, for MP4, its brand.</summary>
        static string ContainerOf(JObject probe)
        {
            string format = (string)probe["format"]["format_name"] ?? "";
            if (format.Contains("mp4"))
                return ((string)probe["format"]["tags"]?["major_brand"] ?? "").StartsWith("3g") ? "3gp"
                    : probe["streams"].All(t => (string)t["codec_type"] != "video") ? "m4a" : "mp4";
            if (format.Contains("webm"))
                return probe["streams"].All(t => new[] { "vp8", "vp9", "av1", "opus", "vorbis" }.Contains((string)t["codec_name"])) ? "webm" : "mkv";
            return format.Split(',')[0];
        }

        /// <summary>
        /// The captions of a web video are the timed-text file served beside it (the same name with .xml); its address goes
        /// into the buffer. None served: nothing to download.
        /// </summary>
        public static int getCcUrls(uint jobId, StringBuilder urls, uint urlsSize)
        {
            string url;
            urls.Length = 0;
            lock (sync)
                if (!jobs.TryGetValue(jobId, out url))
                    return ErrCantFindContent;
            UriBuilder captions = new UriBuilder(url);
            captions.Path = Path.ChangeExtension(captions.Path, ".xml");
            long size;
            if (HttpDownload.GetSize(captions.Uri, proxy, out size) != 0)
                return ErrCantFindContent;
            urls.Append(captions.Uri.AbsoluteUri);
            return 0;
        }

        /// <summary>Starts downloading a link into a file (its path as UTF-16 bytes) and gives the download's id.</summary>
        public static uint download(string url, byte[] fileName, string cookies)
        {
            var d = new HttpDownload(new Uri(url), DecodePath(fileName), cookies, proxy, GetIntProperty(s_pszConfig_maxDownloadSpeed));
            uint id;
            lock (sync)
            {
                id = ++lastId;
                downloads[id] = d;
            }
            d.Start();
            return id;
        }

        /// <summary>Downloads a subtitle file and waits for it; 0 when it is saved.</summary>
        public static int downloadCcFile(string url, byte[] fileName, string cookies)
        {
            var d = new HttpDownload(new Uri(url), DecodePath(fileName), cookies, proxy, 0);
            d.Run();
            return d.Error;
        }

        static string DecodePath(byte[] fileName)
        {
            return Encoding.Unicode.GetString(fileName).TrimEnd('\0');
        }

        static HttpDownload Find(uint id)
        {
            HttpDownload d;
            lock (sync)
                return downloads.TryGetValue(id, out d) ? d : null;
        }

        public static void getProgress(uint downloadId, ref long downloaded, ref int error, ref bool completed)
        {
            HttpDownload d = Find(downloadId);
            if (d == null)
            {
                error = ErrCantFindContent;
                return;
            }
            downloaded = d.Downloaded;
            error = d.Error;
            completed = d.Completed;
        }

        public static int pauseDownload(uint downloadId)
        {
            HttpDownload d = Find(downloadId);
            if (d == null)
                return ErrCantFindContent;
            d.Paused = true;
            return 0;
        }

        public static int resumeDownload(uint downloadId)
        {
            HttpDownload d = Find(downloadId);
            if (d == null)
                return ErrCantFindContent;
            d.Paused = false;
            return 0;
        }

        public static void stop(uint downloadId)
        {
            HttpDownload d = Find(downloadId);
            if (d != null)
                d.Stop();
            lock (sync)
                downloads.Remove(downloadId);
        }

        static string Fetch(Uri page)
        {
            if (page.IsFile)
                return File.ReadAllText(page.LocalPath);
            using (var client = new WebClient { Proxy = proxy })
                return client.DownloadString(page);
        }
    }

    /// <summary>The download manager of dlhpr: how many downloads run at once.</summary>
    public static class dlmgr
    {
        public static void dlmgr_setDownloadThreadCount(uint count)
        {
            dlhpr.setProperty(dlhpr.s_pszConfig_downloadThreadCount, count.ToString());
        }
    }
}

namespace AlnoZa.dlhpr_extern
{
    /// <summary>The link kinds the helper tells apart beyond a single video; -5 needs preprocessing (as in the engine's URLType).</summary>
    public enum UrlType
    {
        k_YT_REQUIRES_PREPROCESSING = -5,
        k_YT_USER = 1000,
        k_YT_USER_CHANNEL,
        k_YT_USER_FEED,
        k_YT_USER_PLISTS,
        k_YT_USER_VIDEOS,
        k_YT_USER_LIKED_VIDEOS,
        k_YT_USER_WATCH_LATER_LIST,
        k_YT_SHORT_CHANNEL_SYNTAX,
        k_YT_SIDELIST_PLIST,
        k_YT_STACK_PLIST,
        k_YT_PRIVATE_PLIST,
        k_YT_RESOLVABLE_BY_RSS,
        k_YT_SHOW_CHANNEL,
        k_YT_CHANNEL_VIDEOS,
        k_YT_CHANNEL_SW_VIDEOS,
        k_YT_CHANNEL_AUTOGENERATED,
        k_YT_SEARCH_RESULTS,
        k_DM_URL_PLIST = 2000,
        k_COUB_PLIST = 2100,
        k_INSTAGRAM_PLIST = 2200,
        k_INSTAGRAM_VIDEO,
        k_INSTAGRAM_PHOTO,
    }
}
