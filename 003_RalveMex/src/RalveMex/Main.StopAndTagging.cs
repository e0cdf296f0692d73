/*
 * Stops all download activity, copies tagging preferences onto each item's conversion settings,
 * asks the app extender whether to cancel, keeps the startup registry entry in step with the
 * auto-start preference, counts idle and queued items, and sets output folders. Each item in
 * downloadView carries a DliItemInfo in UserData. A playlist item holds sub-items, and each
 * sub-item's own DliItemInfo carries the ConvItem and ConversionInfo that the tagging methods read
 * and replace. Preferences are read through GetProvider() each time they are needed, so a change
 * applies at the next call. AssignConversionInfos hands a list back by position, and a playlist
 * takes one entry per sub-item.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AlnoZa.AppFx;
using System.IO;
using AlnoZa.Utils;
using AlnoZa.AppFxApi;
using System.Collections;
using AlnoZa.Controls;
using AlnoZa.DialogForms;
using AlnoZa.TroubleShooter;
using System.Runtime.CompilerServices;
using App.Native;
using DownloadHelpers;

namespace RalveMex
{
    public partial class Main : DvsMain
	{
		#region Main Methods

        /// <summary>
        /// Tears down a running session in a fixed order: set the flag, close the helpers, drop the
        /// converter tasks, stop the timer, abort the worker, stop and reset the queue, remove temp
        /// files, then reset the state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void StopDownloading()
        {
            if (Log.IsTraceEnabled)
            {
                Log.Trace("FormClosing()");
            }

            // Raised first, before any helper is closed or the worker aborted, so the flag is
            // already set while those steps run.
            stopRequested = true;

            #region close download helpers

            // Each of the two helpers and the converter is optional here, and a null one is
            // skipped.
            if (PrimaryHelper != null)
            {
                PrimaryHelper.Close();
            }

            if (SecondaryHelper != null)
            {
                SecondaryHelper.Close();
            }

            if (converter != null)
            {
                converter.removeAllTasks();
            }

            #endregion

            StopTimer(refreshTimer);

            // cancel current downloading thread
            if (workerThread != null && IsThreadAlive(workerThread))
            {
                // Aborted only when the thread exists and is still alive, so a finished or
                // never-created worker is left alone.
                AbortThread(workerThread);
            }

            // These three queue calls run only after any live worker thread has been aborted.
            StopQueue(downloadQueue);
            StartQueueWorker();
            ResetWorker(downloadQueue);

            #region clear temporary files

            // CreateDirectory follows the delete so the output folder exists for the next
            // download, whatever DeleteTempFiles did to it.
            DownloadUtilities.DeleteTempFiles(GetProvider().getString(Defs.PN.OutputFolder.ToString()), true);

            // fix output folder
            DownloadUtilities.CreateDirectory(GetProvider().getString(Defs.PN.OutputFolder.ToString()), true);

            #endregion

            ResetDownloadState();

            // The key returned by ActivateSystemSleep is kept only for the debug log below.
            int preventSleepKey = SysUtils.ActivateSystemSleep();

            Log.Debug(string.Format("Prevent Sleep key: {0}", preventSleepKey));
        }

        #endregion

        #region Conversion

        /// <summary>
        /// Copies the title, year and artwork preferences onto every ConversionInfo in the view. A
        /// playlist with a SubItems list has only its sub-items updated before the loop moves on. A
        /// playlist whose SubItems is null falls through and is handled like a single item. Entries
        /// without a ConvItem, or whose Info is not a ConversionInfo, are skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ApplyTagsToItems()
        {
            foreach (DliItem item in downloadView.Items)
            {
                if (item.IsMultiItem && (item.UserData as DliItemInfo).SubItems != null)
                {
                    DliItemInfo multiItemData = item.UserData as DliItemInfo;

                    foreach (DliItem sbi in multiItemData.SubItems)
                    {
                        DliItemInfo subItemData = sbi.UserData as DliItemInfo;

                        if (subItemData.ConvItem == null)
                        {
                            continue;
                        }

                        AlnoZa.Utils.ConversionInfo subInf = subItemData.ConvItem.Info as AlnoZa.Utils.ConversionInfo;

                        if (subInf == null)
                        {
                            continue;
                        }

                        // Title is the entry's own title when UseYTTitle is on, otherwise empty.
                        // Year is the current year as digits or empty. AttachPicture mirrors the
                        // AddArtwork preference.
                        subInf.Title = GetProvider().getBool(PreferenceKeys.UseYTTitle.ToString()) ? sbi.Title : "";
                        subInf.Year = GetProvider().getBool(Defs.PN.WriteCurrentYearToTags.ToString()) ? DateTime.Now.Year.ToString() : "";
                        subInf.AttachPicture = GetProvider().getBool(Defs.PN.AddArtwork.ToString());
                    }

                    continue;
                }

                DliItemInfo itemData = item.UserData as DliItemInfo;

                if (itemData.ConvItem == null)
                {
                    continue;
                }

                AlnoZa.Utils.ConversionInfo inf = itemData.ConvItem.Info as AlnoZa.Utils.ConversionInfo;

                if (inf != null)
                {
                    inf.Title = GetProvider().getBool(PreferenceKeys.UseYTTitle.ToString()) ? item.Title : "";
                    inf.Year = GetProvider().getBool(Defs.PN.WriteCurrentYearToTags.ToString()) ? DateTime.Now.Year.ToString() : "";
                    inf.AttachPicture = GetProvider().getBool(Defs.PN.AddArtwork.ToString());
                }
            }
        }

        /// <summary>
        /// Numbers the tracks of the ConversionInfos gathered from the whole view, in the order
        /// CollectConversionInfos returns them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void AssignTrackNumbers()
        {
            List<DliItem> items = new List<DliItem>();

            foreach (DliItem item in downloadView.Items)
            {
                items.Add(item);
            }

            TagsFormStateData tags;
            IList<AlnoZa.Utils.ConversionInfo> infos = CollectConversionInfos(items, out tags);

            int num = 1;

            foreach (AlnoZa.Utils.ConversionInfo inf in infos)
            {
                // With AutoNumberTracks on, three infos get 1, 2 and 3. With it off, every track
                // gets 1 and num stays at 1.
                inf.Track = GetProvider().getBool(Defs.PN.AutoNumberTracks.ToString()) ? num++ : 1;
            }
        }

        /// <summary>
        /// Gathers the ConversionInfo of each Completed or Ready item. A playlist contributes its
        /// checked sub-items instead of itself, and entries lacking a ConvItem or a ConversionInfo
        /// are skipped. The order follows convItems, then sub-item order. tagState stays null
        /// unless the list is exactly one playlist that has a ConvItem.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        IList<AlnoZa.Utils.ConversionInfo> CollectConversionInfos(IList<AlnoZa.Utils.DliItem> convItems, out TagsFormStateData tagState)
        {
            if (Log.IsDebugEnabled)
                Log.Debug("GetConversionInfos()");

            List<AlnoZa.Utils.ConversionInfo> result = new List<AlnoZa.Utils.ConversionInfo>();
            tagState = null;

            // if only one multiple item i.e. playlist
            if (convItems.Count == 1 && convItems[0].IsMultiItem && (convItems[0].UserData as DliItemInfo).ConvItem != null)
            {
                // That playlist's StateData is returned through tagState, with its three tagging
                // flags refreshed from the current preferences.
                tagState = (convItems[0].UserData as DliItemInfo).ConvItem.StateData;
                tagState.AutoNumberTracks = GetProvider().getBool(Defs.PN.AutoNumberTracks.ToString());
                tagState.UseYear = GetProvider().getBool(Defs.PN.WriteCurrentYearToTags.ToString());
                tagState.UseTitle = GetProvider().getBool(PreferenceKeys.UseYTTitle.ToString());
            }

            foreach (DliItem item in convItems)
            {
                // Items in any other state contribute nothing, so an empty list or one with no
                // Completed or Ready items yields an empty result.
                if (item.State == DliItem.ItemState.Completed || item.State == DliItem.ItemState.Ready)
                {
                    if (item.IsMultiItem)
                    {
                        foreach (DliItem currItem in (item.UserData as DliItemInfo).CheckedSubItems)
                        {
                            if ((currItem.UserData as DliItemInfo).ConvItem != null)
                            {
                                AlnoZa.Utils.ConversionInfo convInfo = (currItem.UserData as DliItemInfo).ConvItem.Info as AlnoZa.Utils.ConversionInfo;

                                if (convInfo != null)
                                {
                                    result.Add(convInfo);
                                }
                            }
                        }
                    }
                    else
                    {
                        if ((item.UserData as DliItemInfo).ConvItem != null)
                        {
                            AlnoZa.Utils.ConversionInfo convInfo = (item.UserData as DliItemInfo).ConvItem.Info as AlnoZa.Utils.ConversionInfo;

                            if (convInfo != null)
                            {
                                result.Add(convInfo);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Assigns conversion info to items
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void AssignConversionInfos(IList<AlnoZa.Utils.ConversionInfo> infos, TagsFormStateData tagState = null)
        {
            // Infos are handed out by position across the selected items. A playlist takes one per
            // sub-item and a single item takes one. Once infos runs out, the remaining items keep
            // their current Info. With three infos and a selection of a two-track playlist
            // followed by two single items, the tracks get infos 0 and 1, the first single gets 2,
            // and the second single is unchanged.
            if (Log.IsDebugEnabled)
                Log.Debug("SetConversionInfos()");

            int infoCount = 0;

            // infos must hold at least one entry, since its first element's AttachPicture is
            // stored as the artwork preference before any item is touched.
            GetProvider().set(PreferenceKeys.AddArtWork.ToString(), infos[0].AttachPicture);

            foreach (DliItem item in downloadView.SelectedItems)
            {
                if (item.IsMultiItem) // playlist
                {
                    foreach (DliItem currItem in (item.UserData as DliItemInfo).SubItems)
                    {
                        if (infoCount < infos.Count)
                        {
                            (currItem.UserData as DliItemInfo).ConvItem.Info = infos[infoCount];
                            infoCount++;
                        }
                    }

                    // Each playlist receives a new TagsFormStateData built from tagState instead
                    // of the caller's instance.
                    if (tagState != null)
                    {
                        (item.UserData as DliItemInfo).ConvItem.StateData = new TagsFormStateData(tagState);
                    }
                }
                else if (infoCount < infos.Count)
                {
                    (item.UserData as DliItemInfo).ConvItem.Info = infos[infoCount];
                    infoCount++;
                }
            }
        }

        #endregion

        #region Download

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IsCancelRequested(out bool result)
        {
            result = false;

            // The extender action runs before the check, so even a DummyExtender is invoked; for
            // that type the result stays false.
            appExtender.DoAction(Defs.ACT.OnMainAction, this, null, null, null);

            if (appExtender is DummyExtender)
                return;

            object val = appExtender.Get(Defs.PN.Cancel);
            // A missing Cancel value counts as not cancelled; otherwise it is unboxed as a bool.
            result = val != null && (bool)val;
        }

        #endregion

        #region registry management

        /// <summary>
        /// Brings the startup registry entry in line with the AutoStart preference, which defaults
        /// to false. It writes the program path when the preference is on and nothing is stored,
        /// and deletes the value when the preference is off and something is stored. The other two
        /// combinations change nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void UpdateStartupRegistry()
        {
            // read autostart key value
            string value = AlnoZa.Utils.Regedit.ReadString(false,
                Programs.STARTUP_REG_KEY, appAsmName, "");

            bool autoStart = GetProvider().Get(Defs.PN.AutoStart.ToString(), false);

            // register autostart if it is enabled but not registered yet
            if (string.IsNullOrEmpty(value) && autoStart)
            {
                Regedit startupKey = new Regedit(Programs.STARTUP_REG_KEY);
                startupKey.Open(true);
                // The stored value is the program's own path, as reported first by
                // GetCommandLineArgs.
                startupKey.SetValue(Id, Environment.GetCommandLineArgs()[0]);
            }

            // remove autostart if it is disabled but still registered
            if (!string.IsNullOrEmpty(value) && !autoStart)
            {
                Regedit ssoKey = new Regedit(Programs.STARTUP_REG_KEY);
                ssoKey.Open(true);
                ssoKey.DeleteValue(Id, false);
            }
        }

        #endregion

        #region Download Statistics

        /// <summary>
        /// Idle counts come from view items that are not in downloadQueue, and queued counts from
        /// every item in downloadQueue, each split into single and playlist items. For a view of
        /// three singles and one playlist, with one of the singles queued, the result is idle 2,
        /// queued 1, idle playlists 1, queued playlists 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        DownloadStatistics GetDownloadStatistics()
        {
            if (Log.IsDebugEnabled)
                Log.Debug("GetDownloadStatistics()");

            int idleCount = 0, idleMultiCount = 0, queuedCount = 0, queuedMultiCount = 0;

            // count items that are not in the queue
            foreach (DliItem item in downloadView.Items)
            {
                if (downloadQueue.Items.Contains(item)) continue;

                if (item.IsMultiItem)
                {
                    idleMultiCount++;
                }
                else
                {
                    idleCount++;
                }
            }

            // count items in the queue
            foreach (DliItem item in downloadQueue.Items)
            {
                if (item.IsMultiItem)
                {
                    queuedMultiCount++;
                }
                else
                {
                    queuedCount++;
                }
            }

            // The constructor takes the two single-item counts first and the playlist counts
            // after, not the order in which the locals are declared.
            return new DownloadStatistics(idleCount, queuedCount, idleMultiCount, queuedMultiCount);
        }

        #endregion

        #region Output Folder Functions

        /// <summary>
        /// Only a Ready item whose DliItemInfo can be read gets a folder; any other item returns
        /// unchanged. A playlist gets value joined with its cleaned title when
        /// CreateFolderForPlaylist is on, and every other item gets value itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetItemOutputFolder(DliItem e, string value)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(NativeInterop.GetResourceString(20678));
            }

            if (e.State != DliItem.ItemState.Ready)
                return;

            DliItemInfo itemData;

            if (!DownloadUtilities.TryGetItemInfo(e, out itemData))
                return;

            // safe sub-folder name for a playlist
            string subfolder = FileUtils.MakeSafeName(e.Title);
            // Characters from a resource string are trimmed off the end of the cleaned title
            // before it becomes a folder name.
            subfolder = subfolder.TrimEnd(NativeInterop.GetResourceString(20730).ToCharArray());

            string outFolder;

            if (e.IsMultiItem && GetProvider().getBool(PreferenceKeys.CreateFolderForPlaylist.ToString()))
            {
                outFolder = Path.Combine(value, subfolder);
            }
            else
            {
                outFolder = value;
            }

            // Called with the base folder, not the playlist sub-folder.
            GetDefaultOutputFolder2(value);

            itemData.OutputFolder = outFolder;

            if (e.IsMultiItem)
            {
                // set output folder for all sub-file
                foreach (DliItem item in itemData.SubItems)
                {
                    DliItemInfo subItemData;

                    // Sub-items whose info was not detected successfully, or whose info cannot be
                    // read, keep their previous output folder.
                    if (DownloadUtilities.TryGetItemInfo(item, out subItemData)
                        && subItemData.InfoDetectedSuccessfully)
                    {
                        subItemData.OutputFolder = itemData.OutputFolder;
                    }
                }
            }
        }

        #endregion
	}
}
