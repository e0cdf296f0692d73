/*
 * Builds the option lists shown by the options dialog and handles the result of an activation
 * request. Each Load method keeps the combo's current selection, or reads the stored preference
 * from provider when nothing is selected, then refills the items and clamps the index back into
 * range. OnActivationDoWork runs the registration handler in a BackgroundWorker and always turns
 * exceptions into an ActivationResult. AfterPerformRegistration consumes that result on the UI
 * thread, refreshes the controls, unlocks update checks and raises the connection limits on
 * success, and re-enables the activation controls.
 */
using System;
using System.ComponentModel;
using App.Native;


namespace RalveMex
{


    public partial class OptionsForm : AlnoZa.DialogForms.OptionsFormBase
    {
        #region Init

        private static void PopulateSeparatorLabels()
        {
            // Clearing first lets this run more than once without stacking new entries on top of
            // the old ones.
            separatorLabels.Clear();

            separatorLabels.Add(NativeInterop.GetResourceString(48234), AlnoZa.DialogForms.StringResources.Underline);
            separatorLabels.Add(NativeInterop.GetResourceString(48240), AlnoZa.DialogForms.StringResources.Dot);
            separatorLabels.Add(NativeInterop.GetResourceString(48246), AlnoZa.DialogForms.StringResources.Comma);
            separatorLabels.Add(NativeInterop.GetResourceString(48252), AlnoZa.DialogForms.StringResources.Dash);
            separatorLabels.Add(NativeInterop.GetResourceString(48258), AlnoZa.DialogForms.StringResources.Space);
            separatorLabels.Add("", AlnoZa.DialogForms.StringResources.None);
        }

        private void LoadVideoSiteSettings()
        {
            videoSiteCombo.Items.Clear();
            videoSiteCombo.Items.Add(VideoSource.NicoVideo.ToString());
            videoSiteCombo.SelectedIndex = 0;
        }
        #endregion

        #region UpdateControlValues

        private void LoadCheckForUpdatesSettings()
        {
            // A selection of -1 means the combo has no choice yet, so only then is the stored
            // preference read; otherwise a refill keeps what the user picked.
            int index = checkForUpdatesCombo.SelectedIndex;
            if (index == -1)
            {
                index = provider.get<int>(AlnoZa.AppFxApi.Defs.PN.CheckForUpdatesIndex.ToString(), 0);
            }

            checkForUpdatesCombo.Items.Clear();
            checkForUpdatesCombo.Items.Add(GetAutoUpdateSetting());
            checkForUpdatesCombo.Items.Add(GetMonthlyUpdateSetting());
            // An out-of-range stored index falls back to the first item; for example, a stored 5
            // with two items selects 0.
            checkForUpdatesCombo.SelectedIndex = ((index >= 0) && (index < checkForUpdatesCombo.Items.Count)) ? index : 0;
            // Update checks can only be changed once the stored activation flag is true, and it
            // counts as false when absent.
            checkForUpdatesCombo.Enabled = provider.get<bool>(AlnoZa.AppFxApi.Defs.PN.IsActivated.ToString(), false);
        }

        /// <summary>
        /// Turns a stored cookie policy value into a position in cookiePolicyCombo: 0 stays 0, 100
        /// becomes 1, and 1 through 4 shift up by one to 2 through 5. Any other value maps to 0.
        /// </summary>
        private int MapCookiePolicy(int policy)
        {
            switch (policy)
            {
                case 0:
                    return 0;
                case 1:
                    return 2;
                case 2:
                    return 3;
                case 3:
                    return 4;
                case 4:
                    return 5;
                case 100:
                    return 1;
                default:
                    return 0;
            }
        }

        private void LoadCookiePolicySettings()
        {
            int index = cookiePolicyCombo.SelectedIndex;
            if (index == -1)
            {
                // The mapping is applied only to the stored value, because an existing
                // SelectedIndex is already a combo position.
                index = MapCookiePolicy(provider.get<int>(AlnoZa.AppFxApi.Defs.CommonPN.CookiePolicy.ToString(), 0));
            }

            cookiePolicyCombo.Items.Clear();
            cookiePolicyCombo.Items.Add(NativeInterop.GetResourceString(48264));
            cookiePolicyCombo.Items.Add(NativeInterop.GetResourceString(48298));
            cookiePolicyCombo.Items.Add(NativeInterop.GetResourceString(48340));
            cookiePolicyCombo.Items.Add(NativeInterop.GetResourceString(48358));
            cookiePolicyCombo.Items.Add(NativeInterop.GetResourceString(48374));
            cookiePolicyCombo.Items.Add(NativeInterop.GetResourceString(48382));
            cookiePolicyCombo.SelectedIndex = ((index >= 0) && (index < cookiePolicyCombo.Items.Count)) ? index : 0;
        }

        private void LoadProxySettings()
        {
            int index = proxyCombo.SelectedIndex;
            if (index == -1)
            {
                index = provider.get<int>(AlnoZa.AppFxApi.Defs.CommonPN.UseProxy.ToString(), 0);
            }

            proxyCombo.Items.Clear();
            proxyCombo.Items.Add(GetNoProxyOption());
            proxyCombo.Items.Add(GetSystemProxyOption());
            proxyCombo.Items.Add(GetManualProxyOption());
            proxyCombo.SelectedIndex = ((index >= 0) && (index < proxyCombo.Items.Count)) ? index : 0;
        }

        private void LoadClearHistorySettings()
        {
            int index = clearHistoryCombo.SelectedIndex;
            if (index == -1)
            {
                // Unlike the other lists, the default when nothing is stored is index 1, the
                // second entry.
                index = provider.get<int>(Main.PreferenceKeys.ClearHistoryIndex.ToString(), 1);
            }

            clearHistoryCombo.Items.Clear();
            clearHistoryCombo.Items.Add(GetDailyLabel());
            clearHistoryCombo.Items.Add(GetWeeklyLabel());
            clearHistoryCombo.Items.Add(GetMonthlyLabel());
            clearHistoryCombo.SelectedIndex = ((index >= 0) && (index < clearHistoryCombo.Items.Count)) ? index : 0;
        }
        #endregion

        #region Events

        /// <summary>
        /// BackgroundWorker DoWork handler; an argument that is missing or not ActivationData
        /// returns early and leaves e.Result null.
        /// </summary>
        void OnActivationDoWork(object sender, DoWorkEventArgs e)
        {
            if ((e.Argument == null) || !(e.Argument is AlnoZa.SubscriptionMgr2.ActivationData))
            {
                return;
            };

            AlnoZa.SubscriptionMgr2.ActivationData ad = (AlnoZa.SubscriptionMgr2.ActivationData)e.Argument;

            try
            {
                // With no handler assigned, e.Result also stays null.
                if (performRegistrationHandler != null)
                {
                    e.Result = performRegistrationHandler(ad);
                };
            }
            catch (AlnoZa.SubscriptionMgr2.SubscriptionMgrException ex)
            {
                AlnoZa.SubscriptionMgr2.ActivationResult aRes = new AlnoZa.SubscriptionMgr2.ActivationResult();
                aRes.ErrorCode = ex.SystemError;
                aRes.ExtendedErrorCode = ex.CustomError;
                e.Result = aRes;

                log.Debug(NativeInterop.GetResourceString(48396) + ex.SystemError + NativeInterop.GetResourceString(48478) + ex.CustomError + NativeInterop.GetResourceString(48520) + ex.ToString());
            }
            catch (Exception ex)
            {
                AlnoZa.SubscriptionMgr2.ActivationResult aRes = new AlnoZa.SubscriptionMgr2.ActivationResult();
                // Any exception other than SubscriptionMgrException gets the same fixed code in
                // both fields.
                aRes.ErrorCode = 100001;
                aRes.ExtendedErrorCode = 100001;
                e.Result = aRes;

                log.Debug(NativeInterop.GetResourceString(48526) + ex.ToString());
            };
        }

        public void AfterPerformRegistration(AlnoZa.SubscriptionMgr2.ActivationResult res)
        {
            // Called from a worker thread, the method re-enters itself through Invoke on the
            // form's thread and returns, so the control changes below run only on the UI thread.
            if (InvokeRequired)
            {
                AfterRegistrationCallback callback = new AfterRegistrationCallback(AfterPerformRegistration);
                Invoke(callback, new object[] { res });
                return;
            }

            UpdateControlValues();

            log.Debug(NativeInterop.GetResourceString(48602) + res.WebServerActivationInfo);

            int errorCode;
            // ExtendedErrorCode is used only when ErrorCode is 0; for example ErrorCode 0 with
            // ExtendedErrorCode 7 gives 7, while ErrorCode 5 gives 5 whatever the extended code
            // is.
            if (res.ErrorCode == 0)
            {
                errorCode = res.ExtendedErrorCode;
            }
            else
            {
                errorCode = res.ErrorCode;
            };

            DispatchPairAction(res, this);
            AlnoZa.SubscriptionMgr2.SubscriptionHelper.GetRegistrationResultString(errorCode);

            // Success needs both a zero combined code and an activation state of 1 from the web
            // server.
            if (errorCode == 0 && res.WebServerActivationState == 1)
            {
                checkForUpdatesCombo.Enabled = true;

                ConnectionCountUpDown.Maximum = Main.MAX_NR_OF_CONNECTIONS_WITH_ACCELERATION;
                ConnectionCountUpDown.Value = Main.DEFAULT_NR_OF_CONNECTIONS_WITH_ACCELERATION;
                // The new default connection count is written to the provider as well as shown, so
                // it is stored without waiting for the dialog to save.
                provider.set(Main.PreferenceKeys.NumberOfConnections.ToString(), Main.DEFAULT_NR_OF_CONNECTIONS_WITH_ACCELERATION);

                AcceleratedConnectionCountUpDown.Maximum = Main.MAX_NR_OF_CONNECTIONS_WITH_ACCELERATION;
                AcceleratedConnectionCountUpDown.Value = Main.DEFAULT_NR_OF_CONNECTIONS_THROUGH_PROXY;
            }

            // These run whatever the outcome, so the user can try activation again after a
            // failure.
            activationKeyTextBox.Enabled = true;
            activateButton.Enabled = true;
        }

        #endregion
    }
}
