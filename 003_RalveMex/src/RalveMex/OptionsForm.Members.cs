/*
 * Keeps the options window's settings in step with the stored preferences held by provider, which
 * comes from the Main parent window. Init builds storedControls, a table from each simple control
 * to its setting name. UpdateControlValues and SaveControlValues walk that table in opposite
 * directions, choosing a read or write by the control's type, and handle the log level, name-part
 * order, connection counts and combo-mapped values separately. The Load handler fills the controls
 * and OK writes them back. Closing without OK reloads the stored values. Buttons on the window
 * raise the public events through their private delegate fields.
 */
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
        /// <summary>
        /// Not read or written by any code here; only separatorLabels feeds the separator lookups.
        /// </summary>
        private static readonly Dictionary<string, string> SeparatorNames = new Dictionary<string, string>();

        /// <summary>The settings that include each file name part, in NamePart order.</summary>
        private static readonly string[] namePartSettings = { Main.PreferenceKeys.EnumerateOutputFileNames.ToString(), Defs.PN.IncludeOriginalFileName.ToString(),
            Defs.PN.IncludeDownloadDate.ToString(), Defs.PN.IncludeUploadDate.ToString(), Main.PreferenceKeys.IncludeAuthorName.ToString(),
            Main.PreferenceKeys.IncludeResolutionStandard.ToString() };

        /// <summary>
        /// Captured from the static Log when the form is created; IconButton1Click writes its error
        /// here.
        /// </summary>
        private readonly ILogWriter log = Log;
        /// <summary>The controls that show a stored setting the program reads, with its name.</summary>
        private Dictionary<Control, string> storedControls;
        /// <summary>
        /// Not touched by any method here.
        /// </summary>
        private BackgroundWorker activationWorker;
        private OptionsFormLayoutAdjuster controller;
        /// <summary>
        /// Must be filled before Init runs, since Init iterates it to fill presetComboBox and a
        /// null list would throw there.
        /// </summary>
        private IList<Preset> presets;
        /// <summary>
        /// Not touched by any method here.
        /// </summary>
        private int retryLimit;
        private List<string> SupportedSites;
        /// <summary>
        /// While true, OptionsFormClosing cancels every close and UpdateActivationControls keeps
        /// the key box and activate button disabled.
        /// </summary>
        private bool registrationInProgress;
        /// <summary>
        /// Holds the last level read in UpdateControlValues or written in SaveControlValues, from 0
        /// (logging off) up.
        /// </summary>
        private int logLevel;
        /// <summary>
        /// Applied once in OptionsFormShown and then reset to General, so a tab request lasts for
        /// one opening only.
        /// </summary>
        private TabType necessaryTab = TabType.General;

        /// <summary>
        /// Backing delegates for the public events below; each handler checks its field for null
        /// before invoking, so a button with no subscriber does nothing.
        /// </summary>
        private PerformRegistrationDelegate performRegistrationHandler;
        private VoidDelegate installToolbarCallback;
        private VoidStringDelegate cultureChangedHandler;
        private VoidDelegate clearHistoryHandler;
        private EventHandler<EventArgs> checkUpdatesHandler;

        /// <summary>Called once the licence server accepted the key.</summary>
        public new VoidDelegate OnActivated;

        /// <summary>
        /// Explicit accessors combine subscribers into the private fields, which lets this class
        /// test and invoke them directly.
        /// </summary>
        public event VoidDelegate InstallToolbar { add { installToolbarCallback += value; } remove { installToolbarCallback -= value; } }
        public event VoidStringDelegate CultureChanged { add { cultureChangedHandler += value; } remove { cultureChangedHandler -= value; } }
        public event VoidDelegate ClearHistoryClicked { add { clearHistoryHandler += value; } remove { clearHistoryHandler -= value; } }
        public event PerformRegistrationDelegate PerformRegistration { add { performRegistrationHandler += value; } remove { performRegistrationHandler -= value; } }
        public event EventHandler<EventArgs> CheckUpdatesClicked { add { checkUpdatesHandler += value; } remove { checkUpdatesHandler -= value; } }

        /// <summary>The separator of the file name parts stored under the given list position.</summary>
        public static string GetSeparatorChar(int index)
        {
            // Fills the labels on first use, so this works even if Init has not run yet.
            if (separatorLabels.Count == 0)
                PopulateSeparatorLabels();
            // Walks the keys in enumeration order, which matches the order of Values that Init
            // adds to comboBox2, so a combo index maps to its own separator; for example, index 2
            // returns the third key.
            int i = 0;
            foreach (string separator in separatorLabels.Keys)
            {
                if (i++ == index)
                    return separator;
            }
            // Reached for a negative index or one at or past the count, giving an empty separator.
            return "";
        }

        /// <summary>The tab the window opens on (the next time, if it is open now).</summary>
        public void SetNecessaryTab(TabType tab)
        {
            // Stored even when the window is visible, so the same tab is also used when the window
            // is next shown.
            necessaryTab = tab;
            // A visible window switches at once; a hidden one waits for OptionsFormShown.
            if (Visible)
                tabControl.SelectedIndex = (int)tab;
        }

        /// <summary>
        /// Opens or switches to the proxy tab before focusing, so proxyCombo is on the selected
        /// page when it takes focus.
        /// </summary>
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
            // Must come before the AddRange below, which copies the label values into comboBox2.
            PopulateSeparatorLabels();
            LoadVideoSiteSettings();
            // The combo's item positions follow the dictionary order, so its SelectedIndex is what
            // GetSeparatorChar takes.
            comboBox2.Items.AddRange(new List<string>(separatorLabels.Values).ToArray());
            foreach (Preset preset in presets)
                presetComboBox.Items.Add(preset.Name);
            // The designer lists the file name parts in NamePart order; each keeps its part when moved.
            for (int i = 0; i < itemsListView.Items.Count; i++)
                itemsListView.Items[i].Tag = i;
            // The control's type decides how its value is loaded and saved: CheckBox as bool,
            // NumericUpDown as int, ComboBox as its selected index, anything else as text.
            storedControls = new Dictionary<Control, string>
            {
                // General
                { checkBox28, Defs.PN.AutoPasteUrl.ToString() }, { checkBox29, Main.PreferenceKeys.AutoDownload.ToString() },
                { checkBox30, Main.PreferenceKeys.AskToPasteAddedUrls.ToString() }, { checkBox31, Main.PreferenceKeys.PasteAddedUrls.ToString() },
                { checkBox32, Main.PreferenceKeys.AskToPastePlaylist.ToString() }, { checkBox33, Main.PreferenceKeys.PasteVideoAsPlaylist.ToString() },
                { numericUpDown2, Main.PreferenceKeys.MaxVideoCountForPlaylist.ToString() }, { checkBox34, Main.PreferenceKeys.MinimizeToSystemTray.ToString() },
                { checkBox35, Defs.PN.AutoStart.ToString() }, { checkBox36, Defs.PN.EnableSounds.ToString() },
                { checkBox37, Main.PreferenceKeys.ShowPopularMenu.ToString() }, { videoCheckBox, Main.PreferenceKeys.AddToIECtxMenu.ToString() },
                { audioCheckBox, Main.PreferenceKeys.AddToFFCtxMenu.ToString() },
                // Output
                { presetComboBox, Defs.PN.DesiredVideoQuality.ToString() }, { checkBox19, Main.PreferenceKeys.CreateFolderForPlaylist.ToString() },
                { checkBox20, Main.PreferenceKeys.OverrideExistingFiles.ToString() }, { checkBox21, Defs.PN.SaveOriginalFiles.ToString() },
                { checkBox22, Main.PreferenceKeys.LimitTitleSize.ToString() }, { numericUpDown1, Main.PreferenceKeys.MaxTitleLength.ToString() },
                { checkBox23, Main.PreferenceKeys.ConversionAfterDownload.ToString() }, { checkBox24, Main.PreferenceKeys.PreferMP4.ToString() },
                { checkBox25, Main.PreferenceKeys.DownloadSubtitles.ToString() }, { checkBox26, Defs.PN.CreateITunesPlaylist.ToString() },
                { checkBox27, Defs.PN.CreateM3UPlaylist.ToString() },
                // Filename
                { comboBox2, Defs.PN.SeparatorIndex.ToString() }, { textBox6, Defs.PN.NamePrefix.ToString() }, { textBox7, Defs.PN.NamePostfix.ToString() },
                { checkBox16, Main.PreferenceKeys.ReplaceUmlauts.ToString() }, { checkBox17, Main.PreferenceKeys.SeparateEnumeration.ToString() },
                { checkBox18, Main.PreferenceKeys.ReverseEnumeration.ToString() },
                // Tags
                { textBox5, Defs.PN.DefaultComment.ToString() }, { checkBox11, Main.PreferenceKeys.UseYTTitle.ToString() },
                { checkBox12, Defs.PN.WriteCurrentYearToTags.ToString() }, { checkBox13, Defs.PN.AutoCompleteTags.ToString() },
                { checkBox14, Defs.PN.AutoNumberTracks.ToString() }, { checkBox15, Defs.PN.AddArtwork.ToString() },
                // Advanced
                { checkBox1, Main.PreferenceKeys.SaveHistory.ToString() }, { checkBox2, Main.PreferenceKeys.SaveCover.ToString() },
                { checkBox3, Main.PreferenceKeys.AutoRedownloadFailedVideos.ToString() }, { checkBox4, Main.PreferenceKeys.FIFOProcessing.ToString() },
                { checkBox5, Main.PreferenceKeys.FullDetection.ToString() }, { checkBox6, Main.PreferenceKeys.NotifyAboutRunningAvg.ToString() },
                { checkBox7, Main.PreferenceKeys.LimitDownloadTo3threads.ToString() }, { checkBox8, Main.PreferenceKeys.NonVisualAccessSupport.ToString() },
                { checkBox9, Main.PreferenceKeys.Show3DFormats.ToString() }, { checkBox10, Main.PreferenceKeys.SimplifiedPlaylist.ToString() },
                // Proxy
                { textBox1, Defs.PN.ProxyAddress.ToString() }, { textBox2, Defs.PN.ProxyPort.ToString() },
                { textBox3, Defs.PN.ProxyUserName.ToString() }, { textBox4, Defs.PN.ProxyPassword.ToString() },
                // Accounts
                { checkBox40, Defs.CommonPN.UseCookies.ToString() }, { textBox8, Main.PreferenceKeys.NicoVideoLogin.ToString() },
            };
        }

        /// <summary>GPU-accelerated encoding can be chosen only when a transcoder was found.</summary>
        private void EnableDisableAccelerationModeCheckbox()
        {
            // Runs in the constructor, before ShowModal hands over the settings: they are the main window's.
            provider = ((Main)parent).GetProvider();
            // Needs provider, so it runs after the assignment above; a parent that is not a Main
            // makes the cast throw.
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
            // Level 5 is the default when nothing is stored. For example, a stored 3 ticks the log
            // box and selects combo index 2, while a stored 0 unticks it and selects index 0.
            logLevel = provider.get<int>(Defs.PN.LogLevel.ToString(), 5);
            logEnabledCheckBox.Checked = logLevel > 0;
            logLevelComboBox.SelectedIndex = GetComboIndexByLogLevel(logLevel);
            // Called with this form as sender so the log controls follow the values just set.
            RefreshLogSettings(this, EventArgs.Empty);
            // A missing setting keeps the control's current value as its default. Numbers are
            // clamped into the control's range; for example, a stored 250 with Maximum 100 shows
            // 100.
            foreach (KeyValuePair<Control, string> stored in storedControls)
            {
                if (stored.Key is CheckBox)
                    ((CheckBox)stored.Key).Checked = provider.get<bool>(stored.Value, ((CheckBox)stored.Key).Checked);
                else if (stored.Key is NumericUpDown)
                    ((NumericUpDown)stored.Key).Value = Math.Min(((NumericUpDown)stored.Key).Maximum, Math.Max(((NumericUpDown)stored.Key).Minimum,
                        provider.get<int>(stored.Value, (int)((NumericUpDown)stored.Key).Value)));
                else if (stored.Key is ComboBox)
                    SetComboSelectedIndex((ComboBox)stored.Key, provider.get<int>(stored.Value, 0));
                else
                    stored.Key.Text = provider.getString(stored.Value);
            }
            // Runs after the loop because it reads the checkboxes the loop has just set.
            UpdateCombinedCheck(this, EventArgs.Empty);
            // Read through ecdc.make with false under its own key name; the ?? turns a null result
            // into an empty box.
            textBox9.Text = ecdc.make(provider.getString(Main.PreferenceKeys.NicoVideoPasswd.ToString()), Main.PreferenceKeys.NicoVideoPasswd.ToString(), false) ?? "";
            // Runs after the loop; it restores the list order and ticks from their own settings.
            LoadNameParts();
            // Both connection counts are clamped like the table's NumericUpDowns but use the Main
            // defaults when nothing is stored.
            ConnectionCountUpDown.Value = Math.Min(ConnectionCountUpDown.Maximum, Math.Max(ConnectionCountUpDown.Minimum,
                provider.get<int>(Main.PreferenceKeys.NumberOfConnections.ToString(), Main.DEFAULT_NR_OF_CONNECTIONS)));
            AcceleratedConnectionCountUpDown.Value = Math.Min(AcceleratedConnectionCountUpDown.Maximum, Math.Max(AcceleratedConnectionCountUpDown.Minimum,
                provider.get<int>(Main.PreferenceKeys.NumberOfConnectionsThroughProxy.ToString(), Main.DEFAULT_NR_OF_CONNECTIONS_THROUGH_PROXY)));
        }

        /// <summary>Writes the controls' values back to the stored settings.</summary>
        private void SaveControlValues()
        {
            // These four combos are not in storedControls, so their indexes are written here one
            // by one.
            provider.set(Defs.PN.CheckForUpdatesIndex.ToString(), checkForUpdatesCombo.SelectedIndex);
            provider.set(Defs.CommonPN.UseProxy.ToString(), proxyCombo.SelectedIndex);
            provider.set(Main.PreferenceKeys.ClearHistoryIndex.ToString(), clearHistoryCombo.SelectedIndex);
            // Maps the combo position to the stored value by index; for example, position 1 stores
            // 100 and position 2 stores 1. With no selection (-1) nothing is written and the old
            // value stays.
            int[] cookiePolicies = { 0, 100, 1, 2, 3, 4 };
            if (cookiePolicyCombo.SelectedIndex >= 0)
                provider.set(Defs.CommonPN.CookiePolicy.ToString(), cookiePolicies[cookiePolicyCombo.SelectedIndex]);
            provider.set(Defs.PN.OutputFolder.ToString(), outputFolderTextBox.Text);
            // Logging off is level 0; the logger and the next start take the level from the Logger key.
            logLevel = logEnabledCheckBox.Checked ? logLevelComboBox.SelectedIndex + 1 : 0;
            // The same level goes to the preferences, the registry and the live logger, so it
            // takes effect at once. For example, ticked with combo index 2 gives 3, while unticked
            // gives 0.
            provider.set(Defs.PN.LogLevel.ToString(), logLevel);
            Regedit.WriteValue(false, Programs.DVS_REG_ROOT + Defs.PN.Logger.ToString(), Defs.PN.LogLevel.ToString(), logLevel);
            Logger.Level = (Logger.LogLevel)logLevel;
            // Mirrors the load loop, writing each control's value under its setting name by the
            // same type test.
            foreach (KeyValuePair<Control, string> stored in storedControls)
            {
                if (stored.Key is CheckBox)
                    provider.set(stored.Value, ((CheckBox)stored.Key).Checked);
                else if (stored.Key is NumericUpDown)
                    provider.set(stored.Value, (int)((NumericUpDown)stored.Key).Value);
                else if (stored.Key is ComboBox)
                    provider.set(stored.Value, ((ComboBox)stored.Key).SelectedIndex);
                else
                    provider.set(stored.Value, stored.Key.Text);
            }
            // Written through ecdc.make with true under the same key that UpdateControlValues
            // reads with false.
            provider.set(Main.PreferenceKeys.NicoVideoPasswd.ToString(), ecdc.make(textBox9.Text, Main.PreferenceKeys.NicoVideoPasswd.ToString(), true));
            // Each item's Tag is its fixed part number, so the saved order lists part numbers in
            // screen order. For example, "2,0,1,3,4,5" puts part 2 first, and each part's tick is
            // saved under its own setting.
            List<string> order = new List<string>();
            foreach (ListViewItem part in itemsListView.Items)
            {
                order.Add(part.Tag.ToString());
                provider.set(namePartSettings[(int)part.Tag], part.Checked);
            }
            provider.set(Main.PreferenceKeys.NameFormatOrder.ToString(), string.Join(",", order.ToArray()));
            provider.set(Main.PreferenceKeys.NumberOfConnections.ToString(), (int)ConnectionCountUpDown.Value);
            provider.set(Main.PreferenceKeys.NumberOfConnectionsThroughProxy.ToString(), (int)AcceleratedConnectionCountUpDown.Value);
        }

        /// <summary>The list's file name parts in the order DownloadUtilities.BuildFileName reads, each ticked by its setting.</summary>
        private void LoadNameParts()
        {
            // Indexes the items by their Tag part number, so the list has to hold one item per
            // entry of namePartSettings.
            ListViewItem[] parts = new ListViewItem[namePartSettings.Length];
            foreach (ListViewItem part in itemsListView.Items)
                parts[(int)part.Tag] = part;
            List<ListViewItem> ordered = new List<ListViewItem>();
            // Skips entries that are not numbers, are out of range or repeat. For example, a
            // stored "3,x,3,9,0" gives parts 3 and 0, then the loop below appends 1, 2, 4 and 5.
            foreach (string index in provider.getString(Main.PreferenceKeys.NameFormatOrder.ToString()).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int i;
                if (int.TryParse(index, out i) && i >= 0 && i < parts.Length && !ordered.Contains(parts[i]))
                    ordered.Add(parts[i]);
            }
            // Appends parts the stored order left out, so every part stays in the list even if the
            // setting is empty.
            foreach (ListViewItem part in parts)
                if (!ordered.Contains(part))
                    ordered.Add(part);
            // Re-adds the same item objects, so their Tags survive the reordering.
            itemsListView.Items.Clear();
            foreach (ListViewItem part in ordered)
            {
                // A part with no stored setting starts unticked.
                part.Checked = provider.get<bool>(namePartSettings[(int)part.Tag], false);
                itemsListView.Items.Add(part);
            }
        }

        private void UpdateActivationControls()
        {
            // An activated copy allows the update choice and locks the key entry; during a
            // registration the key entry stays locked as well.
            bool activated = provider.get<bool>(Defs.PN.IsActivated.ToString(), false);
            checkForUpdatesCombo.Enabled = activated;
            activationKeyTextBox.Enabled = !activated && !registrationInProgress;
            activateButton.Enabled = !activated && !registrationInProgress;
        }

        private void SetOutputFolder(string folder)
        {
            // Goes through SetControlText rather than setting Text directly.
            SetControlText(outputFolderTextBox, folder);
        }

        /// <summary>The file name parts changed order or choice: the example name follows.</summary>
        private void OnItemsReordered(object sender, EventArgs e)
        {
            // Only enables the OK button.
            OnSettingChanged(sender, e);
        }

        #region Texts and small helpers
        private static object[] GetLogginLevels() { return new object[] { "Errors", "Warnings", "Information", "Debug", "Trace" }; }
        /// <summary>
        /// Turns a stored level into a combo position: level minus one, clamped to 0..4. For
        /// example, 5 gives 4, 0 gives 0 and 9 gives 4.
        /// </summary>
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
        /// <summary>
        /// Both arguments are cast to string, so anything else throws InvalidCastException.
        /// </summary>
        private static object ConcatTwoStrings(object first, object second) { return (string)first + (string)second; }
        private static int CountComboItems(object items) { return ((ComboBox.ObjectCollection)items).Count; }
        private static int GetComboSelectedIndex(ComboBox combo) { return combo.SelectedIndex; }
        /// <summary>
        /// Clamps only from above: a larger index selects the last item, and an empty combo gets
        /// -1.
        /// </summary>
        private static void SetComboSelectedIndex(ComboBox combo, int index) { combo.SelectedIndex = Math.Min(index, combo.Items.Count - 1); }
        private static void UpdateCheckBoxState(CheckBox checkBox, bool isChecked) { checkBox.Checked = isChecked; }
        private static bool MoveEnumeratorNext(IEnumerator enumerator) { return enumerator.MoveNext(); }
        private static void DisposeObject(IDisposable disposable) { disposable.Dispose(); }

        /// <summary>Tells the user how the activation went.</summary>
        private static void DispatchPairAction(object result, object owner) { DownloadUtilities.ShowActivationResult(result, owner); }
        #endregion

        #region Names the other window version uses
        /// <summary>
        /// Read-only aliases that return the designer controls themselves, so a change made through
        /// either name affects the same control.
        /// </summary>
        private CheckBox audioAndVideoCheckBox { get { return checkBox38; } }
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
        #endregion

        #region Controls the code uses that the designer does not add to the window
        /// <summary>
        /// Made once with the form; being readonly, each name always refers to the same instance.
        /// </summary>
        private readonly CheckBox parentCheck = new CheckBox(), notifyCheck = new CheckBox(), autoUpdateCheck = new CheckBox(),
            shortcutCheck = new CheckBox(), keepOpenCheck = new CheckBox(), autoStartCheck = new CheckBox();
        private readonly ListViewItem videoItem = new ListViewItem(), audioItem = new ListViewItem(), extraItem = new ListViewItem(),
            otherItem = new ListViewItem(), fifthItem = new ListViewItem(), thirdPartyItem = new ListViewItem();
        private readonly Panel infoPanel = new Panel(), itemsPanel = new Panel(), lowerPanel = new Panel(), rowPanel = new Panel();
        private readonly Control headerControl = new Control(), linkControl = new Control(), lowerAnchorControl = new Control(), middleControl = new Control();
        private readonly Label statusLabel = new Label(), heightCappedLabel = new Label();
        #endregion

        private partial class OptionsFormLayoutAdjuster
        {
            /// <summary>
            /// Keeps the owning form for the adjuster's use.
            /// </summary>
            public OptionsFormLayoutAdjuster(OptionsForm owner)
            {
                OwnerForm = owner;
            }
        }

        #region Handlers the designer wires
        private void OptionsFormLoad(object sender, EventArgs e)
        {
            // Values come first; the activation state then sets which controls are enabled.
            UpdateControlValues();
            UpdateActivationControls();
        }

        private void OptionsFormShown(object sender, EventArgs e)
        {
            // Uses the requested tab, then falls back to General for later openings.
            tabControl.SelectedIndex = (int)necessaryTab;
            necessaryTab = TabType.General;
        }

        private void OptionsFormActivated(object sender, EventArgs e)
        {
            // Runs each time the window gets focus, so an activation finished elsewhere is shown
            // without reopening.
            UpdateActivationControls();
        }

        /// <summary>An activation still running keeps the window open.</summary>
        private void OptionsFormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancelling keeps the window open until the registration ends.
            if (registrationInProgress)
                e.Cancel = true;
            else if (DialogResult != DialogResult.OK)
            {
                // Closed without OK: the next opening shows the stored values again.
                checkForUpdatesCombo.SelectedIndex = cookiePolicyCombo.SelectedIndex = proxyCombo.SelectedIndex = clearHistoryCombo.SelectedIndex = -1;
                UpdateControlValues();
            }
        }

        private void OptionsFormKeyUp(object sender, KeyEventArgs e)
        {
            // Escape behaves like the Cancel button, and the close then reloads the stored values.
            if (e.KeyCode == Keys.Escape)
                CancelButtonClick(sender, e);
        }

        private void OkButtonClick(object sender, EventArgs e)
        {
            // Saves before setting DialogResult, since setting it ends a modal window;
            // OptionsFormClosing then sees OK and skips the reload.
            SaveControlValues();
            DialogResult = DialogResult.OK;
        }

        private void CancelButtonClick(object sender, EventArgs e)
        {
            // A result other than OK makes OptionsFormClosing discard the edits by reloading.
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
            // A nonzero return from the browser helper counts as a failure and is logged.
            if (NetUtils.OpenUrlInBrowser(DvsUrls.CompanyWwwRoot) != 0)
                log.Error("Failed to open " + DvsUrls.CompanyWwwRoot);
        }

        /// <summary>The proxy address fields are used only for a manually set proxy.</summary>
        private void Button1Click(object sender, EventArgs e)
        {
            // Index 2 is the manual proxy entry; any other choice disables all four proxy fields.
            bool manual = proxyCombo.SelectedIndex == 2;
            textBox1.Enabled = manual;
            textBox2.Enabled = manual;
            textBox3.Enabled = manual;
            textBox4.Enabled = manual;
        }

        private void Button3Click(object sender, EventArgs e)
        {
            // Raises ClearHistoryClicked only when something subscribes.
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
            // Passes the culture name of the current UI thread, such as "de-DE", to the
            // CultureChanged subscribers.
            if (cultureChangedHandler != null)
                cultureChangedHandler(System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
        }

        private void ComboBox2SelectedIndexChanged(object sender, EventArgs e)
        {
            // A new separator enables the OK button through OnItemsReordered.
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
            // numericUpDown1 holds MaxTitleLength, so it can be edited only while the
            // LimitTitleSize box is ticked.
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
            // Nothing here disables OK again, so once enabled it stays enabled.
            okButton.Enabled = true;
        }
        #endregion
    }
}
