/*
 * Adds the main window's handlers for download errors, per-row menus and a few menu commands.
 * ShowDownloadErrorDialog reads an item's last error from SharedTables and routes it. By error
 * code it shows the proxy dialog, a login box, an age-restriction browser prompt or a
 * verification-code wait. Otherwise it opens a localized FAQ page or shows a message box with a
 * link, and some codes then open the Output options tab. Other handlers manage playlist conversion
 * settings, the stream context menu, cancelling, tag display and language switching. Switching
 * language moves the check mark in the language menu, re-captions the popular-list menu and saves
 * the culture.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.AppFxDefs;
using AlnoZa.Configuration;
using AlnoZa.DialogForms;
using AlnoZa.Init;
using AlnoZa.Localization;
using AlnoZa.Licensing.SubscriptionMgr;
using AlnoZa.RockId;
using AlnoZa.TroubleShooter;
using AlnoZa.Utils;
using AlnoZa.VideoUtils;
using AlnoZa.YouTubeResources;
using System.Collections;
using Newtonsoft.Json;
using DownloadHelpers;
using Resources = AlnoZa.Resources;

namespace RalveMex
{
    public partial class Main : DvsMain
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowDownloadErrorDialog(DliItem item)
        {
            // When the item has no stored info, these defaults (code 1, empty message, FAQ link
            // allowed) are what every check below sees.
            uint errorCode = 1;
            string errorMessage = "";
            bool skipFaqLink = false;
            DliItemInfo itemInfo;
            if (SharedTables.TryGetItemInfo(item, out itemInfo))
            {
                errorMessage = itemInfo.LastErrorMessage;
                errorCode = itemInfo.LastError;
                // Country-blocked and age-restricted errors suppress both the automatic FAQ page
                // and the link in the message box further down.
                skipFaqLink = itemInfo.LastError == VssErrCodes.NotAvailableInYourCountry || itemInfo.LastError == VssErrCodes.AgeRestrictedContent;
            }
            // Codes at or above WinInetErrorCodeBase are handled only by the proxy dialog, using
            // the item URL, and nothing else runs.
            if (errorCode >= VssErrCodes.WinInetErrorCodeBase)
            {
                ShowProxyErrorDialog(errorCode, item.Url);
                return;
            }
            if (errorCode == VssErrCodes.MustBeLoggedInToGetVideo)
            {
                BuildLinkedMsgBox();
                return;
            }

            LinkedMessageBox msgBox = new LinkedMessageBox(this);
            string cultureName = Thread.CurrentThread.CurrentUICulture.Name;
            string uiCultureName = Thread.CurrentThread.CurrentUICulture.Name;
            // Three specific UI culture names from the string table are replaced by one shared
            // culture name for the site URL; any other culture is used as is.
            if (null != uiCultureName
                && (uiCultureName == StringTable.Strings2.Get(14486)
                    || uiCultureName == StringTable.Strings2.Get(14500)
                    || uiCultureName == StringTable.Strings2.Get(14514)))
                cultureName = StringTable.Strings2.Get(14528);
            string siteUrl = LocaleUtils.FormatBrareniaStringWithCultureName(BrareniaUrls.CompanyWwwRootUrlLangTemplate, cultureName, false, 0);
            // A fixed suffix is appended when the root URL lacks it, so FaqErrDldPart can be
            // concatenated directly.
            if (!siteUrl.EndsWith(StringTable.Strings2.Get(14542)))
                siteUrl = siteUrl + StringTable.Strings2.Get(14548);
            string faqUrl = siteUrl + BrareniaUrls.FaqErrDldPart;

            // From here on errorCode is read, so when TryGetItemInfo failed these checks see its
            // fallback value.
            if (errorCode == VssErrCodes.MustBeLoggedInToGetVideo)
            {
                MessageBox.Show(this, Resources.CommonData.LoginRequired, Resources.CommonData.Error, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (errorCode == VssErrCodes.AgeRestrictedContent)
            {
                // Answering Yes opens the item's own URL in the browser; a nonzero return from
                // OpenUrlInBrowser is logged as a failure.
                if (MessageBox.Show(this, errorMessage, Resources.CommonData.Error, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                {
                    string url = item.Url;
                    if (NetUtils.OpenUrlInBrowser(url) != 0)
                        Log.Error(StringTable.Strings2.Get(14554) + url + StringTable.Strings2.Get(14596));
                }
                return;
            }
            if (errorCode == VssErrCodes.EnterVerificationCode)
            {
                // Only when the prompt returns true does polling start. The URL is stored in the
                // timer's Tag before Start, and the item leaves the list while the wait form is
                // shown.
                if (PromptAndOpenBrowser())
                {
                    pollTimer.Tag = item.Url;
                    pollTimer.Start();
                    RemoveItems(new List<DliItem>() { item });
                    ShowPleaseWaitForm();
                }
                return;
            }

            // A null status becomes empty, and the check below treats empty like an unavailable,
            // removed or private video.
            string status = item.Status ?? "";
            if (!skipFaqLink)
            {
                // For these statuses no dialog appears; the FAQ page is opened in the browser and
                // the method ends.
                if (string.IsNullOrEmpty(status)
                    || status == Resources.CommonData.StatusVideoUnavailable
                    || status == Resources.CommonData.StatusVideoRemoved
                    || status == Resources.CommonData.StatusVideoPrivate)
                {
                    NetUtils.OpenUrlInBrowser(faqUrl);
                    return;
                }
            }

            string linkText = Resources.CommonData.LearnMore;
            // The stored error message is preferred; when it is empty the row's status text is
            // shown instead.
            string text = string.IsNullOrEmpty(errorMessage) ? status : errorMessage;
            DialogResult result;
            if (skipFaqLink)
                result = msgBox.Show(Resources.CommonData.Error, text, true);
            else
                result = msgBox.Show(Resources.CommonData.Error, text, linkText, faqUrl);

            // Code 2005 always leads to the Output options tab; code 10003 does so only when the
            // box returned OK. ApplySettings then runs.
            if (errorCode == 2005u || (errorCode == 10003u && result == DialogResult.OK))
            {
                GetOptionsForm().SetNecessaryTab(OptionsForm.TabType.Output);
                ApplySettings(this, null);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void settingsForConvert(DliItem item)
        {
            DliItemInfo ii;
            // The dialog receives the configured output folder, the preset list and the current
            // preset; the item is updated only after OK.
            if (EnsurePlaylistForm().ShowDialog(item, GetProvider().GetString(AlnoZa.AppFxApi.Defs.PN.OutputFolder.ToString()), presets.Presets, GetSelectedPreset()) == DialogResult.OK)
            {
                if (!SharedTables.TryGetItemInfo(item, out ii))
                    return;
                // Counts come from the item info. With 12 sub-items and 5 checked, VideoCount
                // becomes 12 and CheckedVideoCount 5. A null checked list counts as 0.
                item.Duration = (int)ii.SelectedVideosDuration;
                IList<DliItem> subItems = ii.SubItems;
                if (null == subItems)
                    return;
                int numSelected;
                {
                    if (null != ii.CheckedSubItems)
                        numSelected = ii.CheckedSubItems.Count;
                    else
                        numSelected = 0;
                }
                item.VideoCount = subItems.Count;
                item.CheckedVideoCount = numSelected;
                UpdateButtonStates();
            }
            // The form is disposed and the field nulled whenever execution reaches here; the early
            // returns above skip this step.
            playlistForm.Dispose();
            playlistForm = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowRowContextMenu(DliItem item)
        {
            DliItemInfo ii;
            // The menu appears only for items whose info has at least one stream definition. It is
            // rebuilt from those streams and shown at the row's special point.
            if (SharedTables.TryGetItemInfo(item, out ii))
                if (null != ii.StreamDefs && ii.StreamDefs.Count > 0)
                {
                    BuildStreamMenu(ii);
                    contextMenu.Show(downloadView.GetRowSpecialPoint(item));
                }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnCancelClick(DliItem item, ulong error)
        {
            // The error value is only logged, at debug level, before the item is cancelled.
            if (Log.IsDebugEnabled)
                Log.Debug(StringTable.Strings2.Get(14624) + error);
            CancelItem(item, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCheckUpdatesClick(object sender, EventArgs e)
        {
            updateChecker.checkForUpdate(true, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshPlaylistView()
        {
            // Refreshing here consists solely of clearing the download history.
            ClearDownloadHistory();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowSelectedItemInfo()
        {
            AlnoZa.Utils.ConversionItem ci = null;
            {
                // The playlist form is used only when it already exists; both branches read
                // element zero and so need a non-empty selection.
                if (null != playlistForm as PlaylistForm)
                    ci = (((playlistForm as PlaylistForm).GetSelectedVideoItems()[0].UserData) as DliItemInfo).ConvItem;
                else
                    ci = ((downloadView.SelectedItems[0].UserData) as DliItemInfo).ConvItem;
            }
            // The tags dialog receives the conversion item taken from the first selected entry's
            // DliItemInfo.
            ShowTagsDialog(ci);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPremiumClick()
        {
            LaunchPremiumMembershipOffer();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ApplyLanguage(string menuString)
        {
            if (Log.IsTraceEnabled)
                Log.Trace(StringTable.Strings2.Get(14820) + menuString);
            string currentCulture = Thread.CurrentThread.CurrentUICulture.Name;
            // Choosing the culture that is already active changes nothing and skips saving.
            if (menuString == currentCulture)
                return;
            int prevPos = -1;
            int pos = -1;
            // Positions of the current and the chosen culture are found by matching each menu
            // item's Tag string, so the check mark can move from one to the other.
            for (int i = 0; i < languageMenu.DropDownItems.Count; ++i)
            {
                if (languageMenu.DropDownItems[i].Tag as string == currentCulture)
                    prevPos = i;
                if (languageMenu.DropDownItems[i].Tag as string == menuString)
                    pos = i;
            }
            (languageMenu.DropDownItems[prevPos] as ToolStripMenuItem).Checked = false;
            (languageMenu.DropDownItems[pos] as ToolStripMenuItem).Checked = true;
            // Captions are updated before WriteCurrentCulture saves the new culture.
            ApplyCultureToPopularMenu(menuString);
            locMgr.WriteCurrentCulture();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyCultureToPopularMenu(string menuString)
        {
            // The culture is applied to all localized content first; only popular-menu entries
            // whose Tag is a PopularListItem are re-captioned, and the rest are skipped.
            locMgr.ApplyCultureForAll(menuString);
            foreach (ToolStripItem item in popularMenuItem.DropDownItems)
            {
                MediaFormatHelper.PopularListItem listItem = item.Tag as MediaFormatHelper.PopularListItem;
                if (null == listItem)
                    continue;
                // The category picks the format: LatestFunny and Latest use their resource
                // strings, any other category a string-table format. The list title is inserted
                // into it.
                item.Text = string.Format(listItem.Category == MediaFormatHelper.PopularListCategory.LatestFunny ? Resources.CommonData.LatestFunnyVideos : listItem.Category == MediaFormatHelper.PopularListCategory.Latest ? Resources.CommonData.LatestVideos : StringTable.Strings2.Get(14878), listItem.Title);
            }
        }
    }
}
