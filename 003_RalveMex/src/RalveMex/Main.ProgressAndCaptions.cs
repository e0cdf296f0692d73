/*
 * Handles download progress callbacks for the download list and turns downloaded caption files
 * into SRT files. Progress events are marshalled onto the UI thread. For a multi-item, the
 * matching sub-item is updated and the parent's overall progress is recomputed from its sub-items.
 * QueueItem updates an item's state, adds it to the queue, refreshes the view and then starts the
 * queue worker. DownloadCaptions fetches each caption URL into one intermediate file next to the
 * media output, converts it to SRT and deletes it before handling the next URL.
 */
namespace RalveMex
{
    using AlnoZa.AppFx;
    using AlnoZa.AppFxApi;
    using AlnoZa.Controls;
    using AlnoZa.Utils;
    using System;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    public partial class Main : DvsMain
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDownloadProgress(ulong dlid, double progressValue, uint subitemindex)
        {
            // Progress events can arrive off the UI thread, so the handler calls itself again
            // synchronously on the control's thread with the same arguments, and the code below
            // runs only there.
            if (base.InvokeRequired)
            {
                PlaylistDownloadHelper.OnProgressEventHandler method = new PlaylistDownloadHelper.OnProgressEventHandler(OnDownloadProgress);
                base.Invoke(method, new object[] { dlid, progressValue, subitemindex });
                return;
            }
            // Only values in (0, 100] are used: 0.0 or 100.5 change nothing, while exactly 100.0
            // passes.
            if (progressValue <= 0.0)
            {
                return;
            }
            if (progressValue > 100.0)
            {
                return;
            }
            // While actionButton3 is enabled, progress events are ignored.
            if (this.actionButton3.Enabled)
            {
                return;
            }
            DliItem arpValue = null;
            // Events for ids that are no longer in the list are dropped.
            if (!this.TryFindItemById(dlid, out arpValue))
            {
                return;
            }
            if (!arpValue.IsMultiItem)
            {
                arpValue.State = DliItem.ItemState.Downloading;
                arpValue.Progress = (float) progressValue;
            }
            else
            {
                // For a multi-item, subitemindex selects the sub-item. The parent's progress is
                // then recomputed from its sub-items using the ConversionNeeded preference,
                // written into its status text, and the parent is marked Processing rather than
                // Downloading.
                DliItemInfo userData = arpValue.UserData as DliItemInfo;
                DliItem dliItem = userData.SubItems[(int) subitemindex];
                dliItem.State = DliItem.ItemState.Downloading;
                dliItem.Progress = (float) progressValue;
                float progress = DliItem.CalculateProgress(arpValue, DvsMain.this_.GetProvider().GetBool(PrefNames.ConversionNeeded.ToString()));
                arpValue.Progress = progress;
                arpValue.Status = string.Format(StringTable.Strings2.Get(9338), progress);
                arpValue.State = DliItem.ItemState.Processing;
            }
            this.UpdateProgress(false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool HasUnfinishedSubItems(DliItem item)
        {
            DliItemInfo userData = item.UserData as DliItemInfo;
            // Returns false when the item has no info or no checked sub-items. Otherwise it
            // returns true as soon as any checked sub-item is not Completed, Failed or Cancelled.
            if ((null == item) || (null == userData) || (null == userData.CheckedSubItems))
            {
                return false;
            }
            if (userData.CheckedSubItems.Count == 0)
            {
                return false;
            }
            foreach (DliItem dliItem in userData.CheckedSubItems)
            {
                if ((dliItem.State != DliItem.ItemState.Completed) && (dliItem.State != DliItem.ItemState.Failed) && (dliItem.State != DliItem.ItemState.Cancelled))
                {
                    return true;
                }
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void QueueItem(DliItem item)
        {
            // The state is updated before the item is queued, so the button states and the
            // Completed check below see the new state.
            this.UpdateItemState(item);
            this.AddItemToQueue(item);
            this.UpdateButtonStates();
            if (null != this.playlistForm)
            {
                this.playlistForm.DisableControls((item.UserData as DliItemInfo).Id);
            }
            if (item.State == DliItem.ItemState.Completed)
            {
                this.downloadItems.Add(item);
            }
            this.downloadView.Refresh(true);
            this.UpdateEmptyState();
            // The worker is started last, after the view and empty state show the queued item.
            this.StartQueueWorker();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DownloadCaptions(DliItem item)
        {
            DliItemInfo userData = item.UserData as DliItemInfo;
            if (userData.CcUrls == null)
            {
                return;
            }
            if (userData.CcUrls.Length == 0)
            {
                return;
            }
            // Captions take the name of the converted file if it exists, or else the downloaded
            // file. The extension is then swapped to give the intermediate caption path.
            string ccFileName = File.Exists(userData.OutputFileNameAfterConversion) ? userData.OutputFileNameAfterConversion : userData.OutputFileNameAfterDownloading;
            ccFileName = Path.ChangeExtension(ccFileName, StringTable.Strings2.Get(9356));
            string[] ccUrls = userData.CcUrls;
            for (int num = 0; num < ccUrls.Length; num++)
            {
                string url = ccUrls[num];
                // Every URL downloads to the same intermediate path, so that file must be
                // converted and removed within the same iteration.
                AlnoZa.Utils.dlhpr.downloadCcFile(url, AlnoZa.Utils.Functions.UnicodeToByteArray(ccFileName), userData.Cookies);
                string fileToSaveWith = "";
                try
                {
                    // The name suffix is the text from five characters past the first marker up to
                    // the next marker. If parsing throws, the error is logged and the suffix stays
                    // empty.
                    int num2 = url.IndexOf(StringTable.Strings2.Get(9366)) + 5;
                    int end = url.IndexOf(StringTable.Strings2.Get(9380), num2);
                    fileToSaveWith = url.Substring(num2, end - num2);
                }
                catch (Exception exception)
                {
                    DvsMain.Log.Debug(StringTable.Strings2.Get(9386) + url + StringTable.Strings2.Get(9490) + exception.ToString());
                }
                if (fileToSaveWith != "")
                {
                    fileToSaveWith = StringTable.Strings2.Get(9496) + fileToSaveWith;
                }
                string srtFileName = Path.GetFileNameWithoutExtension(ccFileName) + fileToSaveWith;
                srtFileName = srtFileName + StringTable.Strings2.Get(9502);
                srtFileName = Path.Combine(Path.GetDirectoryName(ccFileName), srtFileName);
                // An existing SRT file is never overwritten; an index is added to the new name
                // instead.
                if (File.Exists(srtFileName))
                {
                    srtFileName = AlnoZa.Utils.FileUtils.AppendIndexToFileName(srtFileName);
                }
                Google2SRTConverter.SaveToSrt(ccFileName, srtFileName);
                try
                {
                    // A failed delete is only logged, and the next URL downloads to the same path.
                    File.Delete(ccFileName);
                }
                catch (Exception exception2)
                {
                    DvsMain.Log.Debug(StringTable.Strings2.Get(9514) + exception2.ToString());
                }
            }
        }
    }
}
