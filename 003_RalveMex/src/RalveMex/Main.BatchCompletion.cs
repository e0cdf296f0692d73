/*
 * Handles finished downloads in the main window. Each download event processes the matching item.
 * Once every item in the download view is Completed, Cancelled or Failed, an iTunes playlist may
 * be built and the finished items are recorded in failedItems. failedItems is shared state:
 * ExportPlaylist and CollectCompletedFiles skip any item in it, so only items finished since the
 * last full batch are exported or sent to iTunes. The iTunes call runs on its own thread under
 * syncLock, while the UI thread may warn about unsupported files. ShowShutdownWarning asks the
 * user, then calls Functions.Shutdown and exits the application.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Collections.Generic;
using AlnoZa.VideoUtils;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Utils;
using App.Native;

namespace RalveMex
{
    public partial class Main : DvsMain
    {
        private void HandleDownloadEvent(ulong itemId)
        {
            Log.Debug(NativeInterop.GetResourceString(5664));
            // The flag is set before the item lookup, so it is set even when itemId matches no
            // item and the method returns early.
            m_bShowOfferScreen = true;
            if (Log.IsDebugEnabled)
                Log.Debug(string.Format(NativeInterop.GetResourceString(5714), itemId));

            DliItem downloadedItem;
            if (!TryFindItemWithId(itemId, out downloadedItem))
                return;

            ProcessDownloadedItem(downloadedItem);
            Log.Debug(NativeInterop.GetResourceString(5780) + iTunesHelper.IsITtunesInstalled.ToString());
            Log.Debug(string.Format(NativeInterop.GetResourceString(5822), GetProvider().getBool(Defs.PN.CreateITunesPlaylist.ToString())));

            bool allItemsFinished = AreAllItemsFinished();
            Log.Debug(NativeInterop.GetResourceString(5902) + allItemsFinished.ToString());

            // This runs before failedItems is refilled below. So CollectCompletedFiles still skips
            // the items recorded at the end of the previous full batch, not those of this one.
            if (iTunesHelper.IsITtunesInstalled
                && GetProvider().getBool(Defs.PN.CreateITunesPlaylist.ToString())
                && allItemsFinished)
            {
                PromptAndCreateItunesPlaylist();
            }

            if (!allItemsFinished)
                return;

            // Every finished state is added here, not only Failed. Since allItemsFinished is true
            // at this point, every item in the view ends up in the list.
            failedItems.Clear();
            foreach (DliItem item in downloadView.Items)
            {
                if (item.State == DliItem.ItemState.Completed || item.State == DliItem.ItemState.Cancelled || item.State == DliItem.ItemState.Failed)
                {
                    failedItems.Add(item);
                }
            }
        }

        private void ExportPlaylist()
        {
            if (Log.IsDebugEnabled)
                Log.Debug(NativeInterop.GetResourceString(5936));

            // A new M3U is created on each call, so tracks from an earlier export are not carried
            // over.
            m3uPlaylist = new M3U();
            foreach (DliItem item in downloadView.Items)
            {
                // Items in failedItems are left out even when Completed.
                if (!failedItems.Contains(item) && item.State == DliItem.ItemState.Completed)
                {
                    DliItemInfo dii = item.UserData as DliItemInfo;
                    if (!item.IsMultiItem)
                    {
                        AddItemToPlaylist(item);
                    }
                    else
                    {
                        // For a multi-item entry only the checked sub-items are listed, and
                        // AddItemToPlaylist drops any sub-item that is not itself Completed.
                        foreach (DliItem subItem in dii.CheckedSubItems)
                        {
                            AddItemToPlaylist(subItem);
                        }
                    }
                }
            }

            // The playlist is saved to the OutputFolder preference value, read at the time of the
            // save.
            m3uPlaylist.Save(GetProvider().getString(Defs.PN.OutputFolder.ToString()));
        }

        private void AddItemToPlaylist(DliItem item)
        {
            if (item == null || item.State != DliItem.ItemState.Completed)
                return;

            DliItemInfo dii = item.UserData as DliItemInfo;
            // Items with no downloaded file name are left out. The converted file is listed when it
            // exists. If TotalDuration has a fraction, the int cast drops it, so 125.9 becomes 125.
            if (dii != null && !string.IsNullOrEmpty(dii.OutputFileNameAfterDownloading))
            {
                string filePath = File.Exists(dii.OutputFileNameAfterConversion) ? dii.OutputFileNameAfterConversion : dii.OutputFileNameAfterDownloading;
                m3uPlaylist.AddTrack(Path.GetFileNameWithoutExtension(filePath), filePath, (int)dii.TotalDuration);
            }
        }

        private void PromptAndCreateItunesPlaylist()
        {
            if (Log.IsDebugEnabled)
                Log.Debug(NativeInterop.GetResourceString(5986));

            var fileNames = new List<string>();
            // This fills fileNames and reports whether any completed file had an extension other
            // than .mp4, .m4v or .m4a.
            bool unsupportedFilesPresented = CollectCompletedFiles(fileNames);

            // The worker starts before the message box, so the iTunes call proceeds while the
            // modal dialog waits for the user.
            Thread thrd = new Thread(new ParameterizedThreadStart(AddFilesToITunesPlaylist));
            thrd.Start(fileNames);

            if (unsupportedFilesPresented
                && GetProvider().getBool(PreferenceKeys.AskAboutItunesUnsupportedFiles.ToString()))
            {
                ActivateWindow();
                var messageBox = new CheckedMessageBox(this);
                var showNextTime = false;
                messageBox.Show(
                    GetInformationText(),
                    GetUnsupportedFilesMessage().Replace(NativeInterop.GetResourceString(6076), NativeInterop.GetResourceString(6084)),
                    GetDontAskAgainText2(),
                    ref showNextTime,
                    CheckedMessageBox.BtnsMode.SingleBtn);
                // The stored value is the negation of the checkbox result, so checking the box
                // turns this question off for later runs.
                GetProvider().set(PreferenceKeys.AskAboutItunesUnsupportedFiles.ToString(), !showNextTime);
            }
        }

        /// <summary>
        /// This is the thread entry used by PromptAndCreateItunesPlaylist. state is the file list
        /// built by CollectCompletedFiles.
        /// </summary>
        private void AddFilesToITunesPlaylist(object state)
        {
            Log.Debug(NativeInterop.GetResourceString(6090));

            try
            {
                var fileNames = state as IList<string>;
                var additionalComment = new StringBuilder(NativeInterop.GetResourceString(6164));
                // Insert the current date
                additionalComment.AppendFormat(NativeInterop.GetResourceString(6186), DateTime.Now.ToShortDateString());

                // fileNames is null if state is not an IList<string>. An empty list makes no
                // playlist call.
                if (fileNames != null && fileNames.Count > 0)
                {
                    // Holding syncLock serializes this call with any other code that locks the
                    // same object.
                    lock (syncLock)
                    {
                        VideoFunctions.CreateITunesPlaylist(fileNames, additionalComment.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and swallowed, because an unhandled exception on a worker
                // thread would end the process.
                Log.Debug(NativeInterop.GetResourceString(6198) + e.ToString());
            }

            Log.Debug(NativeInterop.GetResourceString(6290));
        }

        /// <summary>
        /// Example: completed files a.mp4, b.avi and c.m4a give fileNames = [a.mp4, c.m4a] and a
        /// result of true, because b.avi was skipped.
        /// </summary>
        private bool CollectCompletedFiles(IList<string> fileNames)
        {
            bool itemsHaveBeenSkipped = false;
            foreach (DliItem item in downloadView.Items)
            {
                // skip finished items
                if (failedItems.Contains(item))
                    continue;

                // skip not downloaded items
                if (item.State != DliItem.ItemState.Completed)
                    continue;

                DliItemInfo dii = item.UserData as DliItemInfo;
                // Items with this UrlType are passed over without setting the skipped flag.
                if (dii.UrlType == 7601)
                    continue;

                if (!item.IsMultiItem)
                {
                    // The conditional keeps an earlier true, so one skipped file anywhere makes
                    // the whole result true.
                    itemsHaveBeenSkipped = CollectItemFile(item, fileNames) ? true : itemsHaveBeenSkipped;
                }
                else
                {
                    foreach (DliItem subItem in dii.CheckedSubItems)
                    {
                        itemsHaveBeenSkipped = CollectItemFile(subItem, fileNames) ? true : itemsHaveBeenSkipped;
                    }
                }
            }
            return itemsHaveBeenSkipped;
        }

        private bool CollectItemFile(DliItem dliItem, IList<string> fileNames)
        {
            bool haveItemBeenSkipped = false;
            DliItemInfo dii = dliItem.UserData as DliItemInfo;

            // The converted file is preferred when it exists on disk; otherwise the downloaded
            // file is used.
            string filePath = File.Exists(dii.OutputFileNameAfterConversion) ?
                                  dii.OutputFileNameAfterConversion :
                                  dii.OutputFileNameAfterDownloading;

            // Entries of any other kind, or not Completed, are neither added nor counted as
            // skipped.
            if (dliItem.Kind == DliItem.ItemKind.File && dliItem.State == DliItem.ItemState.Completed)
            {
                // The comparison ignores case, so ".MP4" or ".M4v" also match.
                if (0 == string.Compare(Path.GetExtension(filePath), ".mp4", true) 
                    || 0 == string.Compare(Path.GetExtension(filePath), ".m4v", true)
                    || 0 == string.Compare(Path.GetExtension(filePath), ".m4a", true))
                {
                    fileNames.Add(filePath);
                }
                else
                {
                    haveItemBeenSkipped = true;
                }
            }
            return haveItemBeenSkipped;
        }

        /// <summary>
        /// The result is true for an empty view. The &amp;= form keeps looping after a false, so
        /// every item's state is still logged.
        /// </summary>
        private bool AreAllItemsFinished()
        {
            bool isShutDown = true;
            foreach (DliItem dli in downloadView.Items)
            {
                Log.Debug(string.Concat(NativeInterop.GetResourceString(6402), dli.Url, NativeInterop.GetResourceString(6412), dli.State.ToString()));
                isShutDown &= dli.State == DliItem.ItemState.Cancelled || dli.State == DliItem.ItemState.Completed || dli.State == DliItem.ItemState.Failed;
            }
            return isShutDown;
        }

        private void ShowShutdownWarning()
        {
            // Nothing happens unless the ShutDown preference is set.
            if (!GetProvider().getBool(Defs.PN.ShutDown.ToString()))
                return;

            // A real extender can also veto the shutdown through its own ShutDown value. With a
            // null extender or a DummyExtender, only the preference counts.
            if (appExtender != null
                && !(appExtender is DummyExtender)
                && !(bool)appExtender.Get(Defs.PN.ShutDown))
            {
                return;
            }

            var warningForm = new AlnoZa.DialogForms.ShutDownWarningForm(this);
            DialogResult result = warningForm.ShowModal();
            // Only an OK result goes on to shut down; any other dialog result cancels.
            if (result != DialogResult.OK)
                return;

            Log.Debug(NativeInterop.GetResourceString(6422));
            // PrepareShutdown runs first, then Functions.Shutdown, and ExitApplication runs last.
            PrepareShutdown();
            Functions.Shutdown(false, true);
            ExitApplication();
        }
    }
}
