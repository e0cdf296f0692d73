/*
 * Wraps single framework and library calls in static helpers on Main. Most helpers take loosely
 * typed object arguments, cast them to the concrete type and forward to one member: message boxes,
 * WinForms controls and events, the registry, processes, marshalling, resource strings or the
 * download-list store. Every helper carries NoInlining, so the JIT keeps it as its own call frame
 * instead of folding it into the caller. No helper holds state; each result comes straight from
 * the forwarded member. A wrong argument type fails with an InvalidCastException at the cast,
 * before the member runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Net;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Controls;
using AlnoZa.DialogForms;
using AlnoZa.Resources;
using AlnoZa.Utils;
using AlnoZa.VideoUtils;
using AlnoZa.YouTubeResources;
using Microsoft.Win32;

namespace RalveMex
{
    public partial class Main : DvsMain
    {
        /// <summary>
        /// Returns the button the user pressed; owner is cast to IWin32Window so the box is modal
        /// to that window.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DialogResult ShowMessageBoxWithOwner(object owner, object text, object caption) => MessageBox.Show((IWin32Window)owner, (string)text, (string)caption);

        /// <summary>
        /// PictureBox.Load blocks the calling thread until the image at the path or URL is read,
        /// and throws if it cannot be loaded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void LoadPictureBox(object pictureBox, object url) => ((PictureBox)pictureBox).Load((string)url);

        /// <summary>
        /// DownloadString blocks until the whole response arrives and throws a WebException on
        /// failure; the string comes back boxed, so callers cast it back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object DownloadStringFromUrl(object client, object url) => ((WebClient)client).DownloadString((string)url);

        /// <summary>
        /// Zero-based index of the first match, or -1 when absent; "a=b" with '=' gives 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int IndexOfChar(object text, char value) => ((string)text).IndexOf(value);

        /// <summary>
        /// Version's == treats two nulls as equal and one null as unequal; unset components count
        /// as -1, so 1.2 and 1.2.0 are not equal.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool AreVersionsEqual(object left, object right) => (Version)left == (Version)right;

        /// <summary>
        /// Negative, zero or positive; components compare numerically, so 1.10 is newer than 1.9,
        /// and a non-null left against null is positive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int CompareVersions(object left, object right) => ((Version)left).CompareTo((Version)right);

        /// <summary>
        /// Set moves the handle to signaled, releasing waiting threads, and returns true on
        /// success.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool SignalEvent(object waitHandle) => ((EventWaitHandle)waitHandle).Set();

        /// <summary>
        /// Only resource lookups made on that thread after this call, such as
        /// ApplyLocalizedResources below, use the new culture.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetThreadUICulture(object thread, object culture) => ((Thread)thread).CurrentUICulture = (System.Globalization.CultureInfo)culture;

        /// <summary>
        /// Forwards to the store's Load method unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunPendingTask(object store) => ((DownloadListStorage.DownloadListStore)store).Load();

        /// <summary>
        /// Returns the store's playlist path boxed as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReadTargetState(object store) => ((DownloadListStorage.DownloadListStore)store).GetPlaylistPath();

        /// <summary>
        /// Both arguments pass to ShowActivationResult uncast, so that method decides their types.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ForwardToRelay(object first, object second) => DownloadHelpers.DownloadUtilities.ShowActivationResult(first, second);

        /// <summary>
        /// Forwards to the store's DeleteBackupFile.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ResetWorker(object store) => ((DownloadListStorage.DownloadListStore)store).DeleteBackupFile();

        /// <summary>
        /// The returned string[] holds the program path at index 0, so the user-supplied arguments
        /// start at index 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCommandLineArguments() => Environment.GetCommandLineArgs();

        /// <summary>
        /// TrimEnd strips every trailing character found in the array, so "C:\dir\\" with {'\'}
        /// becomes "C:\dir"; a null or empty array trims white space instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object TrimEndChars(object text, object trimChars) => ((string)text).TrimEnd((char[])trimChars);

        /// <summary>
        /// Copies unmanaged memory at pointer into a new boxed instance of structureType; the
        /// memory must match that type's marshalled layout.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object PtrToStructure(nint pointer, Type structureType) => Marshal.PtrToStructure(pointer, structureType);

        /// <summary>
        /// nint and IntPtr are the same type, so this is a plain address comparison.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsNotEqualPointer(IntPtr left, nint right) => left != right;

        /// <summary>
        /// With deleteOld true, substructures already at pointer are freed before writing; pass
        /// false for freshly allocated memory, whose uninitialised contents must not be freed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteStructureToPtr(object structure, nint pointer, bool deleteOld) => Marshal.StructureToPtr(structure, pointer, deleteOld);

        /// <summary>
        /// OpenSubKey returns null when the subkey does not exist; writable true requests write
        /// access.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object OpenRegistrySubKey(object key, object name, bool writable) => ((RegistryKey)key).OpenSubKey((string)name, writable);

        /// <summary>
        /// Returns null when the value is missing; otherwise the boxed type follows the registry
        /// kind, such as string or int.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetRegistryValue(object key, object name) => ((RegistryKey)key).GetValue((string)name);

        /// <summary>
        /// A Process[] snapshot of local processes at the moment of the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetRunningProcesses() => Process.GetProcesses();

        /// <summary>
        /// ProcessName omits the ".exe" extension.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetProcessName(object process) => ((Process)process).ProcessName;

        /// <summary>
        /// Takes effect only if set before the process is started.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetProcessArguments(object startInfo, object arguments) => ((ProcessStartInfo)startInfo).Arguments = (string)arguments;

        /// <summary>
        /// ExitCode throws InvalidOperationException until the process has exited, so callers must
        /// wait for exit first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetProcessExitCode(object process) => ((Process)process).ExitCode;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetInternetExplorerClosedMessage() => CommonData.InternetExplorerHasToBeClosed;

        /// <summary>
        /// Forwards to the store's JoinItemNames and returns the result boxed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTaskResult(object store) => ((DownloadListStorage.DownloadListStore)store).JoinItemNames();

        /// <summary>
        /// Forwards to the store's ClearDownloadFolder.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearPendingTasks(object store) => ((DownloadListStorage.DownloadListStore)store).ClearDownloadFolder();

        /// <summary>
        /// Non-generic enumerator; adding or removing combo items while it is in use invalidates
        /// it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetComboItemsEnumerator(object items) => ((ComboBox.ObjectCollection)items).GetEnumerator();

        /// <summary>
        /// Returns -1 when the item is not in the list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetComboItemIndex(object items, object item) => ((ComboBox.ObjectCollection)items).IndexOf(item);

        /// <summary>
        /// Refresh invalidates the control and its children and repaints them immediately rather
        /// than waiting for the message loop.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RefreshControl(object control) => ((Control)control).Refresh();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsMenuItemChecked(object menuItem) => ((ToolStripMenuItem)menuItem).Checked;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDirectoryNotWritableMessage() => CommonData.DirectoryNotWritable;

        /// <summary>
        /// Same as ShowMessageBoxWithOwner but with no owner window.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DialogResult ShowMessageBox(object text, object caption) => MessageBox.Show((string)text, (string)caption);

        /// <summary>
        /// "abcdef" with start 1 and count 2 gives "adef"; a range past the end throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object RemoveStringRange(object text, int startIndex, int count) => ((string)text).Remove(startIndex, count);

        /// <summary>
        /// Reads the store's NeedsSave flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool HasPendingWork(object store) => ((DownloadListStorage.DownloadListStore)store).NeedsSave;

        /// <summary>
        /// Forwards to the store's HasCompletedItem.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CanStartTask(object store) => ((DownloadListStorage.DownloadListStore)store).HasCompletedItem();

        /// <summary>
        /// Each call adds another subscription, so subscribing the same handler twice makes it run
        /// twice per close.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddFormClosingHandler(object form, object handler) => ((Form)form).FormClosing += (FormClosingEventHandler)handler;

        /// <summary>
        /// Subscribes a VoidDelegate to the troubleshooter's OnProxyChanged event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddProxyChangedHandler(object troubleshooter, object handler) => ((AlnoZa.Troubleshooter.Troubleshooter)troubleshooter).OnProxyChanged += (VoidDelegate)handler;

        /// <summary>
        /// Shows the troubleshooter modally over the given form and returns its DialogResult.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DialogResult ShowTroubleshooterDialog(object troubleshooter, object owner) => ((AlnoZa.Troubleshooter.Troubleshooter)troubleshooter).ShowModal((Form)owner);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSetDefaultFormatText() => Strings.SetDefaultFormat;

        /// <summary>
        /// Fires with the clicked child; GetClickedItem below reads it from the event args.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddDropDownItemClickedHandler(object item, object handler) => ((ToolStripDropDownItem)item).DropDownItemClicked += (ToolStripItemClickedEventHandler)handler;

        /// <summary>
        /// Fires just before the submenu appears, so handlers can rebuild its items first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddDropDownOpeningHandler(object item, object handler) => ((ToolStripDropDownItem)item).DropDownOpening += (EventHandler)handler;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetShowAllFormatsText() => Strings.ShowAllFormatsForThisVideo;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetClickedItem(object args) => ((ToolStripItemClickedEventArgs)args).ClickedItem;

        /// <summary>
        /// Returns -1 when the item is not in the collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetToolStripItemIndex(object items, object item) => ((ToolStripItemCollection)items).IndexOf((ToolStripItem)item);

        /// <summary>
        /// Forwards to the store's SavePopularList.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ReloadTaskState(object store) => ((DownloadListStorage.DownloadListStore)store).SavePopularList();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDragData(object args) => ((DragEventArgs)args).Data;

        /// <summary>
        /// Returns null when the dragged data lacks that format; DataFormats.FileDrop yields a
        /// string[] of paths.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDragDataByFormat(object data, object format) => ((IDataObject)data).GetData((string)format);

        /// <summary>
        /// Must be set in the DragEnter or DragOver handler; while it stays None the drop is
        /// refused and DragDrop never fires.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDragEffect(object args, DragDropEffects effect) => ((DragEventArgs)args).Effect = effect;

        /// <summary>
        /// Returns AdsHelper's link as object; the three link helpers differ only in which
        /// AdsHelper method they forward to.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetRandomWhiteListLink() => AdsHelper.getRandomLinkFromWhiteList();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetRandomBannerLink() => AdsHelper.getRandomBannerLink();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetRandomDvsLink() => AdsHelper.getRandomDvsLink();

        /// <summary>
        /// Button is a flags value, so it may combine several buttons.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MouseButtons GetMouseButton(object args) => ((MouseEventArgs)args).Button;

        /// <summary>
        /// Show is equivalent to setting Visible to true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ShowControl(object control) => ((Control)control).Show();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlWidth(object control, int width) => ((Control)control).Width = width;

        /// <summary>
        /// Anchored edges keep their distance to the parent's edges when the parent resizes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlAnchor(object control, AnchorStyles anchor) => ((Control)control).Anchor = anchor;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static AnchorStyles GetControlAnchor(object control) => ((Control)control).Anchor;

        /// <summary>
        /// These four text getters return string rather than object, so callers need no cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetNewVersionAvailableText() => CommonData.ANewVersionIsAvailable;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetDownloadItNowText() => CommonData.DownloadItNow;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetVersionUpToDateText() => CommonData.VersionIsUpToDate;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetUpdateCheckFailedText() => CommonData.UpdateCheckFailed;

        /// <summary>
        /// Read-only variant of OpenRegistrySubKey; also null when the subkey is missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object OpenRegistrySubKeyReadOnly(object key, object name) => ((RegistryKey)key).OpenSubKey((string)name);

        /// <summary>
        /// Releases the key's handle; the RegistryKey object cannot be used afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CloseRegistryKey(object key) => ((RegistryKey)key).Close();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetNewVersionMessage() => CommonData.ThereIsNewVersion;

        /// <summary>
        /// SuspendLayout nests, so each call needs its own ResumeLayout before layout runs again;
        /// PauseControlLayout below makes the same call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SuspendControlLayout(object control) => ((Control)control).SuspendLayout();

        /// <summary>
        /// Must be paired with EndInit, which applies the settings deferred during initialisation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void BeginComponentInit(object component) => ((ISupportInitialize)component).BeginInit();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void PauseControlLayout(object control) => ((Control)control).SuspendLayout();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddToolStripItems(object items, object newItems) => ((ToolStripItemCollection)items).AddRange((ToolStripItem[])newItems);

        /// <summary>
        /// Sets value's properties from resources keyed by objectName, such as "button1.Text",
        /// looked up under the current UI culture.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ApplyLocalizedResources(object resources, object value, object objectName) => ((ComponentResourceManager)resources).ApplyResources(value, (string)objectName);

        /// <summary>
        /// Opening passes a CancelEventArgs; setting Cancel to true keeps the drop-down closed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddToolStripDropDownOpeningHandler(object dropDown, object handler) => ((ToolStripDropDown)dropDown).Opening += (CancelEventHandler)handler;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddToolStripDropDownOpenedHandler(object dropDown, object handler) => ((ToolStripDropDown)dropDown).Opened += (EventHandler)handler;

        /// <summary>
        /// Give the extension without a leading period; it is appended when the user types a name
        /// without one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFileDialogDefaultExtension(object dialog, object extension) => ((FileDialog)dialog).DefaultExt = (string)extension;

        /// <summary>
        /// AutomaticDelay also derives the other delays: 500 gives InitialDelay 500, AutoPopDelay
        /// 5000 and ReshowDelay 100.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetToolTipAutomaticDelay(object toolTip, int delay) => ((ToolTip)toolTip).AutomaticDelay = delay;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetToolTipIsBalloon(object toolTip, bool isBalloon) => ((ToolTip)toolTip).IsBalloon = isBalloon;

        /// <summary>
        /// A handler can set Cancel in the closing args to keep the drop-down open.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddToolStripDropDownClosingHandler(object dropDown, object handler) => ((ToolStripDropDown)dropDown).Closing += (ToolStripDropDownClosingEventHandler)handler;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDataGridColumnName(object column, object name) => ((DataGridViewColumn)column).Name = (string)name;

        /// <summary>
        /// On a row or column band, ReadOnly applies to all of its cells.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDataGridBandReadOnly(object band, bool readOnly) => ((DataGridViewBand)band).ReadOnly = readOnly;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDataGridCellStylePadding(object cellStyle, Padding padding) => ((DataGridViewCellStyle)cellStyle).Padding = padding;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDataGridBandDefaultCellStyle(object band, object cellStyle) => ((DataGridViewBand)band).DefaultCellStyle = (DataGridViewCellStyle)cellStyle;

        /// <summary>
        /// Resizable takes True, False or NotSet, the last inheriting the grid's setting.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDataGridBandResizable(object band, DataGridViewTriState resizable) => ((DataGridViewBand)band).Resizable = resizable;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetControlDarkColor() => SystemColors.ControlDark;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlBackColor(object control, Color color) => ((Control)control).BackColor = color;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHandCursor() => Cursors.Hand;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddControlClickHandler(object control, object handler) => ((Control)control).Click += (EventHandler)handler;

        /// <summary>
        /// DragEnter and DragDrop, wired by the handlers below, fire only while AllowDrop is true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlAllowDrop(object control, bool allowDrop) => ((Control)control).AllowDrop = allowDrop;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetControlCollection(object control) => ((Control)control).Controls;

        /// <summary>
        /// Adding a control that already has a parent moves it into this collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddControlToCollection(object controls, object control) => ((Control.ControlCollection)controls).Add((Control)control);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddControlDragDropHandler(object control, object handler) => ((Control)control).DragDrop += (DragEventHandler)handler;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddControlDragEnterHandler(object control, object handler) => ((Control)control).DragEnter += (DragEventHandler)handler;

        /// <summary>
        /// Alpha is fixed at 255; each component must be 0 to 255 or ArgumentException is thrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color CreateColorFromArgb(int red, int green, int blue) => Color.FromArgb(red, green, blue);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetLinkLabelActiveLinkColor(object linkLabel, Color color) => ((LinkLabel)linkLabel).ActiveLinkColor = color;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetLinkLabelLinkColor(object linkLabel, Color color) => ((LinkLabel)linkLabel).LinkColor = color;

        /// <summary>
        /// LinkClicked fires when the user clicks a link region of the label.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddLinkLabelClickedHandler(object linkLabel, object handler) => ((LinkLabel)linkLabel).LinkClicked += (LinkLabelLinkClickedEventHandler)handler;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetControlTextColor() => SystemColors.ControlText;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlForeColor(object control, Color color) => ((Control)control).ForeColor = color;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetControlLightColor() => SystemColors.ControlLight;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetTransparentColor() => Color.Transparent;

        /// <summary>
        /// False lets the button's own BackColor show instead of the visual-style background.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetButtonBaseVisualStyleBackColor(object button, bool useVisualStyleBackColor) => ((ButtonBase)button).UseVisualStyleBackColor = useVisualStyleBackColor;
    }
}
