/*
 * Builds and loads the options dialog, and handles the result of a background activation request.
 * The constructor sets the theme colors, the retry limit, the supported-site list and the logger.
 * It then wires the activation worker, creates the controls and the layout adjuster, stores the
 * presets, fills the log-level list and calls Init. The Load methods refill combo boxes while
 * keeping the current choice, or else the stored preference. When activation finishes, the result
 * is shown in a message box; on success the connection limits are raised and the inputs that were
 * turned off are enabled again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.DialogForms;
using AlnoZa.Presets;
using AlnoZa.SubscriptionMgr2;
using AlnoZa.Utils;
using AlnoZa.VideoUtils;
using Regedit = AlnoZa.Utils.Regedit;
using TagAdapterLib;

namespace RalveMex
{
    public partial class OptionsForm : OptionsFormBase
    {
        public OptionsForm(Form parent, IList<Preset> presets)
            : base(parent)
        {
            PanelColor = System.Drawing.Color.FromArgb(226, 227, 234);
            BorderColor = System.Drawing.Color.FromArgb(171, 173, 179);
            HoverColor = System.Drawing.Color.FromArgb(227, 233, 239);
            SelectionColor = System.Drawing.Color.FromArgb(181, 207, 231);
            AccentColor = System.Drawing.Color.FromArgb(61, 123, 173);
            FocusColor = System.Drawing.Color.FromArgb(183, 217, 237);
            retryLimit = 5;
            SupportedSites = new List<string>()
            {
                StringTable.Strings2.Get(50226),
                StringTable.Strings2.Get(50256),
                StringTable.Strings2.Get(50286)
            };

            if (Log == null)
                Log = Logger.GetLogger(GetType().Name);

            // Only the DoWork and completion handlers are attached here; the worker reports no
            // progress and cannot be cancelled, so OnActivationCompleted is the only place the
            // outcome reaches the form.
            activationWorker = new System.ComponentModel.BackgroundWorker();
            activationWorker.WorkerReportsProgress = false;
            activationWorker.WorkerSupportsCancellation = false;
            activationWorker.DoWork += new DoWorkEventHandler(OnActivationDoWork);
            activationWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnActivationCompleted);

            // The controls must exist before the layout adjuster is built and before logLevelCombo
            // is filled; Init runs only after the presets field is assigned.
            InitializeOptionsControls();
            controller = new OptionsFormLayoutAdjuster(this);

            this.presets = presets;
            logLevelCombo.Items.AddRange(GetLogginLevels());

            Init();

            EnableDisableAccelerationModeCheckbox();
        }

        /// <summary>
        /// Clears the shared static dictionary before refilling it, so calling this again does not
        /// throw on duplicate keys; the empty-string key is the sixth entry.
        /// </summary>
        private static void FillSeparatorNames()
        {
            SeparatorNames.Clear();
            SeparatorNames.Add(Main.PrefNames.LogginLevelMistake.ToString(), StringResources.Underline);
            SeparatorNames.Add(Main.PrefNames.LogginLevelDebug.ToString(), StringResources.Dot);
            SeparatorNames.Add(Main.PrefNames.LogginLevelExtended.ToString(), StringResources.Comma);
            SeparatorNames.Add(Main.PrefNames.LogginLevelUnusual.ToString(), StringResources.Dash);
            SeparatorNames.Add(Main.PrefNames.LogginLevelMinimum.ToString(), StringResources.Space);
            SeparatorNames.Add("", StringResources.None);
        }

        private void LoadSource()
        {
            sourceCombo.Items.Clear();

            sourceCombo.Items.Add(VideoSite.NicoVideo.ToString());
            sourceCombo.SelectedIndex = 0;
        }

        private void LoadCookiePolicy()
        {
            // Items.Clear resets SelectedIndex to -1, so the current choice is captured first; -1
            // here means nothing was chosen yet, and the stored policy is used after
            // MapCookiePolicy maps it.
            int index = cookiePolicyCombo.SelectedIndex;
            if (index == -1)
                index = MapCookiePolicy(provider.Get<int>(Defs.CommonPN.CookiePolicy.ToString(), 0));

            cookiePolicyCombo.Items.Clear();
            cookiePolicyCombo.Items.Add(StringTable.Strings2.Get(50342));
            cookiePolicyCombo.Items.Add(StringTable.Strings2.Get(50376));
            cookiePolicyCombo.Items.Add(StringTable.Strings2.Get(50418));
            cookiePolicyCombo.Items.Add(StringTable.Strings2.Get(50436));
            cookiePolicyCombo.Items.Add(StringTable.Strings2.Get(50452));
            cookiePolicyCombo.Items.Add(StringTable.Strings2.Get(50460));

            // Any index outside the six items falls back to the first; for example, a mapped value
            // of 7 selects index 0.
            cookiePolicyCombo.SelectedIndex = index >= 0 && index < cookiePolicyCombo.Items.Count ? index : 0;
        }

        private void LoadProxyMode()
        {
            // Same pattern as the cookie policy: keep the user's current choice across the refill,
            // else use the stored UseProxy value (default 0).
            int index = proxyModeCombo.SelectedIndex;
            if (index == -1)
                index = provider.Get<int>(Defs.CommonPN.UseProxy.ToString(), 0);

            proxyModeCombo.Items.Clear();
            proxyModeCombo.Items.Add(GetProxyModeText1());
            proxyModeCombo.Items.Add(GetProxyModeText2());
            proxyModeCombo.Items.Add(GetProxyModeText3());

            proxyModeCombo.SelectedIndex = index >= 0 && index < proxyModeCombo.Items.Count ? index : 0;
        }

        void LoadClearHistory()
        {
            int index = clearHistoryCombo.SelectedIndex;
            if (index == -1)
                index = provider.Get<int>(Main.PrefNames.ClearHistoryIndex.ToString(), 1);

            clearHistoryCombo.Items.Clear();
            clearHistoryCombo.Items.Add(GetClearHistoryText1());
            clearHistoryCombo.Items.Add(GetClearHistoryText2());
            clearHistoryCombo.Items.Add(GetClearHistoryText3());
            clearHistoryCombo.SelectedIndex = index >= 0 && index < clearHistoryCombo.Items.Count ? index : 0;
        }

        private void OnActivationCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Result is ActivationResult)
            {
                ActivationResult result = (ActivationResult)e.Result;

                // A nonzero ResultCode wins; otherwise ErrorCode is used, so ResultCode 0 with
                // ErrorCode 12 gives 12, and only both being 0 counts as success.
                int resultCode = result.ResultCode != 0 ? result.ResultCode : result.ErrorCode;
                string messageBoxText = (string)MessageAdapterLib.GetMessage(resultCode);
                Form parentForm = parent;
                // When this dialog has an owner, the message box is owned by the dialog itself
                // rather than by the parent passed to the constructor.
                if (this.Owner != null)
                {
                    parentForm = this;
                }

                MessageBox.Show(parentForm, messageBoxText, MessageAdapterLib.GetCaption(), MessageBoxButtons.OK);

                if (resultCode == 0)
                {
                    try
                    {
                        // Any exception in this block is swallowed, and the steps after the
                        // failing one are skipped.
                        Regedit.WriteValue(false, Programs.DVS_REG_KEY, Defs.PN.RecentlyActivated.ToString(), 1);

                        if (OnActivated != null)
                            OnActivated();

                        // Maximum is raised before Value is set, because NumericUpDown throws when
                        // Value exceeds Maximum.
                        connectionLimitUpDown.Maximum = Main.MAX_NR_OF_CONNECTIONS_WITH_ACCELERATION;
                        connectionLimitUpDown.Value = Main.DEFAULT_NR_OF_CONNECTIONS_WITH_ACCELERATION;
                        provider.Set(Main.PrefNames.NumberOfConnections.ToString(), Main.DEFAULT_NR_OF_CONNECTIONS_WITH_ACCELERATION);

                        proxyConnectionsNumeric.Maximum = Main.MAX_NR_OF_CONNECTIONS_WITH_ACCELERATION;
                        proxyConnectionsNumeric.Value = Main.DEFAULT_NR_OF_CONNECTIONS_THROUGH_PROXY;
                        provider.Set(Main.PrefNames.NumberOfConnectionsThroughProxy.ToString(), Main.DEFAULT_NR_OF_CONNECTIONS_THROUGH_PROXY);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // These run whether or not the result was an ActivationResult, so the inputs are
            // always enabled again after the worker ends.
            inputFolderBox.Enabled = true;
            activateButton.Enabled = true;
        }
    }
}
