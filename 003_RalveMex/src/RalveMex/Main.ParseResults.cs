/*
 * Handles results of URL and playlist parsing for items in the download list owned by Main.
 * OnParseCompleted receives a parser's completion callback and moves itself onto the UI thread. It
 * reads '$'-prefixed header lines into title, user and thumbnail. It then either turns the item
 * into a ready playlist with child entries, or marks it failed with an error message and an
 * optional test log. ParseUrlsFromText hands raw text to the dlhpr helper and splits its output
 * into URLs, trimming and reversing them when a marker is present. CreateItem builds new items in
 * the Opening state, and the remaining methods activate the window and ask paste questions whose
 * answers become preferences.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using App.Native;
using DownloadHelpers;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Utils;
using TestResult = AlnoZa.TroubleShooter.Defs.TestResult;

namespace RalveMex
{
    public partial class Main : DvsMain
    {
        /// <summary>
        /// Completion callback for one item's parse, which may be raised off the UI thread. itemId
        /// selects the list item, and errorCode is used only when no URLs result. itemInfo and
        /// playlistText are both split on the same separator resource string.
        /// </summary>
        private void OnParseCompleted(uint itemId, int errorCode, string itemInfo, string playlistText)
        {
            // Re-posts the call through InvokeOnControl with the same four arguments, so all item
            // and control access below runs on the UI thread; the off-thread call returns at once.
            if (InvokeRequired)
            {
                PlaylistParser.OnCompletedEventHandler handler = new PlaylistParser.OnCompletedEventHandler(OnParseCompleted);
                InvokeOnControl(this, handler, new object[] { itemId, errorCode, itemInfo, playlistText });
                return;
            }

            List<string> separators = new List<string>();
            separators.Add(NativeInterop.GetResourceString(11662));

            List<string> infoLines = new List<string>();
            if (!string.IsNullOrEmpty(itemInfo))
            {
                // RemoveEmptyEntries drops blank pieces, so consecutive separators produce no
                // empty lines.
                infoLines = new List<string>((IEnumerable<string>)SplitString(itemInfo, ListToArray(separators), StringSplitOptions.RemoveEmptyEntries));
            }

            string title = null;
            string user = null;
            string thumbnailUrl = null;
            List<string> urls = new List<string>();

            DliItem item;
            // The item may have been removed while parsing ran; its result is then discarded.
            TryFindItemWithId(itemId, out item);
            if (item == null)
            {
                return;
            }

            DliItemInfo info = item.UserData as DliItemInfo;

            // An empty result for an item whose original URL subtype is 1 is not treated as a
            // failure. The item is dropped and its original URL is queued again with a different
            // set of flags.
            if (string.IsNullOrEmpty(playlistText) && info.OriginalUrlSubtype == 1)
            {
                RemoveItem(item, false);
                QueueUrls(info.OriginalUrl, false, true, true, false, false);
                return;
            }

            // Headers must come first, because the scan stops at the first line not starting with
            // '$'. Each recognised header keeps the text from one character past its delimiter's
            // position. A later duplicate header overwrites an earlier one.
            for (int i = 0; i < GetListCount(infoLines); i++)
            {
                string line = infoLines[i];
                if (GetCharAt(line, 0) != '$')
                {
                    break;
                }

                if (StringStartsWith(line, NativeInterop.GetResourceString(11668)))
                {
                    int position = IndexOfString(line, NativeInterop.GetResourceString(11684));
                    if (position != -1)
                    {
                        title = (string)SubstringFrom(line, position + 1);
                    }
                }
                else if (StringStartsWith(line, NativeInterop.GetResourceString(11690)))
                {
                    int position = IndexOfString(line, NativeInterop.GetResourceString(11704));
                    if (position != -1)
                    {
                        user = (string)SubstringFrom(line, position + 1);
                    }
                }
                else if (StringStartsWith(line, NativeInterop.GetResourceString(11710)))
                {
                    int position = IndexOfString(line, NativeInterop.GetResourceString(11726));
                    if (position != -1)
                    {
                        thumbnailUrl = (string)SubstringFrom(line, position + 1);
                    }
                    // A thumbnail value that begins with a particular prefix gets another resource
                    // string prepended before it is stored.
                    if (thumbnailUrl != null && StringStartsWith(thumbnailUrl, NativeInterop.GetResourceString(11732)))
                    {
                        thumbnailUrl = string.Concat(NativeInterop.GetResourceString(11740), thumbnailUrl);
                    }
                }
            }

            // An empty title keeps the item's existing title, but thumbnail and user are
            // overwritten even with null.
            if (!string.IsNullOrEmpty(title))
            {
                item.Title = title;
            }
            item.ThumbnailUrl = thumbnailUrl;
            item.User = user;

            // A zero timeout polls the exit event without blocking, and if the event is set the
            // remaining work is skipped.
            if (WaitForSignal(appExitRequestedEvent, 0))
            {
                return;
            }

            DisposeHelperObject(item);

            if (playlistText.Length > 0)
            {
                urls = new List<string>((IEnumerable<string>)SplitString(playlistText, ListToArray(separators), StringSplitOptions.RemoveEmptyEntries));
            }

            // Any non-empty URL list makes the item a playlist. Unlike the header step above,
            // Title is assigned here even when title is null or empty. SelectedFormat combines the
            // playlist label, the URL count and the video label.
            if (GetListCount(urls) > 0)
            {
                item.Kind = DliItem.ItemKind.Playlist;
                item.Title = title;
                item.User = user;
                (item.UserData as DliItemInfo).InfoDetectedSuccessfully = true;
                item.SelectedFormat = (string)FormatTextWithArgs(NativeInterop.GetResourceString(11776), GetPlaylistLabel(), GetListCount(urls), GetVideoLabel());
                AddPlaylistItems(item, urls, item.Thumbnail);
                item.State = DliItem.ItemState.Ready;
                UpdateStartButtonState();
                ActivateWindow();
                getBannerParamsAndShowBannerInThread(3000);

                // The AutoDownload preference wins. Only when it is off and the command line
                // supplied URLs or a URL file does the command-line auto-download flag decide.
                bool startDownload = GetProvider().getBool(PreferenceKeys.AutoDownload.ToString());
                if (!startDownload &&
                    (!string.IsNullOrEmpty(CommandLineHelper.Urls) || !string.IsNullOrEmpty(CommandLineHelper.UrlsFilePath)))
                {
                    startDownload = CommandLineHelper.AutoDownload;
                }

                // Downloading also starts while isBusy is set, whatever the preference says.
                if (startDownload || isBusy)
                {
                    AssignOutputFileIndex(item);
                    ProcessDownloadItem(item);
                }

                // The size estimate is sent to the extender only when it is not the DummyExtender.
                if (!(appExtender is DummyExtender))
                {
                    appExtender.DoAction(Defs.ACT.UpdateSize, this, EstimateOutputSize(), null, null);
                }
            }
            else
            {
                // On failure, the native error code is mapped to an internal one. A message
                // already on the item is kept; otherwise the internal code's text is used, falling
                // back to the generic no-video message.
                item.State = DliItem.ItemState.Failed;
                info.LastError = VssErrCodes.ComponentErrorToInternalError((uint)errorCode);
                if (string.IsNullOrEmpty(info.LastErrorMessage))
                {
                    string message = (string)ConvertNativeUInt(info.LastError);
                    if (string.IsNullOrEmpty(message))
                    {
                        message = (string)GetNoVideoMessage();
                    }
                    info.LastErrorMessage = message;
                }
                SetNativeProperty(item, info.LastError, GetNoVideoMessage());

                // Test logs are written only when EnableTestLogs is 1 (default 0). With
                // RemoveUrlAfterProcessing set, the item is removed first, and the log's last
                // argument records whether that removal threw.
                if (GetProvider().get<int>(PreferenceKeys.EnableTestLogs.ToString(), 0) == 1)
                {
                    TestResult result = TestResult.DetectionFailed;
                    if (CommandLineHelper.RemoveUrlAfterProcessing)
                    {
                        try
                        {
                            RemoveItems(new List<DliItem> { item });
                            WriteTestLog(item, result, true);
                        }
                        catch (Exception)
                        {
                            WriteTestLog(item, result, false);
                        }
                    }
                    else
                    {
                        WriteTestLog(item, result, true);
                    }
                }

                // Once every item is finished, completed-download processing runs, so a failing
                // last item still closes out the batch.
                if (AreAllItemsFinished())
                {
                    ProcessCompletedDownloads();
                }
            }

            // Statistics are reported once stats are ready and the item is not in pendingItems.
            // The original URL is included only when AdsReady.
            if (StatsReady && !pendingItems.Contains(item))
            {
                if (AdsReady)
                {
                    ReportMediaItemAdded(info.UrlType, info.OriginalUrl);
                }
                else
                {
                    ReportMediaItemAdded(info.UrlType);
                }
            }
        }

        /// <summary>
        /// Returns null for empty input, and otherwise a list that may be empty.
        /// </summary>
        private IList<string> ParseUrlsFromText(string playlistTextUrl)
        {
            if (string.IsNullOrEmpty(playlistTextUrl))
            {
                return null;
            }

            if (Log.IsDebugEnabled)
            {
                Log.Debug(NativeInterop.GetResourceString(11804) + playlistTextUrl);
            }

            string playlistMarker = NativeInterop.GetResourceString(11842);

            string markerWithSuffix = playlistMarker + NativeInterop.GetResourceString(11884);
            // If the combined marker is followed by at most three characters, the input is
            // replaced by DownloadUtilities.ArchiveFileExtension before parsing. For example, with
            // length 40, marker length 30 and index 8, 40-30-8 = 2 ≤ 3, so the input is replaced.
            int markerIndex = playlistTextUrl.IndexOf(markerWithSuffix);
            const int MaxTrailingChars = 3;
            if (markerIndex != -1 && playlistTextUrl.Length - markerWithSuffix.Length - markerIndex <= MaxTrailingChars) {
                playlistTextUrl = (string)DownloadUtilities.ArchiveFileExtension;
            }

            string parsedText = "";
            const uint BufferSize = 28000;
            // The wait cursor is shown only around the synchronous helper call.
            Cursor = Cursors.WaitCursor;

            // The capacity passed to parseUrlsFromText is the same 28000 the builder was created
            // with.
            StringBuilder buffer = new StringBuilder((int)BufferSize);
            dlhpr.parseUrlsFromText(playlistTextUrl, buffer, BufferSize);
            parsedText = buffer.ToString();
            // Zeroing length and capacity releases the builder's storage once its text has been
            // copied out.
            buffer.Length = 0;
            buffer.Capacity = 0;

            Cursor = Cursors.Default;

            List<string> urls = new List<string>();
            if (!string.IsNullOrEmpty(parsedText))
            {
                List<string> lineSeparators = new List<string>
                {
                    NativeInterop.GetResourceString(11890)
                };
                urls = new List<string>(parsedText.Split(lineSeparators.ToArray(), StringSplitOptions.RemoveEmptyEntries));
            }

            if (Log.IsDebugEnabled)
            {
                Log.Debug(NativeInterop.GetResourceString(11896) + playlistTextUrl.Length.ToString());
            }
            
            // This check runs on the possibly replaced input. When at most three characters follow
            // the marker, only the first 10 URLs are kept; for example, 25 URLs become 10.
            int playlistMarkerIndex = playlistTextUrl.IndexOf(playlistMarker);
            if (playlistMarkerIndex >= 0)
            {
                if (playlistTextUrl.Length <= playlistMarkerIndex + playlistMarker.Length + 3 && urls.Count > 10)
                {
                    urls.RemoveRange(10, urls.Count - 10);
                }
                
                bool playlistParsing = GetProvider().getBool(PreferenceKeys.ParseDMPlaylists.ToString());

                // With ParseDMPlaylists off, only the first URL survives.
                if (!playlistParsing)
                {
                    if (urls.Count > 1)
                        urls.RemoveRange(1, urls.Count - 1);
                }
            }

            // Marker-based lists are reversed after trimming, so 25 URLs cut to 10 come back as
            // the tenth down to the first.
            if (playlistMarkerIndex >= 0 && urls.Count > 1)
            {
                urls.Reverse();
            }
            return urls;
        }

        /// <summary>
        /// OnParseCompleted later casts UserData back to DliItemInfo, so every item it looks up
        /// needs this attached info.
        /// </summary>
        private DliItem CreateItem(string e)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(NativeInterop.GetResourceString(11970));
            }

            DliItem m = new DliItem(e);

            DliItemInfo o = new DliItemInfo();
            m.UserData = o;
            m.State = DliItem.ItemState.Opening;
            
            return m;
        }

        // Brings application window to the foreground.
        private void ActivateWindow()
        {
            // A minimized window is restored before activation so that it becomes visible.
            if (WindowState == FormWindowState.Minimized)
            {
                WindowState = FormWindowState.Normal;
            }

            ActivateForm(this);
        }

        // Asks user whether to paste url as a playlist.
        private bool AskPasteAsPlaylist(string pastedUrl)
        {

            CheckedMessageBox messageBox = new CheckedMessageBox(this);
            bool doNotAskAgain = false;

            ActivateWindow();

            DialogResult result = messageBox.Show(
                (string)GetConfirmText(),
                (string)GetVideoMaybePlaylistMessage(),
                (string)GetDontAskAgainText(),
                ref doNotAskAgain);

            // A Yes answer is stored as PasteVideoAsPlaylist, and ticking the check box turns
            // AskToPastePlaylist off. The return value is read back from the provider after being
            // set.
            GetProvider().set(PreferenceKeys.PasteVideoAsPlaylist.ToString(), result == DialogResult.Yes ? true : false);

            GetProvider().set(PreferenceKeys.AskToPastePlaylist.ToString(), !doNotAskAgain);


            return GetProvider().getBool(PreferenceKeys.PasteVideoAsPlaylist.ToString());
        }

        /// <summary>
        /// Does nothing when AskToPasteAddedUrls is off. The message format with a title takes five
        /// arguments; the one without takes four.
        /// </summary>
        private void PromptPasteAddedUrls(string url, string title)
        {
            if (!GetProvider().getBool(PreferenceKeys.AskToPasteAddedUrls.ToString()))
            {
                return;
            }

            CheckedMessageBox messageBox = new CheckedMessageBox(this);
            bool doNotAskAgain = false;
            string message;
            if (!string.IsNullOrEmpty(title))
            {
                message = (string)FormatTextWithArray(NativeInterop.GetResourceString(12048), new object[]
                {
                    GetVideoLabel(),
                    title,
                    url,
                    GetVideoAlreadyInListMessage(),
                    GetReDownloadUrlText()
                });
            }
            else
            {
                message = (string)FormatTextWithArray(NativeInterop.GetResourceString(12010), new object[]
                {
                    GetVideoLabel(), url,
                    GetVideoAlreadyInListMessage(),
                    GetReDownloadUrlText()
                });
            }

            ActivateWindow();

            DialogResult result = messageBox.Show((string)GetConfirmText(), message, (string)GetDontAskAgainText(), ref doNotAskAgain);

            // Stored the same way as in AskPasteAsPlaylist: Yes sets PasteAddedUrls, and the check
            // box clears AskToPasteAddedUrls. Nothing is returned.
            GetProvider().set(PreferenceKeys.PasteAddedUrls.ToString(), result == DialogResult.Yes ? true : false);

            GetProvider().set(PreferenceKeys.AskToPasteAddedUrls.ToString(), !doNotAskAgain);
        }
    }
}
