/*
 * Handles the main window's item actions: resuming and pausing downloads, removing items, and
 * expanding a parsed playlist into video sub-items. Removing an item cancels its download,
 * detection and conversion tasks and drops it from the view, the queue and the pending lists.
 * RemoveItems is the batch entry point: it hides the view, calls RemoveItem for each item, then
 * restores the selection, the buttons, system sleep and the queue worker. A null item means "all"
 * in the resume, pause and batch-remove paths. AddPlaylistItems sets up conversion info through
 * InitConversionInfo, which fills an item only once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using AlnoZa.AppFxApi;
using AlnoZa.AppFx;
using AlnoZa.DialogForms;
using AlnoZa.Controls;
using AlnoZa.Utils;
using TestResult = AlnoZa.TroubleShooter.Defs.TestResult;
using AlnoZa.VideoUtils;
using AlnoZa.Resources;
using AlnoZa.Presets;
using App.Native;
using DownloadHelpers;

namespace RalveMex {
    public partial class Main : DvsMain {

		#region UI event handlers

		/// <summary>
		/// With a null item, every paused item in the view is resumed. Otherwise the given item is
		/// resumed only if it is paused, so calling this on a downloading item just refreshes the
		/// menus.
		/// </summary>
		private void ResumeItem2( DliItem e ) {
			if( Log.IsDebugEnabled ) {
				Log.Debug( "Main::OnStartProgress" );
			}
			LogItemDetails( "Continue task", e );
			if( e == null ) {
				foreach( DliItem item in downloadView.Items ) {
					if( item.State == DliItem.ItemState.Paused ) {
						ResumeDownload( item );
					}
				}
			}
			else if( e.State == DliItem.ItemState.Paused ) {
				ResumeDownload( e );
			}
			UpdateMenuStates();
			if( Log.IsDebugEnabled ) {
				Log.Debug( "Main::OnStartProgress ended" );
			}
		}

		/// <summary>
		/// Mirrors ResumeItem2: null pauses every downloading item, and a specific item is paused
		/// only while it is downloading. The download buttons are refreshed as well as the menus.
		/// </summary>
		private void PauseDownloadingItem( DliItem e ) {
			if( Log.IsDebugEnabled ) {
				Log.Debug( "Main::OnResetProgress" );
			}
			LogItemDetails( "Pause task", e );
			if( e == null ) {
				foreach( DliItem item in downloadView.Items ) {
					if( item.State == DliItem.ItemState.Downloading ) {
						PauseDownload( item );
					}
				}
			}
			else if( e.State == DliItem.ItemState.Downloading ) {
				PauseDownload( e );
			}
			UpdateMenuStates();
			UpdateDownloadButtons();
			if( Log.IsDebugEnabled ) {
				Log.Debug( "Main::OnResetProgress ended" );
			}
		}

		// remove item from list, converter and downloader
		private void RemoveItem(DliItem e, bool userCheck=false) {
			LogItemDetails("Remove item", e);
			DliItemInfo info = e.UserData as DliItemInfo;
			// A playlist still in the Opening state is being parsed, so parsing is stopped before
			// the item goes away.
			if (DownloadUtilities.TryGetItemInfo(e, out info) && e.Kind == DliItem.ItemKind.Playlist && e.State == DliItem.ItemState.Opening) {
				dlhpr.stopParsingPlaylist(null);
			}
			// The native resource is disposed only when the SaveCover preference is off.
			if (!GetProvider().getBool(PreferenceKeys.SaveCover.ToString())) {
				DisposeNativeResource(e);
			}
			ResetHelperState(e);

			// When userCheck is true, tasks are not removed one by one here; RemoveItems passes
			// true only after it has already cancelled all helper and converter tasks.
			if (!userCheck) {
				if (!CreateDownloadHelper().IsFinished)
				{
					CreateDownloadHelper().RemoveTask(e, false);
				}
				if (!CreateDetectHelper().IsFinished) {
					CreateDetectHelper().RemoveTask(e, false);
				}
				if (!CreateConverter().isFinished) {
					// For a multi-item, the converter tasks are keyed by each checked sub item's
					// UserData, so they are removed in one call and the converter is then started
					// again.
					if (e.IsMultiItem) { // remove conversion of all checked sub items
						var toRemove = new List<object>();
						foreach (DliItem item in info.CheckedSubItems) {
							toRemove.Add(item.UserData);
						}
						CreateConverter().removeTasks(toRemove);
						CreateConverter().start();
					}
					else {
						CreateConverter().removeTask(e.UserData);
					}
				}
			}

			if (e.State == DliItem.ItemState.Opening) {
				StopPlaylistParsing(e);
			}
            downloadView.Items.Remove(e, userCheck);
			downloadView.Refresh(true);

			downloadQueue.Items.Remove(e);
			downloadQueue.ItemsSnapshot.Remove(e);
			// The queue's current item is reset to the last remaining queue item, or to null when
			// the queue is empty. If the result is no longer in the view, it is cleared to null.
			QueueDownloadItem(downloadQueue, GetDliItemCount(downloadQueue.Items) == 0 ? null : downloadQueue.Items[GetDliItemCount(downloadQueue.Items) - 1]);
			if (!downloadView.Items.Contains((DliItem)GetQueuedItems(downloadQueue))) {
				QueueDownloadItem(downloadQueue, null);
			}
			// The item is also dropped from the three tracking lists.
			pendingItems2.Remove(e);
			queuedItems.Remove(e);
			pendingItems.Remove(e);

			// If downloading has finished and convert-after-download is on, conversions may still
			// be waiting, so the converter is started for them.
			if (CreateDownloadHelper().IsFinished && IsProgramSupported()
				&& GetProvider().getBool(PreferenceKeys.ConversionAfterDownload.ToString())
				&& CreateConverter().isQueuedTasks()) {
				CreateConverter().start();
			}
		}

		private void RemoveItems(System.Collections.Generic.IList<DliItem> itemsToRemove) {
			Log.Debug("Main::OnRemoveTaskFromQueue");
			// A null list means remove everything: the tasks of both helpers and the converter are
			// cancelled up front. tasksCancelled later tells RemoveItem to skip removing tasks per
			// item.
			bool tasksCancelled = itemsToRemove == null;
			if (itemsToRemove == null) {
				LogItemDetails("Remove all items from queue", null);
				// cancel all tasks
				if (!CreateDownloadHelper().IsFinished) {
					CreateDownloadHelper().RemoveAllTasks();
				}
				if (!CreateDetectHelper().IsFinished) {
					CreateDetectHelper().RemoveAllTasks();
				}
				if (!CreateConverter().isFinished) {
					CreateConverter().removeAllTasks();
				}
				// Items still in the download queue are kept; only view items outside the queue
				// are removed.
				itemsToRemove = new List<DliItem>();
				foreach (DliItem item in downloadView.Items) {
					if (!downloadQueue.Items.Contains(item)) {
						itemsToRemove.Add(item);
					}
				}
			}

			if (itemsToRemove.Count == 0) {
				return;
			}

			// The index of the last item to remove is saved when several items go, or when the
			// single item is selected, so a neighbour can be selected afterwards. For example,
			// removing indexes 3 and 5 from 6 items leaves 4, so index 5 is clamped to 3.
			int selectIndex = -1;
			if (itemsToRemove.Count > 1 || downloadView.SelectedItems.Contains(itemsToRemove[0])) {
				selectIndex = downloadView.Items.IndexOf(itemsToRemove[itemsToRemove.Count - 1]);
			}

			// Display is suspended during the loop and refreshed once afterwards.
			downloadView.ShowItems(false);
			foreach (DliItem item in itemsToRemove) {
				RemoveItem(item, tasksCancelled);
			}
			downloadView.ShowItems(true);
			downloadView.Refresh(true);

			// A focused view keeps its focused row selected; otherwise the saved index is used.
			if (downloadView.Focused && downloadView.FocusedIndex >= 0) {
				downloadView.SelectItem(downloadView.Items[downloadView.FocusedIndex]);
			} else if (downloadView.Items.Count != 0 && selectIndex >= 0) {
				if (selectIndex >= downloadView.Items.Count) {
					selectIndex = downloadView.Items.Count - 1;
				}
				downloadView.SelectItem(downloadView.Items[selectIndex]);
			}

			UpdateDownloadButtons();

			// When the action button is hidden, system sleep is allowed again and its result code
			// is logged.
			buttonWasVisible = actionButton.Visible;
			if (!buttonWasVisible) {
				int result = SysUtils.ActivateSystemSleep();
				Log.Debug("Activate system sleep: " + result);
			}

            SwitchDownloadConvertButtonsState();
			StartQueueWorker();

			// With an empty view, the idle timer is started; its tick turns the timer off and
			// collects garbage.
			if (downloadView.Items.Count == 0) {
				idleTimer.Enabled = true;
			}
			GC.Collect();
			Log.Debug("Main::OnRemoveTaskFromQueue ended");
		}

		private void OnIdleTimerTick(object e, EventArgs m) {
            SetTimerEnabled(e as System.Windows.Forms.Timer, false);
            CollectGarbage();
		}

		/// <summary>
		/// Removes the item with the given id from the view only, leaving helpers, converter and
		/// queues untouched; unknown ids are ignored.
		/// </summary>
		private void RemoveItemById( ulong e ) {
			if (Log.IsDebugEnabled) {
				Log.Debug("before getItemForId");
			}
			DliItem item = null;
			if (TryFindItemById(e,out item)) {
                downloadView.Items.Remove(item, false);
                SwitchDownloadConvertButtonsState();
            }
        }

		/// <summary>
		/// Gives the item a ConversionItem built from tag preferences unless it already has one, so
		/// repeated calls keep earlier settings. UserData is used straight from an as-cast, so it
		/// is expected to be a DliItemInfo.
		/// </summary>
		private void InitConversionInfo(DliItem e) {
			if ((e.UserData as DliItemInfo).ConvItem != null) {
				return;
			}
			ConversionInfo info = new ConversionInfo();
			// Year is the current year or empty, the track starts at 1, and the title copies the
			// item title only when the preference asks for it.
			info.Year = GetProvider().getBool(Defs.PN.WriteCurrentYearToTags.ToString()) ? DateTime.Now.Year.ToString() : "";
			info.Track = 1;
			info.Comment = GetProvider().getString(Defs.PN.DefaultComment.ToString());
			info.Title = GetProvider().getBool(PreferenceKeys.UseYTTitle.ToString()) ? e.Title : "";
			info.AttachPicture = GetProvider().getBool(Defs.PN.AddArtwork.ToString());
			TagsFormStateData stateData = new TagsFormStateData();
			ConversionItem convItem = new ConversionItem("", "", info, (TrackSet)null, stateData);
			(e.UserData as DliItemInfo).ConvItem = convItem;
		}

		private void AddPlaylistItems(DliItem e, IList<string> urls, Image thumbnail) {
			DliItemInfo info;
			if (!DownloadUtilities.TryGetItemInfo(e, out info)) {
				return;
			}
			int prefVideoFormat = GetProvider().getInt(Defs.PN.DesiredVideoQuality.ToString());
			info.DefaultFormatForPlaylist = prefVideoFormat;
			string folderName = FileUtils.MakeSafeName(e.Title);
			// The folder name is the safe form of the playlist title, with the characters of a
			// resource string trimmed from its end. It becomes a subfolder of the output folder
			// only when the per-playlist folder preference is on.
			folderName = folderName.TrimEnd(NativeInterop.GetResourceString(12850).ToCharArray());
			info.OutputFolder = GetProvider().getBool(PreferenceKeys.CreateFolderForPlaylist.ToString())
				? Path.Combine(GetProvider().getString(Defs.PN.OutputFolder.ToString()), folderName)
				: GetProvider().getString(Defs.PN.OutputFolder.ToString());
			InitConversionInfo(e);
			DliItemInfo parentInfo = (DliItemInfo)e.UserData;
			for (int i = 0; i < urls.Count; i++) {
				string line = urls[i];
				// Each line is split on a resource-string separator into fields: id or url, title,
				// duration and thumbnail.
				List<string> separators = new List<string>() { NativeInterop.GetResourceString(12858) };
				List<string> parts = new List<string>(line.Split(separators.ToArray(), StringSplitOptions.None));
				DliItem item = new DliItem(DliItem.ItemKind.Video);
				// For these url types the first field is used as the url directly; for all other
				// types it is turned into a video url through yt.
				if (parentInfo.UrlType == 7602 || parentInfo.UrlType == 7701 || parentInfo.UrlType == 7110) {
					item.Url = parts[0];
				}
				else {
					item.Url = yt.makeVideoUrl(parts[0], false);
				}
				if (parts.Count > 1) {
					item.Title = parts[1];
				}
				int duration;
				// Duration is set only when the field parses as a positive integer, so "0" or text
				// leaves the default.
				if (parts.Count > 2 && int.TryParse(parts[2], out duration) && duration > 0) {
					item.Duration = duration;
				}
				if (parts.Count > 3) {
					// A thumbnail field that starts with one resource string gets another resource
					// string prefixed.
					item.ThumbnailUrl = (parts[3].StartsWith(NativeInterop.GetResourceString(12864)) ? NativeInterop.GetResourceString(12870) : "") + parts[3];
				}
				item.State = DliItem.ItemState.Ready;
				item.Thumbnail = null;
				// Each sub-item starts checked and marked as already detected, shares the
				// playlist's output folder, and carries a 1-based index and the parent id.
				DliItemInfo itemInfo = new DliItemInfo(0u, (List<DliItem>)null);
				item.UserData = itemInfo;
				item.Checked = true;
				itemInfo.BelongsToPlaylist = true;
				itemInfo.FullDownloadMode = true;
				itemInfo.InfoDetectedSuccessfully = true;
				itemInfo.OutputFolder = info.OutputFolder;
				itemInfo.VideoIndex = i + 1;
				itemInfo.ParentId = info.Id;
				info.AddSubItem(item);
				InitConversionInfo(item);
			}
			// All sub-items start checked, so the checked count equals the video count.
			e.VideoCount = info.SubItems == null ? 0 : info.SubItems.Count;
			e.CheckedVideoCount = e.VideoCount;
			e.Duration = (int)info.SelectedVideosDuration;
			(e.UserData as DliItemInfo).ItemsReadyToDownload = false;

			// RemoveItemSubItems runs on a new thread with the playlist item as its argument.
			Thread worker = new Thread(new ParameterizedThreadStart(RemoveItemSubItems));
			worker.Start(e);
			// In test-log mode with the fast option, detection is not queued and a success result
			// is logged. If removal is requested, the item is removed first, and false is logged
			// if that throws. The app exits when no completed items remain and exit was requested.
			if (GetProvider().get<int>(PreferenceKeys.EnableTestLogs.ToString(), 0) == 1 && CommandLineHelper.Fast) {
				TestResult result = TestResult.DetectionSuccess;
				if (CommandLineHelper.RemoveUrlAfterProcessing) {
					try {
						RemoveItems(new List<DliItem>() { e });
						WriteTestLog(e, result, true);
					}
					catch (Exception) {
						WriteTestLog(e, result, false);
					}
				}
				else {
					WriteTestLog(e, result, true);
				}
				if (!HasCompletedItems() && CommandLineHelper.Exit) {
					Application.Exit();
				}
			}
			else {
				// Otherwise each sub-item is queued for detection.
				foreach (DliItem subItem in info.SubItems) {
					CreateDetectHelper().AddTask(subItem, VideoDownloadHelper.Mode.Detect, -1);
				}
			}
		}
		#endregion
    }
}
