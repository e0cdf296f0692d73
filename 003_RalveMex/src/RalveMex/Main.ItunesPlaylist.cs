/*
 * Handles the main window's work after downloads finish: it writes an optional extra log record
 * for each item, exports completed files to iTunes, builds an M3U playlist and can shut the
 * computer down. ExportToItunes queues each finished item and waits until every item is finished.
 * Only then does it call ShowItunesWarning, if iTunes is installed and the preference is set.
 * ShowItunesWarning gathers eligible files through CollectItunesFiles and hands them to a worker
 * thread running CreateItunesPlaylistThread. ProcessedItems is shared state: CollectItunesFiles
 * and SavePlaylist skip its items, and ExportToItunes rebuilds it only after the iTunes step, so
 * each batch sees just the items finished since the last rebuild.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using AlnoZa.AppFx;
using AlnoZa.Utils;
using AlnoZa.VideoUtils;
using AlnoZa.AppFxApi;
using _VideoFunctions = AlnoZa.VideoUtils.VideoFunctions;
using _ShutDownWarningForm = AlnoZa.DialogForms.ShutDownWarningForm;

namespace RalveMex
{
using FEF = AlnoZa.AppFxApi.Defs;
using System.Diagnostics;
using System.Windows.Forms;

    /// <summary>Main window</summary>
    public partial class Main : DvsMain
    {
        /// <summary>Writes a record about a finished item to the extra log file when extra debug logs are enabled</summary>
        private void LogDownloadItem(DliItem item)
        {
            // Nothing is written unless the preference is on, and any exception inside is
            // swallowed so logging cannot break the caller.
            if (GetProvider().GetBool(PrefNames.EnableExtraDebugLogs.ToString()))
            {
                try
                {
                    // The working set is converted from bytes to kilobytes; for example,
                    // 52,428,800 bytes / 1024 gives 51,200.
                    long memoryKb = Process.GetCurrentProcess().WorkingSet64 / 1024L;
                    DliItemInfo info = item.UserData as DliItemInfo;
                    // Items without a DliItemInfo write nothing and do not advance the record
                    // counter.
                    if (info == null)
                        return;

                    TimeSpan elapsed = DateTime.Now - info.StartDownloadTime;
                    // This value is truncated when cast to int below, so 12.9 seconds is logged as
                    // 12.
                    double seconds = elapsed.TotalSeconds;
                    int duration = item.Duration;
                    // The counter is incremented before use, so each written record takes the next
                    // number.
                    string record = string.Format(StringTable.Strings2.Get(4190),
                        ++extraLogRecordNumber,
                        info.StartDownloadTime,
                        (int)seconds,
                        duration,
                        info.GetSelectedFormat().Size / 1024ul,
                        memoryKb,
                        StringTable.Strings2.Get(4276) + item.Title + StringTable.Strings2.Get(4282),
                        StringTable.Strings2.Get(4288) + item.Url + StringTable.Strings2.Get(4294));
                    // The record is appended, so the log grows across runs.
                    File.AppendAllText(LogFilePath, record);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>Queues the item and, once all items are finished, passes completed files to iTunes</summary>
        private void ExportToItunes(ulong itemId)
        {
            Log.Debug(StringTable.Strings2.Get(4300));
            // This flag is set on every call, even when the id is not found below.
            m_bShowOfferScreen = true;
            if (Log.IsDebugEnabled)
                Log.Debug(StringTable.Strings2.Get(4350) + itemId);

            DliItem item;
            // An unknown id returns before anything is queued.
            if (!TryFindItemById(itemId, out item))
                return;

            QueueItem(item);
            Log.Debug(StringTable.Strings2.Get(4416) + iTunesHelper.IsITtunesInstalled.ToString());
            Log.Debug(StringTable.Strings2.Get(4458) + GetProvider().GetBool(FEF.PN.CreateITunesPlaylist.ToString()));
            // This value is computed once and drives both the iTunes step and the refresh of
            // ProcessedItems.
            bool allFinished = AreAllItemsFinished();
            Log.Debug(StringTable.Strings2.Get(4538) + allFinished.ToString());

            // This runs before ProcessedItems is rebuilt, so the items finished in this batch are
            // still eligible.
            if (iTunesHelper.IsITtunesInstalled && GetProvider().GetBool(FEF.PN.CreateITunesPlaylist.ToString()) && allFinished)
                ShowItunesWarning();

            if (!allFinished)
                return;

            // The set is rebuilt with every item in a terminal state (completed, cancelled or
            // failed), which marks them as handled for later passes.
            ProcessedItems.Clear();
            foreach (DliItem listItem in downloadView.Items)
            {
                if (listItem.State == DliItem.ItemState.Completed || listItem.State == DliItem.ItemState.Cancelled || listItem.State == DliItem.ItemState.Failed)
                    ProcessedItems.Add(listItem);
            }
        }

        /// <summary>Creates the playlist from completed items and saves it to the output folder</summary>
        private void SavePlaylist()
        {
            if (Log.IsDebugEnabled)
                Log.Debug(StringTable.Strings2.Get(4572));

            // A fresh M3U replaces any previous playlist on each call.
            Playlist = new M3U();
            foreach (DliItem item in downloadView.Items)
            {
                if (!ProcessedItems.Contains(item) && item.State == DliItem.ItemState.Completed)
                {
                    DliItemInfo info = item.UserData as DliItemInfo;
                    // For multi items only the checked sub-items are added, never the parent.
                    if (!item.IsMultiItem)
                    {
                        AddTrackToPlaylist(item);
                    }
                    else
                    {
                        foreach (DliItem subItem in info.CheckedSubItems)
                            AddTrackToPlaylist(subItem);
                    }
                }
            }
            // The playlist is written to the folder given by the OutputFolder preference.
            Playlist.Save(GetProvider().GetString(FEF.PN.OutputFolder.ToString()));
        }

        /// <summary>Adds the downloaded file of a completed item to the playlist</summary>
        private void AddTrackToPlaylist(DliItem item)
        {
            if (item == null)
                return;
            if (item.State != DliItem.ItemState.Completed)
                return;

            DliItemInfo info = item.UserData as DliItemInfo;
            if (info == null)
                return;
            // Items with no info, a non-completed state or a missing output file are skipped
            // silently.
            if (!File.Exists(info.OutputFileNameAfterDownloading))
                return;

            // The track title is the file name without its extension, and the duration is
            // truncated, so 183.7 becomes 183.
            Playlist.AddTrack(Path.GetFileNameWithoutExtension(info.OutputFileNameAfterDownloading), info.OutputFileNameAfterDownloading, (int)info.TotalDuration);
        }

        /// <summary>Starts iTunes playlist creation and warns about files iTunes does not support</summary>
        private void ShowItunesWarning()
        {
            if (Log.IsDebugEnabled)
                Log.Debug(StringTable.Strings2.Get(4622));

            IList<string> fileNames = new List<string>();
            bool hasUnsupportedFiles = CollectItunesFiles(fileNames);
            // The thread starts before any dialog appears, so the playlist is created while the
            // message box is up. Threads are foreground by default, so the process does not end
            // until it finishes.
            Thread playlistThread = new Thread(new ParameterizedThreadStart(CreateItunesPlaylistThread));
            playlistThread.Start(fileNames);

            if (!hasUnsupportedFiles)
                return;
            // The dialog appears only when some files are unsupported and the user has not turned
            // the question off.
            if (!GetProvider().GetBool(PrefNames.AskAboutItunesUnsupportedFiles.ToString()))
                return;

            RestoreWindow();
            CheckedMessageBox messageBox = new CheckedMessageBox(this);
            bool doNotAskAgain = false;
            messageBox.Show(GetItunesWarningTitle(),
                GetItunesWarningMessage().Replace(StringTable.Strings2.Get(4712), StringTable.Strings2.Get(4720)),
                GetItunesWarningCheckText(),
                ref doNotAskAgain,
                CheckedMessageBox.BtnsMode.SingleBtn);
            // The negated checkbox is stored, so ticking it makes later calls return at the check
            // above.
            GetProvider().Set(PrefNames.AskAboutItunesUnsupportedFiles.ToString(), !doNotAskAgain);
        }

        /// <summary>Thread procedure that creates an iTunes playlist from the given file names</summary>
        private void CreateItunesPlaylistThread(object state)
        {
            try
            {
                IList<string> fileNames = state as IList<string>;
                StringBuilder playlistName = new StringBuilder(StringTable.Strings2.Get(4726));
                // The playlist name is the base text followed by today's short date.
                playlistName.AppendFormat(StringTable.Strings2.Get(4748), DateTime.Now.ToShortDateString());
                if (fileNames != null && fileNames.Count > 0)
                {
                    // The lock keeps two worker threads from creating playlists at the same time.
                    lock (PlaylistLock)
                    {
                        _VideoFunctions.CreateITunesPlaylist(fileNames, playlistName.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, because an unhandled exception on this thread would end
                // the process.
                Log.Debug(StringTable.Strings2.Get(4760) + ex.ToString());
            }
        }

        /// <summary>Collects files of completed items for iTunes; returns true if some files are not supported</summary>
        private bool CollectItunesFiles(IList<string> fileNames)
        {
            bool hasUnsupported = false;
            DliItemInfo info;
            foreach (DliItem item in downloadView.Items)
            {
                // Items whose UrlType equals 7601 are left out.
                if (!ProcessedItems.Contains(item) && item.State == DliItem.ItemState.Completed && (item.UserData as DliItemInfo).UrlType != 7601)
                {
                    info = item.UserData as DliItemInfo;
                    if (!item.IsMultiItem)
                    {
                        // The flag only moves from false to true and every item is still visited;
                        // for example, results false, true, false leave it true.
                        hasUnsupported = CollectItemFile(item, fileNames) ? true : hasUnsupported;
                    }
                    else
                    {
                        foreach (DliItem subItem in info.CheckedSubItems)
                            hasUnsupported = CollectItemFile(subItem, fileNames) ? true : hasUnsupported;
                    }
                }
            }
            return hasUnsupported;
        }

        /// <summary>Shuts the computer down when the option is set and the user confirms</summary>
        private void HandleShutdownRequest()
        {
            if (!GetProvider().GetBool(FEF.PN.ShutDown.ToString()))
                return;

            // An extender other than DummyExtender can veto the shutdown. A null or dummy extender
            // leaves the decision to the preference alone.
            if (appExtender != null && !(appExtender is DummyExtender) && !(bool)appExtender.Get(FEF.PN.ShutDown))
                return;

            _ShutDownWarningForm warningForm = new _ShutDownWarningForm(this);
            DialogResult result = warningForm.ShowModal();
            // Any result other than OK cancels the shutdown.
            if (result != DialogResult.OK)
                return;

            Log.Debug(StringTable.Strings2.Get(4908));
            // Downloads are stopped before the system shutdown is requested, and then the
            // application exits.
            StopDownloading();
            Functions.Shutdown(false, true);
            Application.Exit();
        }
    }
}
