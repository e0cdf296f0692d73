using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Presets;
using AlnoZa.Resources;
using AlnoZa.Utils;
using DownloadHelpers;
using Defs = AlnoZa.AppFxApi.Defs;

namespace RalveMex
{
    /// <summary>
    /// The options window's state, its events towards the main window, loading the stored values
    /// into the controls and writing them back on OK, and the handlers its designer wires that no
    /// file holds.
    /// </summary>
    public partial class OptionsForm
    {
        /// <summary>Separator characters of the file name parts and their labels, in list order.</summary>
        private static readonly Dictionary<string, string> separatorLabels = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> SeparatorNames = new Dictionary<string, string>();

        private readonly ILogWriter log = Log;
        private BackgroundWorker activationWorker;
        private OptionsFormLayoutAdjuster controller;
        private IList<Preset> presets;
        private int retryLimit;
        private List<string> SupportedSites;
        private bool registrationInProgress;
        private int logLevel;
        private TabType necessaryTab = TabType.General;

        private PerformRegistrationDelegate performRegistrationHandler;
        private VoidDelegate installToolbarCallback;
        private VoidStringDelegate cultureChangedHandler;
        private VoidDelegate clearHistoryHandler;
        private EventHandler<EventArgs> checkUpdatesHandler;

        /// <summary>Called once the licence server accepted the key.</summary>
        public new VoidDelegate OnActivated;

        public event VoidDelegate InstallToolbar { add { installToolbarCallback += value; } remove { installToolbarCallback -= value; } }
        public event VoidStringDelegate CultureChanged { add { cultureChangedHandler += value; } remove { cultureChangedHandler -= value; } }
        public event VoidDelegate ClearHistoryClicked { add { clearHistoryHandler += value; } remove { clearHistoryHandler -= value; } }
        public event PerformRegistrationDelegate PerformRegistration { add { performRegistrationHandler += value; } remove { performRegistrationHandler -= value; } }
        public event EventHandler<EventArgs> CheckUpdatesClicked { add { checkUpdatesHandler += value; } remove { checkUpdatesHandler -= value; } }

        /// <summary>The separator of the file name parts stored under the given list position.</summary>
        public static string GetSeparatorChar(int index)
        {
            if (separatorLabels.Count == 0)
                PopulateSeparatorLabels();
            int i = 0;
            foreach (string separator in separatorLabels.Keys)
            {
                if (i++ == index)
                    return separator;
            }
            return "";
        }

        /// <summary>The tab the window opens on (the next time, if it is open now).</summary>
        public void SetNecessaryTab(TabType tab)
        {
            necessaryTab = tab;
            if (Visible)
                tabControl.SelectedIndex = (int)tab;
        }

        public void SetFocusToProxyOptions()
        {
            SetNecessaryTab(TabType.Proxy);
            proxyCombo.Focus();
        }

        private void InitializeOptionsControls()
        {
            InitializeComponent();
        }

        private void Init()
        {
            PopulateSeparatorLabels();
            LoadVideoSiteSettings();
        }

        /// <summary>GPU-accelerated encoding can be chosen only when a transcoder was found.</summary>
        private void EnableDisableAccelerationModeCheckbox()
        {
            LoadAccelerationOptions();
        }

        /// <summary>Reads the stored values into the controls.</summary>
        private void UpdateControlValues()
        {
            LoadCheckForUpdatesSettings();
            LoadCookiePolicySettings();
            LoadProxySettings();
            LoadClearHistorySettings();
            outputFolderTextBox.Text = provider.getString(Defs.PN.OutputFolder.ToString());
            logLevel = provider.get<int>(Defs.PN.LogLevel.ToString(), 5);
            RefreshLogSettings(this, EventArgs.Empty);
            ConnectionCountUpDown.Value = Math.Min(ConnectionCountUpDown.Maximum, Math.Max(ConnectionCountUpDown.Minimum,
                provider.get<int>(Main.PreferenceKeys.NumberOfConnections.ToString(), Main.DEFAULT_NR_OF_CONNECTIONS)));
            AcceleratedConnectionCountUpDown.Value = Math.Min(AcceleratedConnectionCountUpDown.Maximum, Math.Max(AcceleratedConnectionCountUpDown.Minimum,
                provider.get<int>(Main.PreferenceKeys.NumberOfConnectionsThroughProxy.ToString(), Main.DEFAULT_NR_OF_CONNECTIONS_THROUGH_PROXY)));
        }

        /// <summary>Writes the controls' values back to the stored settings.</summary>
        private void SaveControlValues()
        {
            provider.set(Defs.PN.CheckForUpdatesIndex.ToString(), checkForUpdatesCombo.SelectedIndex);
            provider.set(Defs.CommonPN.UseProxy.ToString(), proxyCombo.SelectedIndex);
            provider.set(Main.PreferenceKeys.ClearHistoryIndex.ToString(), clearHistoryCombo.SelectedIndex);
            int[] cookiePolicies = { 0, 100, 1, 2, 3, 4 };
            if (cookiePolicyCombo.SelectedIndex >= 0)
                provider.set(Defs.CommonPN.CookiePolicy.ToString(), cookiePolicies[cookiePolicyCombo.SelectedIndex]);
            provider.set(Defs.PN.OutputFolder.ToString(), outputFolderTextBox.Text);
            if (logLevelComboBox.SelectedIndex >= 0)
                provider.set(Defs.PN.LogLevel.ToString(), logLevelComboBox.SelectedIndex + 1);
            provider.set(Main.PreferenceKeys.NumberOfConnections.ToString(), (int)ConnectionCountUpDown.Value);
            provider.set(Main.PreferenceKeys.NumberOfConnectionsThroughProxy.ToString(), (int)AcceleratedConnectionCountUpDown.Value);
        }

        private void UpdateActivationControls()
        {
            bool activated = provider.get<bool>(Defs.PN.IsActivated.ToString(), false);
            checkForUpdatesCombo.Enabled = activated;
            activationKeyTextBox.Enabled = !activated && !registrationInProgress;
            activateButton.Enabled = !activated && !registrationInProgress;
        }

        private void SetOutputFolder(string folder)
        {
            SetControlText(outputFolderTextBox, folder);
        }

        /// <summary>The file name parts changed order or choice: the example name follows.</summary>
        private void OnItemsReordered(object sender, EventArgs e)
        {
            OnSettingChanged(sender, e);
        }

        private void wcnYFlkyxl(object sender, EventArgs e)
        {
            OnItemsReordered(sender, e);
        }

        /// <summary>Reads the stored values into the controls again.</summary>
        private void RpDY3kQtha()
        {
            UpdateControlValues();
        }

        #region Texts and small helpers
        private static object[] GetLogginLevels() { return new object[] { "Errors", "Warnings", "Information", "Debug", "Trace" }; }
        private static int GetComboIndexByLogLevel(int level) { return Math.Max(0, Math.Min(4, level - 1)); }
        private static string GetAutoUpdateSetting() { return "Automatically"; }
        private static string GetMonthlyUpdateSetting() { return "Once a month"; }
        private static object GetDailyLabel() { return GetDailyText(); }
        private static object GetWeeklyLabel() { return GetWeeklyText(); }
        private static object GetMonthlyLabel() { return GetMonthlyText(); }
        private static object GetClearHistoryText1() { return GetDailyText(); }
        private static object GetClearHistoryText2() { return GetWeeklyText(); }
        private static object GetClearHistoryText3() { return GetMonthlyText(); }
        private static object GetProxyModeText1() { return GetNoProxyOption(); }
        private static object GetProxyModeText2() { return GetSystemProxyOption(); }
        private static object GetProxyModeText3() { return GetManualProxyOption(); }
        private static string GetAccelerateEncodingFormat() { return "Accelerate encoding with {0}"; }
        private static string GetFormatLabelTemplate() { return Properties.Resources.ConvertTo; }
        private static string FormatWithOneArgument(string format, object arg) { return string.Format(format, arg); }
        private static bool IsTextEmpty(string text) { return string.IsNullOrEmpty(text); }
        private static object ConcatObjectArray(object[] parts) { return string.Concat(parts); }
        private static object ConcatTwoStrings(object first, object second) { return (string)first + (string)second; }
        private static int CountComboItems(object items) { return ((ComboBox.ObjectCollection)items).Count; }
        private static int GetComboSelectedIndex(ComboBox combo) { return combo.SelectedIndex; }
        private static void SetComboSelectedIndex(ComboBox combo, int index) { combo.SelectedIndex = Math.Min(index, combo.Items.Count - 1); }
        private static void UpdateCheckBoxState(CheckBox checkBox, bool isChecked) { checkBox.Checked = isChecked; }
        private static bool MoveEnumeratorNext(IEnumerator enumerator) { return enumerator.MoveNext(); }
        private static void DisposeObject(IDisposable disposable) { disposable.Dispose(); }

        /// <summary>Tells the user how the activation went.</summary>
        private static void DispatchPairAction(object result, object owner) { DownloadUtilities.ShowActivationResult(result, owner); }
        #endregion

        #region Names the other window version uses
        private PictureBox gpuLogoBox { get { return GpuLogoPictureBox; } }
        private PictureBox gpuIconBox { get { return StatusIconPictureBox; } }
        private CheckBox accelerateEncodingCheckBox { get { return AccelerateEncodingCheckBox; } }
        private TextBox inputFolderBox { get { return activationKeyTextBox; } }
        private NumericUpDown connectionLimitUpDown { get { return ConnectionCountUpDown; } }
        private NumericUpDown proxyConnectionsNumeric { get { return AcceleratedConnectionCountUpDown; } }
        private CheckBox limitCheck { get { return limitCheckBox; } }
        private ComboBox proxyModeCombo { get { return proxyCombo; } }
        private ComboBox sourceCombo { get { return videoSiteCombo; } }
        private ComboBox logLevelCombo { get { return logLevelComboBox; } }
        private ComboBox formatCombo { get { return presetComboBox; } }
        private CheckBox outputCheck { get { return formatCheckBox; } }
        private ListView itemList { get { return itemsListView; } }
        private VoidDelegate yWDl7iTIJR { get { return installToolbarCallback; } }
        #endregion

        #region Controls the code uses that the designer does not add to the window
        private readonly CheckBox s0BkcFftiW = new CheckBox();
        private readonly CheckBox parentCheck = new CheckBox(), notifyCheck = new CheckBox(), autoUpdateCheck = new CheckBox(),
            shortcutCheck = new CheckBox(), keepOpenCheck = new CheckBox(), autoStartCheck = new CheckBox();
        private readonly ListViewItem videoItem = new ListViewItem(), audioItem = new ListViewItem(), extraItem = new ListViewItem(),
            otherItem = new ListViewItem(), odalOP5NAU = new ListViewItem(), thirdPartyItem = new ListViewItem();
        private readonly Panel infoPanel = new Panel(), itemsPanel = new Panel(), iYQGuwyXQJ = new Panel(), eCyG9us21y = new Panel();
        private readonly Control headerControl = new Control(), linkControl = new Control(), gRWG26pbim = new Control(), Po1rCxSpvf = new Control();
        private readonly Label statusLabel = new Label(), foTGe6iOYk = new Label();
        #endregion

        private partial class OptionsFormLayoutAdjuster
        {
            public OptionsFormLayoutAdjuster(OptionsForm owner)
            {
                OwnerForm = owner;
            }
        }

        #region Handlers the designer wires
        private void OptionsFormLoad(object sender, EventArgs e)
        {
            UpdateControlValues();
            UpdateActivationControls();
        }

        private void OptionsFormShown(object sender, EventArgs e)
        {
            tabControl.SelectedIndex = (int)necessaryTab;
            necessaryTab = TabType.General;
        }

        private void OptionsFormActivated(object sender, EventArgs e)
        {
            UpdateActivationControls();
        }

        /// <summary>An activation still running keeps the window open.</summary>
        private void OptionsFormClosing(object sender, FormClosingEventArgs e)
        {
            if (registrationInProgress)
                e.Cancel = true;
        }

        private void OptionsFormKeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                CancelButtonClick(sender, e);
        }

        private void OkButtonClick(object sender, EventArgs e)
        {
            SaveControlValues();
            DialogResult = DialogResult.OK;
        }

        private void CancelButtonClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void LinkLabel1LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            HandleLinkClicked(sender, e);
        }

        private void LinkLabel2LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            HandleLinkClicked(sender, e);
        }

        private void AccelerationNoticeLinkLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OpenTranscoderHelp(sender, e);
        }

        private void IconButton1Click(object sender, EventArgs e)
        {
            if (NetUtils.OpenUrlInBrowser(DvsUrls.CompanyWwwRoot) != 0)
                log.Error("Failed to open " + DvsUrls.CompanyWwwRoot);
        }

        /// <summary>The proxy address fields are used only for a manually set proxy.</summary>
        private void Button1Click(object sender, EventArgs e)
        {
            bool manual = proxyCombo.SelectedIndex == 2;
            textBox1.Enabled = manual;
            textBox2.Enabled = manual;
            textBox3.Enabled = manual;
            textBox4.Enabled = manual;
        }

        private void Button3Click(object sender, EventArgs e)
        {
            if (clearHistoryHandler != null)
                clearHistoryHandler();
        }

        private void Button4Click(object sender, EventArgs e)
        {
            if (checkUpdatesHandler != null)
                checkUpdatesHandler(this, EventArgs.Empty);
        }

        private void Button5Click(object sender, EventArgs e)
        {
            if (cultureChangedHandler != null)
                cultureChangedHandler(System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
        }

        private void ComboBox2SelectedIndexChanged(object sender, EventArgs e)
        {
            OnItemsReordered(sender, e);
        }

        private void ItemsListViewItemChecked(object sender, ItemCheckedEventArgs e)
        {
            OnItemsReordered(sender, e);
        }

        private void ComboBox4SelectedIndexChanged(object sender, EventArgs e)
        {
            OnSettingChanged(sender, e);
        }

        private void CheckBox22CheckedChanged(object sender, EventArgs e)
        {
            numericUpDown1.Enabled = checkBox22.Checked;
        }

        private void CheckBox24CheckedChanged(object sender, EventArgs e)
        {
            OnSettingChanged(sender, e);
        }

        private void CheckBox26CheckedChanged(object sender, EventArgs e)
        {
            OnSettingChanged(sender, e);
        }

        private void CheckForUpdatesComboSelectedIndexChanged(object sender, EventArgs e)
        {
            OnSettingChanged(sender, e);
        }

        private void ConnectionCountUpDownValueChanged(object sender, EventArgs e)
        {
            OnSettingChanged(sender, e);
        }

        /// <summary>Any change can be kept with OK.</summary>
        private void OnSettingChanged(object sender, EventArgs e)
        {
            okButton.Enabled = true;
        }
        #endregion
    }
}
