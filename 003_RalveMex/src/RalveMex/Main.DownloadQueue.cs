/*
 * Starts downloads for items in the download list, numbers their output file names, and undoes the
 * work on cancel. ProcessDownloadItem numbers items, applies tags and track numbers, then either
 * starts one given item or gathers every startable item. It checks free disk space and adds each
 * gathered item as a task to the download helper. CleanUpItemFiles reverses this for one item or
 * for all: it removes tasks, deletes output and temp files, resets item states, and calls
 * SysUtils.ActivateSystemSleep once the action button is hidden. The two numbering methods share
 * nextOutputFileIndex under fileIndexLock, so numbering continues from where the last call
 * stopped.
 */
namespace RalveMex
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using AlnoZa.AppFx;
    using AlnoZa.AppFxApi;
    using AlnoZa.Utils;
    using App.Native;
    using DownloadHelpers;

    public partial class Main : DvsMain
    {
        /// <summary>
        /// Stops the sending timer first, so each start of the timer gives one tick. It then closes
        /// the wait form and queues the URL held in statusTimer.Tag.
        /// </summary>
        private void OnStatusTimerTick(object sender, EventArgs e)
        {
            (sender as System.Windows.Forms.Timer).Stop();
            _pleaseWaitForm.CloseForm();

            // Tag is read with `as string`, so a null or non-string Tag gives null and nothing is
            // queued.
            string url = statusTimer.Tag as string;
            if (!string.IsNullOrEmpty(url))
            {
                QueueUrls(url, true, false, false, false, false);
            }
        }

        private void ProcessDownloadItem(DliItem itemToDownload)
        {
            Log.Info(NativeInterop.GetResourceString(12094));

            // When bAuthRequired is set, the proxy settings are refreshed only if
            // CheckProxy(false) returns true. Otherwise the method returns before any numbering or
            // queuing happens. When bAuthRequired is clear, neither call is made.
            if (bAuthRequired && CheckProxy(false))
            {
                UpdateProxySettings();
            }
            else if (bAuthRequired)
            {
                return;
            }

            LogItemDetails(NativeInterop.GetResourceString(12132), itemToDownload);
            LogCurrentPreset();

            // Items from the all-items pass are collected here. They reach the download helper
            // only after the disk-space check passes.
            List<DliItem> itemsToQueue = new List<DliItem>();
            // Numbering runs before the start checks. It therefore numbers every Ready or PreReady
            // item in the list, even when only one given item is then started.
            AssignOutputFileIndexes();

            if (GetProvider().getBool(Defs.PN.TagsEditingEnabled.ToString()))
            {
                ApplyItemTags();
            }
            AssignTrackNumbers();

            if (itemToDownload != null)
            {
                // A single item that fails CanStartItem ends the method here. The sleep and button
                // updates below are skipped.
                if (!CanStartItem(itemToDownload, true))
                    return;

                EnqueueDownload(itemToDownload);
            }
            else
            {
                bool anyItemStarted = false;
                foreach (DliItem item in downloadView.Items)
                {
                    // Items that fail CanStartItem are skipped without notice. Each item that
                    // passes has its sub-items enqueued, is added to pendingItems2, and has its
                    // progress updated before the disk check.
                    if (!CanStartItem(item, false))
                        continue;

                    EnqueueSubItems(item);
                    anyItemStarted = true;
                    pendingItems2.Add(item);
                    UpdateConversionProgress(item);
                    itemsToQueue.Add(item);
                }

                if (anyItemStarted)
                {
                    ulong requiredSpace;
                    // On a shortfall, the message shows the required size and the root of the
                    // output folder. CleanUpItemFiles(null) then removes every task and file, and
                    // the method returns. None of the gathered items reach the helper, although
                    // their sub-item and pending steps above have already run.
                    if (!HasEnoughDiskSpace(null, out requiredSpace))
                    {
                        ShowMessageBox(
                            FormatTextWithTwoArgs(
                                GetNotEnoughSpaceMessage().Replace(NativeInterop.GetResourceString(12152), NativeInterop.GetResourceString(12160)),
                                FormatSizeValue(requiredSpace, false),
                                GetDirectoryRootPath(getOutputFolder())),
                            GetInformationText(),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Asterisk);
                        CleanUpItemFiles(null);
                        return;
                    }

                    // The tasks are added while setSystemProxyLocker is held, so this step cannot
                    // overlap other code that holds the same lock.
                    lock (setSystemProxyLocker)
                    {
                        if (itemsToQueue.Count > 0)
                        {
                            foreach (DliItem item in itemsToQueue)
                            {
                                AddItemToDownloadQueue(item, false);
                            }
                        }
                    }
                }
            }

            // buttonWasVisible is set to true right below. Later calls therefore do not call
            // DeactivateSystemSleep again until CleanUpItemFiles resets the flag from
            // actionButton.Visible.
            if (!buttonWasVisible)
            {
                int sleepState = SysUtils.DeactivateSystemSleep();
                Log.Debug(NativeInterop.GetResourceString(12166) + sleepState);
            }

            buttonWasVisible = true;
            UpdateMenuStates();
            UpdateDownloadButtons();
            Log.Debug(NativeInterop.GetResourceString(12234));
        }

        /// <summary>
        /// Adds a Download-mode task for the item to the helper returned by CreateDownloadHelper,
        /// passing -1 as the last argument.
        /// </summary>
        private void AddItemToDownloadQueue(DliItem itemToConvert, bool unused = false)
        {
            CreateDownloadHelper().AddTask(itemToConvert, VideoDownloadHelper.Mode.Download, -1);
        }

        /// <summary>
        /// Gives each unnumbered Ready or PreReady item a file-name index, taken from
        /// nextOutputFileIndex. For example, with the counter at 5 and walking up from the bottom:
        /// a single item gets 5. A multi item with CheckedVideoCount 3 gets 6, and the counter
        /// moves to 9 and is saved.
        /// </summary>
        private void AssignOutputFileIndexes()
        {
            lock (fileIndexLock)
            {
                // When enumeration is off, no index or counter changes. Returning inside the lock
                // still releases it.
                if (!GetProvider().getBool(PreferenceKeys.EnumerateOutputFileNames.ToString())) return;

                int fileIndex = nextOutputFileIndex;

                // The walk runs from the last row to the first, so lower rows get lower numbers.
                for (int position = downloadView.Items.Count - 1; position >= 0; position--)
                {
                    DliItem item = downloadView.Items[position];
                    if (item.State == DliItem.ItemState.Ready || item.State == DliItem.ItemState.PreReady)
                    {
                        DliItemInfo infoItem = item.UserData as DliItemInfo;
                        // An index above zero counts as already assigned. Calling this method
                        // again leaves such items and the counter unchanged.
                        if (infoItem.IndexToAddToFileName > 0) continue;

                        if (item.IsMultiItem)
                        {
                            // With separate enumeration, a multi item gets 1 and does not advance
                            // the shared counter.
                            if (GetProvider().getBool(PreferenceKeys.SeparateEnumeration.ToString()))
                            {
                                infoItem.IndexToAddToFileName = 1;
                            }
                            else
                            {
                                infoItem.IndexToAddToFileName = fileIndex;
                                fileIndex += item.CheckedVideoCount;
                            }
                            // Sub-item indexes come from each sub-item's position in
                            // CheckedSubItems. With three checked sub-items they are 0, 1, 2, or
                            // 2, 1, 0 when reverse enumeration is on.
                            foreach (DliItem subItem in infoItem.CheckedSubItems)
                            {
                                (subItem.UserData as DliItemInfo).IndexToAddToFileName = GetProvider().getBool(PreferenceKeys.ReverseEnumeration.ToString())
                                        ? infoItem.CheckedSubItems.Count - infoItem.CheckedSubItems.IndexOf(subItem) - 1
                                        : infoItem.CheckedSubItems.IndexOf(subItem);
                            }
                        }
                        else
                        {
                            infoItem.IndexToAddToFileName = fileIndex++;
                        }
                    }
                }

                nextOutputFileIndex = fileIndex;
            }
        }

        /// <summary>
        /// Numbers one item by the same rules as AssignOutputFileIndexes. It does not check the
        /// item's state and does not skip an item that already has an index. Calling it on a
        /// numbered item gives that item a new index and advances the counter again.
        /// </summary>
        private void AssignOutputFileIndex(DliItem itemToConvert)
        {
            DliItem subItem;

            lock (fileIndexLock)
            {
                if (!GetProvider().getBool(PreferenceKeys.EnumerateOutputFileNames.ToString())) return;

                int fileIndex = nextOutputFileIndex;
                DliItemInfo infoItem = itemToConvert.UserData as DliItemInfo;
                if (itemToConvert.IsMultiItem)
                {
                    if (GetProvider().getBool(PreferenceKeys.SeparateEnumeration.ToString()))
                    {
                        infoItem.IndexToAddToFileName = 1;
                    }
                    else
                    {
                        infoItem.IndexToAddToFileName = fileIndex;
                        fileIndex += itemToConvert.CheckedVideoCount;
                    }
                    for (int i = 0; i < infoItem.CheckedSubItems.Count; i++)
                    {
                        subItem = infoItem.CheckedSubItems[i];
                        (subItem.UserData as DliItemInfo).IndexToAddToFileName = GetProvider().getBool(PreferenceKeys.ReverseEnumeration.ToString())
                                ? infoItem.CheckedSubItems.Count - infoItem.CheckedSubItems.IndexOf(subItem) - 1
                                : infoItem.CheckedSubItems.IndexOf(subItem);
                    }
                }
                else
                {
                    infoItem.IndexToAddToFileName = fileIndex++;
                }
                nextOutputFileIndex = fileIndex;
            }
        }

        /// <summary>
        /// A null item means cancel everything. A non-null item is handed to RemoveItemAndFiles
        /// alone.
        /// </summary>
        private void CleanUpItemFiles(DliItem itemToRemove)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(NativeInterop.GetResourceString(12272));
            }

            LogItemDetails(NativeInterop.GetResourceString(12302), itemToRemove);

            if (itemToRemove != null)
            {
                RemoveItemAndFiles(itemToRemove, true);
            }
            else
            {
                // Tasks are removed from both the download helper and the converter before any
                // file is deleted. The calling thread then waits one second.
                CreateDownloadHelper().RemoveAllTasks();
                CreateConverter().removeAllTasks();
                System.Threading.Thread.Sleep(1000);

                foreach (DliItem item in downloadView.Items)
                {
                    // Items without the native flag are left as they are, and their state is not
                    // reset either.
                    if (!IsNativeFlagSet(item))
                        continue;

                    if (!item.IsMultiItem)
                    {
                        // Each delete has its own try, and exceptions are discarded. One failed
                        // delete does not stop the other delete or the loop.
                        try
                        {
                            IOUtils.safe_delete((item.UserData as DliItemInfo).OutputFileNameAfterDownloading);
                        }
                        catch
                        {
                        }

                        try
                        {
                            IOUtils.safe_delete((item.UserData as DliItemInfo).OutputFileNameAfterConversion);
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        DliItemInfo infoItem = item.UserData as DliItemInfo;
                        foreach (DliItem subitem in infoItem.CheckedSubItems)
                        {
                            if (IsNativeFlagSet(subitem))
                            {
                                try
                                {
                                    IOUtils.safe_delete((subitem.UserData as DliItemInfo).OutputFileNameAfterDownloading);
                                }
                                catch
                                {
                                }

                                try
                                {
                                    IOUtils.safe_delete((subitem.UserData as DliItemInfo).OutputFileNameAfterConversion);
                                }
                                catch
                                {
                                }
                            }
                        }

                        // Temp files are cleared in each multi item's own folder with false. The
                        // configured output folder is cleared once at the end with true.
                        DownloadUtilities.DeleteTempFiles(infoItem.OutputFolder, false);
                    }

                    ResetItemState(item, 0);
                }

                DownloadUtilities.DeleteTempFiles(GetProvider().getString(Defs.PN.OutputFolder.ToString()), true);
            }

            UpdateMenuStates();
            UpdateDownloadButtons();
            // The flag is read after UpdateDownloadButtons, so it reflects the refreshed button.
            // The preset combo is enabled only while the button is hidden.
            buttonWasVisible = actionButton.Visible;
            SetPresetComboEnabled(!actionButton.Visible);

            if (!buttonWasVisible)
            {
                int sleepState = SysUtils.ActivateSystemSleep();
                Log.Debug(NativeInterop.GetResourceString(12314) + sleepState);
            }

            if (Log.IsDebugEnabled)
            {
                Log.Debug(NativeInterop.GetResourceString(12378));
            }
        }

        private void PauseActiveItems()
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(NativeInterop.GetResourceString(12408));
            }

            IList<DliItem> activeItems = new List<DliItem>();

            // Paused items count as active here, together with downloading, converting and
            // processing ones. They are collected first, so FinalizeItemState runs outside the
            // loop over downloadView.Items.
            foreach (DliItem currentItem in downloadView.Items)
            {
                if (currentItem.State == DliItem.ItemState.Downloading
                || currentItem.State == DliItem.ItemState.Paused
                || currentItem.State == DliItem.ItemState.Converting
                || currentItem.State == DliItem.ItemState.Processing)
                {
                    activeItems.Add(currentItem);
                }
            }

            foreach (DliItem currentItem in activeItems)
            {
                FinalizeItemState(currentItem, true);
            }

            // The download helper is stopped only after every active item has been finalized.
            CreateDownloadHelper().Stop();

            if (Log.IsDebugEnabled)
            {
                Log.Debug(NativeInterop.GetResourceString(12442));
            }
        }
    }
}
