/*
 * Backs the check, sort, search and per-row button handlers of a playlist form that lists the
 * sub-items of a download item. Each bulk check handler funnels every item through CanActOn, which
 * filters out finished items and may pause, prompt about and resume ones still running. It then
 * redraws the active list and refreshes the summary and button state. SetItemChecked and
 * RefreshSummary push the checked set back into currentItem: its duration, possibly its queued or
 * paused state, and a completion callback once nothing is left active.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AlnoZa.AppFx;
using AlnoZa.Controls;
using AlnoZa.SlibPinv;
using AlnoZa.SubscriptionMgr2;
using AlnoZa.Utils;
using AlnoZa.VideoUtils;
using Localizer = AlnoZa.Resources.Localizer;
using RalveMex;
using Newtonsoft.Json;
using DownloadHelpers;
using App.Native;

namespace RalveMex
{
	public partial class PlaylistForm : LocalizableForm, IPlaylist
	{
        /// <summary>
        /// Walks every sub-item rather than only the visible rows, so hidden items are inverted
        /// too, unlike CheckAllVisible.
        /// </summary>
        private void InvertChecks(object sender, EventArgs e) {
            foreach (DliItem item in playlistInfo.SubItems) {
                if (CanActOn(item)) {
                    item.Checked = !item.Checked;
                }
            }
            RefreshControl(ActiveListControl);
            UpdateVideosInfo();
            UpdateCheckButtons();
        }

        private void CheckAllVisible(object sender, EventArgs e) {
            // Only rows currently in downloadListView are checked, so items filtered out of view
            // keep their state.
            foreach (DliItem item in downloadListView.Items) {
                if (CanActOn(item)) {
                    item.Checked = true;
                }
            }
            RefreshControl(ActiveListControl);
            UpdateVideosInfo();
            UpdateCheckButtons();
        }

        private void SetItemsChecked(bool check, bool selectedOnly = false) {
            // The skin list's checked handler is detached while items change so it does not fire
            // once per item. It is reattached only after RefreshControl, and both steps use the
            // same visibility test.
            if (IsWidgetVisible(skinListView)) {
                UnsubscribeItemChecked(skinListView, new ItemCheckedEventHandler(OnSkinListItemChecked));
            }

            // With selectedOnly the selected rows are used; otherwise every sub-item is, including
            // hidden ones.
            IList<DliItem> items = selectedOnly                ? GetSelectedVideoItems()                : playlistInfo.SubItems;

            foreach (DliItem item in items) {
                if (CanActOn(item)) {
                    item.Checked = check;
                }
            }

            RefreshControl(ActiveListControl);

            if (IsWidgetVisible(skinListView)) {
                SubscribeItemChecked(skinListView, new ItemCheckedEventHandler(OnSkinListItemChecked));
            }
            UpdateVideosInfo();
            UpdateCheckButtons();
        }

        private void OnRowAction(object sender, Dl2View.RowActionEventArgs e) {
            DliItemInfo info;
            switch (e.ActionType) {
                // removeAction is null-checked before being called with the row and 0.
                case ListItemActionType.LearnMoreButtonClicked:
                    if (removeAction != null) {
                        removeAction(e.Item, 0ul);
                    }
                    break;
                case ListItemActionType.CheckClicked:
                    SetItemChecked(e.Item, (bool)e.Param);
                    UpdateCheckButtons();
                    break;
                case ListItemActionType.FormatButtonClicked:
                    ShowFormatMenu(e.Item);
                    break;
                case ListItemActionType.PlayButtonClicked:
                    // The converted output is preferred. If no file exists at that path, the
                    // downloaded file name is passed instead.
                    if (DownloadUtilities.TryGetItemInfo(e.Item, out info)) {
                        string fileName = info.OutputFileNameAfterConversion;
                        if (!FileExistsAt(fileName)) {
                            fileName = info.OutputFileNameAfterDownloading;
                        }
                        ReleaseHelperObject(fileName);
                    }
                    break;
                case ListItemActionType.OutputFolderButtonClicked:
                    OpenItemOutput(e.Item);
                    break;
                case ListItemActionType.StartButtonClicked:
                    if (DownloadUtilities.TryGetItemInfo(e.Item, out info)) {
                        // The action receives currentItem, the parent, together with this row's
                        // Id, not the row itself.
                        startAction(currentItem, info.Id);
                    }
                    break;
                case ListItemActionType.PauseButtonClicked:
                    if (DownloadUtilities.TryGetItemInfo(e.Item, out info) && pauseAction != null) {
                        pauseAction(currentItem, info.Id);
                    }
                    break;
            }
        }

        /// <summary>
        /// Has side effects as well as a result. For a downloading or converting item it calls
        /// pauseAction, then builds a question for HelperCompareObjects. If that returns true the
        /// item is unchecked; otherwise a running item is resumed via startAction and stays
        /// checked. Either way it returns false, so callers never override the item's Checked
        /// value. Completed, failed and cancelled items, and items with no info, also return false.
        /// Any other state returns true.
        /// </summary>
        private bool CanActOn(DliItem item) {
            DliItemInfo info;
            if (!DownloadUtilities.TryGetItemInfo(item, out info)) {
                return false;
            }
            if (item.State == DliItem.ItemState.Downloading
                || item.State == DliItem.ItemState.Converting
                || item.State == DliItem.ItemState.Paused) {
                // A paused item is neither paused again nor resumed; only its Checked flag is set.
                bool paused = item.State == DliItem.ItemState.Paused;
                if (!paused && pauseAction != null) {
                    pauseAction(currentItem, info.Id);
                }
                string question = (string)FormatTextPair(NativeInterop.GetResourceString(44196), GetUrlProcessingString(), GetStopProcessQuestion());
                if (HelperCompareObjects(this, question)) {
                    item.Checked = false;
                    return false;
                }
                if (!paused && startAction != null) {
                    startAction(currentItem, info.Id);
                }
                item.Checked = true;
                return false;
            }
            if (item.State == DliItem.ItemState.Completed
                || item.State == DliItem.ItemState.Failed
                || item.State == DliItem.ItemState.Cancelled) {
                return false;
            }
            return true;
        }

        private void SetItemChecked(DliItem item, bool check) {
            if (CanActOn(item)) {
                item.Checked = check;
                // A newly checked Ready item joins the parent's run when HelperCheckObject accepts
                // currentItem. It becomes Paused if the parent is paused, otherwise Queued.
                if (item.State == DliItem.ItemState.Ready && item.Checked && HelperCheckObject(currentItem)) {
                    item.State = currentItem.State == DliItem.ItemState.Paused        ? DliItem.ItemState.Paused        : DliItem.ItemState.Queued;
                }
            }
            // Runs even when CanActOn refused the change, so the summary reflects any checks
            // CanActOn set itself.
            RefreshSummary(check);
        }

        private void RefreshSummary(bool checkedNow) {
            // SelectedVideosDuration is truncated to int when stored on the parent.
            currentItem.Duration = (int)playlistInfo.SelectedVideosDuration;
            bool anyActive = false;
            bool anyCompleted = false;
            foreach (DliItem item in playlistInfo.SubItems) {
                if (HelperCheckObject(item)) {
                    anyActive = true;
                }
                else if (item.State == DliItem.ItemState.Completed) {
                    anyCompleted = true;
                }
                // The scan stops early once both flags are found, since neither can change back.
                if (anyActive && anyCompleted) {
                    break;
                }
            }
            // For example, with one completed item, the rest neither completed nor accepted by
            // HelperCheckObject, and this call unchecking: checkedAction gets currentItem and 0,
            // and processing is switched off. Checking an item never triggers this.
            if (!anyActive && !checkedNow && anyCompleted) {
                if (checkedAction != null) {
                    checkedAction(currentItem, 0ul);
                }
                SetProcessing(false);
            }
            UpdateVideosInfo();
        }

        private void OnCheckAllClicked(object sender, EventArgs e) {
            SetItemsChecked(true, false);
        }

        private void OnUncheckAllClicked(object sender, EventArgs e) {
            SetItemsChecked(false, false);
        }

        private void OnCheckAllFromMenu(object sender, EventArgs e) {
            SetItemsChecked(true, false);
        }

        private void OnUncheckAllFromMenu(object sender, EventArgs e) {
            SetItemsChecked(false, false);
        }

        private void OnSearchTextChanged(object sender, EventArgs e) {
            // Locking on searchBox keeps overlapping UpdateSearchResults calls from running at the
            // same time.
            lock (searchBox) {
                UpdateSearchResults();
            }
        }

        private void OnSearchKeyPress(object sender, KeyPressEventArgs e) {
            // Character code 8 is backspace; it moves focus back to the search box.
            if (GetPressedKeyChar(e) == 8) {
                FocusControl(searchBox);
            }
        }

        #region MediaFormatHelper.SortType.BySomething
        /// <summary>
        /// Each handler passes one fixed sort key to SortItems.
        /// </summary>
        private void OnSortById(object sender, EventArgs e) {
            SortItems(MediaFormatHelper.SortType.ById);
        }

        private void OnSortByTitle(object sender, EventArgs e) {
            SortItems(MediaFormatHelper.SortType.ByTitle);
        }

        private void OnSortByDuration(object sender, EventArgs e) {
            SortItems(MediaFormatHelper.SortType.ByDuration);

        }

        private void OnSortBySize(object sender, EventArgs e) {
            SortItems(MediaFormatHelper.SortType.BySize);
        }

        private void OnSortByUploadDate(object sender, EventArgs e) {
            SortItems(MediaFormatHelper.SortType.ByUploadDate);
        }
        #endregion

        private void OnCheckSelectedClick(object sender, EventArgs e) {
            SetItemsChecked(true, true);
        }

        private void OnUncheckSelectedClick(object sender, EventArgs e) {
            SetItemsChecked(false, true);
        }

        private bool HasFailedItems() {
            // Returns true at the first Failed sub-item and false for an empty list.
            foreach (DliItem dliItem in playlistInfo.SubItems) {
                if (dliItem.State != DliItem.ItemState.Failed) {
                    continue;
                }
                return true;
            }
            return false;
        }
    }
}
