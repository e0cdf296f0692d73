/*
 * Handles the settings side of the main window: dumping provider values to text, running the
 * options dialog and applying its results, opening external pages, and reacting to preset
 * selection. ApplySettings first captures the values it later compares against, then clamps and
 * seeds the provider. It then shows the options form on that provider and, only on OK, pushes the
 * edited values into the downloader, browser menus, proxy, tray and converter.
 * UpdatePresetSelection writes the chosen preset index and conversion flag back into the same
 * provider and then asks the extender to refresh the size estimate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

using AlnoZa.Utils;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Presets;
using AlnoZa.VideoUtils;

using DownloadHelpers;
using App.Native;

namespace RalveMex {
	public partial class Main : DvsMain {

        /// <summary>
        /// Builds one "key=value" line per storable key, each ending in CRLF, in the provider's key
        /// order; keys A and B holding 1 and x give "A=1\r\nB=x\r\n", and an empty key list gives
        /// "".
        /// </summary>
        private string SerializeSettings(PropsProvider provider)
        {
            string res = "";

            IList<string> keys = provider.StorableKeys;
            for (int i = 0; i < keys.Count; i++)
            {
                string val = provider.getAsString(keys[i]);

                res += string.Format("{0}={1}\r\n", keys[i], val);

            }

            return res;
        }

        private void ApplySettings(object e, EventArgs m) {

            if (Log.IsDebugEnabled) {
                Log.Debug("s-enable converting=");
            }

            // These four values are read before the dialog opens so that, after OK, only settings
            // the user actually changed trigger clipboard pasting, requeuing or browser menu
            // updates.
            bool autoPaste = GetProvider().getBool(AlnoZa.AppFxApi.Defs.PN.AutoPasteUrl.ToString());
            int qualityIndex = GetProvider().getInt(AlnoZa.AppFxApi.Defs.PN.DesiredVideoQuality.ToString());

            bool y = GetProvider().getBool(PreferenceKeys.AddToIECtxMenu.ToString());
            bool z = GetProvider().getBool(PreferenceKeys.AddToFFCtxMenu.ToString());

            // The registry default of 1 means a missing value counts as cookies enabled; any
            // positive number maps to true.
            bool useCookies = Regedit.ReadInt(false, Programs.DVS_REG_ROOT + Programs.ID.FreeStudio.ToString(), AlnoZa.AppFxApi.Defs.CommonPN.UseCookies.ToString(), 1) > 0;
            GetProvider().@set(AlnoZa.AppFxApi.Defs.CommonPN.UseCookies.ToString(), useCookies);

            new PropsBuffer(GetProvider());

            // Without accelerated download the slot count is forced to 1 before clamping, so the
            // dialog never shows more than one slot in that mode.
            if (!GetProvider().@get(PreferenceKeys.EnableAcceleratedDownload.ToString(), false)) {

                //Limit connection for direct URL downloads to 1 slot
                GetProvider().@set(PreferenceKeys.SlotsForContentDownload.ToString(), 1);
            }

            // Clamped to maxConnectionsPerFile; a stored 8 with a limit of 4 is shown as 4.
            int slots = GetProvider().@get(PreferenceKeys.SlotsForContentDownload.ToString(), defaultSlotCount);
            GetProvider().@set(PreferenceKeys.SlotsForContentDownload.ToString(), Math.Min(slots, maxConnectionsPerFile));

            int connections = GetProvider().getInt(PreferenceKeys.NumberOfConnections.ToString());
            GetProvider().@set(PreferenceKeys.NumberOfConnections.ToString(), Math.Min(connections, MAX_NR_OF_CONNECTIONS_WITH_ACCELERATION));

            GetProvider().@set(AlnoZa.AppFxApi.Defs.PN.CheckUpdateResult.ToString(), updateChecker.Result);
            // The log level comes from the registry and falls back to 5 when no value is stored.
            GetProvider().@set(AlnoZa.AppFxApi.Defs.PN.LogLevel.ToString(), Regedit.ReadInt(false, Programs.DVS_REG_ROOT + AlnoZa.AppFxApi.Defs.PN.Logger.ToString(), AlnoZa.AppFxApi.Defs.PN.LogLevel.ToString(), 5));
            GetProvider().@set(AlnoZa.AppFxApi.Defs.PN.AppTitleWithVersion.ToString(), getAppTitleWithVersion());

            ApplyRuntimeSetting(ResolveRuntimeSetting(ReadRuntimeSetting()));

            // Everything below runs only when the dialog returns OK; any other result skips
            // straight to the final debug check.
            DialogResult result = GetOptionsForm().ShowModal(GetProvider());

            if (result == DialogResult.OK) {

                // The connection count is overridden only when checkForAVG returns true and
                // LimitDownloadTo3threads is set.
                if (Functions.checkForAVG()) {
                    if (GetProvider().getBool(PreferenceKeys.LimitDownloadTo3threads.ToString())) {
                        GetProvider().@set(PreferenceKeys.NumberOfConnections.ToString(), NR_OF_CONNECTIONS_IF_AVG_RUNNING);
                    }
                }

                int slotCount = defaultSlotCount;

                // Only a positive count reaches the downloader; zero or negative leaves its
                // current thread count in place.
                int nr = GetProvider().@get(PreferenceKeys.NumberOfConnections.ToString(), ConnectionCount);
                if (nr > 0) {
                    dlhpr.setProperty(dlhpr.s_pszConfig_downloadThreadCount, nr.ToString());
                }

                // Unlike the thread count, the speed limit is always pushed, including the default
                // of 0.
                ulong maxSpeed = (UInt64)GetProvider().@get(PreferenceKeys.DownloadMaxSpeed.ToString(), 0);
                dlhpr.setProperty(dlhpr.s_pszConfig_maxDownloadSpeed, maxSpeed.ToString());

                // After OK the slot setting is reset to defaultSlotCount, or to 1 without
                // acceleration, whatever value the dialog held.
                if (!GetProvider().@get(PreferenceKeys.EnableAcceleratedDownload.ToString(), false)) {
                    slotCount = 1;
                }

                GetProvider().@set(PreferenceKeys.SlotsForContentDownload.ToString(), slotCount);

                // Runs after the slot count is final so it sees the adjusted value.
                WriteProviderValues();

                //Show popular menu
                popularMenuItem.Visible = GetProvider().getBool(PreferenceKeys.ShowPopularMenu.ToString());

                string outputFolder = GetProvider().getString(AlnoZa.AppFxApi.Defs.PN.OutputFolder.ToString());
                ApplyOutputFolder(null, outputFolder);

                // Clipboard text is queued only when auto-paste has just been switched from off to
                // on, not on every OK.
                if (!autoPaste && GetProvider().getBool(AlnoZa.AppFxApi.Defs.PN.AutoPasteUrl.ToString())) {
                    if (Clipboard.ContainsText()) {
                        QueueUrls(Clipboard.GetText(), true, false, true, false, false);
                    }
                }

                // A changed quality index reselects the default preset and requeues items so they
                // use the new quality.
                if (qualityIndex != GetProvider().getInt(AlnoZa.AppFxApi.Defs.PN.DesiredVideoQuality.ToString())) {
                    SelectDefaultPreset();
                    QueueItemsForDownload();
                }

                bool h = GetProvider().getBool(PreferenceKeys.AddToIECtxMenu.ToString());

                // Browser context menus are added or removed only when the checkbox state differs
                // from its value before the dialog.
                if (y != h) {

                    BrowserHelper.AddOrRemoveToBrowserCtxMenu(BrowserType.IEBrowser, appAsmName, h);
                }

                h = GetProvider().getBool(PreferenceKeys.AddToFFCtxMenu.ToString());

                if (z != h) {

                    BrowserHelper.AddOrRemoveToBrowserCtxMenu(BrowserType.Firefox, appAsmName, h);
                }

                cookiesUpdated = true;
                minimizeToTray = GetProvider().getBool(PreferenceKeys.MinimizeToSystemTray.ToString());

                CheckProxy(true);

                // Non-blocking check; if an exit was requested during the proxy check, the
                // remaining steps and the final debug log are skipped.
                if (appExitRequestedEvent.WaitOne(0)) {
                    return;
                }

                UpdateProxySettings();

                ApplyNicoVideoCredentials();
                ApplyTagsToItems();
                ConfigureHistoryTimer();

                trayIcon.Visible = GetProvider().getBool(PreferenceKeys.MinimizeToSystemTray.ToString());

                SetPresetComboEnabled(true);

                CreateConverter().overrideExistingFiles = GetProvider().getBool(PreferenceKeys.OverrideExistingFiles.ToString());

                MediaConverter.convPriority = GetProvider().getInt(PreferenceKeys.ConversionPriority.ToString());

                // The accelerator flag is stored as the integer 1 or 0.
                if (GetProvider().getBool(AlnoZa.AppFxApi.Defs.PN.AccelerateEncoding.ToString())) {

                    MediaConverter.acceleratorActivated = 1;

                } else {

                    MediaConverter.acceleratorActivated = 0;

                }
            }

            if (Log.IsDebugEnabled) {
                Log.Debug("para convThreads=");
            }
        }

        /// <summary>
        /// Called with no argument, the combo box is enabled.
        /// </summary>
        private void SetPresetComboEnabled(bool e = true) {
            presetComboBox.Enabled = e;
        }

        /// <summary>
        /// The template is filled with the current culture name before opening; a nonzero result
        /// from OpenUrlInBrowser is logged as an error and nothing else happens.
        /// </summary>
        private void OpenTwitterPage(object e, EventArgs m) {
            string sUrl = DvsUrls.TwitterRedirectUrlTemplate;
            sUrl = LocaleUtils.FormatDvsStringWithCultureName(sUrl, true, 0);

            if (NetUtils.OpenUrlInBrowser(sUrl) != 0) {

                Log.Error("Error while trying to open:\n" + sUrl
                    + "\n with browser process!");
            }
        }

        /// <summary>
        /// Same flow as the Twitter handler with the Facebook template.
        /// </summary>
        private void OpenFacebookPage(object e, EventArgs m) {
            string sUrl = DvsUrls.FacebookRedirectUrlTemplate;
            sUrl = LocaleUtils.FormatDvsStringWithCultureName(sUrl, true, 0);
            if (NetUtils.OpenUrlInBrowser(sUrl) != 0) {

                Log.Error("Error while trying to open:\n" + sUrl
                    + "\n with browser process!");
            }
        }

        /// <summary>
        /// Same flow as the Twitter handler with the Google Plus template.
        /// </summary>
        private void OpenGooglePlusPage(object e, EventArgs m) {
            string sUrl = DvsUrls.GooglePlusRedirectUrlTemplate;
            sUrl = LocaleUtils.FormatDvsStringWithCultureName(sUrl, true, 0);
            if (NetUtils.OpenUrlInBrowser(sUrl) != 0) {

                Log.Error("Error while trying to open:\n" + sUrl
                    + "\n with browser process!");

            }
        }

        /// <summary>
        /// Opens DonateUrl as it is, without culture formatting.
        /// </summary>
        private void OpenDonatePage(object e, EventArgs m) {
            string sUrl = DvsUrls.DonateUrl;

            if (NetUtils.OpenUrlInBrowser(sUrl) != 0) {

                Log.Error("Error while trying to open:\n" + sUrl
                    + "\n with browser process!");

            }
        }

        /// <summary>
        /// Passes DownloadUtilities.ImageFileExtension to QueueUrls instead of opening a browser.
        /// </summary>
        private void ShowProductWebsite(object e, EventArgs m) {
            QueueUrls(DownloadUtilities.ImageFileExtension, false, false, true, false, false);
        }

        private void ShowSupportWebsite(object e, EventArgs m) {
            QueueUrls(DownloadUtilities.ArchiveFileExtension, false, false, true, false, false);
        }

        /// <summary>
        /// Opens DownloadUtilities.ImageFileExtension in the browser and logs a nonzero result.
        /// </summary>
        private void OpenProductWebsiteInBrowser(object e, EventArgs m) {
            string sUrl = DownloadUtilities.ImageFileExtension;
            if (NetUtils.OpenUrlInBrowser(sUrl) != 0) {

                Log.Error("Error while trying to open:\n" + sUrl
                    + "\n with browser process!");
            }
        }

        private void OpenSupportWebsiteInBrowser(object e, EventArgs m) {
            string sUrl = DownloadUtilities.ArchiveFileExtension;
            if (NetUtils.OpenUrlInBrowser(sUrl) != 0) {

                Log.Error("Error while trying to open:\n" + sUrl
                    + "\n with browser process!");
            }
        }

        /// <summary>
        /// Returns at once while isPresetLoaded is true, so selection changes made during loading
        /// do not rewrite the stored preset.
        /// </summary>
        private void UpdatePresetSelection(object e, EventArgs m) {
            if (isPresetLoaded) {
                return;
            }

            if (Log.IsDebugEnabled) {
                Log.Debug(NativeInterop.GetResourceString(14884));
            }

            int newI;
            // A combo box with no selection reports -1, which is stored as index 0.
            if (presetComboBox.SelectedIndex <= -1) {
                newI = 0;
            } else {
                newI = presetComboBox.SelectedIndex;
            }
            if (AlnoZa.Utils.Programs.GetProgramID(Id) == AlnoZa.Utils.Programs.ID.FreeYTVDownloaderClassic) {

                if (newI > 0) {
                    // For this program ID, picking a preset other than the first while quality
                    // sits on the last preset index resets quality to the default; with 5 presets
                    // a quality of 4 is reset.
                    if (GetProvider().getInt(AlnoZa.AppFxApi.Defs.PN.DesiredVideoQuality.ToString()) == presetCollection.Presets.Count - 1) {
                        GetProvider().@set(AlnoZa.AppFxApi.Defs.PN.DesiredVideoQuality.ToString(), presetCollection.DefaultPreset);
                        QueueItemsForDownload();
                    }
                }
            }

            //Change to corespondent encoding option:
            ApplyPresetSettings();

            // The index stored here is the one normalised above, so it is never negative.
            GetProvider().@set(AlnoZa.AppFxApi.Defs.PN.LastPresetIndex.ToString(), newI);
            GetProvider().@set(PreferenceKeys.ConversionNeeded.ToString(), IsProgramSupported());

            // Runs last so the size estimate reflects the preset and conversion settings just
            // applied.
            this.appExtender.DoAction(AlnoZa.AppFxApi.Defs.ACT.UpdateSize, this, EstimateOutputSize(), null, null);
        }

        /// <summary>
        /// Empty handler that ignores both arguments.
        /// </summary>
        private void NoOpHandler(object e, EventArgs m) {
        }
	}
}
