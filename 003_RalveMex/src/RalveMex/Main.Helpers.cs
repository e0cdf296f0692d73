/*
 * Supplies the many small helpers the window's other files call. Text getters cast what the
 * string-table methods return to string, and the formatting and comparison wrappers cast their
 * object arguments before calling the framework. The item, queue and layout helpers mostly hand on
 * to DownloadUtilities, the download list store or another Main method. Work from other threads
 * reaches the window through UiInvoke, which uses InvokeOnControl when it is called off the window
 * thread. The banner and error-log helpers start background threads. The settings provider from
 * GetProvider holds the output folder and the activation state that ReadSubscriptionInfo and
 * InitProperties write.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AlnoZa.AppFx;
using AlnoZa.Controls;
using AlnoZa.DialogForms;
using AlnoZa.Presets;
using AlnoZa.Utils;
using App.Native;
using DownloadHelpers;
using Defs = AlnoZa.AppFxApi.Defs;

namespace RalveMex
{
    /// <summary>
    /// The small helpers the window's files call and no file holds. Many are the second window
    /// version's names for a helper the first version has (or the other way round); those just
    /// hand on to it.
    /// </summary>
    public partial class Main
    {
        #region Texts
        /// <summary>
        /// Each cast throws InvalidCastException when the getter returns something other than a
        /// string; null passes through as null.
        /// </summary>
        private string GetConfirmText() { return (string)GetConfirmCaption(); }
        private string GetNoVideoMessage() { return (string)GetNoVideoToDownloadMessage(); }
        private string GetChooseVideosMessage() { return (string)GetChooseVideosPrompt(); }
        private string GetSelectVideosMessage() { return (string)GetSelectVideosPrompt(); }
        private object GetAgeVerificationMessage() { return GetAgeVerificationPrompt(); }
        private string GetDontAskAgainText2() { return (string)GetDontAskAgainEnableText(); }
        /// <summary>
        /// Fixed English text, not looked up in the string table.
        /// </summary>
        private string GetUnknownErrorText() { return "Unknown error"; }
        private string GetDefaultErrorText() { return (string)GetDownloadingErrorMessage(); }
        private string GetDefaultPresetCaption() { return "Default profile"; }
        private string GetBannerCloseText() { return (string)GetAdFreeVersionsMessage(); }
        private string GetBannerCloseCaption() { return (string)GetInformationText(); }
        private string GetBannerLinkFormat() { return "Go premium for {0}"; }
        private string GetMessageDetail() { return (string)GetContactToSupportText(); }
        private string GetMessageCaption() { return (string)GetInformationText(); }
        private string GetItunesWarningTitle() { return (string)GetInformationText(); }
        private string GetItunesWarningMessage() { return (string)GetUnsupportedFilesMessage(); }
        private string GetItunesWarningCheckText() { return (string)GetDontAskAgainEnableText(); }
        /// <summary>
        /// Hands the key back unchanged: Str("Save") is "Save".
        /// </summary>
        private static string Str(string key) { return key; }

        /// <summary>The text of an error code, empty when the code has none.</summary>
        private static string ConvertNativeUInt(uint code) { return DownloadUtilities.GetErrorMessage(code); }
        /// <summary>
        /// Same lookup as ConvertNativeUInt, under two more names.
        /// </summary>
        private static string GetErrorStringMessage(uint code) { return DownloadUtilities.GetErrorMessage(code); }
        private static string GetErrorMessage(uint code) { return DownloadUtilities.GetErrorMessage(code); }
        #endregion

        #region String and formatting helpers
        /// <summary>
        /// The format is cast to string first. FormatText("{0} left", 3) gives "3 left", and a null
        /// format throws ArgumentNullException.
        /// </summary>
        private static object FormatText(object format, object arg) { return string.Format((string)format, arg); }
        private static object FormatTextWithTwoArgs(object format, object first, object second) { return string.Format((string)format, first, second); }
        /// <summary>
        /// params collects the arguments: FormatTextWithArgs("{0}/{1}", 2, 7) gives "2/7".
        /// </summary>
        private static object FormatTextWithArgs(object format, params object[] args) { return string.Format((string)format, args); }
        private static string FormatTextWithArray(object format, object[] args) { return string.Format((string)format, args); }
        /// <summary>
        /// Concatenation treats null as empty, so CombineText(null, "a") gives "a".
        /// </summary>
        private static object CombineText(object first, object second) { return (string)first + (string)second; }
        private static object ConcatTwoStrings(object first, object second) { return (string)first + (string)second; }
        private static object ConcatThreeStrings(object first, object second, object third) { return (string)first + (string)second + (string)third; }
        /// <summary>
        /// Replaces every occurrence: ComposeText("a-b-c", "-", "/") gives "a/b/c". An empty
        /// oldValue throws ArgumentException.
        /// </summary>
        private static string ComposeText(object text, string oldValue, string newValue) { return ((string)text).Replace(oldValue, newValue); }
        /// <summary>
        /// Ordinal and case-sensitive: "Video" does not contain "video".
        /// </summary>
        private static bool ContainsText(object text, object value) { return ((string)text).Contains((string)value); }
        private static bool IsNullOrEmptyText(object text) { return string.IsNullOrEmpty((string)text); }
        /// <summary>
        /// Ordinal, ignoring case: "MP4" equals "mp4", and two nulls are equal, but null and "" are
        /// not.
        /// </summary>
        private static bool EqualsIgnoringCase(object first, object second) { return string.Equals((string)first, (string)second, StringComparison.OrdinalIgnoreCase); }
        private static void AppendFormattedText(StringBuilder sb, string format, object arg) { sb.AppendFormat(format, arg); }
        /// <summary>
        /// A shorter length cuts the text; a longer one pads it with '\0' characters.
        /// </summary>
        private static void SetStringBuilderLength(StringBuilder sb, int length) { sb.Length = length; }
        /// <summary>
        /// Throws ArgumentOutOfRangeException when the capacity is below the builder's current
        /// length.
        /// </summary>
        private static void SetStringBuilderCapacity(StringBuilder sb, int capacity) { sb.Capacity = capacity; }
        private static int GetItemCount<T>(ICollection<T> items) { return items.Count; }
        private static int GetDliCollectionCount(ICollection<DliItem> items) { return items.Count; }
        /// <summary>
        /// Mind the order: the file name is the first argument but goes last in the path. ("a.mp4",
        /// "Out") gives Out\a.mp4, and a rooted file name is returned alone.
        /// </summary>
        private static object CombineFileAndFolder(string fileName, string folder) { return Path.Combine(folder, fileName); }
        /// <summary>
        /// Negative when start lies after now.
        /// </summary>
        private static TimeSpan CalcTime(DateTime now, DateTime start) { return now - start; }
        /// <summary>
        /// The assembly holding this code, whoever the caller is.
        /// </summary>
        private static object GetCurrentAssembly() { return Assembly.GetExecutingAssembly(); }
        private static object GetAssemblyName(object assembly) { return ((Assembly)assembly).GetName(); }
        private static object GetAssemblyNameText(object name) { return ((AssemblyName)name).Name; }

        /// <summary>A failure while writing a log file: it goes to the main log instead.</summary>
        private static void PIOTMessage(Exception e) { Log.Error(e.ToString()); }
        #endregion

        #region Message boxes and invoking on the window thread
        internal static DialogResult ShowMessageBox(object text, object caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show((string)text, (string)caption, buttons, icon);
        }

        internal static DialogResult ShowMessageBoxWithOwner(object owner, object text, object caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // The owner makes the box modal to that window. The cast throws when the object is not
            // an IWin32Window.
            return MessageBox.Show((IWin32Window)owner, (string)text, (string)caption, buttons, icon);
        }

        internal static object InvokeOnControl(object control, Delegate method, object[] args)
        {
            // A helper thread that reports after the window closed finds no handle: the report is dropped.
            if (!((Control)control).IsHandleCreated)
                return null;
            // Invoke blocks the calling thread until the delegate has run on the control's thread,
            // then returns the delegate's result.
            return ((Control)control).Invoke(method, args);
        }
        #endregion

        #region Controls and forms
        /// <summary>
        /// A Graphics for the whole screen (window handle zero). The caller owns it and must
        /// dispose it.
        /// </summary>
        private static Graphics GetGraphics() { return Graphics.FromHwnd(IntPtr.Zero); }
        /// <summary>
        /// Both helpers apply the same test: not null and not yet disposed.
        /// </summary>
        private static bool IsControlUsable(Control control) { return control != null && !control.IsDisposed; }
        private static bool IsControlAvailable(Control control) { return control != null && !control.IsDisposed; }
        /// <summary>
        /// A null form throws NullReferenceException; a form that is alive but hidden gives false.
        /// </summary>
        private static bool IsFormReady(Form form) { return !form.IsDisposed && form.Visible; }
        private static bool IsControlActive(Control control) { return control.Visible && control.Enabled; }
        private static bool CheckControlState(Control control) { return control.Visible; }
        private static void SetLabelFlag(Label label, bool value) { label.AutoSize = value; }
        private static void SetToolStripItemEnabled(ToolStripItem item, bool enabled) { item.Enabled = enabled; }
        private static void AddClickHandler(ToolStripItem item, EventHandler handler) { item.Click += handler; }
        private static ToolStripItemCollection GetMenuItems(ToolStrip menu) { return menu.Items; }
        private static void SetMenuItemTag(ToolStripItem item, object tag) { item.Tag = tag; }
        private static object GetMenuItemTag(ToolStripItem item) { return item.Tag; }
        /// <summary>
        /// Only starts the timer; nothing here stops it.
        /// </summary>
        private static void UpdateTimerState(System.Windows.Forms.Timer timer) { timer.Start(); }
        /// <summary>
        /// Static, so it reads the checker of the window passed in.
        /// </summary>
        private static bool IsUserActionUpdateCheck(Main main) { return main.updateChecker.UserRequested; }

        private static void AttachToView(Control control, Control view)
        {
            // Parent is set before Dock, so Fill sizes the control to the view's client area.
            control.Parent = view;
            control.Dock = DockStyle.Fill;
        }

        private HistoryForm GetHistoryForm() { return EnsureHistory(); }

        /// <summary>
        /// Runs the action on the window thread. When already there, it runs directly. Otherwise it
        /// goes through InvokeOnControl, which waits for it to finish and drops it when the window
        /// has no handle.
        /// </summary>
        private void UiInvoke(MethodInvoker action)
        {
            if (InvokeRequired)
                InvokeOnControl(this, action, null);
            else
                action();
        }

        /// <summary>Tells the user about a problem with a link.</summary>
        private void ShowLinkProblem(object text)
        {
            // Owned by this window, with an information icon and a single OK button.
            MessageBox.Show(this, (string)text, (string)GetInformationText(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        private void ShowUpdateAccessDenied()
        {
            ShowStartupNotice();
        }

        private void ShowAppUpdateAvailable()
        {
            // Lays out without progress (false), then shows the bar. OnInstallNowClick switches to
            // true when the download starts.
            UpdateLayout(false);
            bottomPanel.Visible = true;
        }
        #endregion

        #region Colors of the second window version's designer
        private static Color GetIconButtonBackColor() { return Color.Transparent; }
        private static Cursor GetButtonCursor() { return Cursors.Hand; }
        private static Color GetTextColor() { return SystemColors.ControlText; }
        private static Color GetLabelBackColor() { return Color.Transparent; }
        private static Color GetPanelColor() { return SystemColors.Control; }
        private static Color GetFeedbackLinkColor() { return SystemColors.HotTrack; }
        private static Color GetWindowBackColor() { return SystemColors.Window; }
        private static Color GetViewBackColor() { return SystemColors.Window; }
        #endregion

        #region Item state
        /// <summary>
        /// Four names for one call, each recording the code and message on the item through
        /// DownloadUtilities.SetItemErrorStatus.
        /// </summary>
        private static void SetNativeProperty(DliItem item, uint code, object message) { DownloadUtilities.SetItemErrorStatus(item, code, message); }
        private static void SetItemError(DliItem item, uint code, object message) { DownloadUtilities.SetItemErrorStatus(item, code, message); }
        private static void setStatus(DliItem item, uint code, object message) { DownloadUtilities.SetItemErrorStatus(item, code, message); }
        private static void ShowItemError(DliItem item, uint code, object message) { DownloadUtilities.SetItemErrorStatus(item, code, message); }
        private static bool IsNativeFlagSet(DliItem item) { return DownloadUtilities.IsItemActive(item); }

        private void UpdateItem(DliItem item) { UpdateItemState(item); }
        private void UpdateItemControls(DliItem item) { UpdateItemState(item); }
        /// <summary>
        /// The item is ignored; only the whole store is flagged as needing a save.
        /// </summary>
        private void StoreItemState(DliItem item) { downloadQueue.SetNeedsSaveFlag(true); }
        /// <summary>
        /// The item does not narrow the repaint: the whole view repaints.
        /// </summary>
        private void RefreshItem(DliItem item) { downloadView.Refresh(); }
        private void UpdateParentItem(DliItem item) { UpdateItemState(item); }
        /// <summary>
        /// This one stamps the download date; the next two both hand the item to
        /// AddNewCheckedItemToDl2View.
        /// </summary>
        private void FinalizeConvertedItem(DliItem item) { StampDownloadDate(item); }
        private void FinishItem(DliItem item) { AddNewCheckedItemToDl2View(item); }
        private void ProcessDownloadedItem(DliItem item) { AddNewCheckedItemToDl2View(item); }
        private void ReleaseItem(DliItem item) { ResetHelperState(item); }
        private void _ItemRemovedHandler(DliItem item) { DisposeNativeResource(item); }
        private void CancelDownloading(DliItem item) { ClearDownloads(item); }
        private void PrepareConversion(DliItem item) { ApplyConversionArtwork(item); }

        /// <summary>Deletes the item's artwork unless covers are kept.</summary>
        private static void DisposeNativeResource(DliItem item) { DownloadUtilities.DeleteArtworkFiles(item); }

        private void mayBeDeleteFile(string path)
        {
            // A null, empty or missing path gives false from File.Exists, so nothing is deleted.
            if (File.Exists(path))
                File.Delete(path);
        }

        private static void DeleteEmptyDirectory(string folder)
        {
            // Counts both files and subfolders. Only a folder with no entries is deleted, because
            // Directory.Delete without recursion throws on a folder that still has entries.
            if (Directory.Exists(folder) && Directory.GetFileSystemEntries(folder).Length == 0)
                Directory.Delete(folder);
        }

        private void CleanUpFolder(string folder)
        {
            // A null or empty folder falls back to the output folder from the settings; true is
            // passed on as the helper's second argument.
            DownloadUtilities.DeleteTempFiles(string.IsNullOrEmpty(folder) ? GetOutputFolder() : folder, true);
        }
        #endregion

        #region Helpers, queues and the list store
        private PlaylistDownloadHelper GetDownloadHelper() { return GetPlaylistDownloadHelper(); }
        private PlaylistDownloadHelper GetDownloader() { return GetPlaylistDownloadHelper(); }
        private AlnoZa.VideoUtils.MediaConverter GetConversionHelper() { return GetConverter(); }
        private void ReDownloadFailed(bool autoRetry) { RetryFailedDownloads(autoRetry); }
        /// <summary>
        /// The whole store is handed to ResetWorker.
        /// </summary>
        private void ResetDownloadState() { ResetWorker(downloadQueue); }
        /// <summary>
        /// The id is ignored: every task of the playlist detect helper is removed.
        /// </summary>
        private void CancelExtract(ulong id) { GetPlaylistDetectHelper().RemoveAllTasks(); }

        private static bool IsStateReady(object path) { return File.Exists((string)path); }
        /// <summary>
        /// Stop on the store reads the history from the backup file into ItemsSnapshot. Cancel,
        /// below, clears both the view's items and that history.
        /// </summary>
        private static void ResetQueueState(DownloadListStorage.DownloadListStore store) { store.Stop(); }
        private static void UpdateQueueState(DownloadListStorage.DownloadListStore store) { store.Cancel(); }
        /// <summary>
        /// The busy value goes straight into the store's needs-save flag.
        /// </summary>
        private static void SetBusyState(DownloadListStorage.DownloadListStore store, bool busy) { store.SetNeedsSaveFlag(busy); }

        private void ReloadItems()
        {
            // Starts the queue before saving, so what gets saved is the state the start left.
            StartQueue(downloadQueue);
            SaveDownloadQueue();
        }

        /// <summary>Keeps the URL list read from the store for the log.</summary>
        private void ProcessQueueText(string urls)
        {
            // The text is concatenated only when debug logging is on.
            if (Log.IsDebugEnabled)
                Log.Debug("Restoring " + urls);
        }

        private void PrepareUrlList(string text)
        {
            if (Log.IsDebugEnabled)
                Log.Debug("URL list: " + text);
        }

        private void PrepareUrl(string url)
        {
            UpdateLastDetectedUrl(url);
        }

        private void UpdateLastDetectedUrl(string url)
        {
            // Only the latest link is kept; each call overwrites the previous one.
            lastUrl2 = url;
        }

        /// <summary>Whether the native helper takes the link (it takes links up to 2048 characters).</summary>
        private static bool CheckNativeState(string url) { return url.Length <= 2048; }

        private void SavePopularList(IList<MediaFormatHelper.PopularListItem> list)
        {
            // Copies the caller's list, so later changes to it do not reach the store, then writes
            // the store's list. A null list throws ArgumentNullException.
            downloadQueue.PopularItems = new List<MediaFormatHelper.PopularListItem>(list);
            downloadQueue.SavePopularList();
        }
        #endregion

        #region Window state and layout
        private void UpdateControlsState() { UpdateEmptyListView(); }
        private void RefreshView() { UpdateButtonStates(); }
        private void UpdateButtons() { UpdateButtonStates(); }
        private void UpdateItemList() { UpdateEmptyState(); }
        private void RefreshSelection() { UpdateMenuItems(); }
        private void RefreshControls() { UpdateDownloadButtons(); }
        private void UpdateFormState() { UpdateEmptyListView(); }
        private void UpdateMainView() { UpdateEmptyListView(); }
        private void SwitchDownloadConvertButtonsState() { UpdateDownloadButtons(); }

        private void UpdateControls()
        {
            UpdateMenuStates();
            UpdateEmptyListView();
        }

        private void changeProgressState(UIProgressState state)
        {
            // Normal and Paused both show the bar; only NoProgress hides it. This lowercase
            // version drives downloadProgress; the one below drives progressBar and its label.
            downloadProgress.Visible = state != UIProgressState.NoProgress;
        }

        private void ChangeProgressState(UIProgressState state)
        {
            progressBar.Visible = state != UIProgressState.NoProgress;
            // The label follows the bar's visibility, so one never shows without the other.
            percentLabel.Visible = progressBar.Visible;
        }

        private void displayProgress(float percent, int completed, int total)
        {
            downloadProgress.Visible = true;
            // The cast drops the fraction, so 57.9 becomes 57. The label reads completed/total,
            // such as 3/10.
            downloadProgress.Position = (int)percent;
            statusLabel.Text = string.Format("{0}/{1}", completed, total);
        }

        private void OnFormShownCore(object sender, EventArgs e)
        {
            // Shows the window, restores it from minimized, then activates it, so it comes up at
            // normal size and in front.
            Show();
            if (WindowState == FormWindowState.Minimized)
                WindowState = FormWindowState.Normal;
            Activate();
        }

        /// <summary>Applies the preset chosen in the preset box to the converter.</summary>
        private void ApplySelectedPreset()
        {
            ApplySelectedPresetToConverter();
        }

        private void UpdateDesiredFormat()
        {
            RefreshPresetChecks(this, EventArgs.Empty);
        }

        /// <summary>The folder the downloads go to.</summary>
        private string getOutputFolder() { return GetProvider().getString(Defs.PN.OutputFolder.ToString()); }
        /// <summary>
        /// Read from the settings on each call, so a changed folder reaches the next caller at
        /// once.
        /// </summary>
        private string GetOutputFolder() { return getOutputFolder(); }
        #endregion

        #region Dialogs and pages
        private void ShowHelp() { OnOpenHelpPage(this, EventArgs.Empty); }
        private void OpenHelp() { OnOpenHelpPage(this, EventArgs.Empty); }
        private void OpenFeedback() { OnSupportPageClick(this, EventArgs.Empty); }
        private void ShowItemHelp(DliItem item) { ShowDownloadErrorDialog(item); }
        private void ActivationPage() { ShowPremiumOffer(); }
        private void OnBuyClick(object sender, EventArgs e) { NetUtils.OpenStoreUrl(); }
        private void _MenuItemExternalEditHandler() { EditSelectedTitle(this, EventArgs.Empty); }
        private bool _IsInMainDlgContext() { return ContainsFocus; }
        /// <summary>
        /// Opens the label's own text, so that text must be the URL.
        /// </summary>
        private void OnAccessVideoLinkClicked(object sender, LinkLabelLinkClickedEventArgs e) { NetUtils.OpenUrlInBrowser(((LinkLabel)sender).Text); }
        private void RefreshTroubleshooter() { ApplyProxySettings(); }
        private void LaunchTroubleshooter() { RunTroubleshooter(this, EventArgs.Empty); }
        /// <summary>
        /// Returns whatever PromptAndOpenBrowser returns.
        /// </summary>
        private bool IsCaptchaSupported() { return PromptAndOpenBrowser(); }

        /// <summary>Puts a conversion of the second window version in the converter's queue.</summary>
        private void ConvertItem(ConversionItem item)
        {
            // The conversion item itself rides along as the task's data, next to its input and
            // output file names.
            GetConverter().AddTask(item.InFileName, item.OutFileName, item, true);
        }

        /// <summary>"Show all formats" in a row's format menu: the formats of that row's video.</summary>
        private void OnShowAllFormatsClick(object sender, EventArgs e)
        {
            // The row's details come from the context menu's Tag. With no details, or no item with
            // that id in the list, nothing happens.
            DliItemInfo info = GetControlTag(contextMenuStrip) as DliItemInfo;
            DliItem item;
            // Hands off to the overload that takes an item and an id, the TaskActionClickDelegate
            // shape.
            if (info != null && TryFindItemWithId(info.Id, out item))
                OnShowAllFormatsClick(item, info.Id);
        }

        private void ReportUrlError(uint code, string url)
        {
            ShowProxyErrorDialog(code, url);
        }

        private void SendWebBrowserErrorLogInThread(string message)
        {
            // Uses a background thread, so the caller does not wait on logging and the thread
            // cannot keep the process alive at exit.
            new Thread(() => Log.Error(message)) { IsBackground = true }.Start();
        }

        private string GetUrlForBanner(out int height)
        {
            // height is set before the link is looked up. The text is empty when there is no link
            // or the link is not a CommonAdsUrl.
            height = webBanner.Height;
            AlnoZa.Utils.AdsHelper.CommonAdsUrl link = GetRandomBannerLink() as AlnoZa.Utils.AdsHelper.CommonAdsUrl;
            return link == null ? "" : link.Url;
        }

        private void getBannerParamsAndShowBannerInThread(int delayInMs)
        {
            new Thread(() =>
            {
                // The parameters load on the background thread. Only the show goes to the window
                // thread, and UiInvoke holds this thread until it has run.
                AdsHelper.getAdsParams();
                UiInvoke(delegate { showBanner(GetRandomBannerLink() as AlnoZa.Utils.AdsHelper.CommonAdsUrl, delayInMs); });
            }) { IsBackground = true }.Start();
        }

        private void GetBannerParamsAndShowBannerInThread(int delayInMs)
        {
            getBannerParamsAndShowBannerInThread(delayInMs);
        }

        private ConversionSettingsForm GetConversionSettingsForm()
        {
            // Creates a new form on each call; the caller owns and disposes it.
            return new ConversionSettingsForm();
        }

        /// <summary>The conversion settings of each selected item, and the tag state they start from.</summary>
        private IList<ConversionInfo> BuildConversionInfos(IList<DliItem> items, out TagsFormStateData initialState)
        {
            List<ConversionInfo> infos = new List<ConversionInfo>();
            foreach (DliItem item in items)
            {
                // Items without details or without a conversion item are skipped, so the result
                // can be shorter than items. An Info that is not a ConversionInfo adds null.
                DliItemInfo info = item.UserData as DliItemInfo;
                if (info != null && info.ConvItem != null)
                    infos.Add(info.ConvItem.Info as ConversionInfo);
            }
            // Always a new, empty state; nothing is read from the items.
            initialState = new TagsFormStateData();
            return infos;
        }

        private void m_SettingsForm_FormClosed(IList<ConversionInfo> infos, TagsFormStateData state)
        {
            // Only marks the store as needing a save; the conversion settings and tag state are
            // not read here.
            downloadQueue.SetNeedsSaveFlag(true);
        }

        private AlnoZa.SubscriptionMgr2.SubscriptionMgr ssManager;

        /// <summary>The licence server's client.</summary>
        private AlnoZa.SubscriptionMgr2.SubscriptionMgr getSSManager()
        {
            // Created on first use; later calls return the same client.
            if (ssManager == null)
                ssManager = new AlnoZa.SubscriptionMgr2.SubscriptionMgr();
            return ssManager;
        }

        /// <summary>
        /// Reads back the licence after an activation. The licence server's stand-in issues none,
        /// so the program stays unactivated.
        /// </summary>
        private void ReadSubscriptionInfo()
        {
            // Both activation flags and the stored IsActivated setting end up false, whatever the
            // activation did.
            m_bActivated = false;
            m_bIsActivated = false;
            GetProvider().set(Defs.PN.IsActivated.ToString(), false);
        }

        private AlnoZa.SubscriptionMgr2.ActivationResult Main_PerformRegistration(AlnoZa.SubscriptionMgr2.ActivationData data)
        {
            return ActivateOnServer(data);
        }

        private void PrepareForExit() { StopDownloading(); }
        private void PrepareShutdown() { StopDownloading(); }
        private void ApplyItemTags() { ApplyTagsToItems(); }
        private void PrepareTagsEditing() { ApplyTagsToItems(); }

        /// <summary>Reads the options as stored, before the dialog shows them.</summary>
        private string ReadRuntimeSetting() { return SerializeSettings(GetProvider()); }
        /// <summary>
        /// Returns the settings text unchanged.
        /// </summary>
        private string ResolveRuntimeSetting(string settings) { return settings; }
        /// <summary>
        /// Only logs, at debug level; nothing is applied.
        /// </summary>
        private void ApplyRuntimeSetting(string settings) { Log.Debug("Settings: " + settings); }

        /// <summary>Runtime properties the download helpers read.</summary>
        private void InitProperties()
        {
            // Copies m_bActivated into the settings; after ReadSubscriptionInfo that value is
            // false.
            GetProvider().set(Defs.PN.IsActivated.ToString(), m_bActivated);
        }
        #endregion

        #region Download helper and converter events
        private void OnDownloadCompleted(ulong taskId, ulong childId)
        {
            DownloadingCompleted(taskId, childId);
        }

        private void ConverterOnStart(ulong id, object userData)
        {
            OnConversionCompleted(id, userData);
        }

        /// <summary>The converter picked another output name (the first one was taken).</summary>
        private void _converter_outputNameChanged(ulong id, string newFileName)
        {
            DliItem item, subItem;
            // Acts only when the id is found. For a multi-item the subitem's data gets the new
            // name; any other item gets it in its own data.
            if (TryFindByConversionId(id, out item, out subItem))
                SetOutputFileNameAfterConversion((item.IsMultiItem ? subItem : item).UserData, newFileName);
        }
        #endregion

        #region Update prompt
        /// <summary>
        /// The context is the update checker, the state is that same object, and applying it only
        /// closes the splash.
        /// </summary>
        private object GetPromptContext() { return updateChecker; }
        private object GetPromptState(object context) { return context; }
        private void ApplyPromptState(object state) { CloseSplash(); }

        private void downloadInstallHelper_completedEventHandler()
        {
            // Raised by the install helper; UiInvoke moves the work to the window thread,
            // whichever thread raises it.
            UiInvoke(delegate { OnInstallCompleted(); });
        }

        private void downloadInstallHelper_errorEventHandler(int errorCode)
        {
            UiInvoke(delegate
            {
                // The bar leaves its progress layout before the warning shows; the error code
                // fills {0} of the warning text.
                UpdateLayout(false);
                MessageBox.Show(this, string.Format((string)GetUpdateCheckFailedText(), errorCode), (string)GetWarningText(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            });
        }
        #endregion
    }
}
