/*
 * Handles the playlist window and the per-item actions of the download list. EnsurePlaylistForm
 * creates the playlistForm field on first use and routes the form's buttons to handlers in Main.
 * UpdateItemStatistics shows that form modally, copies the chosen duration and counts back onto
 * the item, and then disposes the form and clears the field, so the next request builds a new one.
 * handleError turns an item's last error code into one outcome: a dialog, a browser page, a timer
 * start or a jump to an options tab.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

using App.Native;
using DownloadHelpers;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Controls;
using AlnoZa.DialogForms;
using AlnoZa.Presets;
using AlnoZa.Resources;
using AlnoZa.Utils;
using AlnoZa.VideoUtils;


namespace RalveMex
{
    public partial class Main : DvsMain
    {
        #region Playlist

        /// <summary>
        /// Builds the form only while playlistForm is null, so repeated calls return one instance
        /// and each event gets one subscription. A fresh form is built after UpdateItemStatistics
        /// has cleared the field.
        /// </summary>
        IPlaylist EnsurePlaylistForm()
        {
            if (playlistForm == null)
            {
                playlistForm = new PlaylistForm(GetProvider());
                // The accessibility flag comes from the provider's boolean preference, keyed by
                // the enum member's name as a string.
                playlistForm.Blind = GetProvider().getBool(PreferenceKeys.NonVisualAccessSupport.ToString());
                SetFormIcon(playlistForm, GetFormIcon(this));

                // The subscriptions sit inside the null check, so reusing the form never adds a
                // handler twice.
                playlistForm.RedownloadActionClick += OnRedownloadClick;
                playlistForm.CancelActionClick += OnCancelActionClick;
                playlistForm.LearnMoreActionClick += OnLearnMoreClick;
                playlistForm.PauseActionClick += MarkPaused;
                playlistForm.StartActionClick += StartDownload;
                playlistForm.TagsButtonClick += EditTagsForItems;
                playlistForm.showAllFormatsClick += OnShowAllFormatsClick;
                playlistForm.setDefaultFormatClick += OnSetDefaultFormatClick;
            }

            return playlistForm;
        }

        void OnSetDefaultFormatClick()
        {
            // The default preset is selected first and queuing runs after it.
            SelectDefaultPreset();
            QueueItemsForDownload();
        }

        /// <summary>
        /// Searches a multi-item's sub-items for the one whose info Id equals id. A non-multi item,
        /// or no match, leaves subItem null and nothing is queued.
        /// </summary>
        void OnShowAllFormatsClick(DliItem e, ulong id)
        {
            DliItem subItem = null;
            if (e.IsMultiItem)
            {
                foreach (DliItem item in (e.UserData as DliItemInfo).SubItems)
                {
                    if ((item.UserData as DliItemInfo).Id == id)
                    {
                        subItem = item;
                        break;
                    }
                }
            }

            if (subItem != null)
            {
                CreateDetectHelper().AddTask(subItem, VideoDownloadHelper.Mode.ReDetect, 0);
            }
        }

        void OnRedownloadClick(string fileName)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(NativeInterop.GetResourceString(16742));
            }

            // The file name is requeued through QueueUrls with a fixed set of flags.
            QueueUrls(fileName, false, true, false, false, false);
        }

        /// <summary>
        /// Tags can be edited only when every item is Completed. An empty list passes this check
        /// because the loop never runs.
        /// </summary>
        void EditTagsForItems(System.Collections.Generic.IList<DliItem> items)
        {
            bool allocComplete = true;

            foreach (DliItem di in items)
            {
                if (di.State != DliItem.ItemState.Completed)
                {
                    allocComplete = false;
                    break;
                }
            }

            if (!allocComplete)
            {
                MessageBox.Show(CommonData.BeAbleSetTagsAfterDownloadComplete, CommonData.Information, MessageBoxButtons.OK);
                return;
            }

            TagsFormStateData stateFromForm;
            // The conversion infos and the form's starting state are gathered together and then
            // handed to the modal tags form.
            IList<ConversionInfo> al = CollectConversionInfos(items, out stateFromForm);

            TagsFormStateData res;
            if (GetAdvancedTagsForm().ShowModal(this, al, out res, stateFromForm, true))
            {
                // The edited tag data is written back before the worker starts, so the thread sees
                // the updated infos.
                AssignConversionInfos(al, res);
                // Conversion runs on a separate thread with the item list as its argument, keeping
                // it off the UI thread.
                Thread th = new Thread(ConvertItemsWorker);
                th.Start(items);
            }
        }

        void OnCancelActionClick(DliItem e, ulong id)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(NativeInterop.GetResourceString(16630) + id);
            }

            // A cancel click finalizes the item with false after logging its id.
            FinalizeItemState(e, false);
        }

        void OnLearnMoreClick(DliItem e, ulong id)
        {
            handleError(e);
        }

        #endregion

        /// <summary>
        /// Only a DialogResult.OK updates the item's statistics. A missing item info or missing
        /// sub-item list ends the method early.
        /// </summary>
        void UpdateItemStatistics(DliItem e)
        {
            if (EnsurePlaylistForm().ShowDialog(e, GetProvider().getString(Defs.PN.OutputFolder.ToString()), presetCollection.Presets, GetSelectedPreset()) == DialogResult.OK)
            {
                DliItemInfo info;
                if (!DownloadUtilities.TryGetItemInfo(e, out info))
                {
                    return;
                }

                // The selected duration is cast to int before it is stored on the row item.
                e.Duration = (int)info.SelectedVideosDuration;
                if (info.SubItems == null)
                {
                    return;
                }

                // A null CheckedSubItems gives a checked count of zero. Otherwise both counts come
                // from GetDliItemCount.
                int calcSelected = (info.CheckedSubItems == null) ? 0 : GetDliItemCount(info.CheckedSubItems);
                e.VideoCount = GetDliItemCount(info.SubItems);
                e.CheckedVideoCount = calcSelected;
                UpdateDownloadButtons();
            }

            // After a dialog that is not confirmed, or after the OK branch completes, the form is
            // disposed and the field cleared.
            DisposeComponent(playlistForm);
            playlistForm = null;
        }

        void ShowContextMenuForRow(DliItem e)
        {
            DliItemInfo dii;
            // The menu appears only when item info exists and holds at least one stream
            // definition.
            if (!DownloadUtilities.TryGetItemInfo(e, out dii) || dii.StreamDefs == null || GetStreamDefCount(dii.StreamDefs) == 0)
            {
                return;
            }

            BuildStreamMenu(dii);
            ShowDropDown(contextMenuStrip, downloadView.GetRowSpecialPoint(e));
        }

        /// <summary>
        /// Starts from error code 1, an empty message and a long dialog, then takes the real values
        /// from the item's info when present. The code is tested branch by branch, and the first
        /// match handles it and returns.
        /// </summary>
        void handleError(DliItem selitem)
        {
            uint errorCode = 1;
            string errorMessage = "";
            bool showShortDialog = false;
            var linkedMessageBox = new LinkedMessageBox(this);
            Log.Debug(NativeInterop.GetResourceString(16206) + errorCode);

            DliItemInfo ndi;
            if (DownloadUtilities.TryGetItemInfo(selitem, out ndi))
            {
                errorMessage = ndi.LastErrorMessage;
                errorCode = ndi.LastError;
                // The short dialog is chosen for the country-restricted and age-restricted codes.
                showShortDialog = ndi.LastError == VssErrCodes.NotAvailableInYourCountry || ndi.LastError == VssErrCodes.AgeRestrictedContent;
            }

            // For this code the user is offered an install. Starting the process can throw, and
            // that exception is only logged. The method returns whatever the user chooses.
            if (errorCode == VssErrCodes.AdobePluginMissed)
            {
                string flashText = (string)GetInstallFlashPlayerText();
                if (ShowMessageBox(flashText, GetInformationText(), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
                {
                    try
                    {
                        StartProcess(NativeInterop.GetResourceString(16226), DownloadUtilities.TemporaryFileSuffix);
                    }
                    catch (Exception ex)
                    {
                        Log.Debug(NativeInterop.GetResourceString(16254) + ex.Message);
                    }
                }
                return;
            }

            // Every code at or above the base value is treated as a network error and shown in the
            // proxy dialog with the item's URL.
            if (errorCode >= VssErrCodes.WinInetErrorCodeBase)
            {
                ShowProxyErrorDialog(errorCode, selitem.Url);
                return;
            }

            if (errorCode == VssErrCodes.MustBeLoggedInToGetVideo)
            {
                ShowLinkedInfoDialog();
                return;
            }

            if (errorCode == VssErrCodes.RtmpNotSupported)
            {
                // The resize timer is tagged with 1 and started, and an analytics event with three
                // strings is sent.
                SetTimerTag(resizeTimer, 1);
                resizeTimer.Start();
                sendDvsAnalyticsEvent(new List<string>() { NativeInterop.GetResourceString(16302), NativeInterop.GetResourceString(16320), NativeInterop.GetResourceString(16332) });
                return;
            }

            // Three specific UI culture names are replaced by one substitute name before the site
            // URL is built.
            string cultureName = Thread.CurrentThread.CurrentUICulture.Name;
            if (cultureName == NativeInterop.GetResourceString(16354) || cultureName == NativeInterop.GetResourceString(16368) || cultureName == NativeInterop.GetResourceString(16382))
            {
                cultureName = NativeInterop.GetResourceString(16396);
            }

            string siteUrl = LocaleUtils.FormatDvsStringWithCultureName(DvsUrls.CompanyWwwRootUrlLangTemplate, cultureName, false, 0);
            // The suffix is appended only when the URL does not already end with the checked text,
            // then the FAQ part is added.
            if (!EndsWithText(siteUrl, NativeInterop.GetResourceString(16410)))
            {
                siteUrl = siteUrl + NativeInterop.GetResourceString(16416);
            }
            string faqUrl = siteUrl + DvsUrls.FaqErrDldPart;

            if (errorCode == VssErrCodes.ProbablyMustBeLoggedInToGetRtmpVideo)
            {
                ShowMessageBoxWithOwner(this, NativeInterop.GetResourceString(16422), GetInformationText(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            if (errorCode == VssErrCodes.AgeRestrictedContent)
            {
                if (ShowMessageBoxWithOwner(this, errorMessage, GetInformationText(), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                {
                    string url = selitem.Url;
                    // A nonzero return from OpenUrlInBrowser is logged as an error together with
                    // the URL.
                    if (NetUtils.OpenUrlInBrowser(url) != 0)
                    {
                        Log.Error((string)ConcatThreeStrings(NativeInterop.GetResourceString(16560), url, NativeInterop.GetResourceString(16602)));
                    }
                }
                return;
            }

            if (errorCode == VssErrCodes.EnterVerificationCode)
            {
                // The URL is stored in the timer's tag before the item is removed, so it is still
                // available after removal.
                if (PromptOpenDownloadPage())
                {
                    SetTimerTag(statusTimer, selitem.Url);
                    statusTimer.Start();
                    RemoveItems(new List<DliItem>() { selitem });
                    ShowWaitForm();
                }
                return;
            }

            // A null status is normalized to an empty string for the comparisons below.
            string message = selitem.Status;
            if (message == null)
            {
                message = "";
            }

            if (!showShortDialog)
            {
                // In the long-dialog case, an empty or generic status opens the FAQ page directly
                // and shows no dialog.
                if (string.IsNullOrEmpty(message)
                    || message == (string)GetNoVideoMessage()
                    || message == (string)GetDownloadingErrorMessage()
                    || message == (string)GetConversionErrorText())
                {
                    NetUtils.OpenUrlInBrowser(faqUrl);
                    return;
                }
            }

            string supportText = (string)GetContactSupportText();
            // The item's error message wins over its status. With an empty errorMessage and a
            // status of "X", the dialog shows "X".
            string text = string.IsNullOrEmpty(errorMessage) ? message : errorMessage;

            DialogResult result;
            // The short form omits the support text and the FAQ link.
            if (showShortDialog)
            {
                result = linkedMessageBox.Show((string)GetInformationText(), text, true);
            }
            else
            {
                result = linkedMessageBox.Show((string)GetInformationText(), text, supportText, faqUrl);
            }

            // Code 2005 always opens the Output options tab. Code 10003 opens it only when the
            // dialog returned OK.
            if (errorCode == 2005 || (errorCode == 10003 && result == DialogResult.OK))
            {
                GetOptionsForm().SetNecessaryTab(OptionsForm.TabType.Output);
                ApplySettings(this, null);
            }
        }

        void OnCheckUpdateClick(object sender, EventArgs e)
        {
            // Runs an update check with both flags set to true.
            updateChecker.checkForUpdate(true, true);
        }

        void OnOfferTimerElapsed()
        {
            ClearHistory();
        }

        void ProcessSelectedItem()
        {
            // Takes the first selected video of the playlist form while that form is visible,
            // otherwise the first selected download row. EnsurePlaylistForm may create a form
            // here, and a new WinForms form is not visible until shown.
            ConversionItem ci = (EnsurePlaylistForm() as PlaylistForm).Visible
                ? ((EnsurePlaylistForm() as PlaylistForm).GetSelectedVideoItems()[0].UserData as DliItemInfo).ConvItem
                : (downloadView.SelectedItems[0].UserData as DliItemInfo).ConvItem;
            ShowTagsDialog(ci);
        }

        void ShowPremiumMembershipOffer()
        {
            // Delegates straight to LaunchPremiumMembershipOffer.
            LaunchPremiumMembershipOffer();
        }
    }
}
