/*
 * Takes pasted link text and turns each link into a download-list entry, then fills that entry in
 * when media detection reports back. QueueUrls splits the text into lines, checks each line, and
 * inserts a placeholder item. It then asks the native helper dlhpr how to classify the link and
 * sends the item either to single-video detection or to playlist parsing. Pages with embedded
 * links, and some normalized playlists, are fed back into QueueUrls recursively. OnDetectCompleted
 * runs on the UI thread. It copies the detected title, duration, thumbnail and streams into the
 * item found by id, and it can start the download straight away.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using AlnoZa;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Utils;
using dlhpr_extern = AlnoZa.dlhpr_extern;
using DownloadHelpers;

using pai = AlnoZa.AppFxApi.Defs.PN;

namespace RalveMex
{
    public partial class Main : DvsMain
    {
        /// <summary>
        /// Adds the links found in the given text to the download list and starts their detection.
        /// </summary>
        /// <param name="text">Text holding one link per line.</param>
        /// <param name="fromEmbeddedPage">True when the links come from a resolved page.</param>
        /// <param name="forceVideo">True to treat every link as a single video.</param>
        /// <param name="checkQueued">True to check the links already in the list.</param>
        /// <param name="trackAdded">True to remember the added items.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private void QueueUrls(string text, bool fromEmbeddedPage, bool forceVideo = false, bool checkQueued = true, bool trackAdded = false)
        {
            IList<string> items;
            if (Log.IsDebugEnabled)
                Log.Debug(StringTable.Strings2.Get(8608));
            if (string.IsNullOrEmpty(text))
                return;

            string maxCountProperty = StringTable.Strings2.Get(8638);
            // The playlist video limit from the preferences is passed to the native helper before
            // any link is classified, so every addJob_raw call in the loop below uses it.
            int tvmtOutLim = GetProvider().GetInt(PrefNames.MaxVideoCountForPlaylist.ToString());
            dlhpr.setProperty(maxCountProperty, tvmtOutLim.ToString());
            items = ExtractUrls(text);
            if (items == null)
                return;

            // Recursive QueueUrls calls run on the same thread while this lock is held, and
            // Monitor locks are re-entrant, so they enter again without blocking.
            lock (pendingPlaylistData)
            {
                try
                {
                    // List refreshes stay off while items are inserted one by one. They are turned
                    // back on once the loop finishes, and the finally block turns them back on
                    // as well when an exception occurs.
                    downloadView.RefreshUpdateOnItemCountChanged = false;

                    DliItem lastItem = null;
                    for (int i = 0; i < items.Count; i++)
                    {
                        string line = items[i];
                        Log.Info(GetFileNameFromUrl(line));

                        if (!CheckNativeState(line))
                        {
                            // Long links are cut down for the dialog. For example, a 100-character
                            // line shows its first 70 characters followed by the suffix string,
                            // while a 40-character line is shown whole.
                            string shortLine = line.Substring(0, Math.Min(line.Length, 70));
                            if (shortLine.Length != line.Length)
                                shortLine = shortLine + StringTable.Strings2.Get(8702);
                            MessageBox.Show(string.Format(StringTable.Strings2.Get(8712), shortLine, GetTooManyVideosMessage(), GetChooseVideosPrompt()), (string)GetInformationText(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            continue;
                        }

                        if (!IsLikelyUrl(line))
                        {
                            // Lines that come from a resolved page are dropped silently. Only text
                            // the user supplied directly produces a message.
                            if (!fromEmbeddedPage)
                                ShowMessage(line);
                            continue;
                        }

                        // IsUrlAlreadyQueued returns false when the user chose not to add a
                        // duplicate again, so only then is the line skipped.
                        if (checkQueued && !IsUrlAlreadyQueued(line))
                            continue;

                        DliItem item = null;
                        try
                        {
                            item = CreateDownloadItem(line);
                            lastItem = item;
                            downloadView.Items.Insert(item);
                            if (trackAdded)
                                addedItems.Add(item);
                        }
                        catch (System.Exception x1)
                        {
                            // If the insert throws, item may still be null, so this link is
                            // skipped.
                            downloadView.Refresh();
                            ShowLinkProblem(GetExceptionMessage(x1));
                            continue;
                        }

                        // The native calls write their text output into this builder, and sizeMax
                        // tells them its capacity of 4000 characters.
                        uint sizeMax = 4000;
                        StringBuilder builder = new StringBuilder((Int32)sizeMax);
                        Int32 type1 = 0;
                        UInt32 subtype1 = 0;
                        UInt32 id1 = 0;

                        Int32 res1 = dlhpr.addJob_raw(item.Url, builder, sizeMax, ref type1, ref subtype1, ref id1);
                        // Result 100014 is reported to the user and addJob_raw is retried once
                        // with the same buffers. Any other non-zero result is only logged. In both
                        // cases the loop goes on and reads whatever the builder holds.
                        if (res1 != 0)
                        {
                            int TYPE_ERR_URL_INVALID = 100014;
                            if (res1 == TYPE_ERR_URL_INVALID)
                            {
                                Log.Debug(StringTable.Strings2.Get(8742));
                                ShowLinkProblem(StringTable.Strings2.Get(8838));

                                res1 = dlhpr.addJob_raw(item.Url, builder, sizeMax, ref type1, ref subtype1, ref id1);
                                if (res1 != 0)
                                    Log.Error(string.Format(StringTable.Strings2.Get(8934), res1));
                            }
                            else if (Log != null)
                                Log.Error(string.Format(StringTable.Strings2.Get(8992), res1));
                        }
                        string newUrl = builder.ToString();
                        // A fresh buffer is needed because the page parser and the playlist
                        // normalizer below write their own output into builder.
                        builder = new StringBuilder((Int32)sizeMax);

                        // Type 8192 means a page with embedded links. The placeholder item is
                        // removed and the links found on the page are queued recursively. The
                        // loop then goes on with any links still left after this one in items.
                        if (type1 == 8192)
                        {
                            Cursor = Cursors.WaitCursor;
                            dlhpr.parsePageWithEmbeddedLinks(newUrl, builder, sizeMax);
                            Cursor = Cursors.Default;
                            string NewLink = builder.ToString();

                            // The placeholder item is removed before the page result is checked,
                            // so it is gone whether or not any links were found.
                            RemoveItem(item, false);

                            if (string.IsNullOrEmpty(NewLink))
                            {
                                if (!fromEmbeddedPage)
                                    ShowMessage(line);
                                continue;
                            }

                            // The nested call turns list refreshes back on when it finishes. Any
                            // links after this one in the outer loop are therefore inserted with
                            // refreshes on.
                            QueueUrls(NewLink, true, false, true, false);
                            continue;
                        }

                        item.Url = newUrl;
                        Cursor = Cursors.WaitCursor;

                        // A link of type -7 leads to an offer to enable cookies, and only when the
                        // stored UseCookies setting reads 0. After the user accepts, the code
                        // waits 1.5 seconds and checks the setting again. The loop ends once the
                        // setting reads non-zero, the user declines, or the type is anything other
                        // than -7.
                        while (true)
                        {
                            if (cookiePromptPending)
                                cookiePromptPending = false;

                            if (type1 != -7)
                                break;

                            if (Regedit.ReadInt(false, Programs.GetRegKey(Programs.ID.Manager), Defs.CommonPN.UseCookies.ToString(), 1) != 0)
                                break;

                            DialogResult dr = MessageBox.Show((string)ComposeText(GetUseCookiesNotice(), StringTable.Strings2.Get(9048), StringTable.Strings2.Get(9056)), (string)GetInformationText(), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                            if (dr != DialogResult.Yes)
                                break;

                            SetUseCookies(true);
                            Thread.Sleep(1500);
                        }

                        Cursor = Cursors.Default;

                        // This relies on CreateDownloadItem having attached a DliItemInfo as
                        // UserData. The next lines dereference it without a check.
                        DliItemInfo currentPlst = item.UserData as DliItemInfo;
                        currentPlst.OriginalUrl = item.Url;
                        currentPlst.UrlType = type1;
                        currentPlst.Id = id1;

                        if (!string.IsNullOrEmpty(newUrl) && newUrl != item.Url)
                        {
                            item.Url = newUrl;
                            Log.Info(StringTable.Strings2.Get(9062) + item.Url);
                        }

                        // Types -1, -2 and -3 mark the item as failed with error code 1000. A
                        // message that is already stored is kept. Otherwise the lookup for that
                        // code is used, and when the lookup is empty the no-video message is used
                        // instead.
                        if (type1 == -3 || type1 == -2 || type1 == -1)
                        {
                            currentPlst.LastError = 1000u;
                            if (string.IsNullOrEmpty(currentPlst.LastErrorMessage))
                            {
                                string s = (string)DownloadUtilities.GetErrorMessage(currentPlst.LastError);
                                if (string.IsNullOrEmpty(s))
                                    s = (string)GetNoVideoToDownloadMessage();

                                currentPlst.LastErrorMessage = s;
                            }
                            DownloadUtilities.SetItemErrorStatus(item, currentPlst.LastError, GetUrlNotSupportedMessage());

                            item.State = DliItem.ItemState.Failed;
                        }
                        else
                        {
                            // Deciding video or playlist works like this. When forceVideo is true,
                            // the link is always detected as a single video. Otherwise a supported
                            // playlist type with subtype 1 follows the PasteVideoAsPlaylist
                            // preference, after the user is optionally asked. Any other supported
                            // type is parsed as a playlist, and an unsupported type is detected as
                            // a video.
                            bool asVideo = forceVideo;
                            if (!asVideo)
                            {
                                bool isPlaylist = IsUrlSupported((dlhpr_extern.UrlType)currentPlst.UrlType);
                                if (isPlaylist && subtype1 == 1u)
                                {
                                    bool askToPastePlaylist = GetProvider().GetBool(PrefNames.AskToPastePlaylist.ToString());
                                    Log.Debug(string.Format(StringTable.Strings2.Get(9112), askToPastePlaylist));

                                    if (GetProvider().GetBool(PrefNames.AskToPastePlaylist.ToString()))
                                        AskPasteVideoAsPlaylist(item.Url);

                                    asVideo = !GetProvider().GetBool(PrefNames.PasteVideoAsPlaylist.ToString());
                                }
                                else
                                    asVideo = !isPlaylist;
                            }

                            if (asVideo)
                            {
                                // Item is video
                                item.Kind = DliItem.ItemKind.Video;
                                // Full detection gives -10. Otherwise the mode is -2 when
                                // audio-only optimized detection is on and -3 when it is off.
                                int detectionMode = GetProvider().GetBool(PrefNames.FullDetection.ToString()) ?
                                    -10
                                    :
                                    (audioOnlyOptimizedDetection ?
                                        -2
                                        :
                                        -3);
                                dlhpr.setProperty(StringTable.Strings2.Get(9158), detectionMode.ToString());

                                // The mode is set before the task is added, so the helper treats
                                // this item as detection work. Index -1 is passed for the item as
                                // a whole.
                                GetPlaylistDetectHelper().mode = PlaylistDownloadHelper.Mode.Detect;
                                GetPlaylistDetectHelper().AddTask(item, -1);
                            }
                            else
                            {
                                // Normalize playlist
                                sizeMax = 4000;
                                builder = new StringBuilder((Int32)sizeMax);
                                int pTypeIn = type1;
                                int pTypesubtypeIn = (int)subtype1;

                                int _l_resNormPlst = dlhpr.normalizePlaylistUrl(
                                    id1, item.Url,
                                    ref pTypeIn,
                                    ref pTypesubtypeIn,
                                    builder, sizeMax
                                    );

                                // When normalization fails, the item keeps its URL and type. It is
                                // still marked as a playlist and handed to the parser.
                                if (_l_resNormPlst == 0)
                                {
                                    string _l_strUrlNorm = builder.ToString();
                                    // When type 300 normalizes to 130 or 131, the result is queued
                                    // again as new link text rather than stored. As above, the
                                    // loop then goes on with any remaining links.
                                    if (type1 == 300)
                                    {
                                        if ((pTypeIn == 130) ||
                                            (pTypeIn == 131))
                                        {
                                            RemoveItem(item, false);
                                            QueueUrls(_l_strUrlNorm, true, false, true, false);
                                            continue;
                                        }
                                    }

                                    // The stored subtype is the value from before normalization.
                                    // The parser, however, receives pTypesubtypeIn, which
                                    // normalizePlaylistUrl may have changed.
                                    item.Url = builder.ToString();
                                    currentPlst.UrlType = pTypeIn;
                                    currentPlst.UrlSubtype = (int)subtype1;
                                }

                                item.Kind = DliItem.ItemKind.Playlist;
                                item.State = DliItem.ItemState.Opening;

                                GetPlaylistParser().AddTask(currentPlst.Id, item.Url, currentPlst.UrlType, pTypesubtypeIn);
                            }
                        }

                        // The 4000-character buffer is released before the next link, and
                        // GC.Collect runs once after the loop.
                        builder.Length = 0;
                        builder.Capacity = 0;
                        builder = null;

                        // After each link, the empty-state view is updated and the queue worker is
                        // started. When Log is null, the form is closed instead.
                        if (Log != null) { UpdateEmptyState(); StartQueueWorker(); } else CloseForm(this);
                    }
                    GC.Collect();

                    downloadView.RefreshUpdateOnItemCountChanged = true;
                    downloadView.Position = 0;
                    downloadView.Refresh(true);

                    // The last item created, even one whose insert failed, is selected so the view
                    // scrolls to the newest addition.
                    if (lastItem != null)
                    {
                        this.downloadView.SelectItem(lastItem);
                        downloadView.Refresh(true);
                    }

                    if (Log != null)
                        Log.Debug(StringTable.Strings2.Get(9206));
                }
                finally
                {
                    downloadView.RefreshUpdateOnItemCountChanged = true;
                }
            }
        }

        /// <summary>
        /// Builds a log line from the last part of the link.
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        private String GetFileNameFromUrl(String line)
        {
            // LastIndexOf returns -1 when there is no slash, so the whole line is used. For
            // example, "a/b/c" logs "c", and "abc" logs "abc".
            return StringTable.Strings2.Get(9236) + line.Substring(line.LastIndexOf('/') + 1);
        }

        /// <summary>
        /// Checks whether the line looks like a link.
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        private bool IsLikelyUrl(string line)
        {
            // A line passes only when it is at least 5 characters long, the marker string starts
            // at index 3 or later, and at least 2 characters run from the marker's start to the
            // end. In a 10-character line, a marker at index 8 passes (10 - 8 = 2), but one at
            // index 9 fails.
            int marker = line.IndexOf(StringTable.Strings2.Get(9284));
            if (line.Length < 5 || marker < 3 || line.Length - marker < 2)
                return false;
            return true;
        }

        /// <summary>
        /// Checks the list for the link and returns whether it may be added.
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        private bool IsUrlAlreadyQueued(string line)
        {
            if (Log.IsDebugEnabled)
                Log.Debug(StringTable.Strings2.Get(9290));

            // Search if item allready in list.
            foreach (DliItem item in downloadView.Items)
            {
                // Matching uses exact ordinal string equality, so links that differ only in case
                // or a trailing slash are not seen as duplicates.
                if (String.Equals(line, item.Url))
                {
                    // A match that is still in downloadQueue is skipped. The search goes on, and
                    // if no other entry matches, the link may be added.
                    if (downloadQueue.Items.IndexOf(item) >= 0)
                        continue;

                    // Only the first match outside downloadQueue is considered. The user may be
                    // asked, and then the PasteAddedUrls preference decides whether the duplicate
                    // is added.
                    AskPasteAddedUrls(line, item.Title);
                    return GetProvider().GetBool(PrefNames.PasteAddedUrls.ToString());
                }
            }
            return true;
        }

        /// <summary>
        /// Applies the detected media details to the matching list item.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="index"></param>
        /// <param name="detectedItem"></param>
        private void OnDetectCompleted(ulong id, uint index, object detectedItem)
        {
            // Detection completes on a worker thread, so the call is sent to the UI thread with
            // the same arguments and this invocation returns.
            if (InvokeRequired)
            {
                PlaylistDownloadHelper.OnDetectCompletedEventHandler handler = new PlaylistDownloadHelper.OnDetectCompletedEventHandler(OnDetectCompleted);
                Invoke(handler, new object[] { id, index, detectedItem });
                return;
            }

            DliItem detected = (DliItem)detectedItem;
            DliItem item;
            // Results for items that have since been removed from the list are dropped, as are
            // results with no detected item.
            if (!TryFindItemById(id, out item))
                return;
            if (detectedItem == null)
                return;

            DliItemInfo info = item.UserData as DliItemInfo;
            if (item.IsMultiItem)
            {
                // For a multi-item entry, index selects the sub-item that was detected. Its stream
                // is chosen using the playlist's default format rather than the preferred video
                // quality.
                DliItem subItem = info.SubItems[(int)index];
                subItem.Duration = detected.Duration;
                // An existing thumbnail is kept. The detected thumbnail is used only when the item
                // has none.
                if (subItem.Thumbnail == null && detected.Thumbnail != null)
                    subItem.Thumbnail = detected.Thumbnail;
                if (!string.IsNullOrEmpty(detected.YTArtworkPath))
                    subItem.YTArtworkPath = detected.YTArtworkPath;
                subItem.Title = detected.Title;
                subItem.User = detected.User;
                subItem.State = DliItem.ItemState.Ready;
                SharedTables.SelectBestStream(presets.Presets, info.DefaultFormatForPlaylist, subItem, GetProvider().GetBool(PrefNames.PreferMP4.ToString()));
            }
            else
            {
                item.Duration = detected.Duration;
                if (item.Thumbnail == null && detected.Thumbnail != null)
                    item.Thumbnail = detected.Thumbnail;
                item.Title = detected.Title;
                item.User = detected.User;
                if (!string.IsNullOrEmpty(detected.YTArtworkPath))
                    item.YTArtworkPath = detected.YTArtworkPath;
                info.InfoDetectedSuccessfully = true;
                SharedTables.SelectBestStream(presets.Presets, GetProvider().GetInt(pai.DesiredVideoQuality.ToString()), item, GetProvider().GetBool(PrefNames.PreferMP4.ToString()));
                // The detected stream definitions replace the item's own list and are sorted with
                // streamDefComparer. The output folder is then taken from the current preference.
                info.StreamDefs = (detected.UserData as DliItemInfo).StreamDefs;
                info.StreamDefs.Sort(streamDefComparer);
                info.OutputFolder = GetProvider().GetString(pai.OutputFolder.ToString());
                item.State = DliItem.ItemState.Ready;
                UpdateStartEnabled();
                UpdateEmptyState();
                GetBannerParamsAndShowBannerInThread(3000);

                // The download starts at once when the AutoDownload preference is on or an
                // auto-download was requested. A file-name index is assigned first.
                if (GetProvider().GetBool(PrefNames.AutoDownload.ToString()) || autoDownloadRequested)
                {
                    AssignFileNameIndex(item);
                    ProcessItems(item);
                }
            }

            // Items recorded as added by QueueUrls with trackAdded set are not reported here.
            // Other items are reported only while paused, with the original link included when the
            // form is closing.
            if (IsPaused && !addedItems.Contains(item))
            {
                if (IsClosing)
                    ReportMediaItemAddedWithName(info.UrlType, info.OriginalUrl);
                else
                    ReportMediaItemAdded(info.UrlType);
            }

            // The size estimate is only pushed to a real extender. Nothing is sent when
            // appExtender is a DummyExtender.
            if (!(appExtender is DummyExtender))
                appExtender.DoAction(Defs.ACT.UpdateSize, this, EstimateOutputSizeMb(), null, null);
        }
    }
}
