/*
 * Handles failure callbacks for playlist items, one handler for conversion and one for download.
 * Each handler first re-posts itself to the UI thread when called from another thread. It then
 * finds the playlist row and, for multi-item playlists, the failing sub-item, stores the error
 * code and a message on their DliItemInfo, and marks the row Failed. Once a single item fails, or
 * the last checked sub-item of a playlist fails, a playlist-level test-log result is written, and
 * the row is removed first when the command line asks for it. Both handlers then report to
 * statistics when ready and run ProcessCompletedDownloads when AreAllItemsFinished returns true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using AlnoZa.Controls;
using AlnoZa.Presets;
using AlnoZa.VideoUtils;
using AlnoZa.Utils;
using TestResult = AlnoZa.TroubleShooter.Defs.TestResult;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.AdsHelper;
using AlnoZa.FreeYouTubeConverter;
using AlnoZa.Presets.iPodConverter;
using AlnoZa.FreeYouTube.XmlParser;
using App.Native;
using DownloadHelpers;

namespace RalveMex
{
    public partial class Main : DvsMain
    {
        /// <summary>
        /// Takes the conversion id and the native error code, and must do its work on the UI thread
        /// because it changes item state and rows.
        /// </summary>
        private void HandleConvertError(ulong aPlaylistHandle, int aErrorCode)
        {
            MediaConverter.OnErrorEventHandler d;
            DliItem x, y;
            DliItemInfo z, pli;

            // When raised on a worker thread, the same arguments are marshalled to the control's
            // thread and this call returns, so only the marshalled call does the work.
            if (InvokeRequired)
            {
                d = new MediaConverter.OnErrorEventHandler(HandleConvertError);
                InvokeOnControl(this, d, new object[] { aPlaylistHandle, aErrorCode });
                return;
            }

            // If no row matches the conversion id, nothing is recorded, logged or counted.
            if (!TryFindByConversionId(aPlaylistHandle, out x, out y))
                return;

            // z holds the playlist-level info; for multi-item playlists y is the failing sub-item
            // and pli is its info.
            z = x.UserData as DliItemInfo;

            string err;
            if (x.IsMultiItem)
            {//multi item playlist
                pli = y.UserData as DliItemInfo;
                y.State = DliItem.ItemState.Completed;
                pli.LastError = (uint)aErrorCode;
                // The native code is first turned into text, and an empty result falls back to the
                // generic conversion error text.
                err = (String)ConvertNativeUInt(pli.LastError);
                if (String.IsNullOrEmpty(err))
                    err = (String)GetConversionErrorText();
                pli.LastErrorMessage = err;
                SetNativeProperty(y, pli.LastError, GetConversionErrorText());
                y.State = DliItem.ItemState.Failed;
                // The sub-item gets its own ConversionFailed entry, separate from the
                // playlist-level entry written below.
                WriteTestLog(y, TestResult.ConversionFailed, true);

                // Only the last checked sub-item refreshes the parent playlist row, as in the
                // completion path.
                if (z.CheckedSubItems.IndexOf(y) == z.CheckedSubItems.Count - 1)
                    UpdateParentItem(x);
            }
            else
            {//single item playlist
                z.LastError = (uint)aErrorCode;
                err = (String)ConvertNativeUInt(z.LastError);
                if (String.IsNullOrEmpty(err))
                    err = (String)GetConversionErrorText();
                z.LastErrorMessage = err;
                SetNativeProperty(x, z.LastError, GetConversionErrorText());
                x.State = DliItem.ItemState.Failed;
            }

            // The playlist-level result is written once: always for a single item, and for a
            // multi-item playlist only when y is the last entry of CheckedSubItems. For example,
            // with 3 checked sub-items only the failure at index 2 passes.
            if (!x.IsMultiItem || z.CheckedSubItems.IndexOf(y) == GetDliItemCount(z.CheckedSubItems) - 1)
            {
                TestResult testResult = x.IsMultiItem ? TestResult.PlaylistFailed : TestResult.ConversionFailed;
                // When removal is requested, the row is removed before logging with success true;
                // if removal throws, the exception is logged and the test log records false
                // instead.
                if (CommandLineHelper.RemoveUrlAfterProcessing)
                {
                    try
                    {
                        RemoveItems(new List<DliItem>() { x });
                        WriteTestLog(x, testResult, true);
                    }
                    catch (Exception ex)
                    {
                        Log.Debug(String.Concat(NativeInterop.GetResourceString(11356), ex.ToString()));
                        WriteTestLog(x, testResult, false);
                    }
                }
                else
                {
                    WriteTestLog(x, testResult, true);
                }
            }

            if (StatsReady)
                statistics_onConvertMediaItemFailed(aErrorCode);

            // The completed-downloads pass can start from a failure as well, when no item is left
            // unfinished.
            if (AreAllItemsFinished())
                ProcessCompletedDownloads();
        }

        /// <summary>
        /// Download counterpart of the conversion handler; it also takes the media handle so that
        /// the sub-item can be located.
        /// </summary>
        private void HandleDownloadError(ulong aPlaylistHandle, ulong aMediaHandle, int aErrorCode)
        {
            VideoDownloadHelper.OnErrorEventHandler d;
            DliItem x, y;
            DliItemInfo z, pli;
            IList<string> urls;

            if (InvokeRequired)
            {
                d = new VideoDownloadHelper.OnErrorEventHandler(HandleDownloadError);
                InvokeOnControl(this, d, new object[] { aPlaylistHandle, aMediaHandle, aErrorCode });
                return;
            }

            if (!TryFindSubItem(aPlaylistHandle, aMediaHandle, out x, out y))
                return;

            Log.Debug(String.Concat(NativeInterop.GetResourceString(11406), aErrorCode));
            z = x.UserData as DliItemInfo;

            String err;
            // When x is multi-item but no sub-item was found (y is null), neither branch runs, and
            // only the playlist-level steps below apply.
            if (x.IsMultiItem && y != null)
            {//multi item playlist
                pli = y.UserData as DliItemInfo;
                pli.DownloadSpeed = 0;
                pli.LastError = (uint)aErrorCode;

                // Checks the playlist's stored LastError, not the new code: if it is 4003 and its
                // message splits into URLs, those URLs go to ReportSignatureError.
                if (z.LastError == 4003 && TrySplitUrls(z.LastErrorMessage, out urls))
                    ReportSignatureError(urls);

                // The sub-item's message is built only when the playlist's LastErrorMessage is
                // empty; otherwise pli's message is left as it was.
                if (String.IsNullOrEmpty(z.LastErrorMessage))
                {
                    err = (String)ConvertNativeUInt(pli.LastError);
                    if (String.IsNullOrEmpty(err))
                        err = (String)GetDownloadingErrorMessage();
                    pli.LastErrorMessage = err;
                }

                SetNativeProperty(y, pli.LastError, GetDownloadingErrorMessage());
                y.State = DliItem.ItemState.Failed;
                // The sub-item result is ParsingFailed when it has no stream definitions (null or
                // a count of zero), and DownloadFailed otherwise.
                WriteTestLog(y, pli.StreamDefs == null || GetStreamDefCount(pli.StreamDefs) == 0 ? TestResult.ParsingFailed : TestResult.DownloadFailed, true);

                // A leftover output file is deleted; a failed delete is only logged and does not
                // stop the handler.
                if (File.Exists(pli.OutputFileNameAfterDownloading))
                {
                    try
                    {
                        File.Delete(pli.OutputFileNameAfterDownloading);
                    }
                    catch (Exception ex)
                    {
                        Log.Debug(String.Concat(NativeInterop.GetResourceString(11440), pli.OutputFileNameAfterDownloading));
                        Log.Debug(ex.ToString());
                    }
                }

                // When the failing sub-item is the last one in SubItems (all sub-items, not only
                // checked ones), the playlist is flagged ready and its estimated size is
                // recomputed.
                if (z.SubItems.IndexOf(y) == GetDliItemCount(z.SubItems) - 1)
                {
                    z.ItemsReadyToDownload = true;
                    DownloadUtilities.UpdateEstimatedSize(x, false);
                }
            }
            else if (!x.IsMultiItem)
            {//single item playlist
                z.LastError = (uint)aErrorCode;

                // z.LastError has just been set to aErrorCode, so this check is on this failure's
                // code, and it runs before the message below is filled.
                if (z.LastError == 4003 && TrySplitUrls(z.LastErrorMessage, out urls))
                    ReportSignatureError(urls);

                z.DownloadSpeed = 0;

                // An existing message is kept; only an empty one is replaced by the native text or
                // the generic download message.
                if (String.IsNullOrEmpty(z.LastErrorMessage))
                {
                    err = (String)ConvertNativeUInt(z.LastError);
                    if (String.IsNullOrEmpty(err))
                        err = (String)GetDownloadingErrorMessage();
                    z.LastErrorMessage = err;
                }

                SetNativeProperty(x, z.LastError, GetDownloadingErrorMessage());
                x.State = DliItem.ItemState.Failed;

                if (File.Exists(z.OutputFileNameAfterDownloading))
                {
                    try
                    {
                        File.Delete(z.OutputFileNameAfterDownloading);
                    }
                    catch (Exception ex)
                    {
                        Log.Debug(String.Concat(NativeInterop.GetResourceString(11526), z.OutputFileNameAfterDownloading));
                        Log.Debug(ex.ToString());
                    }
                }
            }

            // Uses the same last-checked-sub-item rule as conversion: PlaylistFailed for
            // multi-item playlists, otherwise ParsingFailed or DownloadFailed depending on the
            // playlist's stream definitions.
            if (!x.IsMultiItem || z.CheckedSubItems.IndexOf(y) == GetDliItemCount(z.CheckedSubItems) - 1)
            {
                TestResult testResult;
                if (x.IsMultiItem)
                    testResult = TestResult.PlaylistFailed;
                else if (z.StreamDefs == null || GetStreamDefCount(z.StreamDefs) == 0)
                    testResult = TestResult.ParsingFailed;
                else
                    testResult = TestResult.DownloadFailed;

                if (CommandLineHelper.RemoveUrlAfterProcessing)
                {
                    try
                    {
                        RemoveItems(new List<DliItem>() { x });
                        WriteTestLog(x, testResult, true);
                    }
                    catch (Exception ex)
                    {
                        Log.Debug(String.Concat(NativeInterop.GetResourceString(11612), ex.ToString()));
                        WriteTestLog(x, testResult, false);
                    }
                }
                else
                {
                    WriteTestLog(x, testResult, true);
                }
            }

            if (StatsReady)
            {
                // Multi-item playlists report an empty URL; single items report their original
                // URL.
                if (x.IsMultiItem)
                    statistics_onDownloadMediaItemFailed(aErrorCode, "");
                else
                    statistics_onDownloadMediaItemFailed(aErrorCode, z.OriginalUrl);
            }

            if (AreAllItemsFinished())
                ProcessCompletedDownloads();
        }
    }
}
