/*
 * Lazily creates one media converter and two playlist helpers, one for detection and one for
 * downloading, and wires their callbacks to handlers in this class. A finished download arrives in
 * OnPlaylistDownloadHelperCompleted. That handler either marks the item completed or builds an
 * output path and queues a conversion task. The converter's start and progress callbacks then
 * update the same list items. The progress and completion handlers marshal to the UI thread with
 * Invoke before touching items. Shared state includes the three helper fields, processedItemCount
 * and m_bShowOfferScreen.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;

using AlnoZa.Presets;
using AlnoZa.VideoUtils;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;

using AlnoZa.SlibPinv;
using AlnoZa.Utils;

namespace RalveMex {
    /// <summary>
    /// The main class of the application
    /// </summary>
    public partial class Main : AlnoZa.AppFx.DvsMain

    {
        

        #region MediaConverter-reated definitions

        /// <summary>
        /// Creates instance of the converter and assignes the handlers
        /// </summary>
        /// <returns></returns>
        private AlnoZa.VideoUtils.MediaConverter GetConverter()
        {
            // Created only on the first call, so the handlers are attached once and every caller
            // shares the same converter and its task queue.
            if (conversionHelper == null)
            {
                conversionHelper = new AlnoZa.VideoUtils.MediaConverter(DvsMain.Log);
                conversionHelper.completedEventHandler= new MediaConverter.OnCompletedEventHandler(HandleConvertCompleted);
                conversionHelper.progressEventHandler = new MediaConverter.OnProgressEventHandler(OnConversionProgress);
                conversionHelper.errorEventHandler = new MediaConverter.OnErrorEventHandler(HandleConvertFailed);
                conversionHelper.conversionStartEventHandler = new MediaConverter.OnConversionStartEventHandler(OnConversionStart);                
            }

            return conversionHelper;
        }

        /// <summary>
        /// Stores the converter-assigned id on the item info passed in as user data; the progress
        /// handler later looks items up by this id. If userData is not a DliItemInfo, nothing is
        /// recorded. This handler does not marshal to the UI thread and only sets fields.
        /// </summary>
        void OnConversionStart(UInt64 id, object userData)
        {
            DliItemInfo itemInfo = userData as DliItemInfo;
            if (null != itemInfo)
            {
                itemInfo.ConversionId = id;
                itemInfo.StartConvertingTime = DateTime.Now;
            }
        }


        #endregion

        #region Members

        /// <summary>
        /// Creates new Playlist Download helper in Detect mode and assignes the handlers to it
        /// </summary>
        /// <returns></returns>
        PlaylistDownloadHelper GetPlaylistDetectHelper()
        {
            if (null == playlistDetectHelper)
            {
                // Connection count, provider and preset extension are read once, on the first
                // call; with no selected preset the extension is an empty string. The final
                // argument is false here, while the download helper passes IsProgramSupported().
                playlistDetectHelper = new PlaylistDownloadHelper((uint)GetConnectionCount(), GetProvider(), null != GetSelectedPreset() ? GetSelectedPreset().Extension:"", DvsMain.Log, false);
                // The detect helper only gets detect-completed and error handlers, and its mode is
                // set explicitly to Detect.
                playlistDetectHelper.detectCompletedEventHandler = new PlaylistDownloadHelper.OnDetectCompletedEventHandler(OnDetectCompleted);
                playlistDetectHelper.errorEventHandler = new PlaylistDownloadHelper.OnErrorEventHandler(HandleDownloadFailed);
                playlistDetectHelper.mode = PlaylistDownloadHelper.Mode.Detect;
            }

            return playlistDetectHelper;
        }

        /// <summary>
        /// Constructs new Playlist D/C helper objects and aggigns the handlers
        /// </summary>
        /// <returns></returns>
        PlaylistDownloadHelper GetPlaylistDownloadHelper()
        {
            if (null == playlistDownloadHelper)
            {
                //create instance and assign handlers
                playlistDownloadHelper = new PlaylistDownloadHelper((uint)GetConnectionCount(), GetProvider(), null!=GetSelectedPreset()?GetSelectedPreset().Extension:"", DvsMain.Log, IsProgramSupported());
                // Same constructor inputs as the detect helper, captured once. This helper also
                // receives progress, per-playlist and full-completion handlers, and shares
                // HandleDownloadFailed and OnDetectCompleted with the detect helper.
                playlistDownloadHelper.downloadCompletedEventHandler = new PlaylistDownloadHelper.OnCompletedEventHandler(OnPlaylistDownloadHelperCompleted);
                playlistDownloadHelper.progressEventHandler = new PlaylistDownloadHelper.OnProgressEventHandler(OnDownloadProgress);
                playlistDownloadHelper.errorEventHandler = new PlaylistDownloadHelper.OnErrorEventHandler(HandleDownloadFailed);
                playlistDownloadHelper.playlistCompletedEventHandler = new PlaylistDownloadHelper.OnPlaylistCompletedEventHandler(OnPlaylistCompleted);
                playlistDownloadHelper.fullCompleteEventHandler = new PlaylistDownloadHelper.OnFullCompleteEventHandler(ProcessCompletedDownloads);
                playlistDownloadHelper.detectCompletedEventHandler = new PlaylistDownloadHelper.OnDetectCompletedEventHandler(OnDetectCompleted);
            }

            return playlistDownloadHelper;
        }


        #endregion

        #region Private methods

        /// <summary>
        /// Handles the "Conversion Progress" event raised by MediaConverter
        /// </summary>
        /// <param name="id">id of the conversion item, assigned by the converter</param>
        /// <param name="progress">percentage of the conversion progress</param>
        void OnConversionProgress(UInt64 id, double progress)
        {
            // Re-enters itself on the UI thread with the same arguments; the return keeps the body
            // from also running on the worker thread.
            if (this.InvokeRequired) {
			//If so, we have to use 'Invoke' to talk to the main thread.
                MediaConverter.OnProgressEventHandler progressEventHandler = new MediaConverter.OnProgressEventHandler(OnConversionProgress);
                this.Invoke(progressEventHandler, new object[] { id, progress });
                return;
			}

            // A disposed button is taken as a sign the form is being torn down, so no item is
            // touched.
            if (actionButton3.IsDisposed)
                return;

            // Only values in (0, 100] update items: 0 and 100.5 are ignored, 100 is accepted.
            if (progress <= 0)
                return;

            if (progress > 100.0)
                return;

            DliItem parentItem;
            DliItem conversionItem;

            if (!TryFindItemWithSubItems(id, out parentItem, out conversionItem))
                return;

            // For a multi-item parent, the child shows its own percentage. The parent shows the
            // overall value from GetOverallProgress, clamped to 0 when negative, though the status
            // text uses the unclamped value. The parent is set to Processing, not Converting, and
            // the early return skips UpdateProgress.
            if (parentItem.IsMultiItem)
            {
                conversionItem.State = DliItem.ItemState.Converting;
                conversionItem.Progress = (float)progress;

                float encodingProgress = parentItem.GetOverallProgress(GetProvider().GetBool(PrefNames.ConversionNeeded.ToString()));

                parentItem.Progress = encodingProgress > 0 ? encodingProgress : 0;
                parentItem.Status = Defs.FormatResString(AlnoZa.YouTubeResources.Strings.idsConvertingForDevice, encodingProgress);
                parentItem.State = DliItem.ItemState.Processing;
                return;
            }

            // A single item is itself the converting entry, so it takes the raw percentage
            // directly.
            parentItem.State = DliItem.ItemState.Converting;
            parentItem.Progress = (float)progress;

            UpdateProgress(false);
        }

        /// <summary>
        /// Handles the completed event of the Playlist Download Helper
        /// It is the finish-point of the downloading process
        /// </summary>
        /// <param name="downloadId"></param>
        /// <param name="mediaItemId"></param>
        void OnPlaylistDownloadHelperCompleted(ulong downloadId, uint mediaItemId)
        {
            // Marshals to the UI thread the same way as the progress handler.
            if (this.InvokeRequired)
            {
                PlaylistDownloadHelper.OnCompletedEventHandler handler = new PlaylistDownloadHelper.OnCompletedEventHandler(OnPlaylistDownloadHelperCompleted);
                this.Invoke(handler, new object[] { downloadId, mediaItemId });
                return;
            }

            //prepare completed item
            DliItem parent;
            // Completion for an id no longer in the list is dropped.
            if (!TryFindItemById(downloadId, out parent))
                return;

            DliItemInfo item = parent.UserData as DliItemInfo;

            if (parent.IsMultiItem)
            {
                // mediaItemId is used directly as the position in SubItems.
                DliItem child = item.SubItems[(int)mediaItemId];
                DliItemInfo subItem = child.UserData as DliItemInfo;

                LogDownloadItem(child);
                // Counted for every child before branching; for single items the count happens
                // only in the branches that complete without conversion.
                processedItemCount++;

                // With SkipDownloading on and a converted file already present, the child is
                // marked completed and no conversion is queued. The return also skips the
                // statistics at the end.
                if (GetProvider().GetBool(PrefNames.SkipDownloading.ToString()) && File.Exists(subItem.OutputFileNameAfterConversion))
                {
                    child.State = DliItem.ItemState.Completed;
                    StampDownloadDate(child);
                    m_bShowOfferScreen = true;
                    return;
                }

                if (IsProgramSupported())
                {
                    // Child names carry the item's IndexToAddToFileName; the single-item branch
                    // passes -1 instead.
                    string outputFileName = DownloadHelpers.SharedTables.BuildOutputFileName(GetProvider(), child, GetSelectedPreset() != null ? GetSelectedPreset().Extension : "", item.IndexToAddToFileName, true);
                    // An empty per-item folder falls back to the OutputFolder preference.
                    string folder = string.IsNullOrEmpty(item.OutputFolder) ? GetProvider().GetString(AlnoZa.AppFxApi.Defs.PN.OutputFolder.ToString()) : item.OutputFolder;
                    outputFileName = Path.Combine(folder, outputFileName);

                    //adjust the output name
                    if (!GetProvider().GetBool(PrefNames.OverrideExistingFiles.ToString()) && File.Exists(outputFileName))
                        outputFileName = FileUtils.AppendIndexToFileName(outputFileName);

                    // If overwriting is off and the name exists, an index is appended first, then
                    // the path length is adjusted. The result is stored so the SkipDownloading
                    // check can find it later. The final AddTask argument is true when
                    // ConversionAfterDownload is off.
                    subItem.OutputFileNameAfterConversion = FileUtils.MakeCorrectPathLenght(outputFileName);

                    //Add item to converter query
                    GetConverter().AddTask(subItem.OutputFileNameAfterDownloading, subItem.OutputFileNameAfterConversion, subItem, !GetProvider().GetBool(PrefNames.ConversionAfterDownload.ToString()));
                }
                else
                {
                    // Without conversion support, the download is the final result: optional
                    // captions, then completed state, date stamp and artwork.
                    if (GetProvider().GetBool(PrefNames.DownloadSubtitles.ToString()))
                        DownloadCaptions(child);

                    child.State = DliItem.ItemState.Completed;
                    StampDownloadDate(child);
                    ApplyConversionArtwork(child);
                    m_bShowOfferScreen = true;
                }
            }
            else
            {
                // Single-item path; unlike the child path, completed items here are also passed to
                // QueueItem.
                LogDownloadItem(parent);

                // Same skip rule as for children, but processedItemCount is incremented here
                // because this path did not count earlier.
                if (GetProvider().GetBool(PrefNames.SkipDownloading.ToString()) && File.Exists(item.OutputFileNameAfterConversion))
                {
                    m_bShowOfferScreen = true;
                    processedItemCount++;
                    parent.State = DliItem.ItemState.Completed;
                    StampDownloadDate(parent);
                    QueueItem(parent);
                    return;
                }

                //convert-and-complete or just complete
                if (IsProgramSupported() && item.UrlType != 7601 && item.UrlType != 7600)
                {
                    // Items whose UrlType is 7600 or 7601 take the no-conversion branch even when
                    // conversion is supported. Single items get no index in their file name (-1).
                    string outputFileName = DownloadHelpers.SharedTables.BuildOutputFileName(GetProvider(), parent, GetSelectedPreset() != null ? GetSelectedPreset().Extension : "", -1, true);
                    string folder = string.IsNullOrEmpty(item.OutputFolder) ? GetProvider().GetString(AlnoZa.AppFxApi.Defs.PN.OutputFolder.ToString()) : item.OutputFolder;
                    outputFileName = Path.Combine(folder, outputFileName);

                    //adjust the output name
                    if (!GetProvider().GetBool(PrefNames.OverrideExistingFiles.ToString()) && File.Exists(outputFileName))
                        outputFileName = FileUtils.AppendIndexToFileName(outputFileName);

                    // Same name adjustment as for children; the stored name is what the skip check
                    // looks for later.
                    item.OutputFileNameAfterConversion = FileUtils.MakeCorrectPathLenght(outputFileName);

                    //Add item to converter query
                    GetConverter().AddTask(item.OutputFileNameAfterDownloading, item.OutputFileNameAfterConversion, item, !GetProvider().GetBool(PrefNames.ConversionAfterDownload.ToString()));
                }
                else
                {
                    // Completion without conversion: captions if enabled, counters and state
                    // updated, then the item is queued.
                    if (GetProvider().GetBool(PrefNames.DownloadSubtitles.ToString()))
                        DownloadCaptions(parent);

                    m_bShowOfferScreen = true;
                    processedItemCount++;
                    parent.State = DliItem.ItemState.Completed;
                    StampDownloadDate(parent);
                    ApplyConversionArtwork(parent);
                    QueueItem(parent);
                }
            }

            // Statistics are sent only when IsPaused is true, and never after the early skip
            // returns. For a multi-item parent, item is the parent's info, so the parent's UrlType
            // and TotalSize are reported for each child.
            if (!IsPaused)
                return;

            // While closing, the detailed report also sends the original URL.
            if (IsClosing)
                ReportMediaItemDownloadedDetailed(item.UrlType, (long)item.TotalSize, item.OriginalUrl);
            else
                statistics_onMediaItemDownloaded(item.UrlType, (long)item.TotalSize);
        }

        #endregion
    }
}
