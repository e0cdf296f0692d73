/*
 * Implements the main window's lazily created dialogs, clipboard and inter-window message
 * handling, and routing of incoming URL or path lists into the download queue. Each dialog getter
 * builds its form on first use, copies the window icon, wires its events back to methods of this
 * class once, and registers the form with locMgr, so later calls reuse the same instance. WndProc
 * handles a few message numbers itself and passes the rest to the base class. Copied data goes to
 * ProcessCopyData. Clipboard text is checked on a worker thread in MonitorClipboard and then
 * marshalled back through HandleUrl into QueueUrls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using AlnoZa.AppFx;
using AlnoZa.Utils;
using AlnoZa.Presets;
using AlnoZa.DialogForms;
using AlnoZa.TagAdapter;
using AlnoZa.AppFxApi;
using AlnoZa.Controls;
using App.Native;

namespace RalveMex
{
    public partial class Main : DvsMain
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private IMediaTagsWriter GetTagsWriter()
        {
            // A constructor exception is swallowed and leaves tagsWriter null, so creation is
            // tried again on the next call. If Init fails, the instance is kept and not
            // re-initialised, and every later call returns null.
            if (tagsWriter == null)
            {
                try
                {
                    tagsWriter = new MediaTagsWriter();
                }
                catch { }
                if (tagsWriter != null)
                {
                    tagsWriter.Init(TagWriterKey);
                }
            }
            // Callers get null both when creation failed and when Init did not leave the writer
            // Initialized, so they must null-check.
            return tagsWriter != null && tagsWriter.Initialized ? tagsWriter : null;
        }

        #region about

        [MethodImpl(MethodImplOptions.NoInlining)]
        private AVGDialogForm GetDialogForm()
        {
            if (avgDialog == null)
            {
                avgDialog = new AVGDialogForm(this);
                avgDialog.Icon = Icon;
                locMgr.Add(avgDialog);
            }
            return avgDialog;
        }

        #endregion

        #region options

        [MethodImpl(MethodImplOptions.NoInlining)]
        private OptionsForm GetOptionsForm()
        {
            if (optionsForm == null)
            {
                optionsForm = new OptionsForm(this, presetCollection.Presets);
                optionsForm.Icon = Icon;
                optionsForm.InstallToolbar += new VoidDelegate(LaunchPremiumMembershipOffer);
                optionsForm.CultureChanged += new VoidStringDelegate(SyncMenuChecks);
                // The history-clearing event is wired to OnOfferTimerElapsed rather than to
                // ClearHistory.
                optionsForm.ClearHistoryClicked += new VoidDelegate(OnOfferTimerElapsed);
                optionsForm.PerformRegistration += new OptionsForm.PerformRegistrationDelegate(Main_PerformRegistration);
                optionsForm.CheckUpdatesClicked += new System.EventHandler<EventArgs>(OnCheckUpdateClick);
                locMgr.Add(optionsForm);
            }
            return optionsForm;
        }

        #endregion

        #region tags

        [MethodImpl(MethodImplOptions.NoInlining)]
        private TagsFormAdvanced GetAdvancedTagsForm()
        {
            if (advancedTagsForm == null)
            {
                advancedTagsForm = new TagsFormAdvanced();
                advancedTagsForm.Icon = Icon;
                advancedTagsForm.AutoTagsClicked += new VoidDelegate(ProcessSelectedItem);
                locMgr.Add(advancedTagsForm);
            }
            return advancedTagsForm;
        }

        #endregion

        #region View Progress

        [MethodImpl(MethodImplOptions.NoInlining)]
        private HistoryForm EnsureHistory()
        {
            if (historyForm == null)
            {
                historyForm = new HistoryForm(this);
                historyForm.Icon = Icon;
                historyForm.RedownloadActionClick += new VoidStringDelegate(HandleRedownload);
                historyForm.ExportHistory += new VoidDelegate(ExportUrlsToFile);
                historyForm.ClearHistory += new VoidDelegate(ClearHistory);
                locMgr.Add(historyForm);
            }
            return historyForm;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleRedownload(string url)
        {
            if (Log.IsDebugEnabled)
                Log.Debug("BaseMain_ConnectRequest (history) - ");
            QueueUrls(url, false, false, false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnHistoryFormClosing(object sender, FormClosingEventArgs e)
        {
            // The handler detaches itself first, so the removal below runs once per subscription
            // even if the form raises FormClosing again.
            EnsureHistory().FormClosing -= new FormClosingEventHandler(OnHistoryFormClosing);
            // Each item the history form marked is dropped from both the live Items list and
            // ItemsSnapshot before RemoveItems runs on the same list.
            foreach (DliItem item in EnsureHistory().ItemsToRemove)
            {
                downloadQueue.Items.Remove(item);
                downloadQueue.ItemsSnapshot.Remove(item);
            }
            RemoveItems(EnsureHistory().ItemsToRemove);

            // The snapshot count is tested before it is cleared below. Reversing the order would
            // always leave the busy state off.
            if (downloadQueue.ItemsSnapshot.Count == 0)
            {
                SetBusyState(downloadQueue, false);
            }
            downloadQueue.SaveItems(true);
            downloadQueue.ItemsSnapshot.Clear();
        }

        #endregion

        #region public methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MonitorClipboard(object e)
        {
            Log.Debug(NativeInterop.GetResourceString(3904));
            // The lock on pendingClipboardData serialises worker threads started from WndProc, so
            // lastUrl and lastPasteTime are read and updated together.
            lock (pendingClipboardData)
            {
                string url = e as string;
                // Duplicate suppression: if the same text arrives 0.4 seconds after the previous
                // one, TotalSeconds is 0.4 < 1 and the call returns. The same text 1.5 seconds
                // later is processed and resets the timestamp.
                if (lastUrl == url)
                {
                    TimeSpan cd = DateTime.Now - lastPasteTime;
                    if (cd.TotalSeconds < 1)
                    {
                        Log.Debug(NativeInterop.GetResourceString(3976));
                        return;
                    }
                }
                lastUrl = url;
                lastPasteTime = DateTime.Now;
            }

            // Runs outside the lock. It requires a created window handle for the Invoke in
            // HandleUrl, the AutoPasteUrl setting, and non-empty text. A non-string argument
            // yields null and is dropped here.
            if (IsHandleCreated
                && GetProvider().getBool(Defs.PN.AutoPasteUrl.ToString())
                && !String.IsNullOrEmpty(e as string))
            {
                HandleUrl(e as string);
            }
            Log.Debug(NativeInterop.GetResourceString(3976));
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleUrl(string e)
        {
            // MonitorClipboard calls this from a worker thread. Invoke re-enters on the UI thread
            // and blocks the caller until QueueUrls has finished.
            if (InvokeRequired)
            {
                Invoke(new VoidStringDelegate(HandleUrl), new object[] { e });
                return;
            }
            QueueUrls(e, true, false, true, false, false);
        }

        #region winapi things

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            switch (m.Msg)
            {
                case 74:
                    ActivateWindow();
                    // The lParam is read as a COPYDATASTRUCT. Its lpData string is split on
                    // newlines with empty entries removed before being handed to ProcessCopyData.
                    WinApi.COPYDATASTRUCT copyData = (WinApi.COPYDATASTRUCT)m.GetLParam(typeof(WinApi.COPYDATASTRUCT));
                    string[] split = ((string)copyData.lpData).Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    Log.Debug("WndProc - WM_USERMSG - " + copyData.lpData);
                    ProcessCopyData(split);
                    return;

                case 781:
                    // A message whose wParam matches the stored peer handle replaces that handle
                    // with lParam. Any other instance of this message is forwarded to the current
                    // peer.
                    if (m.WParam == peerWindowHandle)
                    {
                        peerWindowHandle = m.LParam;
                    }
                    else
                    {
                        WinApi.SendMessage(peerWindowHandle, m.Msg, m.WParam, m.LParam);
                    }
                    return;

                case 776:
                    // The clipboard is read here on the UI thread, and only the resulting text is
                    // passed to the new thread. The message is then forwarded to the peer window.
                    string url = Clipboard.GetText();
                    Thread t = new Thread(new ParameterizedThreadStart(MonitorClipboard));
                    t.Start(url);
                    WinApi.SendMessage(peerWindowHandle, m.Msg, m.WParam, m.LParam);
                    return;

                // These two cases return without calling base.WndProc, so default handling never
                // runs for them.
                case 36:
                    ApplyMaximizedBounds(m.HWnd, m.LParam);
                    return;
                case 17:
                    return;
            }
            base.WndProc(ref m);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ProcessCopyData(string[] args)
        {
            if (Log.IsDebugEnabled)
                Log.Debug(NativeInterop.GetResourceString(4122));

            // Index 0 of the split list is skipped, and processing starts at the second entry.
            for (int e = 1; e < args.Length; e++)
            {
                // DoEvents between entries lets the window keep pumping messages while a long list
                // is queued, which also allows re-entrant messages during the loop.
                Application.DoEvents();
                string m = "";
                try
                {
                    // An entry that Path.GetExtension rejects with an exception is skipped
                    // entirely instead of being queued.
                    m = Path.GetExtension(args[e]);
                }
                catch (Exception)
                {
                    continue;
                }
                // The comparison ignores case. Both the "-url" and "-silent" matches call
                // ProcessInputPath with identical flags. Every other entry is queued with the same
                // flags HandleUrl uses.
                if (String.Compare(m, "-url", true) == 0)
                {
                    ProcessInputPath(args[e], false, false);
                }
                else if (String.Compare(m, "-silent", true) == 0)
                {
                    ProcessInputPath(args[e], false, false);
                }
                else
                {
                    QueueUrls(args[e], true, false, true, false, false);
                }
            }
        }

        #endregion
    }
}
