using System;
using System.Collections.Generic;
using System.Windows.Forms;

using AlnoZa.Process;
using AlnoZa.Utils;
using AlnoZa.VideoUtils;
using AlnoZa.AppFx;
using AlnoZa.Controls;
using AlnoZa.Controls.Dl2View;
using AlnoZa.TroubleShooter;
using AlnoZa.PInvoke;
using AlnoZa.SubscriptionMgr2;
using AlnoZa.MessageDialog;

using DownloadHelpers;

namespace RalveMex
{
    public partial class PlaylistForm : LocalizableForm, IPlaylist
    {
        private void ToggleSelectedItems(object sender, EventArgs e)
        {
            // Every item is flipped here, whatever its state, without the busy-item prompt.
            foreach (DliItem i in itemInfo.SubItems)
            {
                i.Checked = !i.Checked;
            }

            GetActivePlaylistControl().Refresh();

            UpdateVideosInfo();
        }

        private void SetItemsChecked(bool isChecked, bool selectedOnly = false)
        {
            DliItemInfo dliInfo;

            // Detaching the handler stops each programmatic change to Checked from firing
            // listView_ItemChecked again. It is attached again only after the refresh, so the
            // view's own updates do not fire it either.
            if (playlistView.CheckBoxes)
            {
                playlistView.ItemChecked -= new ItemCheckedEventHandler(listView_ItemChecked);
            }

            IList<DliItem> items;
            if (selectedOnly)
            {
                items = GetSelectedVideoItems();
            }
            else
            {
                items = itemInfo.SubItems;
            }

            foreach (DliItem i in items)
            {
                // TryPrepareItem may show a dialog for each busy item, so a bulk change can ask
                // several times. Skipped items keep the state set inside that call.
                if (!TryPrepareItem(i, out dliInfo))
                {
                    continue;
                }
                i.Checked = isChecked;
            }

            GetActivePlaylistControl().Refresh();

            if (playlistView.CheckBoxes)
            {
                playlistView.ItemChecked += new ItemCheckedEventHandler(listView_ItemChecked);
            }

            UpdateVideosInfo();

            UpdateWindowInformation();
        }

        /// <summary>
        /// Handler for button clicks inside the list
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Action delegate arguments</param>
        private void OnRowAction(object sender, RowActionEventArgs e)
        {
            DliItemInfo dliInfo;
            string filePath;

            switch (e.ActionType)
            {
                #region controls

                case ListItemActionType.PlayButtonClicked:
                    {
                        if (SharedTables.TryGetItemInfo(e.Item, out dliInfo))
                        {
                            // The converted file is preferred. If it does not exist, for example
                            // when conversion has not run, the downloaded file is played instead.
                            filePath = dliInfo.OutputFileNameAfterConversion;
                            if (!System.IO.File.Exists(filePath))
                            {
                                filePath = dliInfo.OutputFileNameAfterDownloading;
                            }
                            ShellWrapper.PlayFileWithAssociatedApplication(filePath);
                        }
                    }
                    break;
                case ListItemActionType.OutputFolderButtonClicked:
                    {
                        OpenItemFolder(e.Item);
                    }
                    break;
                case ListItemActionType.CheckClicked:
                    {
                        SetItemChecked(e.Item, (bool)e.Param);
                        UpdateWindowInformation();
                    }
                    break;
                case ListItemActionType.StartButtonClicked:
                    {
                        if (SharedTables.TryGetItemInfo(e.Item, out dliInfo))
                        {
                            startAction(currentItem, dliInfo.Id);
                        }
                    }
                    break;
                case ListItemActionType.LearnMoreButtonClicked:
                    {
                        if (learnMoreAction != null)
                            learnMoreAction(e.Item, 0);
                    }
                    break;
                case ListItemActionType.FormatButtonClicked:
                    {
                        ShowLoadFormatDialog(e.Item);
                    }
                    break;
                case ListItemActionType.PauseButtonClicked:
                    {
                        if (SharedTables.TryGetItemInfo(e.Item, out dliInfo))
                        {
                            if (pauseAction != null)
                                pauseAction(currentItem, dliInfo.Id);
                        }
                    }
                    break;

                #endregion controls
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns false if item doesn't contain dliInfo or is busy, finished, failed or cancelled.
        /// For a busy item the user is asked whether it should be dropped from the download.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="dliInfo"></param>
        /// <returns></returns>
        private bool TryPrepareItem(DliItem item, out DliItemInfo dliInfo)
        {
            if (!SharedTables.TryGetItemInfo(item, out dliInfo))
            {
                return false;
            }

            // A busy item is never toggled directly. It is paused first so it does not advance
            // while the dialog is open, and the user's answer alone decides its checked state.
            // Both answers return false, so callers never overwrite the checked state set here.
            if (item.State == DliItem.ItemState.Downloading || item.State == DliItem.ItemState.Converting || item.State == DliItem.ItemState.Paused)
            {
                bool wasPaused = item.State == DliItem.ItemState.Paused;

                // Only an item that was running is paused here, so that the resume below puts back
                // exactly the state it had before.
                if (!wasPaused && pauseAction != null)
                    pauseAction(currentItem, dliInfo.Id);

                string message = string.Format(StringTable.Strings2.Get(46578), Environment.NewLine, Environment.NewLine);
                if (MessageDialogHelper.AskYesNo(this, message))
                {
                    // Yes drops the item: it stays unchecked and is not resumed.
                    item.Checked = false;
                    return false;
                }

                // No keeps the item: a running item resumes, and one that was already paused stays
                // paused.
                if (!wasPaused && startAction != null)
                    startAction(currentItem, dliInfo.Id);

                item.Checked = true;
                return false;
            }

            // Finished, failed and cancelled items keep their checked state; only items not yet
            // started can be changed.
            if (item.State == DliItem.ItemState.Completed || item.State == DliItem.ItemState.Failed || item.State == DliItem.ItemState.Cancelled)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Changes the item's checked status
        /// </summary>
        /// <param name="item"></param>
        /// <param name="param"></param>
        private void SetItemChecked(DliItem item, bool param)
        {
            DliItemInfo dliInfo;
            if (TryPrepareItem(item, out dliInfo))
            {
                item.Checked = param;

                // A ready item checked while the playlist job runs joins that job at once. It
                // takes the job's paused state, so it does not start downloading while everything
                // else is paused.
                if (item.State == DliItem.ItemState.Ready && item.Checked && currentItem.IsInProgress)
                {
                    item.State = (currentItem.State == DliItem.ItemState.Paused ? DliItem.ItemState.Paused : DliItem.ItemState.Downloading);
                }
            }

            // This runs even when TryPrepareItem refused the change, so the duration and totals
            // are always recalculated.
            RefreshSelection(param);
        }

        private void RefreshSelection(bool isChecked)
        {
            // Duration is narrowed to int; any fractional part of the selected total is dropped.
            currentItem.Duration = (int)itemInfo.SelectedVideosDuration;

            bool hasActive = false;
            bool hasCompleted = false;

            // The scan ends once both kinds have been seen, because further items cannot change
            // either flag.
            foreach (DliItem i in itemInfo.SubItems)
            {
                if (i.IsInProgress)
                {
                    hasActive = true;
                }
                else if (i.State == DliItem.ItemState.Completed)
                {
                    hasCompleted = true;
                }

                if (hasActive && hasCompleted)
                {
                    break;
                }
            }

            // When the user unchecks and nothing is still in progress while some items are already
            // done, the whole playlist job is cancelled and the controls go back to their idle
            // state.
            if (!hasActive && !isChecked && hasCompleted)
            {
                if (cancelAction != null)
                    cancelAction(currentItem, 0);

                UpdateControlsState(false);
            }

            UpdateVideosInfo();
        }

        private void OnCheckAllClicked(object sender, EventArgs e)
        {
            SetItemsChecked(true, false);
        }

        private void OnUncheckAllClicked(object sender, EventArgs e)
        {
            SetItemsChecked(false, false);
        }

        private void OnCheckSelectedClicked(object sender, EventArgs e)
        {
            SetItemsChecked(true, false);
        }

        private void OnUncheckSelectedClicked(object sender, EventArgs e)
        {
            SetItemsChecked(false, false);
        }

        private void OnSearchTextChanged(object sender, EventArgs e)
        {
            // Locking on the search box keeps two UpdateSearchResults calls from overlapping. This
            // matters only when the event is raised from more than one thread.
            lock (searchBox)
            {
                UpdateSearchResults();
            }
        }

        private void OnSearchKeyPress(object sender, KeyPressEventArgs e)
        {
            // Backspace clears the whole search text rather than deleting a single character.
            if (e.KeyChar == '\b')
            {
                searchBox.Clear();
            }
        }

        private void OnSortById(object sender, EventArgs e)
        {
            SortItems(MediaFormatHelper.SortType.ById);
        }

        private void OnSortByTitle(object sender, EventArgs e)
        {
            SortItems(MediaFormatHelper.SortType.ByTitle);
        }

        private void OnSortByDuration(object sender, EventArgs e)
        {
            SortItems(MediaFormatHelper.SortType.ByDuration);
        }

        private void OnSortBySize(object sender, EventArgs e)
        {
            SortItems(MediaFormatHelper.SortType.BySize);
        }

        private void OnSortByUploadDate(object sender, EventArgs e)
        {
            SortItems(MediaFormatHelper.SortType.ByUploadDate);
        }

        private void OnCheckSelectedVideos(object sender, EventArgs e)
        {
            // Only the rows selected in the view are changed. The check-all and uncheck-all
            // buttons pass false and change every item.
            SetItemsChecked(true, true);
        }

        private void OnUncheckSelectedVideos(object sender, EventArgs e)
        {
            SetItemsChecked(false, true);
        }

        private bool HasFailedItems()
        {
            // The search returns as soon as it finds the first failed item. An empty list yields
            // false.
            foreach (DliItem i in itemInfo.SubItems)
            {
                if (i.State == DliItem.ItemState.Failed)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
