/*
 * Handlers for the main form's download-list commands: clearing history, copying selected titles
 * or URLs to the clipboard, re-queuing URLs, opening URLs or output files, exporting and importing
 * URL lists, and a timer tick. Most handlers read downloadView.SelectedItems, build a string or
 * act on each item, then pass the result to other Main members such as QueueUrls, RemoveItems or
 * SetClipboardData. ClearHistory shares state across downloadQueue, downloadView, queuedItems and
 * pendingItems2, and keeps a set order: detach items, stop the queue, reset, record the time,
 * cancel, then save.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AlnoZa.AppFx;
using AlnoZa.Utils;
using System.Text;
using System.Diagnostics;
using System.IO;
using WinApi = AlnoZa.Utils.WinApi;
using System.ComponentModel;
using App.Native;

namespace RalveMex
{
    public partial class Main : DvsMain
    {
        private void OnClearHistoryClick(object sender, EventArgs e)
        {
            ClearHistory();
        }

        /// <summary>
        /// Every queue item has its helper state reset. Only items also shown in downloadView lose
        /// their native resource and leave the view and both tracking lists.
        /// </summary>
        private void ClearHistory()
        {
            List<DliItem>.Enumerator en = downloadQueue.Items.GetEnumerator();
            try
            {
                while (en.MoveNext())
                {
                    DliItem it = en.Current;

                    ResetHelperState(it);

                    // Items not in the view stop here after the reset, so they keep their native
                    // resource and stay in queuedItems and pendingItems2.
                    if (downloadView.Items.IndexOf(it) < 0)
                        continue;

                    DisposeNativeResource(it);
                    downloadView.Items.Remove(it, false);
                    queuedItems.Remove(it);
                    pendingItems2.Remove(it);
                }
            }
            finally
            {
                // The List enumerator is a struct, so it is disposed explicitly instead of through
                // a using block.
                en.Dispose();
            }

            StopQueue(downloadQueue);

            // After the queue is stopped, each item in ItemsSnapshot also has its helper state
            // reset.
            List<DliItem>.Enumerator snapshot = downloadQueue.ItemsSnapshot.GetEnumerator();
            try
            {
                while (snapshot.MoveNext())
                    ResetHelperState(snapshot.Current);
            }
            finally
            {
                snapshot.Dispose();
            }

            // The clear time is stored as DateTime.Now.Ticks, which is local time in
            // 100-nanosecond units, and is written before ConfigureHistoryTimer runs.
            GetProvider().set(PreferenceKeys.LastClearHistoryTme.ToString(), DateTime.Now.Ticks);

            ConfigureHistoryTimer();
            downloadView.Refresh();
            CancelQueue(downloadQueue);
            // The list is saved only after the queue is cancelled, so the saved items reflect the
            // cleared state.
            downloadQueue.SaveItems(true);
            UpdateControlsState();
        }

        void OnContextMenuOpening(object sender, CancelEventArgs e)
        {
            // The item under the cursor is selected before the menu state is updated, so the menu
            // matches the item that was right-clicked.
            downloadView.SelectItemAtPoint(WinApi.GetCursorPos());
            UpdateMenuState();
        }

        private void OnRefreshClick(object sender, EventArgs e)
        {
            UpdateMenuStates();
        }

        /// <summary>
        /// Selected URLs are joined with a resource separator, which goes only between pieces. For
        /// items A, B and C the result is A, separator, B, separator, C. If the first URL is empty,
        /// no separator comes before the second.
        /// </summary>
        private void OnRedownloadSelectedClick(object sender, EventArgs e)
        {
            if (downloadView.SelectedItems.Count == 0)
                return;

            string urls = string.Empty;

            IEnumerator<DliItem> en = downloadView.SelectedItems.GetEnumerator();
            try
            {
                while (en.MoveNext())
                {
                    DliItem it = en.Current;

                    if (!string.IsNullOrEmpty(urls))
                        urls = string.Concat(urls, NativeInterop.GetResourceString(13506));

                    urls = string.Concat(urls, it.Url);
                }
            }
            finally
            {
                if (en != null)
                    en.Dispose();
            }

            // The joined string goes to QueueUrls with all five flags false.
            QueueUrls(urls, false, false, false, false, false);
        }

        private void OnCopyTitlesClick(object sender, EventArgs e)
        {
            if (downloadView.SelectedItems.Count == 0)
                return;

            // Any exception, including one from the clipboard, is swallowed, so a failure leaves
            // the command with no effect.
            try
            {
                string titles = "";

                IEnumerator<DliItem> en = downloadView.SelectedItems.GetEnumerator();
                try
                {
                    while (en.MoveNext())
                    {
                        DliItem it = en.Current;

                        // As with the URL commands, the separator is added only once some text has
                        // built up, so it never leads or trails.
                        if (!string.IsNullOrEmpty(titles))
                            titles = string.Concat(titles, NativeInterop.GetResourceString(13514));

                        titles = string.Concat(titles, it.Title);
                    }
                }
                finally
                {
                    if (en != null)
                        en.Dispose();
                }

                SetClipboardData(titles);
            }
            catch (Exception)
            {
            }
        }

        private void OnCopyUrlsClick(object sender, EventArgs e)
        {
            if (downloadView.SelectedItems.Count == 0)
                return;

            try
            {
                string urls = "";

                IEnumerator<DliItem> en = downloadView.SelectedItems.GetEnumerator();
                try
                {
                    while (en.MoveNext())
                    {
                        DliItem it = en.Current;

                        if (!string.IsNullOrEmpty(urls))
                            urls = string.Concat(urls, NativeInterop.GetResourceString(13522));

                        urls = string.Concat(urls, it.Url);
                    }
                }
                finally
                {
                    if (en != null)
                        en.Dispose();
                }

                // Only the clipboard write differs from the re-download command's handling of
                // URLs. The separator comes from a different resource entry.
                SetClipboardData(urls);
            }
            catch (Exception)
            {
            }
        }

        private void OnOpenUrlsInBrowserClick(object sender, EventArgs e)
        {
            if (downloadView.SelectedItems.Count == 0)
                return;

            IEnumerator<DliItem> en = downloadView.SelectedItems.GetEnumerator();
            try
            {
                while (en.MoveNext())
                {
                    DliItem it = en.Current;
                    string url = it.Url;

                    // An empty URL returns from the whole handler, so selected items after it are
                    // not opened.
                    if (string.IsNullOrEmpty(url))
                        return;

                    // A non-zero result is logged with the URL placed between two resource
                    // strings. The loop then goes on to the next item.
                    if (NetUtils.OpenUrlInBrowser(url) != 0)
                        DvsMain.Log.Error(string.Concat(NativeInterop.GetResourceString(13530), url, NativeInterop.GetResourceString(13572)));
                }
            }
            finally
            {
                if (en != null)
                    en.Dispose();
            }
        }

        private void OnOpenOutputFileClick(object sender, EventArgs e)
        {
            if (downloadView.SelectedItems.Count == 0)
                return;

            IEnumerator<DliItem> en = downloadView.SelectedItems.GetEnumerator();
            try
            {
                while (en.MoveNext())
                {
                    DliItem it = en.Current;
                    // The file name comes from the item's UserData, read as DliItemInfo.
                    string fileName = (it.UserData as DliItemInfo).OutputFileNameAfterDownloading;

                    // An empty output name returns from the handler, which skips the remaining
                    // selected items.
                    if (string.IsNullOrEmpty(fileName))
                        return;

                    ProcessStartInfo startInfo = new ProcessStartInfo(fileName);
                    startInfo.WindowStyle = ProcessWindowStyle.Maximized;
                    // A file name with no executable is opened through its shell association; a file
                    // that is gone or has no program for it leaves the command with no effect.
                    try
                    {
                        ProcUtils.ShellOpen(startInfo);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            finally
            {
                if (en != null)
                    en.Dispose();
            }
        }

        /// <summary>
        /// With a selection and no edit in progress, the selected items are removed and the handler
        /// returns without UpdateControlsState. With no selection, the focused item is removed if
        /// there is one, and the controls are updated.
        /// </summary>
        private void OnItemSelectionChanged(object sender, EventArgs e)
        {
            if (downloadView.IsEditing)
                return;

            if (downloadView.SelectedItems.Count != 0)
            {
                RemoveItems(downloadView.SelectedItems);
                return;
            }

            int focusedIndex = downloadView.FocusedIndex;

            if (focusedIndex != -1)
                RemoveItem(downloadView.Items[focusedIndex], false);

            UpdateControlsState();
        }

        private void OnClearSelectionClick(object sender, EventArgs e)
        {
            // RemoveItems is called with null in place of an item list.
            RemoveItems(null);
        }

        private void OnRemoveSelectedClick(object sender, EventArgs e)
        {
            // With no selection, PauseDownloadingItem(null) runs and then StartQueuedItems. With a
            // selection, the cancel handler does the work.
            if (downloadView.SelectedItems.Count == 0)
            {
                PauseDownloadingItem(null);
                StartQueuedItems();
            }
            else
                OnCancelSelectedClick(sender, e);
        }

        private void OnResetSelectionClick(object sender, EventArgs e)
        {
            // With no selection, ResumeItem2(null) runs. Otherwise the resume handler does the
            // work.
            if (downloadView.SelectedItems.Count == 0)
                ResumeItem2(null);
            else
                OnResumeSelectedClick(sender, e);
        }

        private void OnExportUrlListClick(object sender, EventArgs e)
        {
            if (saveDialog.ShowDialog(this) != DialogResult.OK)
                return;

            int count = downloadView.Items.Count;
            StringBuilder sb = new StringBuilder();

            // The loop runs from the last index to the first, so the file lists URLs in reverse
            // view order. Each URL is passed as the single argument to a resource format string.
            for (int i = count - 1; i >= 0; i--)
                sb.AppendFormat(NativeInterop.GetResourceString(13600), downloadView.Items[i].Url);

            // StreamWriter(path) overwrites any existing file and writes UTF-8.
            StreamWriter writer = new StreamWriter(saveDialog.FileName);
            writer.Write(sb.ToString());
            writer.Close();

            // Length and Capacity are set to zero to release the builder's buffer once the text is
            // written.
            sb.Length = 0;
            sb.Capacity = 0;
            sb = null;
        }

        private void OnImportUrlListClick(object sender, EventArgs e)
        {
            // The chosen file goes to ProcessInputPath with both flags false.
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                ProcessInputPath(openFileDialog.FileName, false, false);
        }

        private void OnEnableDownloadingClick(object sender, EventArgs e)
        {
            RefreshItemList(true);
        }

        private void OnOpenSettingsClick(object sender, EventArgs e)
        {
            StartQueueWorker();
        }

        /// <summary>
        /// Only the first item in the view is handled, and only when PromptOpenDownloadPage returns
        /// true.
        /// </summary>
        private void OnDownloadTimerTick(object sender, EventArgs e)
        {
            if (downloadView.Items.Count == 0)
                return;

            DliItem it = downloadView.Items[0];

            if (!PromptOpenDownloadPage())
                return;

            // The item's URL is stored in statusTimer.Tag so it is in place when UpdateTimerState
            // runs. After that the item is removed and the wait form is shown.
            statusTimer.Tag = it.Url;
            UpdateTimerState(statusTimer);
            RemoveItems(new List<DliItem>() { it });
            ShowWaitForm();
        }
    }
}
