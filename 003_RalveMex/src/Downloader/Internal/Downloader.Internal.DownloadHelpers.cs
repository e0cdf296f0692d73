/*
 * Static helpers for a media download list that turn URLs, engine error codes, item progress, file
 * sizes, presets and proxy settings into the values the UI needs. The static constructor first
 * calls SharedInitializer.Initialize through InitializeRuntime, then fills the shared lookup
 * fields from LocalizedStrings. Many members are thin object-typed wrappers around string,
 * process, web and collection calls, and the larger methods call these wrappers instead of the
 * framework directly. Item methods read a DliItemInfo stored in DliItem.UserData through
 * TryGetItemInfo. For a multi-item they walk its sub-item lists, and for a single item they choose
 * one of its listed video files.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Net;
using System.Text;
using System.Windows.Forms;
using AlnoZa.Controls;
using AlnoZa.GarreVik;
using AlnoZa.MediaDownloaderEngine;
using AlnoZa.Presets;
using AlnoZa.Resources;
using AlnoZa.Utils;

namespace Downloader.Internal
{
    /// <summary>
    /// Every member is static, and the static constructor runs before first use, so the lookup
    /// fields are filled before any method reads them.
    /// </summary>
    internal class DownloadHelpers
    {
        internal static object PlaceholderText;
        /// <summary>
        /// Holds a two-element string[] typed as object; IsOutsideMarkerRange casts it to object[],
        /// which works because arrays of reference types are covariant.
        /// </summary>
        internal static object UrlMarkers;
        /// <summary>
        /// Prefix list used by MatchesKnownSite, where a URL that starts with any entry is
        /// rejected.
        /// </summary>
        internal static IList<string> KnownSiteNames;
        /// <summary>
        /// ApplyPresetToItem compares this with Preset.AdditionalParams to decide whether to pick
        /// the largest available frame instead of matching the preset size.
        /// </summary>
        private static object SpecialPresetParams;

        /// <summary>
        /// InitializeRuntime is called before any LocalizedStrings lookup, so
        /// SharedInitializer.Initialize has already run when the field values are read.
        /// </summary>
        static DownloadHelpers()
        {
            List<string> siteNames;
            InitializeRuntime();

            PlaceholderText = LocalizedStrings.GetString(44112);
            UrlMarkers = new string[2];
            ((string[])UrlMarkers)[0] = LocalizedStrings.GetString(44160);
            ((string[])UrlMarkers)[1] = LocalizedStrings.GetString(44186);

            // Twenty-two entries are added. MatchesKnownSite stops at the first prefix hit and
            // returns false for any hit, so the order of the entries does not change its result.
            siteNames = new List<string>();
            siteNames.Add(LocalizedStrings.GetString(44206));
            siteNames.Add(LocalizedStrings.GetString(44284));
            siteNames.Add(LocalizedStrings.GetString(44344));
            siteNames.Add(LocalizedStrings.GetString(44406));
            siteNames.Add(LocalizedStrings.GetString(44474));
            siteNames.Add(LocalizedStrings.GetString(44532));
            siteNames.Add(LocalizedStrings.GetString(44592));
            siteNames.Add(LocalizedStrings.GetString(44654));
            siteNames.Add(LocalizedStrings.GetString(44726));
            siteNames.Add(LocalizedStrings.GetString(44786));
            siteNames.Add(LocalizedStrings.GetString(44848));
            siteNames.Add(LocalizedStrings.GetString(44924));
            siteNames.Add(LocalizedStrings.GetString(44982));
            siteNames.Add(LocalizedStrings.GetString(45044));
            siteNames.Add(LocalizedStrings.GetString(45104));
            siteNames.Add(LocalizedStrings.GetString(45170));
            siteNames.Add(LocalizedStrings.GetString(45232));
            siteNames.Add(LocalizedStrings.GetString(45290));
            siteNames.Add(LocalizedStrings.GetString(45354));
            siteNames.Add(LocalizedStrings.GetString(45426));
            siteNames.Add(LocalizedStrings.GetString(45488));
            siteNames.Add(LocalizedStrings.GetString(45550));
            KnownSiteNames = siteNames;

            SpecialPresetParams = LocalizedStrings.GetString(45616);
        }

        /// <summary>
        /// Called from the static constructor before any string lookup.
        /// </summary>
        internal static void InitializeRuntime()
        {
            SharedInitializer.Initialize();
        }

        internal static bool CheckOutsideMarkerRange(object url)
        {
            return IsOutsideMarkerRange(url);
        }

        /// <summary>
        /// Uses string.IndexOf(string), which compares under the current culture and returns 0 for
        /// an empty value; -1 means the value was not found, and a null value throws.
        /// </summary>
        internal static int IndexOfText(object text, object value)
        {
            return ((string)text).IndexOf((string)value);
        }

        internal static bool MoveNextItem(object enumerator)
        {
            return ((System.Collections.IEnumerator)enumerator).MoveNext();
        }

        /// <summary>
        /// Callers in this class check for null before calling it, inside finally blocks.
        /// </summary>
        internal static void DisposeObject(object disposable)
        {
            ((System.IDisposable)disposable).Dispose();
        }

        internal static bool AlwaysTrue()
        {
            return true;
        }

        internal static bool AlwaysFalse()
        {
            return false;
        }

        internal static int GetLength(object text)
        {
            return ((string)text).Length;
        }

        /// <summary>
        /// File.Exists returns false instead of throwing for a null, empty or invalid path, or for
        /// a file the caller cannot access.
        /// </summary>
        internal static bool FileExists(object path)
        {
            return System.IO.File.Exists((string)path);
        }

        internal static void SetWindowStyle(object startInfo, System.Diagnostics.ProcessWindowStyle windowStyle)
        {
            ((System.Diagnostics.ProcessStartInfo)startInfo).WindowStyle = windowStyle;
        }

        /// <summary>
        /// Process.Start can return null when no new process is started; the callers in this class
        /// ignore the result.
        /// </summary>
        internal static object StartProcess(object startInfo)
        {
            return System.Diagnostics.Process.Start((System.Diagnostics.ProcessStartInfo)startInfo);
        }

        /// <summary>
        /// Delegates to IsItemActive, so "busy" means one of the five states listed there.
        /// </summary>
        internal static bool IsItemBusy(object item)
        {
            return IsItemActive(item);
        }

        /// <summary>
        /// TimeSpan.Parse uses the current culture and throws on text it cannot read;
        /// CalculateWeightedProgress catches any failure here and skips that sub-item.
        /// </summary>
        internal static TimeSpan ParseDuration(object text)
        {
            return System.TimeSpan.Parse((string)text);
        }

        /// <summary>
        /// The format text comes from LocalizedStrings at each call site, and the two arguments
        /// fill slots {0} and {1}.
        /// </summary>
        internal static object FormatText(object format, object first, object second)
        {
            return string.Format((string)format, first, second);
        }

        internal static object ReplaceText(object text, object oldValue, object newValue)
        {
            return ((string)text).Replace((string)oldValue, (string)newValue);
        }

        internal static object GetNotEnoughSpaceMessage()
        {
            return AlnoZa.Resources.CommonData.NotEnoughSpace;
        }

        /// <summary>
        /// Math.Round with a digit count rounds midpoints to the even neighbour by default, so 2.25
        /// rounded to 1 digit gives 2.2.
        /// </summary>
        internal static double RoundValue(double value, int digits)
        {
            return System.Math.Round(value, digits);
        }

        internal static object FormatSizeObject(ulong size, bool approximate)
        {
            return FormatFileSize(size, approximate);
        }

        /// <summary>
        /// string.Concat treats null parts as empty strings, so a null part does not throw here.
        /// </summary>
        internal static object ConcatThree(object first, object second, object third)
        {
            return string.Concat((string)first, (string)second, (string)third);
        }

        internal static object ConcatTwo(object first, object second)
        {
            return string.Concat((string)first, (string)second);
        }

        /// <summary>
        /// The cast requires a List&lt;string&gt;; a null list throws, which CreateDownloadItem
        /// relies on its own catch to absorb.
        /// </summary>
        internal static int CountItems(object list)
        {
            return ((System.Collections.Generic.List<string>)list).Count;
        }

        /// <summary>
        /// StartMaximizedProcess swallows start failures, so opening a link never throws to the
        /// caller.
        /// </summary>
        internal static void OpenLink(object link)
        {
            StartMaximizedProcess(link);
        }

        internal static bool IsNullOrEmptyText(object text)
        {
            return System.String.IsNullOrEmpty((string)text);
        }

        internal static object GetProxyAddress(object host, object port)
        {
            return BuildProxyAddress(host, port);
        }

        internal static void SetProxyCredentials(object proxy, object credentials)
        {
            ((System.Net.WebProxy)proxy).Credentials = (System.Net.ICredentials)credentials;
        }

        internal static void SetClientProxy(object client, object proxy)
        {
            ((System.Net.WebClient)client).Proxy = (System.Net.IWebProxy)proxy;
        }

        /// <summary>
        /// WebClient.DownloadData blocks until the whole body is read and throws WebException on
        /// HTTP or network failure.
        /// </summary>
        internal static object DownloadBytes(object client, object address)
        {
            return ((System.Net.WebClient)client).DownloadData((string)address);
        }

        internal static object GetUtf8Encoding()
        {
            return System.Text.Encoding.UTF8;
        }

        internal static object DecodeBytes(object encoding, object bytes)
        {
            return ((System.Text.Encoding)encoding).GetString((byte[])bytes);
        }

        /// <summary>
        /// WebException.Response is null when no reply arrived at all, for example when a name
        /// lookup or connection fails.
        /// </summary>
        internal static object GetWebResponse(object exception)
        {
            return ((System.Net.WebException)exception).Response;
        }

        /// <summary>
        /// The cast needs an HttpWebResponse; any other response type throws here.
        /// </summary>
        internal static System.Net.HttpStatusCode GetStatusCode(object response)
        {
            return ((System.Net.HttpWebResponse)response).StatusCode;
        }

        internal static object GetExceptionMessage(object exception)
        {
            return ((System.Exception)exception).Message;
        }

        internal static object TrimText(object text)
        {
            return ((string)text).Trim();
        }

        /// <summary>
        /// StartsWith(string) compares under the current culture.
        /// </summary>
        internal static bool StartsWithText(object text, object value)
        {
            return ((string)text).StartsWith((string)value);
        }

        internal static object GetInformationCaption()
        {
            return AlnoZa.Resources.CommonData.Information;
        }

        /// <summary>
        /// Returns true only when the URL has more than one character after a marker, starts with
        /// none of the known site names, and lacks at least one of two further localized
        /// substrings. For example, a URL that begins with any site name returns false inside the
        /// loop, even if both substrings are absent.
        /// </summary>
        internal static bool MatchesKnownSite(object url)
        {
            string siteName;
            IEnumerator<string> siteEnumerator;

            // A URL that is too short after its marker is rejected before the site list is walked.
            if (!CheckOutsideMarkerRange(url))
            {
                return false;
            }

            // The explicit enumerator with try/finally behaves like a foreach, so the enumerator
            // is disposed even when the loop returns early.
            siteEnumerator = KnownSiteNames.GetEnumerator();
            try
            {
                while (MoveNextItem(siteEnumerator))
                {
                    siteName = siteEnumerator.Current;
                    // Only a match at index 0 counts, so a site name that appears later in the URL
                    // does not reject it.
                    if (IndexOfText(url, siteName) == 0)
                    {
                        return false;
                    }
                }
            }
            finally
            {
                if (siteEnumerator != null)
                {
                    DisposeObject(siteEnumerator);
                }
            }

            // Reaching this point means no site prefix matched; the URL is accepted if either
            // substring is missing.
            if (IndexOfText(url, LocalizedStrings.GetString(43202)) == -1)
            {
                return true;
            }

            if (IndexOfText(url, LocalizedStrings.GetString(43218)) == -1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds where the first marker ends, falls back to the second marker, then to 0, and
        /// requires more than one character after that point. Example: in a 10-character URL where
        /// marker 0 (length 4) starts at index 3, markerEnd is 7 and 10 - 7 = 3, so the result is
        /// true. If the marker started at 5, markerEnd would be 9, and 1 is not greater than 1.
        /// Without either marker, a length of 2 or more is enough.
        /// </summary>
        internal static bool IsOutsideMarkerRange(object url)
        {
            int markerEnd;

            markerEnd = IndexOfText(url, ((object[])UrlMarkers)[0]);
            // Marker 0 takes precedence whenever it is present, even if marker 1 occurs earlier in
            // the URL.
            if (markerEnd > -1)
            {
                markerEnd += GetLength(((object[])UrlMarkers)[0]);
            }
            else
            {
                markerEnd = IndexOfText(url, ((object[])UrlMarkers)[1]);
                if (markerEnd > -1)
                {
                    markerEnd += GetLength(((object[])UrlMarkers)[1]);
                }
                else
                {
                    markerEnd = 0;
                }
            }

            return GetLength(url) - markerEnd > 1;
        }

        /// <summary>
        /// A missing file does nothing. Unlike StartMaximizedProcess, an exception from starting
        /// the process is not caught here.
        /// </summary>
        internal static void OpenFileMaximized(object path)
        {
            ProcessStartInfo startInfo;

            if (FileExists(path))
            {
                startInfo = new ProcessStartInfo((string)path);
                SetWindowStyle(startInfo, System.Diagnostics.ProcessWindowStyle.Maximized);
                StartProcess(startInfo);
            }
        }

        /// <summary>
        /// Returns -1 for an item that is not a multi-item, is not busy, or has no info or no
        /// checked sub-items. Otherwise it adds up each started sub-item's percent, weighted by
        /// that sub-item's share of SelectedVideosDuration, so the sum is a percent of the whole
        /// selection when the durations add up to that total.
        /// </summary>
        internal static float CalculateWeightedProgress(object multiItem, bool includesConversion)
        {
            float totalProgress = 0;
            DliItemInfo diiInfo;

            if (!((DliItem)multiItem).IsMultiItem || !IsItemBusy(multiItem))
            {
                return -1;
            }

            if (!TryGetItemInfo(multiItem, out diiInfo) || diiInfo.CheckedSubItems == null)
            {
                return -1;
            }

            foreach (DliItem item in diiInfo.CheckedSubItems)
            {
                // Sub-items at 0 progress or below add nothing, whatever their state.
                if (item.Progress <= 0.0f)
                {
                    continue;
                }

                double duration;
                try
                {
                    // Weight example: a 60-second sub-item out of 240 selected seconds gets a
                    // share of 0.25.
                    duration = ParseDuration(item.Duration).TotalSeconds;
                    duration /= diiInfo.SelectedVideosDuration;
                }
                catch (Exception)
                {
                    continue;
                }

                float progress = 0.0f;
                // With conversion, the download fills the first half and the conversion fills the
                // second. Downloading at 40% gives 50 * (0 + 0.4) = 20, Converting at 40% gives 50
                // * (1 + 0.4) = 70, and Completed always gives 100.
                if (item.State == DliItem.ItemState.Completed)
                {
                    progress = 100.0f;
                }
                else if (includesConversion)
                {
                    progress = 50.0f * ((item.State == DliItem.ItemState.Converting ? 1 : 0) + item.Progress / 100.0f);
                }
                else
                {
                    progress = item.Progress;
                }

                // Continuing the example, a 0.25 share at 70 adds 17.5 to the total.
                totalProgress += progress * (float)duration;
            }

            return totalProgress;
        }

        /// <summary>
        /// Maps an engine error code to a message for the user, or returns null when none applies.
        /// Codes at or above WinInetErrorCodeBase are first tested against five network codes, and
        /// any code those tests do not match falls through to the switch below.
        /// </summary>
        internal static string GetErrorMessage(uint errorCode)
        {
            if (errorCode >= AlnoZa.MediaDownloaderEngine.DownloadErrorCodes.WinInetErrorCodeBase)
            {
                if (errorCode == 12002u)
                {
                    return LocalizedStrings.GetString(43248);
                }
                if (errorCode == 12007u)
                {
                    return LocalizedStrings.GetString(43296);
                }
                if (errorCode == 12015u)
                {
                    return LocalizedStrings.GetString(43364);
                }
                if (errorCode == 12029u)
                {
                    return LocalizedStrings.GetString(43424);
                }
                if (errorCode == 12030u)
                {
                    return LocalizedStrings.GetString(43486);
                }
            }

            switch (errorCode)
            {
                case 1111:
                case 1112:
                case 1113:
                    // Inserts two resource strings into a localized two-slot format.
                    return (string)FormatText(LocalizedStrings.GetString(43614),
                        RalveMex.StringResources.CantDetectVideo,
                        RalveMex.StringResources.SendThisLinkToSupport);
                case 1119:
                    return RalveMex.StringResources.URLNotSupported;
                case 1120:
                    return (string)GetNotEnoughSpaceMessage();
                case 1121:
                case 1122:
                case 1700:
                case 1701:
                    return RalveMex.StringResources.ChangeOutputFolder;
                case 1901:
                    return RalveMex.StringResources.RTMPNotSupported;
                case 5021:
                    return (string)FormatText(LocalizedStrings.GetString(43632),
                        RalveMex.StringResources.VideoRequiresVerification,
                        RalveMex.StringResources.SignInTouTubeAndPasteLinkAgain);
                case 5024:
                    return (string)FormatText(LocalizedStrings.GetString(43650),
                        RalveMex.StringResources.TryProxyFromOtherCountries,
                        RalveMex.StringResources.ConfigureProxyServer);
                case 5025:
                    return RalveMex.StringResources.PleaseLoginToYouTube;
                case 5127:
                    return RalveMex.StringResources.VerificationCodeShallBeEnteredInTheBrowser;
                case 5128:
                    // Replaces one localized token in the resource text with another before
                    // returning it.
                    return (string)ReplaceText(RalveMex.StringResources.VerifyAgeAndRedownloadLink,
                        LocalizedStrings.GetString(43668),
                        LocalizedStrings.GetString(43676));
                default:
                    return null;
            }
        }

        /// <summary>
        /// Sets Status from the error code. It starts from defaultMessage and clears
        /// IsFailedFatally, and only the last branch can set the flag back to true. In the HTTP
        /// range, only 404 replaces the default. In the WinInet range, the five listed codes map to
        /// two messages, and any other code keeps the default without being fatal.
        /// </summary>
        internal static void ApplyErrorState(object item, ulong errorCode, object defaultMessage)
        {
            DliItem dliItem = (DliItem)item;
            string status;

            status = (string)defaultMessage;
            // Cleared first so that an item hit by an earlier fatal error is not left marked when
            // the new code is not fatal.
            dliItem.IsFailedFatally = false;

            if (errorCode >= AlnoZa.MediaDownloaderEngine.DownloadErrorCodes.HttpErrorCodeBase
                && errorCode < AlnoZa.MediaDownloaderEngine.DownloadErrorCodes.DvsErrorCodeBase)
            {
                if (errorCode == 404ul)
                {
                    status = LocalizedStrings.GetString(43682);
                }
            }
            else if (errorCode >= AlnoZa.MediaDownloaderEngine.DownloadErrorCodes.WinInetErrorCodeBase)
            {
                switch (errorCode)
                {
                    case 12002:
                    case 12029:
                        status = RalveMex.StringResources.InternetConnectionError;
                        break;
                    case 12007:
                    case 12015:
                    case 12030:
                        status = RalveMex.StringResources.NetworkConnectionRefused;
                        break;
                }
            }
            else
            {
                switch (errorCode)
                {
                    case 1120:
                        status = (string)GetNotEnoughSpaceMessage();
                        break;
                    // Output-folder codes are the only listed codes that are fatal. Code 1122,
                    // which GetErrorMessage groups with them, is not listed here and reaches
                    // default.
                    case 1121:
                    case 1700:
                    case 1701:
                        status = RalveMex.StringResources.CantAccessOutputFolder;
                        dliItem.IsFailedFatally = true;
                        break;
                    case 1901:
                        status = RalveMex.StringResources.RTMPNotSupported;
                        break;
                    case 5021:
                    case 5025:
                        status = RalveMex.StringResources.YouTubeLoginIsRequired;
                        break;
                    case 5022:
                        status = RalveMex.StringResources.RequesetedVideoNotAvailable;
                        break;
                    case 5024:
                        status = RalveMex.StringResources.VideoNotAvailableInCountry;
                        break;
                    case 5026:
                        status = RalveMex.StringResources.VideoHasBeenRemovedByUser;
                        break;
                    case 5027:
                        status = RalveMex.StringResources.ThisVideoIsPrivate;
                        break;
                    case 5127:
                        status = RalveMex.StringResources.VerificationCodeShallBeEnteredInTheBrowser;
                        break;
                    case 5128:
                        status = RalveMex.StringResources.VideoHasAgeRestrictions;
                        break;
                    // Any code not listed in this branch keeps defaultMessage but marks the item
                    // as fatally failed.
                    default:
                        dliItem.IsFailedFatally = true;
                        break;
                }
            }

            dliItem.Status = status;
        }

        /// <summary>
        /// Converts bytes to units of 1,048,576 bytes rounded to one decimal, and switches to the
        /// next unit (divided by 1024) once that value reaches 1024. A first format call builds the
        /// final format from a localized template, an optional prefix (only when approximate is set
        /// and size &gt; 0) and a digit count. Example: 1,572,864 bytes gives 1.5 with digit count
        /// 1. 2,147,483,648 bytes gives 2048, which is whole, so the digit count is 0 and the value
        /// passed is 2 in the larger unit.
        /// </summary>
        internal static string FormatFileSize(ulong size, bool approximate)
        {
            double megabytes, gigabytes;
            bool useGigabytes;
            string format;

            megabytes = RoundValue(size / 1.048576e+06, 1);
            gigabytes = megabytes / 1024d;
            useGigabytes = gigabytes >= 1d;
            // (int) truncates, so the digit count is 0 exactly when the rounded smaller-unit value
            // has no fractional part.
            format = (string)FormatText(LocalizedStrings.GetString(43758), approximate && size > 0ul ? LocalizedStrings.GetString(43800) : "", (object)(megabytes - (int)megabytes == 0d ? 0 : 1));
            return (string)FormatText(format, (object)(useGigabytes ? gigabytes : megabytes), useGigabytes ? LocalizedStrings.GetString(43816) : LocalizedStrings.GetString(43808));
        }

        /// <summary>
        /// Only a multi-item with info gets a size. When keepUnknownSize is set, a zero total
        /// returns early and leaves the previous text. The size is marked approximate whenever
        /// CheckedItemsReadyToDownload is false.
        /// </summary>
        internal static void UpdateEstimatedSize(object item, bool keepUnknownSize = false)
        {
            DliItemInfo diiInfo;

            if (!TryGetItemInfo(item, out diiInfo))
            {
                return;
            }

            if (!((DliItem)item).IsMultiItem)
            {
                return;
            }

            if (diiInfo.SelectedVideosSize == 0 && keepUnknownSize)
            {
                return;
            }

            ((DliItem)item).EstimatedSize = (string)FormatSizeObject(diiInfo.SelectedVideosSize,
                !diiInfo.CheckedItemsReadyToDownload);
        }

        /// <summary>
        /// Starts from the root URL, forum path and a localized suffix, then appends each non-empty
        /// piece of text with a localized separator between pieces, and opens the result in a
        /// maximized process.
        /// </summary>
        internal static void BuildForumMessage(object text)
        {
            string forumLink;
            List<string> lines;

            forumLink = (string)ConcatThree(DvsUrls.CompanyRootUrl, DvsUrls.ForumsUrlPart, LocalizedStrings.GetString(43824));
            lines = SplitText(text);
            foreach (string line in lines)
            {
                forumLink = (string)ConcatTwo(forumLink, line);
                // IndexOf finds the first equal entry, so the separator is skipped for a line
                // whose first occurrence sits at the last list position.
                if (lines.IndexOf(line) >= CountItems(lines) - 1)
                {
                    continue;
                }
                forumLink = (string)ConcatTwo(forumLink, LocalizedStrings.GetString(43854));
            }

            OpenLink(forumLink);
        }

        /// <summary>
        /// Splits on every character of the localized separator string and drops empty pieces, so
        /// consecutive separators give no blank lines; null text throws.
        /// </summary>
        private static List<string> SplitText(object text)
        {
            string separators = LocalizedStrings.GetString(43860);
            List<string> parts = new List<string>(((string)text).Split(separators.ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
            return parts;
        }

        /// <summary>
        /// Any failure to start the process, such as a target with no associated program, is
        /// swallowed, so callers get no signal.
        /// </summary>
        internal static void StartMaximizedProcess(object fileName)
        {
            ProcessStartInfo processInfo;

            processInfo = new ProcessStartInfo((string)fileName);
            SetWindowStyle(processInfo, ProcessWindowStyle.Maximized);

            try
            {
                StartProcess(processInfo);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns true only when a test download through the proxy fails with HTTP 407. Success,
        /// other failures, and a missing host or port all return false. When logger is not null, a
        /// WebException without a 407 response and any other exception are logged under different
        /// localized prefixes.
        /// </summary>
        internal static bool TryDownloadThroughProxy(object owner, object host, object port, object userName, object password, object logger)
        {
            string testAddress;

            // An empty or null host or port returns before any network call.
            if (IsNullOrEmptyText(host) || IsNullOrEmptyText(port))
            {
                return false;
            }

            testAddress = LocalizedStrings.GetString(43892);
            bool proxyAuthenticationRequired = false;
            System.Net.WebClient webClient = new WebClient();
            try
            {
                System.Net.WebProxy proxy = new WebProxy((string)GetProxyAddress(host, port));
                SetProxyCredentials(proxy, new System.Net.NetworkCredential((string)userName, (string)password));
                SetClientProxy(webClient, proxy);
                byte[] downloadData = (byte[])DownloadBytes(webClient, testAddress);
                // The decoded text is discarded; the download only checks whether the proxy route
                // works.
                DecodeBytes(GetUtf8Encoding(), downloadData);
            }
            catch (System.Net.WebException webException)
            {
                // When no HTTP reply arrived, Response is null and the exception goes to the
                // logging branch.
                if (GetWebResponse(webException) != null
                    &&
                    GetStatusCode((System.Net.HttpWebResponse)GetWebResponse(webException))
                    ==
                    HttpStatusCode.ProxyAuthenticationRequired)
                {
                    proxyAuthenticationRequired = true;
                }
                else
                {
                    if (logger != null)
                    {
                        ((ILogWriter)logger).Error((string)ConcatTwo(
                            LocalizedStrings.GetString(44002),
                            GetExceptionMessage(webException)));
                    }
                }
            }
            catch (Exception exception)
            {
                if (logger != null)
                {
                    ((ILogWriter)logger).Error((string)ConcatTwo(
                        LocalizedStrings.GetString(44034),
                        GetExceptionMessage(exception)));
                }
            }
            finally
            {
                // Disposes the client on every path, including after a logged failure.
                if (webClient != null)
                {
                    DisposeObject(webClient);
                }
            }

            return proxyAuthenticationRequired;
        }

        /// <summary>
        /// Trims host and adds a localized prefix unless the host already starts with one localized
        /// value or contains another. Then it appends a localized separator and the trimmed port. A
        /// null host or port throws.
        /// </summary>
        private static string BuildProxyAddress(object host, object port)
        {
            string address;

            address = (string)TrimText(host);
            if (!StartsWithText(address, LocalizedStrings.GetString(44060))
                && IndexOfText(address, LocalizedStrings.GetString(44078)) == -1)
            {
                address = (string)ConcatTwo(LocalizedStrings.GetString(44088), address);
            }

            address = (string)ConcatThree(address, LocalizedStrings.GetString(44106), TrimText(port));
            return address;
        }

        /// <summary>
        /// Shows a modal Yes/No question with the first button as default, and returns true only
        /// when the result is Yes.
        /// </summary>
        internal static bool ConfirmYesNo(object owner, object message)
        {
            System.Windows.Forms.DialogResult dialogResult;
            dialogResult = MessageBoxEx.Show((IWin32Window)owner, (string)message,
                (string)GetInformationCaption(),
                System.Windows.Forms.MessageBoxButtons.YesNo,
                System.Windows.Forms.MessageBoxIcon.Question,
                System.Windows.Forms.MessageBoxDefaultButton.Button1);
            if (dialogResult != System.Windows.Forms.DialogResult.Yes)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The as-cast yields null when UserData is not a DliItemInfo, so a false result covers
        /// both a null item and missing info, and itemInfo is always null when false is returned.
        /// </summary>
        internal static bool TryGetItemInfo(object item, out DliItemInfo itemInfo)
        {
            itemInfo = null;
            if (item == null)
            {
                return false;
            }

            itemInfo = ((DliItem)item).UserData as DliItemInfo;
            return itemInfo != null;
        }

        /// <summary>
        /// Completed, and any state not listed here, counts as inactive.
        /// </summary>
        internal static bool IsItemActive(object item)
        {
            if (((DliItem)item).State == DliItem.ItemState.Processing
                    || ((DliItem)item).State == DliItem.ItemState.Downloading
                    || ((DliItem)item).State == DliItem.ItemState.Enqueued
                    || ((DliItem)item).State == DliItem.ItemState.Converting
                    || ((DliItem)item).State == DliItem.ItemState.Paused)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads seven positional values: link, title, duration text, status, an int, thumbnail and
        /// format list. Fewer than seven values, or a slot 4 that is not a boxed int, throws before
        /// the try. Inside the try, Convert.ToInt32 turns a null duration into 0, and any failure
        /// is swallowed. The result is then the partly filled item, or null if the constructor
        /// failed.
        /// </summary>
        internal static object CreateDownloadItem(params object[] values)
        {
            DliItem diItem = null;

            string videoLink, videoTitle, videoDuration, itemStatus;
            Image thumbnailImage = null;
            List<string> formats = null;

            videoLink = values[0] as string;
            videoTitle = values[1] as string;
            videoDuration = values[2] as string;
            itemStatus = values[3] as string;
            int itemNumber = (int)values[4];
            thumbnailImage = values[5] as Image;
            formats = values[6] as List<string>;

            try
            {
                diItem = new DliItem(videoLink);
                diItem.Title = videoTitle;
                diItem.Duration = Convert.ToInt32(videoDuration);
                diItem.Status = itemStatus;
                // The first format becomes the selection, and an empty list gives an empty string.
                diItem.SelectedFormat = CountItems(formats) > 0 ? formats[0] : string.Empty;
                diItem.Image = thumbnailImage;
            }
            catch
            {
            }

            return diItem;
        }

        /// <summary>
        /// For a multi-item, it recurses into every sub-item and sets nothing on the parent. For a
        /// single item there are four cases: the special preset picks the largest frame; an invalid
        /// id picks the first file; with no files or outside full download mode, it writes only a
        /// requested-format string; otherwise it picks the best or nearest file.
        /// </summary>
        internal static void ApplyPresetToItem(IList<Preset> presets, int itemId, object diItem, bool fulldownloader = false)
        {
            DliItemInfo diiInfo;

            if (!TryGetItemInfo(diItem, out diiInfo) || presets == null)
            {
                return;
            }

            if (((DliItem)diItem).IsMultiItem)
            {
                if (diiInfo.SubItems != null)
                {
                    foreach (DliItem item in diiInfo.SubItems)
                    {
                        ApplyPresetToItem(presets, itemId, item, fulldownloader);
                    }
                }

                return;
            }

            // An out-of-range id gives null here. The special branch then cannot be taken, and the
            // id-range check below handles the item.
            Preset preset = itemId >= 0 && itemId < presets.Count ? presets[itemId] : null;

            if (preset != null && preset.AdditionalParams.Equals((string)SpecialPresetParams))
            {
                if (diiInfo.ItemFiles != null && diiInfo.ItemFiles.Count > 0)
                {
                    // Takes the tallest frame, uses the wider frame to break a height tie, then
                    // the larger Size when both dimensions tie. Example: from 1280x720, 1920x1080
                    // and 1440x1080, it selects 1920x1080.
                    YoutubeRelatedTypes.VideoFileInfo cVideoFileInfo = diiInfo.ItemFiles[0];
                    {
                        foreach (YoutubeRelatedTypes.VideoFileInfo videoFileInfo in diiInfo.ItemFiles)
                        {
                            if (videoFileInfo.FrameHeight > cVideoFileInfo.FrameHeight
                                || (videoFileInfo.FrameHeight == cVideoFileInfo.FrameHeight
                                         && videoFileInfo.FrameWidth > cVideoFileInfo.FrameWidth))
                            {
                                cVideoFileInfo = videoFileInfo;
                                continue;
                            }

                            if (videoFileInfo.FrameHeight == cVideoFileInfo.FrameHeight
                                && videoFileInfo.FrameWidth == cVideoFileInfo.FrameWidth
                                && videoFileInfo.Size > cVideoFileInfo.Size)
                            {
                                cVideoFileInfo = videoFileInfo;
                            }
                        }

                        diiInfo.SelectedItemFileId = cVideoFileInfo.Id;
                        ((DliItem)diItem).SelectedFormat = diiInfo.GetSelectedFormat().ToLongString();
                        ((DliItem)diItem).EstimatedSize = diiInfo.GetSelectedFormat().GetSizeStr();
                    }
                }

                return;
            }

            // Without a valid preset the first listed file is chosen; as in the branch above,
            // ItemFiles is checked for null here.
            if (itemId < 0 || itemId >= presets.Count)
            {
                if (diiInfo.ItemFiles != null && diiInfo.ItemFiles.Count > 0)
                {
                    diiInfo.SelectedItemFileId = diiInfo.ItemFiles[0].Id;
                    ((DliItem)diItem).SelectedFormat = diiInfo.GetSelectedFormat().ToLongString();
                }

                return;
            }

            // Builds the requested format from the preset's width, height and extension with zero
            // sizes; SelectedItemFileId and EstimatedSize are left as they were.
            if (diiInfo.ItemFiles == null || !diiInfo.FullDownloadMode)
            {
                YoutubeRelatedTypes.VideoFileInfo requestedFileInfo = new YoutubeRelatedTypes.VideoFileInfo(
                    (uint)preset.VideoWidth,
                    (uint)preset.VideoHeight,
                    0ul,
                    0ul,
                    YoutubeRelatedTypes.GetFormatByExt(preset.Extension),
                    false);
                ((DliItem)diItem).SelectedFormat = requestedFileInfo.ToString();
                return;
            }

            // The first file is the starting choice, and the helpers below replace it only when
            // they find a better match.
            diiInfo.SelectedItemFileId = diiInfo.ItemFiles[0].Id;
            ulong selectedFileId = diiInfo.SelectedItemFileId;

            // Parsed as (fulldownloader && !found) || !fulldownloader. In full-downloader mode the
            // nearest search runs only when no file fits within the preset; in any other mode it
            // always runs.
            if (fulldownloader && !TrySelectBestMatchingFile(preset, diiInfo.ItemFiles, ref selectedFileId)
                || !fulldownloader)
            {
                SelectNearestFile(preset, diiInfo.ItemFiles, ref selectedFileId);
            }

            diiInfo.SelectedItemFileId = selectedFileId;
            ((DliItem)diItem).SelectedFormat = diiInfo.GetSelectedFormat().ToLongString();
            ((DliItem)diItem).EstimatedSize = diiInfo.GetSelectedFormat().GetSizeStr();
        }

        /// <summary>
        /// Considers only files in the preset's format whose frame is no larger than the preset in
        /// either dimension. A file replaces the current choice only when both its width and height
        /// exceed the best so far. Example: with a 1280x720 preset, 640x360 followed by 1280x720
        /// ends at 1280x720, while a later 1280x480 is skipped because its width is not larger.
        /// desiredFileId is left unchanged when the result is false.
        /// </summary>
        private static bool TrySelectBestMatchingFile(object preset, List<YoutubeRelatedTypes.VideoFileInfo> filesInfo, ref ulong desiredFileId)
        {
            bool found = false;
            uint maxWidth = 0;
            uint maxHeight = 0;

            foreach (YoutubeRelatedTypes.VideoFileInfo videoFileInfo in filesInfo)
            {
                if (videoFileInfo.VideoFormat != YoutubeRelatedTypes.GetFormatByExt(((Preset)preset).Extension)
                    || videoFileInfo.FrameWidth > ((Preset)preset).VideoWidth
                    || videoFileInfo.FrameHeight > ((Preset)preset).VideoHeight)
                {
                    continue;
                }

                if (videoFileInfo.FrameWidth > maxWidth && videoFileInfo.FrameHeight > maxHeight)
                {
                    maxWidth = videoFileInfo.FrameWidth;
                    maxHeight = videoFileInfo.FrameHeight;
                    desiredFileId = videoFileInfo.Id;
                    found = true;
                }
            }

            return found;
        }

        /// <summary>
        /// Starts from the first file's distances and replaces the choice only when a file is
        /// strictly closer in both height and width. fileId is written only inside that test, so
        /// the caller's value stands when no file is closer. Example: with a 1280x720 preset,
        /// 640x360 and 1920x1080 are both 360 and 640 away, so neither replaces the other, and
        /// 1280x720 at 0 and 0 wins. filesInfo must be non-empty because index 0 is read first.
        /// </summary>
        private static void SelectNearestFile(object preset, List<YoutubeRelatedTypes.VideoFileInfo> filesInfo, ref ulong fileId)
        {
            int minHeightDifference;
            int minWidthDifference;

            minHeightDifference = (int) System.Math.Abs(filesInfo[0].FrameHeight - ((Preset)preset).VideoHeight);
            minWidthDifference = (int) System.Math.Abs(filesInfo[0].FrameWidth - ((Preset)preset).VideoWidth);
            foreach (YoutubeRelatedTypes.VideoFileInfo videoFileInfo in filesInfo)
            {
                int heightDifference, widthDifference;

                heightDifference = (int) System.Math.Abs(videoFileInfo.FrameHeight - ((Preset)preset).VideoHeight);
                widthDifference = (int) System.Math.Abs(videoFileInfo.FrameWidth - ((Preset)preset).VideoWidth);

                if (heightDifference < minHeightDifference && widthDifference < minWidthDifference)
                {
                    minHeightDifference = heightDifference;
                    minWidthDifference = widthDifference;
                    fileId = videoFileInfo.Id;
                }
            }
        }

        /// <summary>
        /// Searches the list in order and returns the first item whose DliItemInfo.Id matches; a
        /// null list gives false. Every item's UserData must be a DliItemInfo, because reading Id
        /// after a null as-cast throws.
        /// </summary>
        internal static bool TryFindItemById(ulong itemId, List<DliItem> itemsCollection, out DliItem diItem)
        {
            diItem = null;
            if (itemsCollection == null)
            {
                return false;
            }

            foreach (DliItem item in itemsCollection)
            {
                if ((item.UserData as DliItemInfo).Id == itemId)
                {
                    diItem = item;
                    return true;
                }
            }

            return false;
        }

        internal static bool IsSingleVideo(URLType urlType)
        {
            return AlnoZa.MediaDownloaderEngine.DownloadEngine.IsSingleVideoUrl(urlType);
        }
    }
}
