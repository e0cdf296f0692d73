/*
 * Moves download items and their checked sub-items between queued, paused, resumed, cancelled and
 * removed states. It asks the downloader and converter to pause or drop work, then brings the item
 * states in line. Pause and resume by id act on one sub-item of a multi-item, or otherwise on the
 * item itself. Cancelling calls RemoveItem2 without its state update, then sets the final states,
 * stores them and refreshes the view.
 */
using System.IO;

using AlnoZa.AppFx;
using AlnoZa.Utils;

using DownloadHelpers;

namespace RalveMex
{
	public partial class Main : DvsMain
	{
		/// <summary>
		/// Only sub-items still Ready are enqueued; paused, completed or failed sub-items keep
		/// their state.
		/// </summary>
		void EnqueueItem(DliItem item)
		{
			if (Log.IsDebugEnabled) { Log.Debug("ActionStartDownload"); }
			item.State = DliItem.ItemState.Enqueued;
			if (item.IsMultiItem)
			{
				DliItemInfo itemInfo;
				if (SharedTables.TryGetItemInfo(item, out itemInfo) && itemInfo.SubItems != null)
				{
					foreach (DliItem subitem in itemInfo.CheckedSubItems)
					{
						if (subitem.State == DliItem.ItemState.Ready)
						{
							subitem.State = DliItem.ItemState.Enqueued;
						}
					}
				}
			}
		}

		void ActionPauseDownload(DliItem item)
		{
			if (Log.IsDebugEnabled)
			{
				Log.Debug("ActionPauseDownload");
			}
			int errorCode = GetDownloader().PauseItem(item);
			// States change only when the downloader returns 0; any other code leaves them
			// untouched.
			if (errorCode == 0)
			{
				UpdatePausedStates(item);
			}
		}

		void PauseSubItemById(DliItem item, ulong id)
		{
			DliItemInfo itemInfo;
			DliItem result;

			if (Log.IsDebugEnabled)
			{
				Log.Debug("ActionStartPauseDownload Downloading");
			}
			// Unless id is non-zero, the item info is found and the item is a multi-item, the call
			// falls through and acts on the item itself. A sub-item that isn't found or isn't
			// Downloading is left alone.
			if (id > 0 && SharedTables.TryGetItemInfo(item, out itemInfo) && item.IsMultiItem)
			{
				if (SharedTables.TryFindItemById(id, itemInfo.SubItems, out result) &&
					result.State == DliItem.ItemState.Downloading)
				{
					// Set before the downloader call, so the sub-item reads Paused even if
					// PauseItem returns an error.
					result.State = DliItem.ItemState.Paused;
					ActionPauseDownload(result);
				}
			}
			else if (item.State == DliItem.ItemState.Downloading)
			{
				item.State = DliItem.ItemState.Paused;
				ActionPauseDownload(item);
			}
		}

		void UpdatePausedStates(DliItem item)
		{
			if (Log.IsDebugEnabled)
			{
				Log.Debug("UpdatePausedStates");
			}
			if (item.State == DliItem.ItemState.Downloading ||
				item.State == DliItem.ItemState.Processing ||
				item.State == DliItem.ItemState.Enqueued)
			{
				item.State = DliItem.ItemState.Paused;
			}
			if (item.Kind != DliItem.ItemKind.Single)
			{
				DliItemInfo itemInfo;
				if (SharedTables.TryGetItemInfo(item, out itemInfo) && itemInfo.SubItems != null)
				{
					foreach (DliItem subitem in itemInfo.CheckedSubItems)
					{
						if (subitem.State == DliItem.ItemState.Downloading)
						{
							subitem.State = DliItem.ItemState.Paused;
						}
						else if (subitem.State == DliItem.ItemState.Enqueued)
						{
							// Queued sub-items that never started go back to Ready, so EnqueueItem
							// can queue them again.
							subitem.State = DliItem.ItemState.Ready;
						}
					}
				}
			}
		}

		void ResumeSubItemById(DliItem item, ulong id)
		{
			DliItemInfo itemInfo;
			DliItem result;

			if (Log.IsDebugEnabled)
			{
				Log.Debug("ActionStartPauseDownload Paused");
			}
			if (id > 0 && SharedTables.TryGetItemInfo(item, out itemInfo) && item.IsMultiItem)
			{
				if (SharedTables.TryFindItemById(id, itemInfo.SubItems, out result) &&
					result.State == DliItem.ItemState.Paused)
				{
					// Set before ResumeItem2 is called, matching the order used when pausing.
					result.State = DliItem.ItemState.Downloading;
					ResumeItem2(result);
				}
			}
			else if (item.State == DliItem.ItemState.Paused)
			{
				item.State = DliItem.ItemState.Downloading;
				ResumeItem2(item);
			}
		}

		void CancelItem(DliItem item, bool flag)
		{
			DliItemInfo itemInfo;

			if (Log.IsDebugEnabled)
			{
				Log.Debug("ActionStop");
			}
			if (!SharedTables.TryGetItemInfo(item, out itemInfo))
			{
				return;
			}
			// With false, completed parts keep their files and ApplyItemStates is skipped, since
			// the states are set below.
			RemoveItem2(item, false);
			if (item.IsMultiItem && itemInfo.SubItems != null && itemInfo.SubItems.Count > 0)
			{
				bool hasCompleted = false;
				// Walks all sub-items, not only checked ones; failed parts keep their Failed
				// state.
				foreach (DliItem subitem in itemInfo.SubItems)
				{
					if (subitem.State == DliItem.ItemState.Completed)
					{
						hasCompleted = true;
					}
					else if (subitem.State != DliItem.ItemState.Failed)
					{
						subitem.State = DliItem.ItemState.Cancelled;
						StoreItemState(subitem);
					}
				}
				// With three parts, one completed and two cancelled, the parent becomes Completed.
				item.State = hasCompleted ? DliItem.ItemState.Completed : DliItem.ItemState.Cancelled;
			}
			else
			{
				item.State = DliItem.ItemState.Cancelled;
			}
			StoreItemState(item);
			UpdateItemControls(item);
			downloadView.Refresh(true);
		}

		void RemoveItem2(DliItem item, bool updateStates = true)
		{
			if (Log.IsDebugEnabled) { Log.Debug("ActionRemove"); }
			GetDownloader().RemoveTask(item);

			if (item.IsMultiItem)
			{
				foreach (DliItem subitem in (item.UserData as DliItemInfo).CheckedSubItems)
				{
					if (subitem.State == DliItem.ItemState.Converting)
					{
						GetConverter().RemoveTask(subitem.UserData);
					}

					// Output files are deleted only for completed parts, and only on a full removal.
					if (updateStates && subitem.State == DliItem.ItemState.Completed)
					{
						// Delete errors are ignored so the remaining files are still tried.
						try
						{
							File.Delete((subitem.UserData as DliItemInfo).OutputFileNameAfterDownloading);
						}
						catch
						{ }

						try
						{
							File.Delete((subitem.UserData as DliItemInfo).OutputFileNameAfterConversion);
						}
						catch
						{ }
					}
				}

				// Runs after the parts' files are gone, so the folder may now be empty.
				DeleteEmptyDirectory((item.UserData as DliItemInfo).OutputFolder);
			}
			else
			{
				// Single items lose their output files even when updateStates is false, so
				// cancelling a single item deletes them.
				GetConverter().RemoveTask(item.UserData);

				try
				{
					File.Delete((item.UserData as DliItemInfo).OutputFileNameAfterDownloading);
				}
				catch
				{ }

				try
				{
					File.Delete((item.UserData as DliItemInfo).OutputFileNameAfterConversion);
				}
				catch
				{ }
			}

			if (updateStates)
			{
				ApplyItemStates(item, 0);
			}
		}
	}
}
