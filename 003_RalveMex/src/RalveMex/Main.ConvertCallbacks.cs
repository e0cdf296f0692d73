/*
 * Reacts to conversion and download callbacks for list items: conversion completion, conversion
 * failure and download failure. Each handler first re-enters itself on the UI thread through
 * Invoke, then finds the item by ID and, for a multi-item, the sub-item concerned. It updates the
 * item's state, error details and display, and deletes the downloaded file where the code calls
 * for it. For a multi-item, the parent is queued once its last checked sub-item finishes or fails.
 * Both conversion handlers call ProcessCompletedDownloads once AreAllItemsFinished reports true.
 */
using System;
using System.IO;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Utils;
using AlnoZa.VideoUtils;

namespace RalveMex
{
    public partial class Main : DvsMain
    {
		/// <summary>
		/// Called when conversion of an item finishes, possibly from a worker thread.
		/// </summary>
		private void HandleConvertCompleted(ulong itemID)
		{
			if (InvokeRequired)
			{
				// Invoke runs this same handler on the UI thread with the same itemID and waits
				// for it; the return keeps the body from also running on the calling thread.
				Invoke(new MediaConverter.OnCompletedEventHandler(HandleConvertCompleted), new object[1] { itemID });
				return;
			}
			DliItem videoItem;
			DliItem playlistItem;
			// videoItem is the entry whose CheckedSubItems holds playlistItem; if the ID is not
			// found, nothing happens.
			if (!TryFindItemWithSubItems(itemID, out videoItem, out playlistItem))
			{
				return;
			}
			DliItemInfo itemInfo = videoItem.UserData as DliItemInfo;
			if (videoItem.IsMultiItem)
			{
				if (GetProvider().GetBool(PrefNames.DownloadSubtitles.ToString()))
				{
					DownloadCaptions(playlistItem);
				}
				DliItemInfo itemInfo4 = playlistItem.UserData as DliItemInfo;
				playlistItem.State = DliItem.ItemState.Completed;
				FinalizeConvertedItem(playlistItem);
				// Unless SaveOriginalFiles is on, the pre-conversion download is deleted; a failed
				// delete is only logged and does not stop the handler.
				if (!GetProvider().GetBool(Defs.PN.SaveOriginalFiles.ToString()))
				{
					try
					{
						File.Delete(itemInfo4.OutputFileNameAfterDownloading);
					}
					catch (Exception ex)
					{
						Log.Debug($"downloadHelper_onConvertMediaItemCompleted - can't remove mp4 file - {itemInfo4.OutputFileNameAfterDownloading} - {ex.ToString()}");
					}
				}
				RefreshItem(playlistItem);
				int index = itemInfo.CheckedSubItems.IndexOf(playlistItem);
				// The parent is queued only when the finished sub-item is last in CheckedSubItems;
				// with three checked sub-items, only the one at index 2 queues it.
				if (index == itemInfo.CheckedSubItems.Count - 1)
				{
					QueueItem(videoItem);
				}
			}
			else
			{
				if (GetProvider().GetBool(PrefNames.DownloadSubtitles.ToString()))
				{
					DownloadCaptions(videoItem);
				}
				// Only single items add to processedItemCount; playlist sub-items never reach this
				// line.
				processedItemCount++;
				QueueItem(videoItem);
				videoItem.State = DliItem.ItemState.Completed;
				FinalizeConvertedItem(videoItem);
				RefreshItem(videoItem);
				if (!GetProvider().GetBool(Defs.PN.SaveOriginalFiles.ToString()))
				{
					try
					{
						File.Delete(itemInfo.OutputFileNameAfterDownloading);
					}
					catch (Exception ex)
					{
						Log.Debug($"downloadHelper_onConvertMediaItemCompleted - can't remove mp4 file - {itemInfo.OutputFileNameAfterDownloading} - {ex.ToString()}");
					}
				}
			}
			m_bShowOfferScreen = true;
			// Whichever completion leaves every item finished starts ProcessCompletedDownloads.
			if (AreAllItemsFinished())
			{
				ProcessCompletedDownloads();
			}
		}

		/// <summary>
		/// Records the converter's error code and message on the single item, or on the failing
		/// sub-item, and marks it Failed.
		/// </summary>
		private void HandleConvertFailed(ulong itemID, int errorCode)
		{
			if (InvokeRequired)
			{
				Invoke(new MediaConverter.OnErrorEventHandler(HandleConvertFailed), new object[2] { itemID, errorCode });
				return;
			}
			DliItem videoItem;
			DliItem playlistItem;
			if (!TryFindItemWithSubItems(itemID, out videoItem, out playlistItem))
			{
				return;
			}
			DliItemInfo itemInfo2 = videoItem.UserData as DliItemInfo;
			if (!videoItem.IsMultiItem)
			{
				itemInfo2.LastError = (uint)errorCode;
				// The message is looked up by code, falling back to the parser's general last
				// error when that lookup is empty.
				string lastErrorMessage = cParsingPage.GetLastError(itemInfo2.LastError);
				if (string.IsNullOrEmpty(lastErrorMessage))
				{
					lastErrorMessage = cParsingPage.GetLastError();
				}
				itemInfo2.LastErrorMessage = lastErrorMessage;
				setStatus(videoItem, itemInfo2.LastError, cParsingPage.GetLastError());
				videoItem.State = DliItem.ItemState.Failed;
			}
			else
			{
				DliItemInfo itemInfo = playlistItem.UserData as DliItemInfo;
				playlistItem.State = DliItem.ItemState.Completed;
				itemInfo.LastError = (uint)errorCode;
				string lastErrorMessage = cParsingPage.GetLastError(itemInfo.LastError);
				if (string.IsNullOrEmpty(lastErrorMessage))
				{
					lastErrorMessage = cParsingPage.GetLastError();
				}
				itemInfo.LastErrorMessage = lastErrorMessage;
				setStatus(playlistItem, itemInfo.LastError, cParsingPage.GetLastError());
				playlistItem.State = DliItem.ItemState.Failed;
				int index = itemInfo2.CheckedSubItems.IndexOf(playlistItem);
				// Here the last sub-item is judged by position in CheckedSubItems, as in the
				// completion path.
				if (index == itemInfo2.CheckedSubItems.Count - 1)
				{
					// A failure on the last checked sub-item queues the parent just as a
					// completion does.
					QueueItem(videoItem);
				}
			}
			if (IsPaused)
			{
				// Failure statistics are recorded here only while IsPaused is true.
				statistics_onConvertMediaItemFailed(errorCode);
			}
			if (AreAllItemsFinished())
			{
				ProcessCompletedDownloads();
			}
		}

		/// <summary>
		/// Download-failure callback; for a multi-item, subItemIndex selects the failing entry in
		/// SubItems and must lie within its range.
		/// </summary>
		private void HandleDownloadFailed(ulong itemID, int errorCode, uint subItemIndex)
		{
			if (InvokeRequired)
			{
				Invoke(new PlaylistDownloadHelper.OnErrorEventHandler(HandleDownloadFailed), new object[3] { itemID, errorCode, subItemIndex });
				return;
			}
			DliItem itemMain;
			if (!TryFindItemById(itemID, out itemMain))
			{
				return;
			}
			DliItemInfo itemInfo2 = itemMain.UserData as DliItemInfo;
			if (!itemMain.IsMultiItem)
			{
				itemInfo2.LastError = (uint)errorCode;
				// For a single item, an error message already stored is kept; a new one is looked
				// up only when none is set.
				if (string.IsNullOrEmpty(itemInfo2.LastErrorMessage))
				{
					string lastErrorMessage = cParsingPage.GetLastError(itemInfo2.LastError);
					if (string.IsNullOrEmpty(lastErrorMessage))
					{
						lastErrorMessage = cParsingPage.GetLastError();
					}
					itemInfo2.LastErrorMessage = lastErrorMessage;
				}
				setStatus(itemMain, itemInfo2.LastError, cParsingPage.GetLastError());
				itemMain.State = DliItem.ItemState.Failed;
				// The partial output file is deleted only when its name has been set; a failed
				// delete is logged with the exception.
				if (itemInfo2.OutputFileNameAfterDownloading.isValueSet())
				{
					try
					{
						File.Delete(itemInfo2.OutputFileNameAfterDownloading);
					}
					catch (Exception ex)
					{
						Log.Debug($"downloadHelper_onDownloadMediaItemFailed - can't remove file - {itemInfo2.OutputFileNameAfterDownloading}");
						Log.Debug(ex.ToString());
					}
				}
			}
			else
			{
				// subItemIndex is cast to int to index SubItems directly.
				DliItem item = itemInfo2.SubItems[(int)subItemIndex];
				DliItemInfo itemInfo = item.UserData as DliItemInfo;
				itemInfo.LastError = (uint)errorCode;
				if (string.IsNullOrEmpty(itemInfo2.LastErrorMessage))
				{
					string lastErrorMessage = cParsingPage.GetLastError(itemInfo.LastError);
					if (string.IsNullOrEmpty(lastErrorMessage))
					{
						lastErrorMessage = cParsingPage.GetLastError();
					}
					itemInfo.LastErrorMessage = lastErrorMessage;
				}
				setStatus(item, itemInfo.LastError, cParsingPage.GetLastError());
				item.State = DliItem.ItemState.Failed;
				if (itemInfo.OutputFileNameAfterDownloading.isValueSet())
				{
					try
					{
						File.Delete(itemInfo.OutputFileNameAfterDownloading);
					}
					catch (Exception ex)
					{
						Log.Debug($"downloadHelper_onDownloadMediaItemFailed - can't remove file - {itemInfo.OutputFileNameAfterDownloading}");
						Log.Debug(ex.ToString());
					}
				}
			}
			// This handler neither queues a parent item nor calls ProcessCompletedDownloads.
			if (IsPaused)
			{
				statistics_onDownloadMediaItemFailed(errorCode);
			}
		}
    }
}
