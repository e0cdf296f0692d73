/*
 * Gathers thin static helpers for OptionsForm, each of which performs exactly one framework call,
 * property access or event subscription and returns the result. Most of them take their targets as
 * object and cast inside, so a wrong type fails with InvalidCastException only when the helper
 * runs, and a null target fails with NullReferenceException when its member is reached. Every
 * helper carries NoInlining, so the JIT keeps each one as its own call frame instead of folding it
 * into the caller. No fields are declared here, so the helpers share no state. Ordering matters
 * only where the framework needs it: a start info is configured before it is started, a dialog
 * path is set before showing and read after, and each suspended layout or begun initialization
 * needs a matching resume or end.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using AlnoZa.DialogForms;

namespace RalveMex
{
    public partial class OptionsForm : OptionsFormBase
    {
        /// <summary>
        /// Setting Height goes through the control's size rules, so a nonzero MinimumSize or
        /// MaximumSize can clamp the requested value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlHeight(object control, int height)
        {
            ((Control) control).Height = height;
        }

        /// <summary>
        /// DateTime.Now is local time. A span taken between two such readings can be off by the
        /// daylight-saving shift if a change falls between them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime GetCurrentTime() => 
            DateTime.Now;

        /// <summary>
        /// Subtracts second from first, so the span is negative when first is earlier. For example,
        /// 10:00 minus 12:30 gives -02:30:00.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static TimeSpan GetTimeDifference(DateTime first, DateTime second) => 
            (first - second);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetLicenseExpiredMessage() => 
            AlnoZa.Resources.CommonData.LicenseHasExpired;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSubscriptionValidMessage() => 
            AlnoZa.YouTubeResources.Strings.YourSubscriptionIsValidForDays;

        /// <summary>
        /// The font argument is cast to Font before assignment. An object of any other type throws
        /// before the control is touched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlFont(object control, object font)
        {
            ((Control) control).Font = (Font) font;
        }

        /// <summary>
        /// A null text throws NullReferenceException instead of returning zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetStringLength(object text) => 
            ((string) text).Length;

        /// <summary>
        /// The returned LinkLabel.LinkCollection is live. Clearing or adding through the helpers
        /// below changes which parts of the label respond to clicks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetLinkLabelLinks(object linkLabel) => 
            ((LinkLabel) linkLabel).Links;

        /// <summary>
        /// A LinkLabel starts with a link spanning its whole text. Clearing first means only the
        /// ranges added afterwards stay clickable.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearLinkLabelLinks(object links)
        {
            ((LinkLabel.LinkCollection) links).Clear();
        }

        /// <summary>
        /// The index must lie between zero and Length minus one, otherwise IndexOutOfRangeException
        /// is thrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static char GetCharAt(object text, int index) => 
            ((string) text)[index];

        /// <summary>
        /// Marks characters start through start+length-1 of the label text as one link and returns
        /// the new Link. For text "Buy now", Add(4, 3, data) links "now". The linkData object is
        /// what GetClickedLink and GetLinkData hand back when that link is clicked.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AddLinkToCollection(object links, int start, int length, object linkData) => 
            ((LinkLabel.LinkCollection) links).Add(start, length, linkData);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCurrentThread() => 
            Thread.CurrentThread;

        /// <summary>
        /// Takes the thread as object so it can be chained straight from GetCurrentThread. The UI
        /// culture is the one resource lookups use for that thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetThreadUICulture(object thread) => 
            ((Thread) thread).CurrentUICulture;

        /// <summary>
        /// Gives the culture tag, such as "pt-BR", which StringEndsWith can then test against a
        /// suffix.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCultureName(object culture) => 
            ((System.Globalization.CultureInfo) culture).Name;

        /// <summary>
        /// The one-argument EndsWith compares using the current culture, not ordinally. A null
        /// suffix throws ArgumentNullException. For example, "pt-BR" ends with "BR".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringEndsWith(object text, object suffix) => 
            ((string) text).EndsWith((string) suffix);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetBuyJustForTemplate() => 
            AlnoZa.Resources.CommonData.BuyJustFor_template;

        /// <summary>
        /// Ordinal search that returns the first position or -1 when the character is absent.
        /// Passing -1 on to SubstringRange or SubstringFrom throws ArgumentOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int IndexOfChar(object text, char value) => 
            ((string) text).IndexOf(value);

        /// <summary>
        /// Both start and start+length must stay within the string. For example, "Options" with
        /// start 2 and length 3 gives "tio".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SubstringRange(object text, int start, int length) => 
            ((string) text).Substring(start, length);

        /// <summary>
        /// trimChars must be a char[] or null. A null or empty array trims whitespace instead. For
        /// example, "a.," trimmed of '.' and ',' gives "a".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object TrimEndChars(object text, object trimChars) => 
            ((string) text).TrimEnd((char[]) trimChars);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SubstringFrom(object text, int start) => 
            ((string) text).Substring(start);

        /// <summary>
        /// A zero width or height in MaximumSize means that dimension has no upper limit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Size GetControlMaximumSize(object control) => 
            ((Control) control).MaximumSize;

        /// <summary>
        /// Changing the selected page raises the tab control's selecting and selected events before
        /// this call returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SelectTabPage(object tabControl, object tabPage)
        {
            ((TabControl) tabControl).SelectTab((TabPage) tabPage);
        }

        /// <summary>
        /// Returns null when the tab control has no pages.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSelectedTab(object tabControl) => 
            ((TabControl) tabControl).SelectedTab;

        /// <summary>
        /// Returns false when the control cannot take focus, for example because it is hidden,
        /// disabled or has no window handle yet.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool FocusControl(object control) => 
            ((Control) control).Focus();

        /// <summary>
        /// Paired with GetKeyCode, this detects shortcuts: Ctrl+A gives Control true and KeyCode
        /// Keys.A.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsControlKeyDown(object eventArgs) => 
            ((KeyEventArgs) eventArgs).Control;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.Windows.Forms.Keys GetKeyCode(object eventArgs) =>
            ((KeyEventArgs) eventArgs).KeyCode;

        /// <summary>
        /// Returns false rather than throwing for null, malformed or inaccessible paths, so false
        /// does not prove the file is absent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool FileExists(object path) => 
            File.Exists((string) path);

        /// <summary>
        /// Process.Start returns null when no new process is created, for example when the shell
        /// hands the request to an already running program. Callers must allow for null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object StartProcessFromInfo(object startInfo) => 
            Process.Start((ProcessStartInfo) startInfo);

        /// <summary>
        /// Setting Cancel to true in a cancelable event, such as form closing, stops that operation
        /// once the handler returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCancel(object eventArgs, bool cancel)
        {
            ((System.ComponentModel.CancelEventArgs) eventArgs).Cancel = cancel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetClickedLink(object eventArgs) =>
            ((LinkLabelLinkClickedEventArgs) eventArgs).Link;

        /// <summary>
        /// Returns exactly the object given as linkData to AddLinkToCollection, which lets one
        /// click handler tell links apart.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetLinkData(object link) =>
            ((System.Windows.Forms.LinkLabel.Link) link).LinkData;

        /// <summary>
        /// The name is matched without the ".exe" extension. The result is a Process array,
        /// possibly of length zero, boxed as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetProcessesByName(object processName) => 
            Process.GetProcessesByName((string) processName);

        /// <summary>
        /// IntPtr.Zero means the process has no visible main window at the moment of the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IntPtr GetMainWindowHandle(object process) => 
            ((Process) process).MainWindowHandle;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object StartProcessByPath(object fileName) => 
            Process.Start((string) fileName);

        /// <summary>
        /// Returns a negative, zero or positive number using current-culture rules. A null sorts
        /// before any string, and two nulls compare equal. With ignoreCase true, "abc" and "ABC"
        /// give zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int CompareStrings(object first, object second, bool ignoreCase) => 
            string.Compare((string) first, (string) second, ignoreCase);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDirectoryNotWritableMessage() => 
            AlnoZa.Resources.CommonData.DirectoryNotWritable;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetInformationCaption() => 
            AlnoZa.Resources.CommonData.Information;

        /// <summary>
        /// Modal: the call blocks until the box is closed. With the default single OK button it
        /// returns DialogResult.OK.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DialogResult ShowMessage(object text, object caption) => 
            MessageBox.Show((string) text, (string) caption);

        /// <summary>
        /// On a form shown with ShowDialog, assigning any result other than None closes the form,
        /// and ShowDialog then returns that result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFormDialogResult(object form, DialogResult result)
        {
            ((Form) form).DialogResult = result;
        }

        /// <summary>
        /// Creates every missing parent folder. It does not fail if the directory already exists
        /// and returns its DirectoryInfo.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CreateDirectory(object path) => 
            Directory.CreateDirectory((string) path);

        /// <summary>
        /// Enabled reads false when any parent is disabled, even if this control's own setting is
        /// true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsControlEnabled(object control) =>
            ((System.Windows.Forms.Control) control).Enabled;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static char GetKeyChar(object eventArgs) =>
            ((KeyPressEventArgs) eventArgs).KeyChar;

        /// <summary>
        /// Upper-casing uses the current culture, so under Turkish rules "i" becomes "İ", not "I".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToUpperString(object text) =>
            ((string) text).ToUpper();

        /// <summary>
        /// Inside a KeyPress handler, the assigned character replaces the one typed. For example,
        /// typing 'a' and assigning 'A' makes the control receive 'A'.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetKeyChar(object eventArgs, char keyChar)
        {
            ((KeyPressEventArgs) eventArgs).KeyChar = keyChar;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object TrimString(object text) =>
            ((string) text).Trim();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFolderPath(Environment.SpecialFolder folder) => 
            Environment.GetFolderPath(folder);

        /// <summary>
        /// Thread.Start(object) needs a thread built on a ParameterizedThreadStart delegate.
        /// Otherwise it throws InvalidOperationException, and starting the same thread twice throws
        /// ThreadStateException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void StartThread(object thread, object parameter)
        {
            ((Thread) thread).Start(parameter);
        }

        /// <summary>
        /// Like FileExists, bad or inaccessible paths yield false instead of an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool DirectoryExists(object path) => 
            Directory.Exists((string) path);

        /// <summary>
        /// Must be called before ShowCommonDialog for the path to be preselected when the dialog
        /// opens.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFolderBrowserSelectedPath(object dialog, object path)
        {
            ((FolderBrowserDialog) dialog).SelectedPath = (string) path;
        }

        /// <summary>
        /// Modal. The selected path is meaningful only when the result is DialogResult.OK.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DialogResult ShowCommonDialog(object dialog) =>
            ((CommonDialog) dialog).ShowDialog();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFolderBrowserSelectedPath(object dialog) =>
            ((FolderBrowserDialog) dialog).SelectedPath;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSelectedIndices(object listView) => 
            ((ListView) listView).SelectedIndices;

        /// <summary>
        /// The count is zero when nothing is selected. GetSelectedIndexAt then accepts only indexes
        /// below this count.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetSelectedIndexCount(object indices) =>
            ((ListView.SelectedIndexCollection) indices).Count;

        /// <summary>
        /// Maps a position within the selection to the item's index in the whole list, not to the
        /// item itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetSelectedIndexAt(object indices, int index) =>
            ((ListView.SelectedIndexCollection) indices)[index];

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSelectedIndexEnumerator(object indices) =>
            ((ListView.SelectedIndexCollection) indices).GetEnumerator();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetListViewItemAt(object items, int index) =>
            ((ListView.ListViewItemCollection) items)[index];

        /// <summary>
        /// Replaces the item at that index. The new item must not already belong to a list view,
        /// otherwise ArgumentException is thrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetListViewItemAt(object items, int index, object item)
        {
            ((ListView.ListViewItemCollection) items)[index] = (ListViewItem) item;
        }

        /// <summary>
        /// Selecting, focusing and then calling EnsureItemVisible together move the visible
        /// highlight to an item and scroll it into view.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetItemSelected(object item, bool selected)
        {
            ((ListViewItem) item).Selected = selected;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetItemFocused(object item, bool focused)
        {
            ((ListViewItem) item).Focused = focused;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void EnsureItemVisible(object item)
        {
            ((ListViewItem) item).EnsureVisible();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetListViewItemCount(object items) =>
            ((ListView.ListViewItemCollection) items).Count;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPreferVideoFormatText() => 
            AlnoZa.YouTubeResources.Strings.PreferVideoFormat;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCheckedItem(object eventArgs) =>
            ((ItemCheckedEventArgs) eventArgs).Item;

        /// <summary>
        /// Must be set before the start info is passed to StartProcessFromInfo. With true, the
        /// shell opens documents and URLs through their associated programs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetUseShellExecute(object startInfo, bool useShellExecute)
        {
            ((ProcessStartInfo) startInfo).UseShellExecute = useShellExecute;
        }

        /// <summary>
        /// Each suspend must be matched by a ResumeLayout call on the same control, or layout stays
        /// frozen.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SuspendControlLayout(object control)
        {
            ((System.Windows.Forms.Control) control).SuspendLayout();
        }

        /// <summary>
        /// Must be matched by EndInit, because the component may defer applying its settings until
        /// then.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void BeginInit2(object component)
        {
            ((System.ComponentModel.ISupportInitialize) component).BeginInit();
        }

        /// <summary>
        /// Same call as SuspendControlLayout. It likewise needs a matching ResumeLayout.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SuspendLayoutOfControl(object control)
        {
            ((System.Windows.Forms.Control) control).SuspendLayout();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetToolStripItems(object toolStrip) => 
            ((ToolStrip) toolStrip).Items;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddToolStripItems(object items, object toolStripItems)
        {
            ((ToolStripItemCollection) items).AddRange((ToolStripItem[]) toolStripItems);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlName2(object control, object name)
        {
            ((System.Windows.Forms.Control) control).Name = (string) name;
        }

        /// <summary>
        /// Copies resource entries named "objectName.Property" onto the matching properties of
        /// value, using the current UI culture.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ApplyResources2(object resources, object value, object objectName)
        {
            ((System.ComponentModel.ComponentResourceManager) resources).ApplyResources(value, (string) objectName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetToolStripItemName(object item, object name)
        {
            ((ToolStripItem) item).Name = (string) name;
        }

        /// <summary>
        /// Each call adds one more subscription, so subscribing twice runs the handler twice per
        /// click.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddToolStripItemClick(object item, object handler)
        {
            ((ToolStripItem) item).Click += (EventHandler) handler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetButtonUseVisualStyleBackColor(object button, bool value)
        {
            ((ButtonBase) button).UseVisualStyleBackColor = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddControlClick(object control, object handler)
        {
            ((System.Windows.Forms.Control) control).Click += (EventHandler) handler;
        }

        /// <summary>
        /// On a modal form, clicking a button whose DialogResult is not None sets the form's result
        /// and closes it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetButtonDialogResult(object button, DialogResult result)
        {
            ((System.Windows.Forms.Button) button).DialogResult = result;
        }

        /// <summary>
        /// Alpha is fixed at 255. Each component must be 0 to 255, otherwise ArgumentException is
        /// thrown. For example, (0, 102, 204) is an opaque blue.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color CreateColorFromArgb(int red, int green, int blue) => 
            Color.FromArgb(red, green, blue);

        /// <summary>
        /// ActiveLinkColor applies only while a link is being pressed. LinkColor sets the normal
        /// state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetLinkActiveLinkColor(object linkLabel, Color color)
        {
            ((System.Windows.Forms.LinkLabel) linkLabel).ActiveLinkColor = color;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetLinkColor(object linkLabel, Color color)
        {
            ((System.Windows.Forms.LinkLabel) linkLabel).LinkColor = color;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetLabelTabStop(object label, bool tabStop)
        {
            ((System.Windows.Forms.Label) label).TabStop = tabStop;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddLinkLabelClicked(object linkLabel, object handler)
        {
            ((System.Windows.Forms.LinkLabel) linkLabel).LinkClicked += (LinkLabelLinkClickedEventHandler) handler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetTransparentColor() => 
            Color.Transparent;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlForeColor(object control, Color color)
        {
            ((System.Windows.Forms.Control) control).ForeColor = color;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetWhiteColor() => 
            Color.White;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetControlControls(object control) =>
            ((System.Windows.Forms.Control) control).Controls;

        /// <summary>
        /// Adding a control that already has a parent moves it under this collection's owner.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddControlToCollection(object controls, object control)
        {
            ((Control.ControlCollection) controls).Add((System.Windows.Forms.Control) control);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTabPageUseVisualStyleBackColor(object tabPage, bool value)
        {
            ((TabPage) tabPage).UseVisualStyleBackColor = value;
        }

        /// <summary>
        /// Raising Minimum above the current Value pulls Value up to it, and above Maximum pulls
        /// Maximum up too.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetNumericMinimum(object numericUpDown, decimal minimum)
        {
            ((NumericUpDown) numericUpDown).Minimum = minimum;
        }

        /// <summary>
        /// DropDownList allows only a choice from the list, with no typed text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetComboBoxDropDownStyle(object comboBox, ComboBoxStyle style)
        {
            ((ComboBox) comboBox).DropDownStyle = style;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetListControlFormattingEnabled(object listControl, bool value)
        {
            ((ListControl) listControl).FormattingEnabled = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddComboBoxSelectedIndexChanged(object comboBox, object handler)
        {
            ((ComboBox) comboBox).SelectedIndexChanged += (EventHandler) handler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetLinkUseCompatibleTextRendering(object linkLabel, bool value)
        {
            ((System.Windows.Forms.LinkLabel) linkLabel).UseCompatibleTextRendering = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetLightGrayColor() => 
            Color.LightGray;

        /// <summary>
        /// Changing the state raises CheckedChanged when the checked value actually changes, so
        /// setting it after a handler is attached runs that handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCheckBoxCheckState(object checkBox, CheckState state)
        {
            ((CheckBox) checkBox).CheckState = state;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddCheckBoxCheckedChanged(object checkBox, object handler)
        {
            ((CheckBox) checkBox).CheckedChanged += (EventHandler) handler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetListViewCheckBoxes(object listView, bool value)
        {
            ((ListView) listView).CheckBoxes = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetListViewColumns(object listView) =>
            ((ListView) listView).Columns;

        /// <summary>
        /// Column headers appear only when the list view's View is Details.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddColumnHeaders(object columns, object headers)
        {
            ((ListView.ColumnHeaderCollection) columns).AddRange((ColumnHeader[]) headers);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetListViewHeaderStyle(object listView, ColumnHeaderStyle style)
        {
            ((ListView) listView).HeaderStyle = style;
        }

        /// <summary>
        /// Returns null when no resource of that name exists for the current culture or its
        /// fallbacks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetResourceObject(object resources, object name) =>
            ((System.Resources.ResourceManager) resources).GetObject((string) name);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddListViewItems(object items, object newItems)
        {
            ((ListView.ListViewItemCollection) items).AddRange((ListViewItem[]) newItems);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetListViewScrollable(object listView, bool value)
        {
            ((ListView) listView).Scrollable = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetListViewUseCompatibleStateImageBehavior(object listView, bool value)
        {
            ((ListView) listView).UseCompatibleStateImageBehavior = value;
        }

        /// <summary>
        /// View decides whether columns, headers and check boxes are shown. Details is the mode
        /// that displays the added columns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetListViewView(object listView, View view)
        {
            ((ListView) listView).View = view;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddControlTextChanged(object control, object handler)
        {
            ((System.Windows.Forms.Control) control).TextChanged += (EventHandler) handler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlContextMenuStrip(object control, object menu)
        {
            ((System.Windows.Forms.Control) control).ContextMenuStrip = (ContextMenuStrip) menu;
        }

        /// <summary>
        /// The cursor shows only while the pointer is over this control. Child controls keep their
        /// own cursor settings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlCursor(object control, object cursor)
        {
            ((System.Windows.Forms.Control) control).Cursor = (Cursor) cursor;
        }
    }
}
