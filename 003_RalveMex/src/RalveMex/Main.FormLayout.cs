/*
 * Sets up the main window when it loads and lays it out again whenever it is shown, resized,
 * activated or changes window state. Loading reads proxy settings, creates the update-check
 * background thread, starts the startup timer, may show a one-time warning, and restores the saved
 * height. Resizing sizes downloadView to end at headerLabel and leaves room for a visible web
 * banner. LayoutControls2 then centres contentPanel and premiumSubscription inside that view, and
 * PositionPremiumSubscription turns the latter's position into screen coordinates. UpdateProgramUi
 * picks the status text and which links and buttons show, based on the program ID.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;

using AlnoZa.Utils;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Presets;
using AlnoZa.Resources;
using AlnoZa.Controls;
using AlnoZa;

using DownloadResources;
using TagAdapter;
using AlnoZa.DialogForms;

namespace RalveMex
{
    public partial class Main : DvsMain
    {
        private void HandleFormLoad2(object sender, EventArgs e)
        {
            int formWidth = 0;
            int formHeight;
            bool bDontShow3rdPartyWarning = false;

            ReadProxySettingsFromRegistry();

            // The thread is only created here, not started. IsBackground means it will not keep
            // the process alive at exit.
            backgroundThread = new Thread(new ParameterizedThreadStart (CheckForUpdates));
            backgroundThread.IsBackground = true;
            startupTimer.Start();

            AlnoZa.Utils.BrowserHelper.SetLogger(Log);

            bDontShow3rdPartyWarning = this.GetProvider().GetBool(PrefNames.DontShow3rdPartyWarning.ToString());

            // The warning needs all three conditions: this program ID, the user has not turned it
            // off, and a third-party process is running. The splash is closed and the window
            // restored before the dialog appears.
            if (legacyDvsProgId == Programs.ID.FreeYTVDownloader && !bDontShow3rdPartyWarning && ProcUtils.Is3rdPartyRunning())
            {
                CloseSplash();
                RestoreWindow();

                CheckedMessageBox w = new CheckedMessageBox(this);

                w.Show(Properties.Resources.MsgVideo3rdPartyWarning,
                        Properties.Resources.UpdateWarning.Replace(StringTable.Strings2.Get(11884), StringTable.Strings2.Get(11892)),
                        Properties.Resources.DontShowThisMessageAgain, ref bDontShow3rdPartyWarning,
                        CheckedMessageBox.BtnsMode.SingleBtn);

                // The checkbox state came back through the ref argument, so this stores the user's
                // choice.
                GetProvider().Set(PrefNames.DontShow3rdPartyWarning.ToString(), bDontShow3rdPartyWarning);
            }

            //Set placement
            formHeight = Height;
            // Any exception from parsing or storing is swallowed. The form keeps its current
            // height and the history location may go unstored.
            try
            {
                FormattingFunctions.ParseSizeString(GetProvider().GetString(Defs.PN.FormSize.ToString()),
                                      ref formWidth, ref formHeight);
                // formHeight starts as Height, so if the saved string leaves it unchanged nothing
                // moves. The parsed width is never applied.
                if (formHeight != Height)
                {
                    Height = formHeight;
                    // Centres vertically and keeps Left. For example, a working area 1040 high and
                    // a form 600 high gives a top of 220.
                    CenterFormAtPoint(this, new Point (Left,
                        (Screen.GetWorkingArea(Location).Height - formHeight) / 2));
                }

                ((IPropsSaveToHelper)this.GetProvider()).AddStorableValue(PrefNames.HistoryFormLocation.ToString(),
                    String.Format(StringTable.Strings2.Get(11898), this.Left + 50, this.Top + 120));
            }
            catch
            {
            }
            popularMenuItem.Checked = GetProvider().GetBool(PrefNames.ShowPopularMenu.ToString());
        }

        private void HandleHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            OnHelpRequested();
        }

        private void UpdateProgramUi()
        {
            bool isFdd = AlnoZa.Utils.Programs.GetProgramID(this.Id) == AlnoZa.Utils.Programs.ID.FreeDailymotionDownload;
            bool isFnvd = AlnoZa.Utils.Programs.GetProgramID(this.Id) == AlnoZa.Utils.Programs.ID.FreeNicoVideoDownload;
            bool isFig = AlnoZa.Utils.Programs.GetProgramID(this.Id) == AlnoZa.Utils.Programs.ID.FreeInstagramDownload;

            // Default means none of the three specific program IDs matched.
            bool isDefault = !isFdd && !isFnvd && !isFig;
            statusLabel.Text = String.Format(Properties.Resources.LabelYouTubePopular,
                isFdd ? dailymotionLabelText : isFnvd ? nicoLabelText : isFig ? instagramLabelText : defaultLabelText);

            if (isFnvd)
            {
                copyrightLink.Text = StringTable.Strings2.Get(11916);
            }
            copyrightLink.Visible = !isDefault && !isFig;
            supportLinkLabel.Visible = isDefault;

            actionButton.Visible = isDefault && !m_bIsActivated;
            if (!isDefault)
            {
                contentPanel.Height = copyrightLink.Top + copyrightLink.Height + 20;
            }

            if (isFig && locMgr.CurrentCulture == StringTable.Strings2.Get(11950))
            {
                statusLabel.Text = statusLabel.Text.Replace(StringTable.Strings2.Get(11964), StringTable.Strings2.Get(11974));
            }
        }

        void HandleFormShown(object sender, EventArgs e)
        {
            if (Log.IsTraceEnabled)
            {
                Log.Trace(StringTable.Strings2.Get(11986));
            }

            downloadView.NotifyParentEvent(Dl2View.ParentEvent.Activated);

            appExtender.DoAction(Defs.ACT.OnShown, this, null, null, null);

            InitializeFromCommandLine();

            // Runs only on the first start after installation when NeedAccount is set. It opens
            // the options on the Accounts tab.
            if (m_bRunningFirstTimeAfterInstallation == true && GetProvider().GetBool(PrefNames.NeedAccount.ToString()))
            {
                MessageBox.Show(Properties.Resources.MsgNeedAccount, Properties.Resources.Warning,
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                GetOptionsForm().SetNecessaryTab(OptionsForm.TabType.Accounts);
                ApplySettings(this, null);
            }

            CheckBrowserCookies();
            ShowPrerequisiteForm();
        }

        private void LayoutControls2()
        {
            // Centres the panel inside downloadView. For example, a view with top 40 and height
            // 400 and a panel 100 high gives a top of 190.
            contentPanel.Top = downloadView.Top + (downloadView.Height - contentPanel.Height) / 2;
            // Unlike contentPanel, these coordinates do not include downloadView's offset.
            // PositionPremiumSubscription adds that offset.
            premiumSubscription.Top = (downloadView.Height - premiumSubscription.Height) / 2;
            premiumSubscription.Left = (downloadView.Width - premiumSubscription.Width) / 2;
            PositionPremiumSubscription();
        }

        private void PositionPremiumSubscription()
        {
            // Adds form location, view offset and control offset. For example, (100,50) + (0,40) +
            // (200,150) gives (300,240).
            premiumSubscription.GlobalLocation = new Point(Location.X + downloadView.Left + premiumSubscription.Left,
                Location.Y + downloadView.Top + premiumSubscription.Top);
        }

        private void HandleFormResize(object sender, EventArgs e)
        {
            if (WindowState != FormWindowState.Minimized)
            {
                // Skipped while minimized, when the client sizes cannot be used for layout.
                downloadView.Height = headerLabel.Top - downloadView.Top;

                if (webBanner != null && webBanner.Visible)
                {
                    // The banner sits directly above headerLabel, and the view loses the banner's
                    // height.
                    webBanner.Location = new Point(0, headerLabel.Top - webBanner.Height);
                    downloadView.Height -= webBanner.Height;
                    contentPanel.Top -= webBanner.Height / 2;
                    premiumSubscription.Top -= webBanner.Height / 2;
                }
            }
            // Runs even while minimized, so the premium subscription's global location still
            // follows the form.
            LayoutControls2();
        }

        void HandleFormActivated (object sender, EventArgs e)
        {
            downloadView.NotifyParentEvent(Dl2View.ParentEvent.Activated);
        }

        private void HandleWindowStateChanged(object sender, EventArgs e)
        {
            if (WindowState != FormWindowState.Minimized)
            {
                // Keeps only the remainder and drops the quotient. For example, Left 2000 on a
                // screen 1920 wide gives 80.
                Math.DivRem(Left, Screen.PrimaryScreen.Bounds.Width, out MaximizedModeLeft);
            }
            PositionPremiumSubscription();
        }
    }
}
