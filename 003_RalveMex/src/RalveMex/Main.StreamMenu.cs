/*
 * Handles user actions on rows of the download list and runs the stream-format context menu for a
 * single download. OnRowAction reads the action type from the event and sends it to one handler
 * per case; unlisted action types do nothing. For a single item with several streams, the format
 * button fills contextMenuStrip through BuildStreamMenu. BuildStreamMenu stores the item's info in
 * the strip's tag, and OnStreamMenuItemClick reads it back from there, so the menu must be built
 * before a click can apply anything. OnSessionStarted and OnProgressFinished set and clear isBusy
 * around a processing run.
 */
namespace RalveMex
{
    using App.Native;
    using dlhpr_extern = AlnoZa.dlhpr_extern;
    using DownloadHelpers;
    using AlnoZa;
    using AlnoZa.AppFx;
    using AlnoZa.AppFxApi;
    using AlnoZa.Controls;
    using AlnoZa.DialogForms;
    using AlnoZa.Utils;
    using AlnoZa.VideoUtils;
    using AlnoZa.YouTubeResources;
    using RtmpDownloader;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Runtime.CompilerServices;
    using AlnoZa.AdsHelper;

    public partial class Main : DvsMain
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnRowAction(object e, Dl2View.RowActionEventArgs m)
        {
            string o;
            DliItemInfo x;
            bool y;
            VssHelpers.StreamDef z;
            string aa;
            DialogResult ab;
            ListItemActionType ac;
            List<VssHelpers.StreamDef>.Enumerator ad;
            if (DvsMain.Log.IsTraceEnabled)
            {
                // The action type is appended to a resource string only when trace logging is on,
                // so the concatenation costs nothing otherwise.
                DvsMain.Log.Trace((string)ConcatTwoStrings(NativeInterop.GetResourceString(13840), ((object)m.ActionType).ToString()));
            }
            ac = m.ActionType;
            switch (ac)
            {
                case ListItemActionType.CancelOpeningClick:
                {
                    // Playlist parsing is stopped only after the user confirms with Yes; any other
                    // answer leaves parsing running.
                    ab = MessageBoxEx.Show(this, NativeInterop.GetResourceString(13956), (string)GetInformationText(), MessageBoxButtons.YesNo);
                    if (ab == DialogResult.Yes)
                    {
                        this.StopPlaylistParsing(m.Item);
                    }
                    break;
                }
                case ListItemActionType.PauseButtonClicked:
                {
                    this.PauseDownloadingItem(m.Item);
                    break;
                }
                case ListItemActionType.FormatButtonClicked:
                {
                    // Multi-items skip the format menu entirely and only get their statistics
                    // refreshed.
                    if (m.Item.IsMultiItem)
                    {
                        this.UpdateItemStatistics(m.Item);
                    }
                    else
                    {
                        // The menu is considered only when item info is found and there are at
                        // least two stream definitions; with zero or one, control falls through to
                        // the Activated notification.
                        if (DownloadUtilities.TryGetItemInfo(m.Item, out x) && x.StreamDefs != null && GetStreamDefCount(x.StreamDefs) > 1)
                        {
                            // y starts from the first stream and the loop below ANDs in every
                            // stream, the first one included again. It therefore stays true only
                            // if every stream's video format is unknown. Example: three streams
                            // where only the second has a known format leave y false, and the menu
                            // is shown.
                            y = x.StreamDefs[0].VideoFormat == dlhpr_extern.WebMediaFormatType.MEDIA_FORMAT_TYPE_UNKNOWN;
                            ad = x.StreamDefs.GetEnumerator();
                            try
                            {
                                while (ad.MoveNext())
                                {
                                    z = ad.Current;
                                    y &= z.VideoFormat == dlhpr_extern.WebMediaFormatType.MEDIA_FORMAT_TYPE_UNKNOWN;
                                }
                            }
                            finally
                            {
                                ad.Dispose();
                            }
                            if (!y)
                            {
                                // The break here skips the Activated notification below, so a
                                // shown menu and that notification never both happen.
                                this.ShowContextMenuForRow(m.Item);
                                break;
                            }
                        }
                        this.downloadView.NotifyParentEvent(Dl2View.ParentEvent.Activated);
                    }
                    break;
                }
                case ListItemActionType.LearnMoreButtonClicked:
                {
                    this.ShowItemHelp(m.Item);
                    break;
                }
                case ListItemActionType.DoubleClick:
                {
                    // Order matters: a failed item shows help even if it is a multi-item, and
                    // opening the folder is reached only for completed single items.
                    if (m.Item.State == DliItem.ItemState.Failed)
                    {
                        this.ShowItemHelp(m.Item);
                    }
                    else if (m.Item.IsMultiItem)
                    {
                        // Statistics are not refreshed while a multi-item is still opening.
                        if (m.Item.State != DliItem.ItemState.Opening)
                        {
                            this.UpdateItemStatistics(m.Item);
                        }
                    }
                    else if (m.Item.State == DliItem.ItemState.Completed)
                    {
                        this.OnOpenFolderClick(e, null);
                    }
                    break;
                }
                case ListItemActionType.OutputFolderButtonClicked:
                {
                    this.OpenOutputFolder();
                    break;
                }
                case ListItemActionType.TitleChanged:
                {
                    if (m.Item.IsMultiItem)
                    {
                        // A renamed multi-item gets its output folder reset from the current
                        // output folder setting.
                        SetItemOutputFolder(m.Item, this.getOutputFolder());
                    }
                    break;
                }
                case ListItemActionType.PlayButtonClicked:
                {
                    if (!m.Item.IsMultiItem)
                    {
                        // The converted file name is preferred; the downloaded file name is used
                        // only when no file exists at the converted path.
                        aa = (m.Item.UserData as DliItemInfo).OutputFileNameAfterConversion;
                        if (!FileExists(aa))
                        {
                            aa = (m.Item.UserData as DliItemInfo).OutputFileNameAfterDownloading;
                        }
                        CloseHelperSession(aa);
                    }
                    break;
                }
                case ListItemActionType.DoubleClickCtrl:
                {
                    // A Ctrl+double-click opens the item's URL in the browser. Empty or null URLs
                    // are ignored, and a nonzero return from the browser call is logged as an
                    // error with the URL embedded.
                    o = m.Item.Url;
                    if (!IsNullOrEmptyText(o))
                    {
                        if (NetUtils.OpenUrlInBrowser(o) != 0)
                        {
                            DvsMain.Log.Error((string)ConcatThreeStrings(NativeInterop.GetResourceString(13886), o, NativeInterop.GetResourceString(13928)));
                        }
                    }
                    break;
                }
                case ListItemActionType.StartButtonClicked:
                {
                    // For that one program ID, and only while the action button is not active,
                    // Start takes the same route as the session start handler. Every other case
                    // shows the banner and processes just this item.
                    if (Programs.GetProgramID(Id) == Programs.ID.FreeYouTubeToDVDConverter && !IsControlActive(this.actionButton))
                    {
                        this.OnSessionStarted(e, null);
                    }
                    else
                    {
                        getBannerParamsAndShowBannerInThread(100);
                        this.ProcessDownloadItem(m.Item);
                    }
                    break;
                }
                case ListItemActionType.RemoveButtonClicked:
                {
                    // Only this case checks for a null item. After removal, the download buttons
                    // and controls are refreshed so they reflect the shorter list.
                    if (m.Item != null)
                    {
                        this.RemoveItem(m.Item, false);
                        this.UpdateDownloadButtons();
                        this.RefreshControls();
                    }
                    break;
                }
                case ListItemActionType.StopButtonClicked:
                {
                    this.CleanUpItemFiles(m.Item);
                    break;
                }
                default:
                {
                    break;
                }
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StopPlaylistParsing(DliItem e)
        {
            // Only playlist items have a parser to stop; other kinds, and a missing parser, make
            // this a no-op.
            if (e.Kind == DliItem.ItemKind.Playlist)
            {
                if (this.playlistParser != null)
                {
                    try
                    {
                        this.playlistParser.Stop();
                    }
                    catch (Exception m)
                    {
                        // The exception from Stop is caught so it does not escape the confirmation
                        // handler.
                        m.ToString();
                    }
                }
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BuildStreamMenu(DliItemInfo e)
        {
            VssHelpers.StreamDef m;
            VssHelpers.StreamDef o;
            ulong x;
            List<VssHelpers.StreamDef>.Enumerator y;
            // Old entries are cleared first because the same strip is reused for every item.
            ClearToolStripItems(GetMenuItems(this.contextMenuStrip));
            // The item info goes into the strip's tag; OnStreamMenuItemClick reads it from there.
            SetControlTag(this.contextMenuStrip, e);
            m = e.GetSelectedFormat();
            o = e.GetBestAudioStream();
            // The best audio stream's size is passed into every label, or 0 when there is no audio
            // stream.
            if (o != null)
            {
                long f;
                {
                    f = ((long)(o.Size));
                }
                x = (ulong)(f);
            }
            else
            {
                x = 0L;
            }
            y = e.StreamDefs.GetEnumerator();
            try
            {
                while (y.MoveNext())
                {
                    VssHelpers.StreamDef z;
                    ToolStripMenuItem aa;
                    z = y.Current;
                    // Each entry carries its StreamDef in its tag, which the click handler uses to
                    // get the stream Id.
                    aa = new ToolStripMenuItem(VssHelpers.StreamDefToLongString(z, x));
                    aa.Click += new EventHandler(this.OnStreamMenuItemClick);
                    SetMenuItemTag(aa, z);
                    // The entry equal to the currently selected format is checked, marking the
                    // current choice.
                    if (m.Equals(z))
                    {
                        aa.Checked = true;
                    }
                    AddToolStripItem(GetMenuItems(this.contextMenuStrip), aa);
                }
            }
            finally
            {
                y.Dispose();
            }
            // The fixed best-audio and best-video items always come after the per-stream entries,
            // each behind a separator.
            AddToolStripItem(GetMenuItems(this.contextMenuStrip), new ToolStripSeparator());
            AddToolStripItem(GetMenuItems(this.contextMenuStrip), this.bestAudioMenuItem);
            AddToolStripItem(GetMenuItems(this.contextMenuStrip), new ToolStripSeparator());
            AddToolStripItem(GetMenuItems(this.contextMenuStrip), this.bestVideoMenuItem);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnStreamMenuItemClick(object e, EventArgs m)
        {
            DliItemInfo o;
            ulong x;
            // Nothing happens unless BuildStreamMenu has stored a DliItemInfo in the strip's tag
            // and the sender is a menu item whose tag is set.
            o = GetControlTag(this.contextMenuStrip) as DliItemInfo;
            if (o != null)
            {
                if (e is ToolStripMenuItem)
                {
                    if (GetMenuItemTag(e as ToolStripMenuItem) != null)
                    {
                        x = (GetMenuItemTag(e as ToolStripMenuItem) as VssHelpers.StreamDef).Id;
                        this.ApplySelectedStream(o, x);
                    }
                }
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSessionStarted(object e, EventArgs m)
        {
            bool o;
            if (DvsMain.Log.IsDebugEnabled)
            {
                DvsMain.Log.Debug(NativeInterop.GetResourceString(14092));
            }
            {
                // A pending cancel request aborts the start before any state changes.
                this.IsCancelRequested(out o);
            }
            if (o)
            {
                return;
            }
            this.isBusy = true;
            // Starting a run resets the retry counter to 3 and marks the form busy. The processing
            // call gets null rather than a specific row.
            this.retryCountdown = 3;
            getBannerParamsAndShowBannerInThread(100);
            this.ProcessDownloadItem(null);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnOpenFolderClick2(object e, EventArgs m)
        {
            string o;
            // The clipboard is read only while the browse button is enabled and the clipboard
            // holds text. The text is prepared and then queued with the fixed flag set shown.
            if (!IsControlEnabled(this.browseButton))
            {
                return;
            }
            if (!ClipboardHasText())
            {
                return;
            }
            o = (string)GetClipboardText();
            this.PrepareUrl(o);
            this.QueueUrls(o, false, false, true, false, false);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnProgressFinished(object e, EventArgs m)
        {
            if (DvsMain.Log.IsDebugEnabled)
            {
                DvsMain.Log.Debug(NativeInterop.GetResourceString(14148));
            }
            // Ending a run clears the busy flag and the progress indicator, then calls cleanup
            // with null rather than a specific item.
            this.isBusy = false;
            changeProgressState(UIProgressState.NoProgress);
            this.CleanUpItemFiles(null);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplySelectedStream(DliItemInfo e, ulong m)
        {
            DliItem o;
            VssHelpers.StreamDef f;
            ulong q;
            if (DvsMain.Log.IsDebugEnabled)
            {
                DvsMain.Log.Debug(NativeInterop.GetResourceString(14196));
            }
            // The info is matched to its list row by Id; if there is no such row, nothing changes.
            if (!this.TryFindItemWithId(e.Id, out o))
            {
                return;
            }
            f = e.GetBestAudioStream();
            if (f != null)
            {
                long g;
                {
                    g = ((long)(f.Size));
                }
                q = (ulong)(g);
            }
            else
            {
                q = 0L;
            }
            // When this flag is set on the row, the selection is left unchanged.
            if (IsNativeFlagSet(o))
            {
                return;
            }
            // The new Id must be stored before the two calls below, because GetSelectedFormat then
            // returns the newly chosen stream. That stream and the best-audio size give the row's
            // format label and estimated size.
            e.SelectedItemFileId = m;
            o.SelectedFormat = VssHelpers.StreamDefToLongString(e.GetSelectedFormat(), q);
            o.EstimatedSize = VssHelpers.GetStreamSizeStr(e.GetSelectedFormat(), q);
            if (DvsMain.Log.IsDebugEnabled)
            {
                DvsMain.Log.Debug(NativeInterop.GetResourceString(14274));
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string JoinParts(string e, string m, string o)
        {
            string[] x;
            {
                // The result is e + m + resource text + o + resource text, in that order.
                x = new string[5];
            }
            x[0] = e;
            x[1] = m;
            x[2] = NativeInterop.GetResourceString(14352);
            x[3] = o;
            x[4] = NativeInterop.GetResourceString(14358);
            return (string)ConcatStringArray(x);
        }
    }
}
