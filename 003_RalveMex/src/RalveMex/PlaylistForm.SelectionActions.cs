/*
 * Event handlers and helpers on the playlist form that act on the selected video items. They check
 * item states, export item URLs to a file the user picks, pass each selected URL to a handler,
 * clear both list views and open the folder that holds an item's output. Each method calls
 * GetSelectedVideoItems again instead of keeping the selection. Output paths come from
 * DownloadHelpers.SharedTables, and a setting decides which of the two views is the active
 * playlist control.
 */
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
        private bool AllSelectedItemsPending()
        {
            foreach (DliItem item in GetSelectedVideoItems())
            {
                // Any completed, failed or cancelled item makes the result false. An empty
                // selection returns true, because the loop body never runs.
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
            // True only when exactly one item is selected and its state is Completed. No selection
            // or several selected items return false.
            if (GetSelectedVideoItems().Count != 1)
                return false;
            return GetSelectedVideoItems()[0].State == DliItem.ItemState.Completed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExportUrlList(object sender, EventArgs e)
        {
            if (saveFileDialog.ShowDialog(this) != DialogResult.OK)
                return;

            StringBuilder builder = new StringBuilder();
            // Every sub-item of itemInfo is written, not only the selected ones, with one
            // formatted entry per URL. The format string comes from the string table.
            for (int i = 0; i < itemInfo.SubItems.Count; i++)
            {
                builder.AppendFormat(StringTable.Strings2.GetString(46684), itemInfo.SubItems[i].Url);
            }

            StreamWriter writer = new StreamWriter(saveFileDialog.FileName);
            writer.Write(builder.ToString());
            writer.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NotifyEachSelectedUrl(object sender, EventArgs e)
        {
            foreach (DliItem item in GetSelectedVideoItems())
            {
                // When no handler is set, the loop runs but nothing happens for any item.
                if (urlHandler != null)
                    urlHandler.Invoke(item.Url);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearAllItems(object sender, EventArgs e)
        {
            // When there are no sub-items, the views are not touched and no refresh runs.
            if (itemInfo.SubItems.Count == 0)
                return;
            downloadView.Items.Clear();
            playlistView.Items.Clear();
            // The refresh and the info update run after both clears, so the display shows the
            // emptied lists.
            RefreshView();
            UpdateVideosInfo();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OpenSelectedItemFolder(object sender, EventArgs e)
        {
            if (GetSelectedVideoItems().Count == 0)
                return;
            // Only the folder of the first selected item is opened.
            DliItem item = GetSelectedVideoItems()[0];
            OpenItemFolder(item);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OpenItemFolder(DliItem item)
        {
            DliItemInfo info;
            if (!DownloadHelpers.SharedTables.TryGetItemInfo(item, out info))
                return;

            // The converted output is preferred, with the downloaded file as fallback. If neither
            // file exists, a directory is opened instead.
            string fileName = info.OutputFileNameAfterConversion;
            if (!File.Exists(fileName))
                fileName = info.OutputFileNameAfterDownloading;

            if (File.Exists(fileName))
            {
                FileUtils.OpenContainingFolder(fileName);
                return;
            }

            string folder;
            // Fallback order: the item's output folder, then fileName if it is itself a directory,
            // then the output folder from the settings.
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
            // Setting DialogResult on a form shown modally closes it with OK.
            this.DialogResult = DialogResult.OK;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Control GetActivePlaylistControl()
        {
            // When the SimplifiedPlaylist setting is true, playlistView is the active control;
            // otherwise downloadView is.
            if (settings.GetBool(Main.PrefNames.SimplifiedPlaylist.ToString()))
                return playlistView;
            return downloadView;
        }
    }
}
