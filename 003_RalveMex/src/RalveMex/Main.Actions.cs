/*
 * Handles what happens when downloads in the main window's list finish or fail, and shows a modal
 * wait dialog. ProcessCompletedDownloads moves itself onto the UI thread, may start queued
 * conversions, and once every item is finished runs the completion work: playlists, finish sound,
 * extension hook, re-enabling system sleep, a banner, retrying failed items and an optional exit.
 * The item-state handler reads a failed item's last error and may turn on cookies and re-queue its
 * URL; otherwise it records the error text and marks the item Failed. StartWaitForSomeActions and
 * FinishWaitForSomeActions bracket a wait: the first shows the dialog, and the second closes it
 * and re-queues failed items when m_bProxyIsChanged is set.
 */
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.DialogForms;
using AlnoZa.Utils;
using AlnoZa.VideoUtils;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;

namespace RalveMex
{
    public partial class Main
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessCompletedDownloads()
        {
            // This can be called from worker threads, so off the UI thread it re-invokes itself
            // through InvokeOnControl and returns, and every control below is touched only on the
            // UI thread.
            if (InvokeRequired)
            {
                VoidDelegate processDelegate = new VoidDelegate(ProcessCompletedDownloads);
                InvokeOnControl(this, processDelegate, null);
                return;
            }

            if (Log.IsDebugEnabled)
            {
                Log.Debug(App.Native.NativeInterop.GetResourceString(6462));
            }
            Log.Debug(App.Native.NativeInterop.GetResourceString(6500) + iTunesHelper.IsITtunesInstalled.ToString());
            Log.Debug(App.Native.NativeInterop.GetResourceString(6542) + GetProvider().getBool(Defs.PN.CreateITunesPlaylist.ToString()));

            // Conversion starts only when all four checks pass. This check runs before the
            // finished-items test, so it can fire while some list items are still pending.
            if (CreateDownloadHelper().IsFinished && IsProgramSupported()
                && GetProvider().getBool(PreferenceKeys.ConversionAfterDownload.ToString())
                && CreateConverter().isQueuedTasks())
            {
                CreateConverter().start();
            }

            // Everything below is the work done once all items are finished; while any item is
            // still running the method ends here.
            if (!AreAllItemsFinished())
                return;

            if (iTunesHelper.IsITtunesInstalled && GetProvider().getBool(Defs.PN.CreateITunesPlaylist.ToString()))
            {
                PromptAndCreateItunesPlaylist();
                // failedItems is rebuilt after the playlist prompt from every item whose state is
                // Completed, Cancelled or Failed.
                failedItems.Clear();
                foreach (object item in downloadView.Items)
                {
                    DliItem dli = item as DliItem;
                    if (dli.State == DliItem.ItemState.Completed
                        || dli.State == DliItem.ItemState.Cancelled
                        || dli.State == DliItem.ItemState.Failed)
                    {
                        failedItems.Add(dli);
                    }
                }
            }

            // buttonWasVisible gates the one-time completion actions and is cleared right after
            // this block, so a later call with nothing new skips the sound, playlist export, hook
            // and sleep reset.
            if (buttonWasVisible)
            {
                base.PlayFinishSound(AlnoZa.Utils.Functions.FinishSound.Success);

                if (GetProvider().getBool(PreferenceKeys.NonVisualAccessSupport.ToString()))
                {
                    ShowDownloadCompleteForm();
                }

                if (GetProvider().getBool(Defs.PN.CreateM3UPlaylist.ToString()))
                {
                    ExportPlaylist();
                }

                // Extensions receive the completed output files and the selected preset before the
                // output-folder override below is applied to the items.
                appExtender.DoAction(Defs.ACT.OnAllItemsComplete, this, GetCompletedOutputFiles(), GetSelectedPreset(), null);

                string sOutputFolder = appExtender.Get(Defs.PN.OutputFolder) as string;

                // When the extender supplies a folder that exists, each item's info gets that path
                // as its folder and as both output names.
                if (!string.IsNullOrEmpty(sOutputFolder) && System.IO.Directory.Exists(sOutputFolder))
                {
                    foreach (var item in downloadView.Items)
                    {
                        DliItem dli = (item as DliItem);
                        DliItemInfo dii = dli.UserData as DliItemInfo;

                        dii.OutputFolder = sOutputFolder;
                        dii.OutputFileNameAfterConversion = sOutputFolder;
                        dii.OutputFileNameAfterDownloading = sOutputFolder;
                    }
                }

                // The previous setting returned here is only logged.
                int nPrev = SysUtils.ActivateSystemSleep();
                Log.Debug(App.Native.NativeInterop.GetResourceString(6622) + nPrev);

                ShowShutdownWarning();
                UpdateDownloadButtons();
            }

            buttonWasVisible = false;

            // The banner depends only on whether at least one item completed, not on
            // buttonWasVisible.
            bool bAnyCompleted = false;
            foreach (object item in downloadView.Items)
            {
                DliItem dli = item as DliItem;
                if (dli.State == DliItem.ItemState.Completed)
                {
                    bAnyCompleted = true;
                }
            }
            if (bAnyCompleted)
            {
                getBannerParamsAndShowBannerInThread(100);
            }

            if (GetProvider().getBool(PreferenceKeys.AutoRedownloadFailedVideos.ToString()))
            { // auto re-download failed items
                // Post-decrement tests the old value. Starting from 3, three passes retry the
                // failed items; later passes find 0 or less and retry nothing until the count is
                // set to 3 again when the user starts downloading.
                if (retryCountdown-- > 0)
                {
                    ReDownloadFailed(true);
                }
            }

            // A command-line exit request is honoured last, after every other completion step,
            // including any retry just queued.
            if (CommandLineHelper.Exit)
            {
                ExitApplication();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowDownloadCompleteForm()
        {
            DownloadCompleteForm downloadCompleteForm = new DownloadCompleteForm(this);
            downloadCompleteForm.ShowModal(getOutputFolder());
        }

        /// <summary>
        /// Handles an item that failed. Its last error decides whether to retry with cookies,
        /// prompt for the download page, or show the proxy dialog, and every path that does not
        /// return early ends with the item stamped and set to Failed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_dl2View_OnItemStateChanged(ulong eventId, DliItem dliItem)
        {
            DliItemInfo dii;

            if (DownloadHelpers.DownloadUtilities.TryGetItemInfo(dliItem, out dii))
            {
                dii.InfoDetectedSuccessfully = false;
                // Cookie use is read from the registry under the FreeStudio program key and counts
                // as on when the value is missing, since the default is 1.
                bool bUseCookies = Regedit.ReadInt(false, Programs.GetRegKey(Programs.ID.FreeStudio), Defs.CommonPN.UseCookies.ToString(), 1) != 0;

                if (dii.LastError == VssErrCodes.AgeRestrictedContent || dii.LastError == VssErrCodes.MustBeLoggedInToGetVideo)
                {
                    // With cookies off, the user is asked. Yes turns cookies on, waits 1.5 s,
                    // re-queues the URL, removes the old item and returns without marking it
                    // Failed; No falls through to the common failure handling.
                    if (!bUseCookies)
                    {
                        string sMessage = ((string)GetAgeVerificationMessage()).Replace(App.Native.NativeInterop.GetResourceString(6686), App.Native.NativeInterop.GetResourceString(6694));
                        DialogResult ret = MessageBox.Show(this, sMessage, (string)GetInformationText(), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                        if (ret == DialogResult.Yes)
                        {
                            SetUseCookies(true);
                            Thread.Sleep(1500);
                            QueueUrls(dliItem.Url, true, false, false, false, false);
                            RemoveItemById(eventId);
                            return;
                        }
                    }
                }
                else if (dii.LastError == VssErrCodes.EnterVerificationCode)
                {
                    // For a verification-code error with cookies off, the retry happens without
                    // asking the user.
                    if (!bUseCookies)
                    {
                        SetUseCookies(true);
                        Thread.Sleep(1500);
                        QueueUrls(dliItem.Url, true, false, false, false, false);
                        RemoveItemById(eventId);
                        return;
                    }

                    // CaptchaDlgIsShown limits the open-page prompt to once per item. If the user
                    // accepts, the URL goes into statusTimer.Tag, the timer starts and the wait
                    // form is shown, yet the method still records the error and marks the item
                    // Failed.
                    if (!dliItem.CaptchaDlgIsShown)
                    {
                        dliItem.CaptchaDlgIsShown = true;
                        if (PromptOpenDownloadPage())
                        {
                            statusTimer.Tag = dliItem.Url;
                            statusTimer.Start();
                            RemoveItemById(eventId);
                            ShowWaitForm();
                        }
                    }
                }
                else if (dii.LastError == 103007u)
                {
                    ShowProxyErrorDialog(103007u, dliItem.Url);
                }

                string sError = (string)ConvertNativeUInt(dii.LastError);
                if (string.IsNullOrEmpty(sError))
                {
                    sError = (string)GetNoVideoMessage();
                }

                // A multi-item URL containing the resource text, with UrlType other than -5, is
                // removed and queued again with the third flag set, after cookies are switched on
                // if needed.
                if (dliItem.IsMultiItem && ContainsText(dliItem.Url, App.Native.NativeInterop.GetResourceString(6700)) && dii.UrlType != -5)
                {
                    if (!bUseCookies)
                    {
                        SetUseCookies(true);
                        Thread.Sleep(1500);
                    }
                    string sUrlForContinue = dliItem.Url;
                    RemoveItem(dliItem, false);
                    QueueUrls(sUrlForContinue, false, true, false, false, false);
                }

                dii.LastErrorMessage = sError;
            }

            StampDownloadDate(dliItem);
            // dii is non-null only when TryGetItemInfo found the item's info, so the native
            // property is set only for items that have it.
            if (dii != null)
            {
                SetNativeProperty(dliItem, dii.LastError, GetNoVideoMessage());
            }
            dliItem.State = DliItem.ItemState.Failed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void StartWaitForSomeActions()
        {
            ShowWaitForm();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void FinishWaitForSomeActions()
        {
            if (m_pleaseWaitDlg != null)
            {
                m_pleaseWaitDlg.CloseForm();
            }

            List<string> lUrl = new List<string>();
            List<DliItem> lFailedItems = new List<DliItem>();

            // URLs are collected and the failed items removed in one call before re-queuing, so
            // new entries are not swept up by the same scan. Clearing the flag stops a later wait
            // from re-queuing them again.
            if (m_bProxyIsChanged)
            {
                foreach (object item in downloadView.Items)
                {
                    DliItem dliItem = (item as DliItem);

                    if (dliItem.State == DliItem.ItemState.Failed)
                    {
                        lUrl.Add(dliItem.Url);
                        lFailedItems.Add(dliItem);
                    }
                }

                RemoveItems(lFailedItems);

                foreach (string url in lUrl)
                {
                    QueueUrls(url, false, false, true, false, false);
                }
                m_bProxyIsChanged = false;
            }

            UpdateMainView();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowWaitForm()
        {
            Log.Debug(App.Native.NativeInterop.GetResourceString(6718));

            if (m_pleaseWaitDlg == null)
            {
                m_pleaseWaitDlg = new PleaseWaitForm(this);
            }

            // An already visible dialog is not shown a second time, and the list panels stay as
            // they are.
            if (m_pleaseWaitDlg.Visible)
                return;

            contentPanel.Visible = false;
            startupControl.Visible = false;

            // Centres the dialog over downloadView, adding the frame height (Height minus
            // ClientSize.Height). For example, Top 100, view top 50, frame 600−570=30, and view
            // 400 with dialog 100 gives 150, so yy=330. xx does not add downloadView.Left.
            int yy = this.Top + downloadView.Top + (this.Height - this.ClientSize.Height) + (downloadView.Height - m_pleaseWaitDlg.Height) / 2;
            int xx = this.Left + (downloadView.Width - m_pleaseWaitDlg.Width) / 2;
            m_pleaseWaitDlg.ShowModal(30000, new Point(xx, yy));
        }
    }
}
