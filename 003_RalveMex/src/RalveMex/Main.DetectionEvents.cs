/*
 * Handles the download helper's events on the main form: detection finished, progress, download
 * speed, playlist finished and playlist entry done. Each handler that finds itself off the UI
 * thread re-invokes itself through InvokeOnControl with the same arguments and returns. On the UI
 * thread it finds the list item by id, and for playlists the entry by mId. Detection copies the
 * detected metadata onto the listed item or entry, applies a quality preset and may start the
 * download, write test logs or exit the application. The other handlers update progress, speed,
 * duration, size estimates and statistics.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using App.Native;
using DownloadHelpers;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Controls;
using AlnoZa.DialogForms;
using AlnoZa.Resources;
using AlnoZa.RockIdHelper;
using AlnoZa.Utils;
using TestResult = AlnoZa.TroubleShooter.Defs.TestResult;
using static AlnoZa.Utils.VssHelpers;
using AlnoZa.VideoUtils;
using TagAdapter;
using PN=AlnoZa.AppFxApi.Defs.PN;
namespace RalveMex
{
    public partial class Main : DvsMain
    {
		/// <summary>
		/// Runs when detection of one URL or one playlist entry ends. o carries the detected
		/// DliItem, whose fields are copied onto the item already shown in the list.
		/// </summary>
		private void OnDetectCompleted(ulong id, ulong mId, object o)
		{
			VideoDownloadHelper.OnDetectCompletedEventHandler onDetectCompletedEventHandler = null;
			// Worker-thread calls are re-posted to the UI thread with the same three arguments, so
			// every step below runs on the UI thread.
			if (InvokeRequired)
			{
				onDetectCompletedEventHandler = OnDetectCompleted;
				InvokeOnControl(this, onDetectCompletedEventHandler, new object[3] { id, mId, o });
				return;
			}
			DliItem dliItem3 = (DliItem)o;
			// Returns quietly when id and mId match no listed item, for example when the item was
			// removed before detection finished.
			if (!TryFindSubItem(id, mId, out DliItem dliItem, out DliItem dliItem2))
			{
				return;
			}
			if (o == null)
			{
				return;
			}
			WriteExtraDebugLogDBG(NativeInterop.GetResourceString(10754), dliItem);
			DliItemInfo dliItemInfo = dliItem.UserData as DliItemInfo;
			// For a playlist only the matched entry gets the detected metadata; the parent's
			// duration is recomputed from the selected videos.
			if (dliItem.IsMultiItem)
			{
				if (dliItem2 != null)
				{
					dliItem2.Duration = dliItem3.Duration;
					// A thumbnail already present is kept; the detected one only fills an empty
					// slot.
					if (dliItem2.Thumbnail == null && dliItem3.Thumbnail != null)
					{
						dliItem2.Thumbnail = dliItem3.Thumbnail;
					}
					if (!string.IsNullOrEmpty(dliItem3.ThumbnailUrl))
					{
						dliItem2.ThumbnailUrl = dliItem3.ThumbnailUrl;
						DownloadThumbnail(dliItem2);
					}
					dliItem2.Title = dliItem3.Title;
					dliItem2.User = dliItem3.User;
					dliItem2.State = DliItem.ItemState.Ready;
					// Playlist entries use the playlist's DefaultFormatForPlaylist, while single
					// items use the global desired-quality preference.
					DownloadUtilities.ApplyDesiredVideoQuality(presetCollection.Presets, dliItemInfo.DefaultFormatForPlaylist, dliItem2, GetProvider().getBool(PreferenceKeys.PreferMP4.ToString()));
					dliItem.Duration = (int)dliItemInfo.SelectedVideosDuration;
					if (!CommandLineHelper.AutoDownload)
					{
						WriteTestLog(dliItem2, TestResult.DetectionSuccess, false);
					}
					// When the entry's index equals GetDliItemCount minus one, the whole playlist
					// is flagged ready to download. For example, index 4 with a count of 5 sets
					// the flag.
					if (dliItemInfo.SubItems.IndexOf(dliItem2) == GetDliItemCount(dliItemInfo.SubItems) - 1)
					{
						dliItemInfo.ItemsReadyToDownload = true;
					}
					DownloadUtilities.UpdateEstimatedSize(dliItem, true);
				}
			}
			else
			{
				dliItem.Duration = dliItem3.Duration;
				dliItem.ThumbnailUrl = dliItem3.ThumbnailUrl;
				if (dliItem.Thumbnail == null && dliItem3.Thumbnail != null)
				{
					dliItem.Thumbnail = dliItem3.Thumbnail;
				}
				dliItem.Title = dliItem3.Title;
				dliItem.User = dliItem3.User;
				if (!string.IsNullOrEmpty(dliItem3.YTArtworkPath))
				{
					dliItem.YTArtworkPath = dliItem3.YTArtworkPath;
				}
				dliItemInfo.InfoDetectedSuccessfully = true;
				DownloadUtilities.ApplyDesiredVideoQuality(presetCollection.Presets, GetProvider().getInt(PN.DesiredVideoQuality.ToString()), dliItem, GetProvider().getBool(PreferenceKeys.PreferMP4.ToString()));
				// Stream definitions come from the detected item's info and are sorted with
				// streamDefComparer, so later format choice sees them in that order.
				dliItemInfo.StreamDefs = (dliItem3.UserData as DliItemInfo).StreamDefs;
				dliItemInfo.StreamDefs.Sort(streamDefComparer);
				dliItemInfo.OutputFolder = GetProvider().getString(PN.OutputFolder.ToString());
				dliItem.State = DliItem.ItemState.Ready;
				UpdateStartButtonState();
				UpdateEmptyListView();
				getBannerParamsAndShowBannerInThread(3000);
				bool hasCommandLineUrls = !string.IsNullOrEmpty(CommandLineHelper.Urls) || !string.IsNullOrEmpty(CommandLineHelper.UrlsFilePath);
				// The download starts at once in three cases: the auto-download preference is on,
				// command-line URLs were given together with the auto-download switch, or isBusy
				// is set. The output file index is assigned before processing.
				if (GetProvider().getBool(PreferenceKeys.AutoDownload.ToString()) || (hasCommandLineUrls && CommandLineHelper.AutoDownload) || isBusy)
				{
					AssignOutputFileIndex(dliItem);
					ProcessDownloadItem(dliItem);
				}
			}
			// Test logging and exit run only when command-line auto-download is off, and then only
			// for single items or the last playlist entry.
			if (!CommandLineHelper.AutoDownload)
			{
				if (!dliItem.IsMultiItem || dliItemInfo.SubItems.IndexOf(dliItem2) == GetDliItemCount(dliItemInfo.SubItems) - 1)
				{
					// Single items log DetectionSuccess and playlists log Success.
					TestResult testResult = ((!dliItem.IsMultiItem) ? TestResult.DetectionSuccess : TestResult.Success);
					if (CommandLineHelper.RemoveUrlAfterProcessing)
					{
						// When removal is requested, success is logged as true only if RemoveItems
						// does not throw; otherwise it is logged as false.
						try
						{
							RemoveItems(new List<DliItem> {dliItem});
							WriteTestLog(dliItem, testResult, true);
						}
						catch (Exception)
						{
							WriteTestLog(dliItem, testResult, false);
						}
					}
					else
					{
						WriteTestLog(dliItem, testResult, true);
					}
					// With the exit option set, the application closes once HasCompletedItems
					// returns false.
					if (!HasCompletedItems() && CommandLineHelper.Exit)
					{
						ExitApplication();
					}
				}
			}
			// Added-media statistics are reported only for single items not held in pendingItems.
			// With AdsReady the original URL is included.
			if (StatsReady && !pendingItems.Contains(dliItem) && !dliItem.IsMultiItem)
			{
				if (AdsReady)
				{
					ReportMediaItemAdded(dliItemInfo.UrlType, dliItemInfo.OriginalUrl);
				}
				else
				{
					ReportMediaItemAdded(dliItemInfo.UrlType);
				}
			}
			// Any extender other than DummyExtender receives the new total output size estimate.
			if (!(appExtender is DummyExtender))
			{
				appExtender.DoAction(AlnoZa.AppFxApi.Defs.ACT.UpdateSize, this, EstimateOutputSize(), null, null);
			}
		}

		/// <summary>
		/// progress is either a DownloadProgressData or a boxed double percentage.
		/// </summary>
		private void OnProgress(ulong id, ulong mId, object progress)
		{
			VideoDownloadHelper.OnProgressEventHandler onProgressEventHandler = null;
			if (InvokeRequired)
			{
				onProgressEventHandler = OnProgress;
				InvokeOnControl(this, onProgressEventHandler, new object[3] {id, mId, progress});
				return;
			}
			double num = 0.0;
			double dSpeed = 0.0;
			DownloadProgressData downloadProgressData = progress as DownloadProgressData;
			if (downloadProgressData != null)
			{
				num = downloadProgressData.dProgress;
				// The speed is divided by 1024, so 2048 becomes 2.0.
				dSpeed = downloadProgressData.dSpeed / 1024.0;
			}
			else
			{
				// Without DownloadProgressData, progress must be a boxed double for this unboxing
				// cast.
				num = (double)progress;
			}
			// Reports outside the range above 0 up to 100 are ignored, so 0 and values over 100
			// never move the progress.
			if (num <= 0.0 || num > 100.0)
			{
				return;
			}
			// No progress is applied while sessionButton is visible.
			if (IsControlVisible(sessionButton))
			{
				return;
			}
			if (!TryFindSubItem(id, mId, out DliItem dliItem, out DliItem dliItem2))
			{
				return;
			}
			if (dliItem.IsMultiItem && dliItem2 != null)
			{
				// Reports for a paused entry are dropped, so it stays Paused.
				if (dliItem2.State != DliItem.ItemState.Paused)
				{
					dliItem2.State = DliItem.ItemState.Downloading;
					dliItem2.Progress = (float)num;
					if (dSpeed > 0.0)
					{
						(dliItem2.UserData as DliItemInfo).DownloadSpeed = dSpeed;
					}
					// The parent's progress is recomputed by ConvertToFloat with the conversion
					// preference, written into its status text, and the parent is set to
					// Processing.
					float totalProgress = ConvertToFloat(dliItem, GetProvider().getBool(PreferenceKeys.ConversionNeeded.ToString()));
					dliItem.Progress = totalProgress;
					dliItem.Status = (string)FormatText(NativeInterop.GetResourceString(10790), totalProgress);
					dliItem.State = DliItem.ItemState.Processing;
				}
			}
			else if (!dliItem.IsMultiItem && dliItem.State != DliItem.ItemState.Paused)
			{
				dliItem.State = DliItem.ItemState.Downloading;
				dliItem.Progress = (float)num;
				if (dSpeed > 0.0)
				{
					(dliItem.UserData as DliItemInfo).DownloadSpeed = dSpeed;
				}
			}
			// Runs whenever the item was found, even if a paused state meant nothing above
			// changed.
			UpdateProgress(false);
		}

		/// <summary>
		/// Stores the reported speed on the playlist entry or on the single item; a playlist with
		/// no matching entry is left unchanged.
		/// </summary>
		private void OnCalcDownloadSpeed(ulong id, ulong mId, double speed)
		{
			VideoDownloadHelper.OnCalcDownloadSpeedEventHandler onCalcDownloadSpeedEventHandler = null;
			if (InvokeRequired)
			{
				onCalcDownloadSpeedEventHandler = OnCalcDownloadSpeed;
				InvokeOnControl(this, onCalcDownloadSpeedEventHandler, new object[3] {id, mId, speed});
				return;
			}
			if (!TryFindSubItem(id, mId, out DliItem dliItem, out DliItem dliItem2))
			{
				return;
			}
			if (dliItem.IsMultiItem && dliItem2 != null)
			{
				DliItemInfo dliItemInfo2 = dliItem2.UserData as DliItemInfo;
				dliItemInfo2.DownloadSpeed = speed;
			}
			else if (!dliItem.IsMultiItem)
			{
				DliItemInfo dliItemInfo = dliItem.UserData as DliItemInfo;
				dliItemInfo.DownloadSpeed = speed;
			}
		}

		/// <summary>
		/// When a playlist finishes, the parent's duration is set from the selected videos, it is
		/// flagged ready, and its size estimate is refreshed.
		/// </summary>
		private void OnPlaylistCompleted(ulong id)
		{
			VideoDownloadHelper.OnPlaylistCompletedEventHandler onPlaylistCompletedEventHandler = null;
			if (InvokeRequired)
			{
				onPlaylistCompletedEventHandler = OnPlaylistCompleted;
				InvokeOnControl(this, onPlaylistCompletedEventHandler, new object[1] { id });
				return;
			}
			if (!TryFindItemWithId(id, out DliItem dliItem) || !dliItem.IsMultiItem)
			{
				return;
			}
			DliItemInfo dliItemInfo = dliItem.UserData as DliItemInfo;
			dliItem.Duration = (int)dliItemInfo.SelectedVideosDuration;
			dliItemInfo.ItemsReadyToDownload = true;
			DownloadUtilities.UpdateEstimatedSize(dliItem, true);
			if (!StatsReady || pendingItems.Contains(dliItem) || dliItem.IsMultiItem)
			{
				return;
			}
			if (AdsReady)
			{
				ReportMediaItemAdded(dliItemInfo.UrlType, dliItemInfo.OriginalUrl);
			}
			else
			{
				ReportMediaItemAdded(dliItemInfo.UrlType);
			}
		}

		/// <summary>
		/// Runs as playlist entries finish. It reuses the playlist-completed delegate type because
		/// the signature matches.
		/// </summary>
		private void OnPlaylistItemDone(ulong id)
		{
			VideoDownloadHelper.OnPlaylistCompletedEventHandler onPlaylistCompletedEventHandler = null;
			if (InvokeRequired)
			{
				onPlaylistCompletedEventHandler = OnPlaylistItemDone;
				InvokeOnControl(this, onPlaylistCompletedEventHandler, new object[1] { id });
				return;
			}
			if (!TryFindItemWithId(id, out DliItem dliItem) || !dliItem.IsMultiItem)
			{
				return;
			}
			DliItemInfo obj = dliItem.UserData as DliItemInfo;
			dliItem.Duration = (int)obj.SelectedVideosDuration;
			obj.ItemsReadyToDownload = true;
			DownloadUtilities.UpdateEstimatedSize(dliItem, true);
			// The remaining steps run only once HasUnfinishedSubItems returns false.
			if (HasUnfinishedSubItems(dliItem))
			{
				return;
			}
			AddNewCheckedItemToDl2View(dliItem);
			if (!StatsReady)
			{
				return;
			}
			// Completed playlists report the URL and failed ones report LastError as an int; any
			// other state reports nothing.
			if (dliItem.State == DliItem.ItemState.Completed)
			{
				ReportMediaItemDownloadedWithUrl(obj.UrlType, obj.OriginalUrl);
			}
			else if (dliItem.State == DliItem.ItemState.Failed)
			{
				statistics_onDownloadMediaItemFailed((int)obj.LastError, obj.OriginalUrl);
			}
		}
    }
}
