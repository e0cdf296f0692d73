/*
 * Handles the main window's menu commands. Some handlers set the checked and enabled states of
 * menu items from stored preferences, the activation flag, the download list and the download
 * queue. Others act on the rows selected in downloadView by cancelling, pausing or renaming them,
 * or collect current and queued items into the history form. The rest open pages through
 * QueueUrls, NetUtils or the troubleshooter dialog. The state they share is the downloadView
 * selection, downloadItems, downloadQueue, isBusy and m_bIsActivated.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using AlnoZa.Utils;
using AlnoZa.Controls;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;

namespace RalveMex
{
    public partial class Main : DvsMain
    {
        //MENU HANDLERS
        // 1) Options
        private void RefreshMenuState(Object sender, EventArgs e)
        {
            // Both checkmarks are read from the preference provider on every call, so the menu
            // reflects changes made elsewhere. The keys are the enum member names as strings.
            autoDownloadMenuItem.Checked = GetProvider().GetBool(PrefNames.AutoDownload.ToString());
            shutdownMenuItem.Checked = GetProvider().GetBool(AlnoZa.AppFxApi.Defs.PN.ShutDown.ToString());
        }

        private void OpenStorePage(Object sender, EventArgs e)
        {
            // OpenStoreUrl returns a numeric error code. Zero means success, and any other value
            // is only written to the log.
            ulong nErr = NetUtils.OpenStoreUrl();
            if (0 != nErr)
            {
                Log.Error("Failed to open product site");
            }
        }

        private void OpenHelpPage(Object sender, EventArgs e)
        {
            // QueueUrls takes a target and four flags; this handler passes all flags as false.
            QueueUrls("", false, false, false, false);
        }

        private void ClearBusyAndReload(Object sender, EventArgs e)
        {
            // The busy flag is cleared before ActivationPage runs, so ActivationPage sees it as
            // false.
            isBusy = false;
            ActivationPage();
        }

        private void OpenOutputFolder(Object sender, EventArgs e)
        {
            FileUtils.OpenDirectory(GetOutputFolder());
        }

        private void UpdateFileMenuStates(object sender, EventArgs e)
        {
            // The license item is usable only while not activated and is checked once activated,
            // so its two properties are always opposite.
            licenseMenuItem.Enabled = !m_bIsActivated;
            licenseMenuItem.Checked = m_bIsActivated;
            listMenuItem.Enabled = (downloadView.Items.Count > 0);
        }

        private void ProcessSelectedItems(object sender, EventArgs e)
        {
            // Each selected row is passed to CancelDownloading in selection order, and an empty
            // selection does nothing.
            foreach (DliItem item in downloadView.SelectedItems)
            {
                CancelDownloading(item);
            }
        }

        private void ApplyToSelectedItems(Object sender, EventArgs e)
        {
            foreach (DliItem item in downloadView.SelectedItems)
            {
                PauseDownloadingItem(item);
            }
        }

        /// <summary>
        /// Returns true at the first selected item whose State is Completed; an empty selection
        /// gives false.
        /// </summary>
        private bool HasCompletedSelection()
        {
            foreach (DliItem item in downloadView.SelectedItems)
            if (item.State == DliItem.ItemState.Completed)
                return true;
            return false;
        }

        private void UpdateItemMenuStates(object sender, EventArgs e)
        {
            // RefreshSelection runs first, so the enabled states below are computed after it.
            RefreshSelection();
            processSelectedMenuItem.Enabled = AnyItemFinished();
            editMenuItem.Enabled = (downloadView.SelectedItems.Count > 0);
            queueMenuItem2.Enabled = downloadQueue.HasQueuedItems;
            historyMenuItem.Enabled = downloadQueue.HasHistory;
        }

        private void NotifyActivated(object sender, ToolStripDropDownClosingEventArgs e)
        {
            // Closing the drop-down forwards an Activated parent event to the view.
            downloadView.NotifyParentEvent(Dl2View.ParentEvent.Activated);
        }

        private void ShowHistoryList(object sender, EventArgs e)
        {
            // Flatten is called before FlatItems is read. The list holds downloadItems first, then
            // the queue's flat items, and no duplicates are removed.
            downloadQueue.Flatten();

            IList<DliItem> items = new List<DliItem>();
            foreach (DliItem item in downloadItems)
            {
                items.Add(item);
            }
            foreach (DliItem item in downloadQueue.FlatItems)
            {
                items.Add(item);
            }

            // The closing handler is attached before ShowHistory, so it is in place when the
            // history form closes.
            GetHistoryForm().FormClosing += new FormClosingEventHandler(OnHistoryFormClosing);
            GetHistoryForm().ShowHistory(items, GetProvider());
        }

        // 2) Help

        private void OpenDownloadsPage(Object sender, EventArgs e)
        {
            QueueUrls("", false, false, true, false);
        }
        private void OpenYouTubeWeeklyTopInBrowser(Object sender, EventArgs e)
        {
            // The date string from GetYouTubeTopListsDateString is appended to the target.
            // WeeklyTop or Billboard20 selects which list, and the fourth QueueUrls flag is true
            // here.
            QueueUrls("" + YouTubeHelper.GetYouTubeTopListsDateString(YouTubeHelper.YoutubeTopListType.WeeklyTop), false, false, true, false);
        }
        private void OpenYouTubeBillboardInBrowser(Object sender, EventArgs e)
        {
            QueueUrls("" + YouTubeHelper.GetYouTubeTopListsDateString(YouTubeHelper.YoutubeTopListType.Billboard20), false, false, true, false);
        }

        private void RunTroubleshooter(Object sender, EventArgs e)
        {
            // The dialog gets this window's provider and log. Its ChangeProxy event is routed to
            // ApplyProxySettings, so proxy changes made in the dialog are applied here. ShowDialog
            // is modal with this window as owner, so the handler returns only after the dialog
            // closes.
            AlnoZa.Troubleshooter.Troubleshooter tr = new AlnoZa.Troubleshooter.Troubleshooter(GetProvider(), Log);
            tr.ChangeProxy += new VoidDelegate(ApplyProxySettings);
            tr.ShowDialog(this);
        }

        private void OpenCompanyWebsite(Object sender, EventArgs e)
        {
            // sLang starts as the preferred help language and is overridden when that value is
            // non-null and matches one of the compared names.
            string sLang = (string)LocaleUtils.PreferredLangForDvsHelp();
            object oTmp = LocaleUtils.PreferredLangForDvsHelp();
            string sName = (string)oTmp;
            if (oTmp != null && (sName == "" || sName == "" || sName == ""))
                sLang = "";

            // The company root template is filled in with the chosen language before the suffixes
            // are appended.
            string sFullUrl = LocaleUtils.FormatDvsStringWithCultureName(DvsUrls.CompanyWwwRootUrlLangTemplate, sLang, false, 0);
            if (!sFullUrl.EndsWith(""))
                sFullUrl = sFullUrl + "";
            string sHref = sFullUrl + "";

            // Check the error codes and open the URL.
            ulong nErr = NetUtils.OpenUrlInBrowser(sHref);
            // A nonzero error code is logged together with the full address that was attempted.
            if (0 != nErr) Log.Error("Failed to open url [" + sHref + "]");
        }

        private void OpenCompanyWebsiteFallback(Object sender, EventArgs e)
        {
            // Repeats the steps of OpenCompanyWebsite: choose a language, fill the template,
            // append suffixes, open, and log any nonzero error.
            string sLang = (string)LocaleUtils.PreferredLangForDvsHelp();
            object oTmp = LocaleUtils.PreferredLangForDvsHelp();
            string sName = (string)oTmp;
            if (oTmp != null && (sName == "" || sName == "" || sName == ""))
                sLang = "";

            string sFullUrl = LocaleUtils.FormatDvsStringWithCultureName(DvsUrls.CompanyWwwRootUrlLangTemplate, sLang, false, 0);
            if (!sFullUrl.EndsWith(""))
                sFullUrl = sFullUrl + "";
            string sHref = sFullUrl + "";

            // Check the error codes and open the URL.
            ulong nErr = NetUtils.OpenUrlInBrowser(sHref);
            if (0 != nErr) Log.Error("Failed to open url [" + sHref + "]"); 
        }

        private void EditSelectedTitle(Object sender, EventArgs e)
        {
            // Needs at least one selected row. UpdateItemMenuStates enables editMenuItem only when
            // the selection count is above zero, and only the first selected row is edited.
            downloadView.SelectedItems[0].EditTitle();
        }

        private void OpenAboutPage(Object sender, EventArgs e)
        {
            QueueUrls("", false, false, false, false);
        }
        private void OpenYouTubeWeeklyTop(Object sender, EventArgs e)
        {
            // Same as OpenYouTubeWeeklyTopInBrowser except that the fourth QueueUrls flag is
            // false.
            QueueUrls("" + YouTubeHelper.GetYouTubeTopListsDateString(YouTubeHelper.YoutubeTopListType.WeeklyTop), false, false, false, false);
        }
        private void OpenYouTubeBillboard(Object sender, EventArgs e)
        {
            QueueUrls("" + YouTubeHelper.GetYouTubeTopListsDateString(YouTubeHelper.YoutubeTopListType.Billboard20), false, false, false, false);
        }

        /// <summary>
        /// Each numbered link handler calls QueueUrls with all four flags false, differing only in
        /// the target passed.
        /// </summary>
        private void OpenLink01(Object sender, EventArgs e)
        {
            QueueUrls("", false, false, false, false);
        }
        private void OpenLink02(Object sender, EventArgs e)
        {
            QueueUrls("", false, false, false, false);
        }
        private void OpenLink03(Object sender, EventArgs e)
        {
            QueueUrls("", false, false, false, false);
        }
        private void OpenLink04(Object sender, EventArgs e)
        {
            QueueUrls("", false, false, false, false);
        }
        private void OpenLink05(Object sender, EventArgs e)
        {
            QueueUrls("", false, false, false, false);
        }
        private void OpenLink06(Object sender, EventArgs e)
        {
            QueueUrls("", false, false, false, false);
        }
        private void OpenLink07(Object sender, EventArgs e)
        {
            QueueUrls("", false, false, false, false);
        }
        private void OpenLink08(Object sender, EventArgs e)
        {
            QueueUrls("", false, false, false, false);
        }
        private void OpenLink09(Object sender, EventArgs e)
        {
            QueueUrls("", false, false, false, false);
        }
        private void OpenLink10(Object sender, EventArgs e)
        {
            QueueUrls("", false, false, false, false);
        }
        private void OpenLink11(Object sender, EventArgs e)
        {
            QueueUrls("", false, false, false, false);
        }
        private void OpenLink12(Object sender, EventArgs e)
        {
            QueueUrls("", false, false, false, false);
        }
        private void OpenLink13(Object sender, EventArgs e)
        {
            QueueUrls("", false, false, false, false);
        }
    }
}
