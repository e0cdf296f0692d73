/*
 * Handles the main window's form events and the retrying of failed downloads for the Main form. On
 * load it reads proxy settings, starts an update check on a worker thread, starts the refresh
 * timer, may show a third-party warning, and restores the saved height and tray settings. On shown
 * it notifies the download view, processes the command line and queues any URL from it last. The
 * resize and location handlers size the download view, then call LayoutControls to centre the
 * content panel and startup control and keep the startup control's global position in step with
 * the window.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using App.Native;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Controls;
using AlnoZa.Utils;

namespace RalveMex
{
    public partial class Main : DvsMain
    {
        /// <summary>
        /// Requeues each failed single item, and each multi item with at least one failed sub item,
        /// then refreshes the download buttons once after the loop.
        /// </summary>
        private void RetryFailedDownloads(bool autoRetry = false)
        {
            VideoDownloadHelper.Mode mode = VideoDownloadHelper.Mode.ReDownloadOnlyFailed;
            foreach (DliItem dliItem in downloadView.Items)
            {
                DliItemInfo itemInfo = dliItem.UserData as DliItemInfo;
                if (!dliItem.IsMultiItem)
                {
                    if (dliItem.State != DliItem.ItemState.Failed)
                        continue;
                    // Failures whose last error is 4003 are left as they are and are not retried.
                    if (itemInfo.LastError == 4003)
                        continue;
                    EnqueueSubItems(dliItem);
                    // Sub items are enqueued before the task is added in ReDownloadOnlyFailed
                    // mode.
                    CreateDownloadHelper().AddTask(dliItem, mode, -1);
                    // Set whenever at least one item has been queued.
                    buttonWasVisible = true;
                }
                else
                {
                    // Multi items with no info or no sub items are skipped.
                    if (itemInfo == null || itemInfo.SubItems == null || itemInfo.SubItems.Count <= 0)
                        continue;
                    foreach (DliItem subitem in itemInfo.SubItems)
                    {
                        if (subitem.State != DliItem.ItemState.Failed)
                            continue;
                        if ((subitem.UserData as DliItemInfo).LastError == 4003)
                            continue;
                        // The parent item is queued, not the sub item, and the break stops after
                        // the first match, so three failed sub items still give one AddTask call.
                        EnqueueSubItems(dliItem);
                        CreateDownloadHelper().AddTask(dliItem, mode, -1);
                        buttonWasVisible = true;
                        break;
                    }
                }
            }
            // The queued rows show Stop, so their progress is taken; as after a started batch, its end gives Download back.
            UpdateDownloadButtons();
        }

        private void OnRetryClicked(object sender, EventArgs e)
        {
            RetryFailedDownloads(false);
        }

        private void OnFormLoad(object sender, EventArgs e)
        {
            ReadProxySettingsFromRegistry();

            // CheckForUpdate runs on its own thread with the argument true, so loading does not
            // wait for it.
            workerThread = new Thread(new ParameterizedThreadStart(CheckForUpdate));
            workerThread.Start(true);

            refreshTimer.Start();

            BrowserHelper.SetLogger(Log);

            bool dontShowWarning = GetProvider().getBool(PreferenceKeys.DontShow3rdPartyWarning.ToString());
            // The warning appears only for the classic program id, when it has not been suppressed
            // and a third-party process is running.
            if (legacyDvsProgId == Programs.ID.FreeYTVDownloaderClassic && !dontShowWarning && ProcUtils.Is3rdPartyRunning())
            {
                // The splash is closed and the window activated first so the dialog appears in
                // front.
                CloseSplash();
                ActivateWindow();

                CheckedMessageBox messageBox = new CheckedMessageBox(this);
                messageBox.Show((string)GetWarningText(), ((string)GetThirdPartyAccountNote()).Replace(NativeInterop.GetResourceString(13614), NativeInterop.GetResourceString(13622)), (string)GetDontAskAgainText2(), ref dontShowWarning, CheckedMessageBox.BtnsMode.SingleBtn);
                // The checkbox state is saved back, so ticking it stops the warning on later
                // loads.
                GetProvider().set(PreferenceKeys.DontShow3rdPartyWarning.ToString(), dontShowWarning);
            }

            // Width starts at 0 and height at the current height; ParseSizeString fills both from
            // the saved size string.
            int width = 0;
            int height = Height;

            // Any exception while parsing or storing is swallowed, leaving the current size in
            // place.
            try
            {
                FormattingFunctions.ParseSizeString(GetProvider().getString(Defs.PN.FormSize.ToString()), ref width, ref height);
                // Only the height is applied; the form is then centred vertically on its screen,
                // e.g. screen height 1080 and height 600 give a top of 240.
                if (height != Height)
                {
                    Height = height;
                    Location = new Point(Left, (Screen.GetBounds(Location).Height - height) / 2);
                }
                ((IPropsSaveToHelper)GetProvider()).addStorableValue(PreferenceKeys.HistoryFormLocation.ToString(), string.Format(NativeInterop.GetResourceString(13628), Left + 50, Top + 120));
            }
            catch
            {
            }
            popularMenuItem.Visible = GetProvider().getBool(PreferenceKeys.ShowPopularMenu.ToString());
            minimizeToTray = GetProvider().getBool(PreferenceKeys.MinimizeToSystemTray.ToString());
            // The tray icon reuses the form icon and is shown only when minimize-to-tray is on.
            trayIcon.Icon = Icon;
            trayIcon.Visible = minimizeToTray;
            ConfigureHistoryTimer();
        }

        private void HandleHelpRequest(object sender, HelpEventArgs e)
        {
            OnHelpRequested();
        }

        private void RefreshProgramUi()
        {
            // Four program ids get their own layout; any other id counts as the default.
            bool isDailymotion = Programs.GetProgramID(Id) == Programs.ID.FreeDailymotionDownload;
            bool isNicoVideo = Programs.GetProgramID(Id) == Programs.ID.FreeNicoVideoDownload;
            bool isInstagram = Programs.GetProgramID(Id) == Programs.ID.FreeInstagramDownload;
            bool isCoub = Programs.GetProgramID(Id) == Programs.ID.FreeCoubDownload;
            bool isDefault = !isDailymotion && !isNicoVideo && !isInstagram && !isCoub;

            // The nested conditional checks in the same order as the flags above to pick the
            // title.
            titleLabel.Text = string.Format((string)GetCopyLinkPasteHereText(), isDailymotion ? dailymotionTitle : isNicoVideo ? nicoVideoTitle : isInstagram ? instagramTitle : isCoub ? coubTitle : defaultTitle);

            if (isNicoVideo)
            {
                primaryLinkLabel.Text = NativeInterop.GetResourceString(13646);
            }

            // The primary link shows only for the Dailymotion and NicoVideo variants.
            primaryLinkLabel.Visible = !isDefault && !isInstagram && !isCoub;
            helpLink.Visible = isDefault;
            // The second action button shows for the default variant only while m_bActivated is
            // false.
            actionButton2.Visible = isDefault && !m_bActivated;

            if (!isDefault && !isCoub)
            {
                // Shrinks the panel to 20 pixels below the link label for the Dailymotion,
                // NicoVideo and Instagram variants.
                contentPanel.Height = primaryLinkLabel.Top + primaryLinkLabel.Height + 20;
            }

            if (isInstagram && locMgr.CurrentCulture.Equals(NativeInterop.GetResourceString(13680)))
            {
                titleLabel.Text = titleLabel.Text.Replace(NativeInterop.GetResourceString(13694), NativeInterop.GetResourceString(13704));
            }
        }

        private void OnFormShown(object sender, EventArgs e)
        {
            if (Log.IsTraceEnabled)
            {
                Log.Trace(NativeInterop.GetResourceString(13716));
            }

            downloadView.NotifyParentEvent(Dl2View.ParentEvent.Activated);
            appExtender.DoAction(Defs.ACT.OnShown, (Form)this, null, null, null);
            InitializeFromCommandLine();

            // Only on the first run after installation and when an account is needed, the Accounts
            // tab is preselected before ApplySettings is called.
            if (m_bRunningFirstTimeAfterInstallation && GetProvider().getBool(PreferenceKeys.NeedAccount.ToString()))
            {
                MessageBox.Show((string)GetLoginNicoVideoText(), (string)GetInformationText(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                GetOptionsForm().SetNecessaryTab(OptionsForm.TabType.Accounts);
                ApplySettings(this, null);
            }

            CheckBrowserCookies();
            ShowPrerequisiteForm();

            if (!string.IsNullOrEmpty(m_sUrlFromTheCommandLine))
            {
                // The command-line URL is queued only after all startup checks and forms above.
                QueueUrls(m_sUrlFromTheCommandLine, true, false, true, false, false);
            }
        }

        private void CheckBrowserCookies()
        {
            string warningFormat = NativeInterop.GetResourceString(13778);
            bool cookiesDisabled = false;
            // Only Firefox, Chrome and IE are checked; any other browser type leaves
            // cookiesDisabled false, so nothing is logged.
            switch (currentBrowserType)
            {
                case BrowserType.Firefox:
                    cookiesDisabled = !FirefoxBrowser.CookiesEnabled;
                    break;
                case BrowserType.Chrome:
                    cookiesDisabled = !ChromeBrowser.CookiesEnabled;
                    break;
                case BrowserType.IEBrowser:
                    cookiesDisabled = !IEBrowser.CookiesEnabled;
                    break;
            }

            if (cookiesDisabled)
            {
                Log.Warning(string.Format(warningFormat, currentBrowserType));
            }
        }

        private void LayoutControls()
        {
            // Centres the panel over the download view, e.g. top 50, height 400 and panel height
            // 100 give 200.
            contentPanel.Top = downloadView.Top + (downloadView.Height - contentPanel.Height) / 2;

            // Positions relative to the download view, moved down by the bottom panel's height
            // when that panel is visible.
            startupControl.Top = (downloadView.Height - startupControl.Height) / 2;
            startupControl.Left = (downloadView.Width - startupControl.Width) / 2;

            if (bottomPanel.Visible)
            {
                startupControl.Top += bottomPanel.Height;
            }

            startupControl.UpdateGlobalControlsLocation(Location.X + downloadView.Left, Location.Y + downloadView.Top);
        }

        private void OnFormResize(object sender, EventArgs e)
        {
            if (WindowState != FormWindowState.Minimized)
            {
                // When not minimized, the download view stretches down to the bottom label, and a
                // visible banner takes its height from the view.
                downloadView.Height = bottomLabel.Top - downloadView.Top;

                if (webBanner != null && webBanner.Visible)
                {
                    webBanner.Location = new Point(0, bottomLabel.Top - webBanner.Height);
                    downloadView.Height -= webBanner.Height;
                    contentPanel.Top -= webBanner.Height / 2;
                    startupControl.Top -= webBanner.Height / 2;
                }
            }

            // Runs even when minimized.
            LayoutControls();
        }

        private void OnFormActivated(object sender, EventArgs e)
        {
            downloadView.NotifyParentEvent(Dl2View.ParentEvent.Activated);
            if (notifyPending)
            {
                // The pending flag is cleared when the window is activated.
                notifyPending = false;
            }
        }

        private void HandleLocationChanged(object sender, EventArgs e)
        {
            if (WindowState != FormWindowState.Minimized)
            {
                // Stores the remainder of Left divided by the primary screen width, e.g. Left 2000
                // and width 1920 give 80.
                Math.DivRem(Left, Screen.PrimaryScreen.Bounds.Width, out MaximizedModeLeft);
            }

            // Runs on every move, including while minimized.
            startupControl.UpdateGlobalControlsLocation(Location.X + downloadView.Left, Location.Y + downloadView.Top);
        }
    }
}
