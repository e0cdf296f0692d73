using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Controls;
using AlnoZa.Utils;

namespace RalveMex
{
    public partial class PlaylistForm : LocalizableForm, IPlaylist
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnContextMenuOpening(object sender, CancelEventArgs e)
        {
            downloadView.SelectItemAtPoint(WinApi.GetCursorPos());
            int selectedCount = GetSelectedVideoItems().Count;

            toolStripMenuItem10.Enabled = false;
            toolStripMenuItem2.Enabled = false;
            toolStripMenuItem11.Enabled = selectedCount > 0;
            // Retry is offered only while the current item is idle and at least one item has
            // failed.
            toolStripMenuItem12.Enabled = !IsItemBusy(currentItem) && HasFailedItems();
            toolStripMenuItem13.Enabled = selectedCount > 0;
            toolStripMenuItem7.Enabled = selectedCount > 0;
            toolStripMenuItem3.Enabled = selectedCount > 0;
            toolStripMenuItem14.Enabled = itemInfo.SubItems.Count > 0;
            toolStripMenuItem15.Enabled = itemInfo.SubItems.Count > 0 && !string.IsNullOrEmpty(searchBox.Text);
            toolStripMenuItem16.Enabled = IsSingleItemCompleted();

            // A count is never negative, so this is always true and the three list-wide entries
            // stay enabled even on an empty list.
            bool hasList = itemInfo.SubItems.Count >= 0;
            toolStripMenuItem6.Enabled = hasList;
            toolStripMenuItem5.Enabled = hasList;
            toolStripMenuItem4.Enabled = hasList;

            toolStripMenuItem1.Enabled = true;
            // When output file names are enumerated, nothing new may start while the current item
            // is busy.
            if (IsItemBusy(currentItem) && settings != null
                && settings.GetBool(Main.PrefNames.EnumerateOutputFileNames.ToString()))
            {
                toolStripMenuItem1.Enabled = false;
            }

            // Starting needs both every selected item to be unfinished and the entry above to be
            // enabled; with no selection the loop finds nothing and the first condition holds.
            bool canStart = AllSelectedItemsPending() && toolStripMenuItem1.Enabled;
            toolStripMenuItem9.Enabled = canStart;
            toolStripMenuItem8.Enabled = canStart;
            toolStripMenuItem17.Enabled = selectedCount > 0;
        }

        /// <summary>
        /// Returns true for an empty selection; any completed, failed or cancelled item makes it
        /// false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool AllSelectedItemsPending()
        {
            foreach (DliItem item in GetSelectedVideoItems())
            {
                if (item.State == DliItem.ItemState.Completed
                    || item.State == DliItem.ItemState.Failed
                    || item.State == DliItem.ItemState.Cancelled)
                {
                    return false;
                }
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsSingleItemCompleted()
        {
            if (GetSelectedVideoItems().Count != 1)
                return false;
            return GetSelectedVideoItems()[0].State == DliItem.ItemState.Completed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CopySelectedTitles(object sender, EventArgs e)
        {
            if (GetSelectedVideoItems().Count == 0)
                return;
            // Clipboard access can throw when another process holds the clipboard; the copy is
            // then dropped without notice.
            try
            {
                string text = "";
                foreach (DliItem item in GetSelectedVideoItems())
                {
                    // The separator goes only between titles, never before the first, so one
                    // selected item gives just its title.
                    if (!string.IsNullOrEmpty(text))
                        text += StringTable.Strings2.GetString(46598);
                    text += item.Title;
                }
                Clipboard.SetText(text);
            }
            catch (Exception)
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CopySelectedUrls(object sender, EventArgs e)
        {
            if (GetSelectedVideoItems().Count == 0)
                return;
            try
            {
                string text = "";
                foreach (DliItem item in GetSelectedVideoItems())
                {
                    if (!string.IsNullOrEmpty(text))
                        text += StringTable.Strings2.GetString(46606);
                    text += item.Url;
                }
                Clipboard.SetText(text);
            }
            catch (Exception)
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OpenSelectedUrlsInBrowser(object sender, EventArgs e)
        {
            if (GetSelectedVideoItems().Count == 0)
                return;
            foreach (DliItem item in GetSelectedVideoItems())
            {
                string url = item.Url;
                // An item without a link ends the whole loop, so items after it are not opened.
                if (string.IsNullOrEmpty(url))
                    return;
                // A nonzero result counts as failure; it is logged and the remaining links are
                // still tried.
                if (NetUtils.OpenUrlInBrowser(url) != 0)
                {
                    log.Error(StringTable.Strings2.GetString(46614) + url + StringTable.Strings2.GetString(46656));
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExportUrlList(object sender, EventArgs e)
        {
            if (saveFileDialog.ShowDialog(this) != DialogResult.OK)
                return;

            StringBuilder builder = new StringBuilder();
            // Exports every listed item, not only the selected ones; each link is written through
            // the same format string.
            for (int i = 0; i < itemInfo.SubItems.Count; i++)
            {
                builder.AppendFormat(StringTable.Strings2.GetString(46684), itemInfo.SubItems[i].Url);
            }

            // An exception while writing skips the close call and leaves the file open until the
            // writer is collected.
            StreamWriter writer = new StreamWriter(saveFileDialog.FileName);
            writer.Write(builder.ToString());
            writer.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NotifyEachSelectedUrl(object sender, EventArgs e)
        {
            foreach (DliItem item in GetSelectedVideoItems())
            {
                if (urlHandler != null)
                    urlHandler.Invoke(item.Url);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveSelectedItems(object sender, EventArgs e)
        {
            // With nothing selected, falls back to the focused row of whichever view is active.
            if (GetSelectedVideoItems().Count == 0)
            {
                // In the simplified view a null focused item throws here before the -1 check is
                // reached.
                int index = IsSimplifiedPlaylist() ? playlistView.FocusedItem.Index : downloadView.FocusedIndex;
                if (index != -1)
                {
                    if (IsSimplifiedPlaylist())
                        playlistView.Items.RemoveAt(index);
                    else
                        downloadView.Items.Remove(downloadView.Items[index], false);
                }
            }
            else
            {
                foreach (DliItem item in GetSelectedVideoItems())
                {
                    for (int i = 0; i < GetSelectedVideoItems().Count; i++)
                    {
                        if (IsSimplifiedPlaylist())
                        {
                            // The simplified view is removed by position, so each item's index is
                            // looked up in the sub-item list first.
                            int subIndex = itemInfo.SubItems.IndexOf(GetSelectedVideoItems()[i]);
                            playlistView.Items.RemoveAt(subIndex);
                        }
                        else
                        {
                            downloadView.Items.Remove(GetSelectedVideoItems()[i], false);
                        }
                    }
                }
            }
            // Counts are recomputed before the view is redrawn so the redraw shows the new totals.
            UpdateVideosInfo();
            RefreshView();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearAllItems(object sender, EventArgs e)
        {
            if (itemInfo.SubItems.Count == 0)
                return;
            // Both views are cleared because either one may be the one shown.
            downloadView.Items.Clear();
            playlistView.Items.Clear();
            RefreshView();
            UpdateVideosInfo();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OpenSelectedItemFolder(object sender, EventArgs e)
        {
            if (GetSelectedVideoItems().Count == 0)
                return;
            // Only the first selected item's folder is opened.
            DliItem item = GetSelectedVideoItems()[0];
            OpenItemFolder(item);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OpenItemFolder(DliItem item)
        {
            DliItemInfo info;
            if (!DownloadHelpers.SharedTables.TryGetItemInfo(item, out info))
                return;

            // The converted file is preferred; the downloaded file is the fallback when conversion
            // left no file.
            string fileName = info.OutputFileNameAfterConversion;
            if (!File.Exists(fileName))
                fileName = info.OutputFileNameAfterDownloading;

            if (File.Exists(fileName))
            {
                FileUtils.OpenContainingFolder(fileName);
                return;
            }

            // With no output file, falls back to the item's folder, then to the path itself if it
            // is a directory, then to the configured default output folder.
            string folder;
            if (Directory.Exists(info.OutputFolder))
                folder = info.OutputFolder;
            else if (Directory.Exists(fileName))
                folder = fileName;
            else
                folder = settings.GetString(Defs.PN.OutputFolder.ToString());
            FileUtils.OpenDirectory(folder);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDropDownClosing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            // Tells the download view it is active again once the menu closes.
            downloadView.NotifyParentEvent(Dl2View.ParentEvent.Activated);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnResetSettingClick(object sender, EventArgs e)
        {
            SetItemsChecked(resetSettingMenuItem.Checked, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnConfirmClick(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Control GetActivePlaylistControl()
        {
            // The simplified setting picks which of the two views is in use.
            if (settings.GetBool(Main.PrefNames.SimplifiedPlaylist.ToString()))
                return playlistView;
            return downloadView;
        }
    }
}
