/*
 * Starts queued download items, gives them file-name numbers, and clears or stops them, as part of
 * the main form. ProcessItems is the entry point: it numbers the ready items first, then either
 * handles one given item or checks and queues every valid item in the view through QueueItem,
 * which hands each one to the download helper. ClearDownloads undoes a run by removing tasks and
 * deleting output files, and StopActiveItems cancels whatever is still running. The
 * buttonWasVisible flag is shared by ProcessItems and ClearDownloads, so system sleep is switched
 * off when a run starts and back on when the action button is hidden again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using System.Windows.Forms;
using System.Diagnostics;
using Microsoft.Win32;

using AlnoZa.Utils;
using AlnoZa.DialogForms;
using AlnoZa.VideoUtils;

using AlnoZa.AppFx;
using TagAdapter;

namespace RalveMex
{
    public partial class Main : AlnoZa.AppFx.DvsMain
    {
        private void ProcessItems(DliItem e)
        {
            Log.Info(StringTable.Strings2.Get(10358));

            if (bAuthRequired)
            {
                // When bAuthRequired is set and CheckProxy(false) fails, the method returns before
                // any item is numbered, validated or queued.
                if (!CheckProxy(false))
                    return;

                UpdateProxySettings();
            }

            LogItemDetails(StringTable.Strings2.Get(10396), e);
            LogCurrentPreset();

            List<DliItem> itemsToQueue = new List<DliItem>();

            // Numbering happens before validation, so every Ready or PreReady item gets an index,
            // even one later skipped.
            AssignFileNameIndexes();

            if (GetProvider().GetBool(AlnoZa.AppFxApi.Defs.PN.TagsEditingEnabled.ToString()))
            {
                PrepareTagsEditing();
            }

            // With a given item, only that item is validated and passed to ProcessItemState. A
            // null item means every item in downloadView is handled.
            if (e != null)
            {
                if (!ValidateItemForConversion(e, true))
                    return;

                ProcessItemState(e);
            }
            else
            {
                bool hasItems = false;

                foreach (DliItem x in downloadView.Items)
                {
                    // A failed check here only skips that item, while a failed check on a single
                    // given item ends the whole method.
                    if (!ValidateItemForConversion(x, false))
                        continue;

                    EnqueueItem(x);
                    hasItems = true;
                    pendingItems.Add(x);
                    UpdateConversionProgress(x);
                    itemsToQueue.Add(x);
                }

                if (hasItems)
                {
                    ulong requiredSpace;
                    // The disk check runs only after at least one item was accepted. On failure
                    // all downloads are cleared, so the items already added to pendingItems do not
                    // stay half-started.
                    if (!HasEnoughDiskSpace(null, out requiredSpace))
                    {
                        MessageBox.Show(
                            string.Format(
                                AlnoZa.YouTubeResources.Strings.NotEnoughDiskSpace.Replace(
                                    StringTable.Strings2.Get(10416),
                                    StringTable.Strings2.Get(10424)),
                                SysUtils.GetSizeString(requiredSpace, false),
                                Path.GetPathRoot(GetOutputFolder())),
                            Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                        ClearDownloads(null);
                        return;
                    }

                    // The whole batch is queued while holding setSystemProxyLocker, so any other
                    // code taking that lock sees either none or all of these items queued.
                    lock (setSystemProxyLocker)
                    {
                        if (itemsToQueue.Count > 0)
                        {
                            foreach (DliItem item in itemsToQueue)
                            {
                                QueueItem(item, false);
                            }
                        }
                    }
                }
            }

            // Sleep is switched off only on the first start of a run. ClearDownloads switches it
            // back on once the action button is hidden.
            if (!buttonWasVisible)
            {
                int result = SysUtils.DeactivateSystemSleep();
                Log.Debug(StringTable.Strings2.Get(10430) + result);
            }

            buttonWasVisible = true;
            UpdateControls();
            RefreshView();
            Log.Debug(StringTable.Strings2.Get(10498));
        }

        private void QueueItem(DliItem e, bool startNow = false)
        {
            // For a multi-item, dlhpr is given the quality of the preset chosen by the
            // DesiredVideoQuality index before the task is added.
            if (e.IsMultiItem)
            {
                dlhpr.setProperty(StringTable.Strings2.Get(10536),
                    presets.Presets[GetProvider().GetInt(AlnoZa.AppFxApi.Defs.PN.DesiredVideoQuality.ToString())].Quality.ToString());
            }

            GetDownloadHelper().mode = PlaylistDownloadHelper.Mode.Download;
            GetDownloadHelper().AddTask(e, -1);
        }

        /// <summary>
        /// Walks the view from the last item to the first and gives numbers only to Ready or
        /// PreReady items whose index is still 0 or below. Numbering continues from fileNameIndex,
        /// and the next free number is stored back at the end. Example: fileNameIndex 5 and two new
        /// single items give the last item 5 and the earlier one 6, leaving fileNameIndex at 7.
        /// </summary>
        private void AssignFileNameIndexes()
        {
            lock (syncLock)
            {
                if (!GetProvider().GetBool(PrefNames.EnumerateOutputFileNames.ToString()))
                    return;

                int index = fileNameIndex;

                for (int i = downloadView.Items.Count - 1; i >= 0; i--)
                {
                    DliItem item = downloadView.Items[i];

                    if (item.State == DliItem.ItemState.Ready || item.State == DliItem.ItemState.PreReady)
                    {
                        DliItemInfo info = item.UserData as DliItemInfo;

                        if (info.IndexToAddToFileName <= 0)
                        {
                            // With SeparateEnumeration on, a multi-item starts its own count at 1.
                            // Otherwise it takes the shared index, and the counter moves on by its
                            // checked video count: index 5 with 4 checked videos makes the next
                            // number 9.
                            if (item.IsMultiItem)
                            {
                                if (GetProvider().GetBool(PrefNames.SeparateEnumeration.ToString()))
                                {
                                    info.IndexToAddToFileName = 1;
                                }
                                else
                                {
                                    info.IndexToAddToFileName = index;
                                    index += item.CheckedVideoCount;
                                }

                                // Each child gets its zero-based place among the checked
                                // sub-items. With ReverseEnumeration on and 3 children, places 0,
                                // 1 and 2 get 2, 1 and 0.
                                foreach (DliItem child in info.CheckedSubItems)
                                {
                                    (child.UserData as DliItemInfo).IndexToAddToFileName =
                                        GetProvider().GetBool(PrefNames.ReverseEnumeration.ToString())
                                            ? info.CheckedSubItems.Count - info.CheckedSubItems.IndexOf(child) - 1
                                            : info.CheckedSubItems.IndexOf(child);
                                }

                                // Skips the single-item step below, so a multi-item never takes an
                                // extra number.
                                continue;
                            }

                            info.IndexToAddToFileName = index++;
                        }
                    }
                }

                fileNameIndex = index;
            }
        }

        /// <summary>
        /// Numbers one item without looking at its state or any index it already has. Its children
        /// always get their forward position, because ReverseEnumeration is not read here.
        /// </summary>
        private void AssignFileNameIndex(DliItem e)
        {
            lock (syncLock)
            {
                if (!GetProvider().GetBool(PrefNames.EnumerateOutputFileNames.ToString()))
                    return;

                int index = fileNameIndex;
                DliItemInfo info = e.UserData as DliItemInfo;

                if (e.IsMultiItem)
                {
                    if (GetProvider().GetBool(PrefNames.SeparateEnumeration.ToString()))
                    {
                        info.IndexToAddToFileName = 1;
                    }
                    else
                    {
                        info.IndexToAddToFileName = index;
                        index += e.CheckedVideoCount;
                    }

                    foreach (DliItem child in info.CheckedSubItems)
                    {
                        (child.UserData as DliItemInfo).IndexToAddToFileName = info.CheckedSubItems.IndexOf(child);
                    }
                }
                else
                {
                    info.IndexToAddToFileName = index++;
                }

                fileNameIndex = index;
            }
        }

        private void ClearDownloads(DliItem e)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(StringTable.Strings2.Get(10584));
            }

            LogItemDetails(StringTable.Strings2.Get(10614), e);

            // A given item is removed through RemoveItem2. A null item clears everything.
            if (e != null)
            {
                RemoveItem2(e, true);
            }
            else
            {
                GetDownloadHelper().RemoveAllTasks();
                GetConversionHelper().RemoveAllTasks();

                // Blocks the calling thread for one second after both helpers drop their tasks and
                // before any output file is deleted.
                Thread.Sleep(1000);

                foreach (DliItem item in downloadView.Items)
                {
                    if (!item.IsActive)
                        continue;

                    // Each active item has both its downloaded and converted files deleted. Each
                    // delete ignores any exception, so a missing or locked file does not stop the
                    // rest of the clean-up.
                    if (!item.IsMultiItem)
                    {
                        try
                        {
                            File.Delete((item.UserData as DliItemInfo).OutputFileNameAfterDownloading);
                        }
                        catch
                        {
                        }
                        try
                        {
                            File.Delete((item.UserData as DliItemInfo).OutputFileNameAfterConversion);
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        DliItemInfo info = item.UserData as DliItemInfo;

                        // For a multi-item, files are deleted only for active checked children,
                        // and then the item's own output folder is cleaned.
                        foreach (DliItem child in info.CheckedSubItems)
                        {
                            if (!child.IsActive)
                                continue;

                            try
                            {
                                File.Delete((child.UserData as DliItemInfo).OutputFileNameAfterDownloading);
                            }
                            catch
                            {
                            }
                            try
                            {
                                File.Delete((child.UserData as DliItemInfo).OutputFileNameAfterConversion);
                            }
                            catch
                            {
                            }
                        }

                        CleanUpFolder(info.OutputFolder);
                    }

                    // Each active item is reset through ApplyItemStates with a value of 0.
                    ApplyItemStates(item, 0ul);
                }

                CleanUpFolder("");
            }

            UpdateControls();
            RefreshView();

            // buttonWasVisible is read again from the button after the controls update. The combo
            // box is enabled only while the action button is hidden.
            buttonWasVisible = actionButton2.Visible;
            SetComboBoxEnabled(!actionButton2.Visible);

            if (!buttonWasVisible)
            {
                int result = SysUtils.ActivateSystemSleep();
                Log.Debug(StringTable.Strings2.Get(10626) + result);
            }

            if (Log.IsDebugEnabled)
            {
                Log.Debug(StringTable.Strings2.Get(10690));
            }
        }

        private void StopActiveItems()
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(StringTable.Strings2.Get(10720));
            }

            // Matching items are first collected into a separate list, so CancelItem runs outside
            // the loop over downloadView.Items.
            IList<DliItem> activeItems = new List<DliItem>();

            foreach (DliItem item in downloadView.Items)
            {
                if (item.State == DliItem.ItemState.Downloading
                    || item.State == DliItem.ItemState.Paused
                    || item.State == DliItem.ItemState.Converting
                    || item.State == DliItem.ItemState.Processing)
                {
                    activeItems.Add(item);
                }
            }

            foreach (DliItem item in activeItems)
            {
                CancelItem(item, true);
            }

            // The download helper is stopped only after every active item has been cancelled.
            GetDownloadHelper().Stop();

            if (Log.IsDebugEnabled)
            {
                Log.Debug(StringTable.Strings2.Get(10754));
            }
        }
    }
}
