/*
 * Manages the download list items of the main window, some of which are multi-items whose
 * DliItemInfo (kept in UserData) holds a list of child items in SubItems. Methods here release a
 * parent's children, pick the unfinished items that get the desired-quality preset, roll child
 * states into the parent's state, filter progress writes by state, and gather the finished video
 * files. They share downloadView.Items, downloadQueue and queuedItems; only sub-item release takes
 * the savedState2 lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using App.Native;
using DownloadHelpers;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Controls;
using AlnoZa.Presets;
using AlnoZa.Utils;
using AlnoZa.VideoUtils;

namespace RalveMex
{
    public partial class Main : DvsMain
    {
        #region Event handlers
        /// <summary>
        /// Holds the savedState2 lock for the whole release, so other code locking the same object
        /// waits until the children are handled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] private void RemoveItemSubItems(object sender)
        {
            Log.Debug(NativeInterop.GetResourceString(12884));
            lock (savedState2)
            {
                DliItem dli = sender as DliItem;
                if (dli != null)
                {
                    DliItemInfo tag = dli.UserData as DliItemInfo;
                    List<DliItem> tmp = new List<DliItem>();
                    // The loop walks a snapshot, so it is not affected if SubItems changes while
                    // children are disposed.
                    tmp.AddRange(tag.SubItems);

                    foreach (DliItem tmpDli in tmp)
                    {
                        // WaitOne(0) only polls the exit event without blocking, so shutdown stops
                        // the release between children.
                        if (appExitRequestedEvent.WaitOne(0))
                            break;

                        // If the parent has already left the view, the remaining children are left
                        // undisposed.
                        if (!downloadView.Items.Contains(dli))
                            break;

                        DisposeHelperObject(tmpDli);
                    }
                }
            }
            Log.Debug(NativeInterop.GetResourceString(12944));
        }
        #endregion

        #region Pruivate methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void QueueItemsForDownload()
        {
            // Every item not in a final state (Completed, Cancelled or Failed) gets the preset,
            // including paused or already running ones.
            List<DliItem> itemsToQueue = new List<DliItem>();
            foreach (DliItem dli in downloadView.Items)
            {
                if (dli.State == DliItem.ItemState.Completed)
                    continue;
                if (dli.State == DliItem.ItemState.Cancelled)
                    continue;
                if (dli.State == DliItem.ItemState.Failed)
                    continue;
                itemsToQueue.Add(dli);
            }

            int desiredVideoQuality = GetProvider().getInt(Defs.PN.DesiredVideoQuality.ToString());
            if (Log.IsDebugEnabled)
            {
                Log.Debug(string.Format(NativeInterop.GetResourceString(13286), desiredVideoQuality));
            }
            ApplyPresetToItems(itemsToQueue, desiredVideoQuality);
        }


        [MethodImpl(MethodImplOptions.NoInlining)] private void UpdateItemStatus(DliItem dli)
        {
            if (Log.IsDebugEnabled)
                Log.Debug(NativeInterop.GetResourceString(13148));

            // Items without a DliItemInfo are left untouched.
            if (!DownloadUtilities.TryGetItemInfo(dli, out DliItemInfo tag))
                return;

            //try to update state of parent
            if (dli.IsMultiItem)
            {
                // Only Completed, Ready, PreReady, Opening and Failed children are acted on;
                // children in any other state, such as Downloading, are not changed and count as
                // neither completed nor failed.
                bool bAnyCompleted = false;
                bool bAnyFailed = false;
                string status = "";
                List<DliItem>.Enumerator e = tag.SubItems.GetEnumerator();
                try
                {
                    while (e.MoveNext())
                    {
                        DliItem childDli = e.Current;

                        if (childDli.State == DliItem.ItemState.Completed)
                        {
                            bAnyCompleted = true;
                        }
                        else if (childDli.State == DliItem.ItemState.Ready
                            || childDli.State == DliItem.ItemState.PreReady
                            || childDli.State == DliItem.ItemState.Opening)
                        {
                            (childDli.UserData as DliItemInfo).StreamDefs = null;
                            // Children still waiting to start are cancelled and lose their stream
                            // definitions.
                            StampDownloadDate(childDli);
                            childDli.State = DliItem.ItemState.Cancelled;
                        }
                        else if (childDli.State == DliItem.ItemState.Failed)
                        {
                            DliItemInfo tag2 = childDli.UserData as DliItemInfo;
                            // With several failed children, the last one in list order sets the
                            // parent's error and status.
                            tag.LastError = tag2.LastError;
                            tag.LastErrorMessage = tag2.LastErrorMessage;
                            status = childDli.Status;
                            bAnyFailed = true;
                        }
                    }//while
                }
                finally
                {
                    e.Dispose();
                }

                // The failure status is copied only when no child completed; a partly successful
                // parent keeps its own status.
                if (!bAnyCompleted && bAnyFailed)
                    dli.Status = status;

                // One completed child makes the parent Completed; otherwise any failure makes it
                // Failed, else Cancelled. For example, children [Failed, Opening] turn the Opening
                // child Cancelled and the parent Failed.
                dli.State = bAnyCompleted
                    ? DliItem.ItemState.Completed
                    : (bAnyFailed ? DliItem.ItemState.Failed : DliItem.ItemState.Cancelled);

                if (bAnyCompleted)
                    StampDownloadDate(dli);
            }

            if (Log.IsDebugEnabled)
                Log.Debug(NativeInterop.GetResourceString(13208));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetItemProgress(DliItem dli, float progress, bool aggregateCompleted = false)
        {
            // An Opening item accepts progress only when it is a multi-item and the caller is not
            // passing an aggregate of completed children.
            if (dli.State == DliItem.ItemState.Downloading
                || dli.State == DliItem.ItemState.Converting
                || dli.State == DliItem.ItemState.Processing
                || (dli.State == DliItem.ItemState.Opening && dli.IsMultiItem && !aggregateCompleted))
            {
                // Progress is floored at 1: 0.4 is stored as 1, while 37.5 stays 37.5.
                dli.Progress = progress > 1 ? progress : 1;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateConversionProgress(DliItem dli)
        {
            float fConverting;

            if (!dli.IsMultiItem)
                return;

            // The ConversionNeeded preference is passed to ConvertToFloat; single items return
            // before this and keep their progress.
            fConverting = ConvertToFloat(dli, GetProvider().getBool(PreferenceKeys.ConversionNeeded.ToString()));

            // Progress is floored at 0, but the status text uses the value before flooring.
            dli.Progress = fConverting > 0 ? fConverting : 0;
            dli.Status = string.Format("Completed {0}%", fConverting);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] private void StartQueuedItems()
        {
            foreach (DliItem item in downloadView.Items)
            {
                // One item with the native flag set that is not paused is enough to return and
                // skip PauseProgress.
                if (IsNativeFlagSet(item)
                    && item.State != DliItem.ItemState.Paused)
                {
                    return;
                }
            }

            // Reached only when no flagged item is running, including when the list is empty.
            PauseProgress();
        }

        [MethodImpl(MethodImplOptions.NoInlining)] private bool IsPresetApplicable(Preset currentPreset)
        {
            int i;
            int nItems = downloadView.SelectedItems.Count;
            for (i = 0; i < nItems; i++)
            {
                DliItem dli = downloadView.SelectedItems[i];
                // Selected items that are already in the download queue are not checked against
                // the preset.
                if (downloadQueue.Items.Contains(dli))
                    continue;

                // A selected item without info makes the whole check fail at once, even if a later
                // item would match.
                if (!DownloadUtilities.TryGetItemInfo(dli, out var tag))
                    return false;

                // A multi-item matches if any child's info matches; a multi-item with null
                // SubItems is checked with its own info.
                if (dli.IsMultiItem && tag.SubItems != null)
                {
                    foreach (DliItem childItem in tag.SubItems)
                    {
                        if (DownloadUtilities.TryGetItemInfo(childItem, out tag))
                        {
                            if (MatchesPresetStreams(currentPreset, tag))
                                return true;
                        }
                    }
                }
                else if (MatchesPresetStreams(currentPreset, tag))//single item
                    return true;
            }
            // False when nothing is selected or no selected item matches.
            return false;
        }


        [MethodImpl(MethodImplOptions.NoInlining)] private IList<string> GetCompletedOutputFiles()
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug("Gathering completed files");
            }
            var sCheckStreamsFailedMsg = "Check video stream failed for file {0}";

            var outputFilesList = new List<string>();

            // Walking backwards means the returned list is in reverse queue order.
            for (int i = queuedItems.Count - 1; i >= 0; i--)
            {
                DliItem dli = queuedItems[i];
                // Only completed parents are read; a completed multi-item still contributes just
                // its completed children.
                if (dli.State == DliItem.ItemState.Completed
                    && DownloadUtilities.TryGetItemInfo(dli, out DliItemInfo tag))
                {
                    if (dli.IsMultiItem)
                    {
                        foreach (DliItem dli2 in tag.SubItems)
                        {
                            if (!DownloadUtilities.TryGetItemInfo(dli2, out DliItemInfo tag2))
                                continue;
                            if (dli2.State != DliItem.ItemState.Completed)
                                continue;
                            // Files that were moved or deleted after download are skipped
                            // silently, without a log entry.
                            if (!File.Exists(tag2.OutputFileNameAfterDownloading))
                                continue;
                            // Files without a video stream are left out of the list and only
                            // logged when debug is enabled.
                            if (!VideoFunctions.containsVideoStream(tag2.OutputFileNameAfterDownloading))
                            {
                                if (Log.IsDebugEnabled)
                                {
                                    Log.Debug(string.Format(sCheckStreamsFailedMsg, tag2.OutputFileNameAfterDownloading));
                                }
                                continue;
                            }

                            outputFilesList.Add(tag2.OutputFileNameAfterDownloading);
                        }//foreach
                    }
                    else
                    {
                        if (!File.Exists(tag.OutputFileNameAfterDownloading))
                            continue;
                        if (!VideoFunctions.containsVideoStream(tag.OutputFileNameAfterDownloading))
                        {
                            if (Log.IsDebugEnabled)
                            {
                                Log.Debug(string.Format(sCheckStreamsFailedMsg, tag.OutputFileNameAfterDownloading));
                            }
                            continue;
                        }
                        outputFilesList.Add(tag.OutputFileNameAfterDownloading);
                    }//else
                }//if (dli.State == DliItem.ItemState.Completed)
            }//for
            // The list may be empty; it is never null.
            return outputFilesList;
        }
        #endregion
    }//class
}
