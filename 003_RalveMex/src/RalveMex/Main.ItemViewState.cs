/*
 * Inspects and updates the items of the download list view. An item marked as multi carries
 * sub-items in its DliItemInfo, and its own state is judged from those sub-items. Item info is
 * looked up through SharedTables or read directly from UserData. The helpers here collect the
 * output files of completed downloads, fold sub-item states into a parent state, decide when
 * progress should pause, test the selection against a preset, detect failures, and remove
 * sub-items under a lock. An output folder for a name is built under the configured OutputFolder
 * setting, falling back to that setting when the result is not valid.
 */
using AlnoZa.AppFx;
using AlnoZa.Controls;
using AlnoZa.Presets;
using AlnoZa.Utils;
using static AlnoZa.Utils.VssHelpers;
using DownloadHelpers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Threading;
using System.Windows.Forms;
using System.Xml.XPath;
using PN = AlnoZa.AppFxApi.Defs.PN;

namespace RalveMex
{
    public partial class Main : DvsMain
    {
        /// <summary>
        /// Takes an object, so any argument can be passed; an argument that is not a DliItem does
        /// nothing. The whole removal runs under subItemViewLock, which is held until the loop ends
        /// or exits early.
        /// </summary>
        private void RemoveSubItemsFromView(object e)
        {
            object syncRoot = subItemViewLock;
            Monitor.Enter(syncRoot);
            try
            {
                DliItem item = e as DliItem;
                if (item == null) return;
                DliItemInfo info = item.UserData as DliItemInfo;
                foreach (var subItem in info.SubItems)
                {
                    // WaitOne(0) polls the exit event without blocking, so removal stops part-way
                    // once shutdown is signalled; sub-items already removed stay removed.
                    if (appExitRequestedEvent.WaitOne(0)) return;
                    // Stops as soon as the parent itself has left the view, leaving the remaining
                    // sub-items untouched.
                    if (!downloadView.Items.Contains(item))
                        return;

                    subItem.Remove();
                }
            }
            finally
            {
                Monitor.Exit(syncRoot);
            }
        }

        /// <summary>
        /// Returns the configured output folder joined with a file-system-safe form of path. It
        /// falls back to the configured folder alone when the combined path is empty or GetFullPath
        /// rejects it.
        /// </summary>
        private string ResolveOutputFolder(string path)
        {
            if (Log.IsDebugEnabled) Log.Debug(_logPrefix + "GetOutputFolderPath");
            string safeName = FileUtils.MakeSafeName(path);
            string outputFolder = Path.Combine(GetProvider().GetString(PN.OutputFolder.ToString()), safeName);
            if (string.IsNullOrEmpty(outputFolder))
                return GetProvider().GetString(PN.OutputFolder.ToString());
            try
            {
                // Called only to validate the path: the normalized result is discarded and the
                // combined path is returned as built.
                Path.GetFullPath(outputFolder);
            }
            catch
            {
                if (Log.IsErrorEnabled)
                    Log.Error(_logPrefix + "GetOutputFolderPath exception while calling Path.GetFullPath, use output folder path from settings:" + outputFolder);
                return GetProvider().GetString(PN.OutputFolder.ToString());
            }
            return outputFolder;
        }

        private IList<string> GetCompletedFilePaths()
        {
            if (Log.IsDebugEnabled) Log.Debug(_logPrefix + "ConvertedFiles");

            var files = new List<string>();
            // Walks downloadItems from last to first, so the returned list holds paths in reverse
            // list order.
            for (int i = downloadItems.Count - 1; i >= 0; i--)
            {
                DliItem item = downloadItems[i];
                DliItemInfo info;
                if ((item.State == DliItem.ItemState.Completed)
                    && SharedTables.TryGetItemInfo(item, out info)
                )
                {
                    // A completed multi item contributes only sub-items that are themselves
                    // completed, have info and have an existing output file; the parent's own
                    // output name is not used.
                    if (item.IsMultiItem)
                    {
                        foreach (DliItem subItem in info.SubItems)
                        {
                            DliItemInfo subInfo;
                            if (SharedTables.TryGetItemInfo(subItem, out subInfo) &&
                                subItem.State == DliItem.ItemState.Completed
                                && File.Exists(subInfo.OutputFileNameAfterDownloading))
                            {

                                files.Add(subInfo.OutputFileNameAfterDownloading);
                            }
                        }
                    }
                    else
                    {
                        // Output files that no longer exist on disk are skipped silently.
                        if (File.Exists(info.OutputFileNameAfterDownloading))
                        {
                            files.Add(info.OutputFileNameAfterDownloading);
                        }
                    }
                }
            }
            return files;
        }

        /// <summary>
        /// Settles a multi item's final state from its sub-items; single items and items without
        /// info are left unchanged.
        /// </summary>
        private void UpdateItemState(DliItem li)
        {
            if (DvsMain.Log.IsDebugEnabled) Log.Debug(_logPrefix + "RefreshState():Clear StreamDefs");

            DliItemInfo info;
            if (!SharedTables.TryGetItemInfo(li, out info))
                return;

            if (li.IsMultiItem)
            {
                bool completed = false;
                bool failed = false;
                string status = "";
                foreach (DliItem subItem in info.SubItems)
                {
                    if (subItem.State == DliItem.ItemState.Completed)
                    {
                        completed = true;
                        continue;
                    }
                    // Sub-items that have not started yet are cancelled: their stream definitions
                    // are cleared and the row is refreshed before the state changes.
                    if (subItem.State == DliItem.ItemState.Ready
                        || subItem.State == DliItem.ItemState.PreReady
                        || subItem.State == DliItem.ItemState.Opening)
                    {
                        (subItem.UserData as DliItemInfo).StreamDefs = null;
                        RefreshItem(subItem);
                        subItem.State = DliItem.ItemState.Cancelled;
                        continue;
                    }
                    if (subItem.State != DliItem.ItemState.Failed)
                        continue;
                    DliItemInfo subInfo = subItem.UserData as DliItemInfo;
                    // Each failed sub-item overwrites the parent's error fields and the pending
                    // status, so the last failed one in order wins.
                    info.LastError = subInfo.LastError;
                    info.LastErrorMessage = subInfo.LastErrorMessage;
                    status = subItem.Status;
                    failed = true;
                }

                if (!completed && failed)
                    li.Status = status;
                // Any completed sub-item makes the parent Completed; otherwise any failure makes
                // it Failed; otherwise it becomes Cancelled. For example, with sub-items [Failed,
                // Ready], the Ready one is cancelled and completed stays false, so the parent
                // becomes Failed and takes the failed sub-item's status.
                li.State = completed ? DliItem.ItemState.Completed : failed ? DliItem.ItemState.Failed : DliItem.ItemState.Cancelled;
                if (completed)
                    RefreshItem(li);
            }

            if (DvsMain.Log.IsDebugEnabled) Log.Debug(_logPrefix + "RefreshState():Done");
        }


        /// <summary>
        /// Calls PauseProgress only when no item in the view is active and unpaused, which includes
        /// an empty view; the first active, non-paused item returns early.
        /// </summary>
        private void ProcessVisibleItems()
        {
            foreach (DliItem item in downloadView.Items)
            {
                if (!item.IsActive)
                    continue;
                if (item.State == DliItem.ItemState.Paused)
                    continue;

                return;
            }
            PauseProgress();
        }

        /// <summary>
        /// Returns true as soon as a selected item not already in downloadQueue, or one of its
        /// sub-items, has a stream that HasMatchingStream accepts for preset.
        /// </summary>
        private bool HasSelectedItemsMatchingPreset(AlnoZa.Presets.Preset preset)
        {
            foreach (DliItem item in downloadView.SelectedItems)
            {
                if (downloadQueue.Items.Contains(item)) continue;
                DliItemInfo vi;
                // A selected item with no info ends the search with false, even if later selected
                // items would match.
                if (!SharedTables.TryGetItemInfo(item, out vi)) return false;

                if (item.IsMultiItem && vi.SubItems != null)
                {
                    foreach (DliItem sub in vi.SubItems)
                    {
                        DliItemInfo subInfo;
                        // Sub-items without info are skipped rather than ending the search.
                        if (!SharedTables.TryGetItemInfo(sub, out subInfo)) continue;
                        if (HasMatchingStream(preset, subInfo))
                        {
                            return true;
                        }
                    }
                    continue;
                }
                if (HasMatchingStream(preset, vi))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true when any non-multi item is Failed or any multi item has a Failed sub-item;
        /// a multi item's own state is not checked.
        /// </summary>
        private bool HasFailedItems()
        {
            bool result = false;
            foreach (DliItem item in downloadView.Items)
            {
                if (item.IsMultiItem)
                {
                    DliItemInfo vi = item.UserData as DliItemInfo;
                    if (vi != null && vi.SubItems != null)
                    {
                        foreach (DliItem sub in vi.SubItems)
                        {
                            if (sub.State == DliItem.ItemState.Failed)
                            {
                                result = true;
                                // This break leaves only the sub-item loop; the outer loop
                                // continues, but result stays true.
                                break;
                            }
                        }
                    }
                    continue;
                }
                if (item.State == DliItem.ItemState.Failed)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }
    }
}
