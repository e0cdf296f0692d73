/*
 * Handles the pause, resume and enqueue state changes of download list items and their checked
 * sub-items, plus a free-space check before enqueuing. EnqueueDownload checks disk space, then
 * enqueues a ready item through EnqueueSubItems or resumes a paused one, and records the item in
 * pendingItems2. Pausing goes through MarkPaused, which switches one Downloading item or sub-item
 * to Paused and calls PauseDownload; PauseItemTree cascades the change to checked sub-items only
 * when the download helper returns 0. StartDownload mirrors this for resuming: ResumeDownload asks
 * the helper to resume, and RequeueItem moves paused sub-items back to Downloading and ready ones
 * to Enqueued whatever code the helper returned.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using App.Native;
using DownloadHelpers;
using AlnoZa.AppFx;
using AlnoZa.DialogForms;
using AlnoZa.Presets;
using AlnoZa.Resources;
using AlnoZa.SlibPinv;
using AlnoZa.Utils;
using ItemKind = AlnoZa.Utils.DliItem.ItemKind;
using AlnoZa.YouTubeResources;
using AlnoZa.AppFxApi;
using AlnoZa.Controls;
using System.Diagnostics;

namespace RalveMex
{
    public partial class Main : DvsMain
    {
        /// <summary>
        /// Returns true when free space exceeds the bytes needed. For one item it uses that item's
        /// selected video size and its own output folder; with a null item it sums the sizes of
        /// every list item not Completed, Failed or Cancelled and checks the folder from
        /// getOutputFolder. Example: pending items of 300 and 200 with 400 free give requiredSize
        /// 500 and false; requiredSize is handed back for the caller's message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool HasEnoughDiskSpace(DliItem item, out ulong requiredSize)
        {
            requiredSize = 0;
            DliItemInfo info = null;
            if (item != null)
            {
                if (!DownloadUtilities.TryGetItemInfo(item, out info))
                {
                    // With no info the size is unknown, so the check passes with requiredSize left
                    // at 0.
                    return true;
                }
                requiredSize = info.SelectedVideosSize;
            }
            else
            {
                foreach (DliItem listItem in downloadView.Items)
                {
                    if (listItem.State == DliItem.ItemState.Completed ||
                        listItem.State == DliItem.ItemState.Failed ||
                        listItem.State == DliItem.ItemState.Cancelled)
                    {
                        // Finished items need no further space, so they are left out of the total.
                        continue;
                    }
                    if (DownloadUtilities.TryGetItemInfo(listItem, out info))
                    {
                        requiredSize += info.SelectedVideosSize;
                    }
                }
            }

            ulong freeSpace;
            // In the list case info holds the last item found, so the item test keeps that item's
            // folder from being used.
            if (item != null && info != null)
            {
                freeSpace = FileUtils.GetFreeSpaceOnDriveEx(info.OutputFolder);
            }
            else
            {
                freeSpace = FileUtils.GetFreeSpaceOnDriveEx(getOutputFolder());
            }

            // A result of 0 is treated as an unusable folder: the setting is reset to
            // defaultOutputFolder and space is read again through getOutputFolder. If it is still
            // 0, the check fails for any requiredSize, since 0 > x is false for every ulong.
            if (freeSpace == 0)
            {
                GetProvider().set(Defs.PN.OutputFolder.ToString(), defaultOutputFolder);
                freeSpace = FileUtils.GetFreeSpaceOnDriveEx(getOutputFolder());
            }
            // Strictly greater, so free space exactly equal to the need fails.
            return freeSpace > requiredSize;
        }

        /// <summary>
        /// Returns true for every argument; e is not read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanProcessInfo(DliItemInfo e)
        {
            return true;
        }

        /// <summary>
        /// A Ready or PreReady item is marked Enqueued along with its ready checked sub-items and
        /// passed to AddItemToDownloadQueue. A Paused one goes through ResumeItem2. Any other state
        /// is only recorded in pendingItems2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnqueueDownload(DliItem item)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(NativeInterop.GetResourceString(17116));
            }

            ulong requiredSize;
            if (!HasEnoughDiskSpace(item, out requiredSize))
            {
                // The message shows the required size and the drive root of getOutputFolder, even
                // when the item's own folder was the one checked.
                ShowMessageBox(FormatTextWithTwoArgs(ReplaceText(GetNotEnoughSpaceMessage(), NativeInterop.GetResourceString(17150), NativeInterop.GetResourceString(17158)), FormatSizeValue(requiredSize, false), GetDirectoryRootPath(getOutputFolder())), GetInformationText(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                // This path returns before the item is queued or added to pendingItems2.
                CleanUpItemFiles(null);
                return;
            }

            if (item.State == DliItem.ItemState.PreReady || item.State == DliItem.ItemState.Ready)
            {
                // States are set before the item is passed to AddItemToDownloadQueue.
                EnqueueSubItems(item);
                AddItemToDownloadQueue(item, false);
            }
            else if (item.State == DliItem.ItemState.Paused)
            {
                ResumeItem2(item);
            }

            pendingItems2.Add(item);
            UpdateConversionProgress(item);
        }

        /// <summary>
        /// Marks the item Enqueued in every case. For a multi-item with sub-item info, it also
        /// moves checked sub-items from Ready to Enqueued and leaves the others, such as Paused or
        /// Completed, as they are.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnqueueSubItems(DliItem item)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(NativeInterop.GetResourceString(17164));
            }
            item.State = DliItem.ItemState.Enqueued;

            if (!item.IsMultiItem)
            {
                return;
            }
            DliItemInfo info;
            if (!DownloadUtilities.TryGetItemInfo(item, out info))
            {
                return;
            }
            if (info.SubItems == null)
            {
                return;
            }
            foreach (DliItem subItem in info.CheckedSubItems)
            {
                if (subItem.State == DliItem.ItemState.Ready)
                {
                    subItem.State = DliItem.ItemState.Enqueued;
                }
            }
        }

        /// <summary>
        /// A new download helper is asked to pause the item; only a return of 0 updates states
        /// through PauseItemTree, and a nonzero code leaves them unchanged here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PauseDownload(DliItem item)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(NativeInterop.GetResourceString(17224));
            }
            int result = CreateDownloadHelper().PauseItem(item);
            if (result == 0)
            {
                PauseItemTree(item);
            }
        }

        /// <summary>
        /// Pauses one sub-item when subItemId is positive and the item is a multi-item with info;
        /// otherwise it pauses the item itself. Only a Downloading target is switched to Paused
        /// before PauseDownload. Example: subItemId 7 found but Enqueued does nothing, and the
        /// parent is left untouched as well.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MarkPaused(DliItem item, ulong subItemId)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(NativeInterop.GetResourceString(17276));
            }

            DliItemInfo info;
            if (subItemId > 0 && DownloadUtilities.TryGetItemInfo(item, out info) && item.IsMultiItem)
            {
                DliItem subItem;
                if (DownloadUtilities.TryFindItemById(subItemId, info.SubItems, out subItem) &&
                    subItem.State == DliItem.ItemState.Downloading)
                {
                    subItem.State = DliItem.ItemState.Paused;
                    PauseDownload(subItem);
                }
                // Returns even when the id is not found, so a sub-item request never pauses the
                // parent.
                return;
            }

            // Reached when subItemId is 0, the info is missing or the item is not a multi-item.
            if (item.State == DliItem.ItemState.Downloading)
            {
                item.State = DliItem.ItemState.Paused;
                PauseDownload(item);
            }
        }

        /// <summary>
        /// The item goes to Paused from Downloading, Processing or Enqueued. Its checked sub-items
        /// go from Downloading to Paused and from Enqueued back to Ready, which RequeueItem later
        /// turns into Enqueued again. Playlist-file items stop after their own state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PauseItemTree(DliItem item)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(NativeInterop.GetResourceString(17342));
            }

            if (item.State == DliItem.ItemState.Downloading ||
                item.State == DliItem.ItemState.Processing ||
                item.State == DliItem.ItemState.Enqueued)
            {
                item.State = DliItem.ItemState.Paused;
            }

            if (item.Kind == ItemKind.PlayListFile)
            {
                return;
            }
            DliItemInfo info;
            if (!DownloadUtilities.TryGetItemInfo(item, out info))
            {
                return;
            }
            if (info.SubItems == null)
            {
                return;
            }
            foreach (DliItem subItem in info.CheckedSubItems)
            {
                if (subItem.State == DliItem.ItemState.Downloading)
                {
                    subItem.State = DliItem.ItemState.Paused;
                }
                else if (subItem.State == DliItem.ItemState.Enqueued)
                {
                    subItem.State = DliItem.ItemState.Ready;
                }
            }
        }

        /// <summary>
        /// RequeueItem runs whatever the helper returns; a nonzero code is only logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResumeDownload(DliItem item)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(NativeInterop.GetResourceString(17396));
            }
            int result = CreateDownloadHelper().ResumeItem(item);
            RequeueItem(item);
            if (result != 0)
            {
                Log.Debug(string.Format(NativeInterop.GetResourceString(17450), result));
            }
        }

        /// <summary>
        /// Counterpart of MarkPaused: the targeted sub-item, or else the item itself, must be
        /// Paused; it is set to Downloading and ResumeDownload is called. A positive subItemId on a
        /// multi-item with info never falls through to the parent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartDownload(DliItem item, ulong subItemId)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(NativeInterop.GetResourceString(17500));
            }

            DliItemInfo info;
            if (subItemId > 0 && DownloadUtilities.TryGetItemInfo(item, out info) && item.IsMultiItem)
            {
                DliItem subItem;
                if (DownloadUtilities.TryFindItemById(subItemId, info.SubItems, out subItem) &&
                    subItem.State == DliItem.ItemState.Paused)
                {
                    subItem.State = DliItem.ItemState.Downloading;
                    ResumeDownload(subItem);
                }
                return;
            }

            if (item.State == DliItem.ItemState.Paused)
            {
                item.State = DliItem.ItemState.Downloading;
                ResumeDownload(item);
            }
        }

        /// <summary>
        /// Playlist-file items only change their own state, from Paused to Downloading or from
        /// Ready to Enqueued. Other items have checked sub-items moved from Paused to Downloading
        /// and from Ready to Enqueued, reversing PauseItemTree.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RequeueItem(DliItem item)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(NativeInterop.GetResourceString(17568));
            }

            if (item.Kind == ItemKind.PlayListFile)
            {
                if (item.State == DliItem.ItemState.Paused)
                {
                    item.State = DliItem.ItemState.Downloading;
                }
                else if (item.State == DliItem.ItemState.Ready)
                {
                    item.State = DliItem.ItemState.Enqueued;
                }
                return;
            }

            // Set before the info lookup, so the item is Processing even without info or
            // sub-items; for non-playlist items this replaces the Downloading state StartDownload
            // just set.
            item.State = DliItem.ItemState.Processing;
            DliItemInfo info;
            if (!DownloadUtilities.TryGetItemInfo(item, out info))
            {
                return;
            }
            if (info.SubItems == null)
            {
                return;
            }
            foreach (DliItem subItem in info.CheckedSubItems)
            {
                if (subItem.State == DliItem.ItemState.Paused)
                {
                    subItem.State = DliItem.ItemState.Downloading;
                }
                else if (subItem.State == DliItem.ItemState.Ready)
                {
                    subItem.State = DliItem.ItemState.Enqueued;
                }
            }
        }
    }
}
