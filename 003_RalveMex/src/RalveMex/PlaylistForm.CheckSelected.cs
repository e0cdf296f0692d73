/*
 * Checks and unchecks the playlist's sub-items and keeps the current download in step with those
 * choices. ToggleSelectedItems flips every sub-item's check mark, repaints the active playlist
 * control and recalculates the video totals. TryPrepareItem decides whether one item may be
 * changed, asking the user about downloads that are running or paused. RefreshSelection updates
 * the current item's duration and cancels it once nothing is active or checked but something
 * completed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using AlnoZa.Process;
using AlnoZa.Utils;
using AlnoZa.VideoUtils;
using AlnoZa.AppFx;
using AlnoZa.Controls;
using static AlnoZa.Controls.Dl2View;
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
            // Every entry in itemInfo.SubItems is inverted regardless of its state.
            foreach (DliItem i in itemInfo.SubItems)
            {
                i.Checked = !i.Checked;
            }

            // The control is repainted once, after all flags have changed.
            GetActivePlaylistControl().Refresh();

            UpdateVideosInfo();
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

            // The item is paused while the dialog is open. Yes unchecks it; no resumes it and
            // keeps it checked. Both paths return false, so the caller makes no further change.
            if (item.State == DliItem.ItemState.Downloading || item.State == DliItem.ItemState.Converting || item.State == DliItem.ItemState.Paused)
            {
                bool wasPaused = item.State == DliItem.ItemState.Paused;

                // The callbacks receive currentItem, not the sub-item, together with the
                // sub-item's id.
                if (!wasPaused && pauseAction != null)
                    pauseAction(currentItem, dliInfo.Id);

                // The same newline fills both placeholders {0} and {1} of the localized text.
                string message = string.Format(StringTable.Strings2.Get(46578), Environment.NewLine, Environment.NewLine);
                if (MessageDialogHelper.AskYesNo(this, message))
                {
                    item.Checked = false;
                    return false;
                }

                // Only a download this method paused is resumed; one the user had already paused
                // stays paused.
                if (!wasPaused && startAction != null)
                    startAction(currentItem, dliInfo.Id);

                item.Checked = true;
                return false;
            }

            // For finished items, false is returned without changing Checked.
            if (item.State == DliItem.ItemState.Completed || item.State == DliItem.ItemState.Failed || item.State == DliItem.ItemState.Cancelled)
            {
                return false;
            }

            return true;
        }

        private void RefreshSelection(bool isChecked)
        {
            // The fractional part of the selected duration is dropped.
            currentItem.Duration = (int)itemInfo.SelectedVideosDuration;

            bool hasActive = false;
            bool hasCompleted = false;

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

                // The loop stops early because neither flag can change back.
                if (hasActive && hasCompleted)
                {
                    break;
                }
            }

            // Example: sub-items Completed and Cancelled with isChecked false give hasActive false
            // and hasCompleted true, so cancelAction runs with id 0 and the controls are disabled.
            if (!hasActive && !isChecked && hasCompleted)
            {
                if (cancelAction != null)
                    cancelAction(currentItem, 0);

                UpdateControlsState(false);
            }

            // Totals are refreshed whether or not the item was cancelled.
            UpdateVideosInfo();
        }

        private void OnCheckSelectedClicked(object sender, EventArgs e)
        {
            // The first argument is the new check state. The second is true only in the two video
            // handlers below.
            SetItemsChecked(true, false);
        }

        private void OnUncheckSelectedClicked(object sender, EventArgs e)
        {
            SetItemsChecked(false, false);
        }

        private void OnCheckSelectedVideos(object sender, EventArgs e)
        {
            SetItemsChecked(true, true);
        }

        private void OnUncheckSelectedVideos(object sender, EventArgs e)
        {
            SetItemsChecked(false, true);
        }

    }
}
