/*
 * Gathers thin static helpers for the playlist form. Each helper is marked NoInlining and performs
 * one framework operation on a loosely typed argument. These operations cover control, list view
 * item, tool strip item and timer properties, event handlers, enumerators, strings, structure
 * marshaling, file checks, monitor locks and localized strings. Callers pass plain objects and
 * each helper casts them to the concrete type it needs, so a wrong type raises
 * InvalidCastException, and a null target raises NullReferenceException wherever a member is read.
 * No state is kept between calls; the only ordering rules are those of the underlying APIs, such
 * as Enter before Exit and MoveNext before Current.
 */
using System.Runtime.CompilerServices;
using System.Threading;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Presets;
using AlnoZa.Utils;
using AlnoZa.YouTubeResources;

namespace RalveMex
{
	public partial class PlaylistForm : LocalizableForm, IPlaylist
	{
		/// <summary>
		/// Returns a constant, but since NoInlining keeps it a real call, the JIT cannot fold the
		/// value into the caller, so a branch on it is still evaluated at run time.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool AlwaysTrue()
		{
			return true;
		}

		/// <summary>
		/// Same as AlwaysTrue with the opposite constant, so code guarded by it is compiled but
		/// skipped when run.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool AlwaysFalse()
		{
			return false;
		}

		/// <summary>
		/// Forwards to AppHost.Bootstrap.Initialize, taking and returning nothing, so any failure
		/// there reaches the caller as an exception.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void RunHostTask()
		{
			AppHost.Bootstrap.Initialize();
		}

		/// <summary>
		/// Gives the runtime type of the instance, not its declared type: a string passed as object
		/// yields System.String.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Type GetObjectType(object target)
		{
			return target.GetType();
		}

		/// <summary>
		/// Target must be a MemberInfo such as a Type or MethodInfo; the simple name is returned
		/// without namespace, so typeof(List&lt;int&gt;) gives List`1.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetMemberName(object target)
		{
			return ((MemberInfo)target).Name;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Type ResolveTypeFromHandle(RuntimeTypeHandle handle)
		{
			return Type.GetTypeFromHandle(handle);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetControlTop(object target)
		{
			return ((Control)target).Top;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetMaximumSize(object target, Size value)
		{
			((Control)target).MaximumSize = value;
		}

		/// <summary>
		/// Builds a new managed instance of the given type from unmanaged memory at the pointer,
		/// which must hold at least Marshal.SizeOf(type) readable bytes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReadStructureFromPointer(IntPtr pointer, Type type)
		{
			return Marshal.PtrToStructure(pointer, type);
		}

		/// <summary>
		/// Plain inequality of two native handles or addresses; IntPtr.Zero against itself gives
		/// false.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsDifferentPointer(IntPtr first, IntPtr second)
		{
			return first != second;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetPrimaryScreen()
		{
			return Screen.PrimaryScreen;
		}

		/// <summary>
		/// Copies the structure's fields into unmanaged memory; with deleteOld true, Marshal first
		/// frees sub-allocations such as strings already in that block, so true fits only memory
		/// earlier filled by StructureToPtr.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void WriteStructureToPointer(object structure, IntPtr pointer, bool deleteOld)
		{
			Marshal.StructureToPtr(structure, pointer, deleteOld);
		}

		/// <summary>
		/// Enabling a WinForms timer starts Tick events on the UI message loop; false stops them
		/// and leaves Interval as it was.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetTimerEnabled(object target, bool value)
		{
			((System.Windows.Forms.Timer)target).Enabled = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static FormWindowState GetWindowState(object target)
		{
			return ((Form)target).WindowState;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetControlTop(object target, int value)
		{
			((Control)target).Top = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetControlHeight(object target, int value)
		{
			((Control)target).Height = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetListItemTag(object target, object value)
		{
			((ListViewItem)target).Tag = value;
		}

		/// <summary>
		/// Null and an empty string both return true, while a string of spaces returns false.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsEmptyText(object text)
		{
			return string.IsNullOrEmpty((string)text);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetListItemText(object target, object value)
		{
			((ListViewItem)target).Text = (string)value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetListItemSubItems(object target)
		{
			return ((ListViewItem)target).SubItems;
		}

		/// <summary>
		/// Converts a duration in seconds, so 90.5 becomes 1 minute 30.5 seconds; NaN throws
		/// ArgumentException and values beyond TimeSpan's range throw OverflowException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static TimeSpan ConvertSecondsToTimeSpan(double seconds)
		{
			return TimeSpan.FromSeconds(seconds);
		}

		/// <summary>
		/// Appends a new cell to the item's sub-items and returns the created ListViewSubItem as
		/// object.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object AddSubItemText(object target, object value)
		{
			return ((ListViewItem.ListViewSubItemCollection)target).Add((string)value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetListItemChecked(object target, bool value)
		{
			((ListViewItem)target).Checked = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetListViewItems(object target)
		{
			return ((ListView)target).Items;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetListViewItemEnumerator(object target)
		{
			return ((ListView.ListViewItemCollection)target).GetEnumerator();
		}

		/// <summary>
		/// Valid only after AdvanceEnumerator has returned true for the same enumerator.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetEnumeratorCurrent(object target)
		{
			return ((IEnumerator)target).Current;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetListItemTag(object target)
		{
			return ((ListViewItem)target).Tag;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetSubItemText(object target, object value)
		{
			((ListViewItem.ListViewSubItem)target).Text = (string)value;
		}

		/// <summary>
		/// string.Concat treats null as empty, so "a" and null give "a".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ConcatStrings(object first, object second)
		{
			return string.Concat((string)first, (string)second);
		}

		/// <summary>
		/// Removing a handler that is not attached does nothing; pairing this with
		/// SubscribeItemChecked lets check boxes change in code without that handler running.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void UnsubscribeItemChecked(object target, object handler)
		{
			((ListView)target).ItemChecked -= (ItemCheckedEventHandler)handler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SubscribeItemChecked(object target, object handler)
		{
			((ListView)target).ItemChecked += (ItemCheckedEventHandler)handler;
		}

		/// <summary>
		/// Returns false once past the last element, after which Current must not be read.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool AdvanceEnumerator(object target)
		{
			return ((IEnumerator)target).MoveNext();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetCheckedItem(object args)
		{
			return ((ItemCheckedEventArgs)args).Item;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsListItemChecked(object target)
		{
			return ((ListViewItem)target).Checked;
		}

		/// <summary>
		/// Row index from ItemCheck, which fires before the check state changes, unlike ItemChecked
		/// which carries the item afterwards.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetCheckEventIndex(object args)
		{
			return ((ItemCheckEventArgs)args).Index;
		}

		/// <summary>
		/// An index outside 0 to Count minus 1 throws ArgumentOutOfRangeException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetListViewItemAt(object target, int index)
		{
			return ((ListView.ListViewItemCollection)target)[index];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static CheckState GetCurrentCheckState(object args)
		{
			return ((ItemCheckEventArgs)args).CurrentValue;
		}

		/// <summary>
		/// The NewValue set during ItemCheck is the state the box ends in; setting it to the value
		/// from GetCurrentCheckState cancels the change.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetNewCheckState(object args, CheckState value)
		{
			((ItemCheckEventArgs)args).NewValue = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetClickedColumn(object args)
		{
			return ((ColumnClickEventArgs)args).Column;
		}

		/// <summary>
		/// Ordinal, case-sensitive search; a null value throws ArgumentNullException and an empty
		/// value returns true.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool TextContains(object text, object value)
		{
			return ((string)text).Contains((string)value);
		}

		/// <summary>
		/// Fills {0} and {1}: format "{0} of {1}" with 3 and 10 gives "3 of 10".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object FormatTextPair(object format, object first, object second)
		{
			return string.Format((string)format, first, second);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetDliItemCount(object target)
		{
			return ((List<DliItem>)target).Count;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetCommonDataOf()
		{
			return AlnoZa.Resources.CommonData.Of;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetVideosResource()
		{
			return AlnoZa.Resources.CommonData.Videos;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetDiscSpaceString()
		{
			return Strings.DiscSpace;
		}

		/// <summary>
		/// Args must be an object array; a placeholder numbered past its length throws
		/// FormatException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object FormatTextWithArray(object format, object args)
		{
			return string.Format((string)format, (object[])args);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetControlText(object target, object value)
		{
			((Control)target).Text = (string)value;
		}

		/// <summary>
		/// Counterpart of SuspendLayout; pending layout runs once the suspend count drops back to
		/// zero.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ResumeControlLayout(object target)
		{
			((Control)target).ResumeLayout();
		}

		/// <summary>
		/// Blocks until the monitor on target is free; it is reentrant, and each call needs a
		/// matching UnlockObject on the same object from the same thread.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void LockObject(object target)
		{
			Monitor.Enter(target);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetControlText(object target)
		{
			return ((Control)target).Text;
		}

		/// <summary>
		/// Culture-sensitive search giving the first match position or -1 when absent: "abcabc" and
		/// "ca" gives 2.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int FindTextIndex(object text, object value)
		{
			return ((string)text).IndexOf((string)value);
		}

		/// <summary>
		/// Releases one level of the monitor; a thread that does not hold it gets
		/// SynchronizationLockException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void UnlockObject(object target)
		{
			Monitor.Exit(target);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsCheckBoxChecked(object target)
		{
			return ((CheckBox)target).Checked;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetCollectionEnumerator(object target)
		{
			return ((CollectionBase)target).GetEnumerator();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsWidgetVisible(object target)
		{
			return ((Control)target).Visible;
		}

		/// <summary>
		/// Returns false instead of throwing for null, empty, invalid or inaccessible paths, and
		/// also for a directory path.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool FileExistsAt(object path)
		{
			return File.Exists((string)path);
		}

		/// <summary>
		/// Passes the object unchanged to DownloadHelpers.DownloadUtilities.OpenFileMaximized.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ReleaseHelperObject(object target)
		{
			DownloadHelpers.DownloadUtilities.OpenFileMaximized(target);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetUrlProcessingString()
		{
			return Strings.UrlIsProcessing;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetStopProcessQuestion()
		{
			return Strings.StopProcessQuestion;
		}

		/// <summary>
		/// Returns DownloadHelpers.DownloadUtilities.ConfirmMessage's result for both arguments as
		/// is.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool HelperCompareObjects(object first, object second)
		{
			return DownloadHelpers.DownloadUtilities.ConfirmMessage(first, second);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool HelperCheckObject(object target)
		{
			return DownloadHelpers.DownloadUtilities.IsItemActive(target);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static char GetPressedKeyChar(object args)
		{
			return ((KeyPressEventArgs)args).KeyChar;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetDliCollectionCount(object target)
		{
			return ((ICollection<DliItem>)target).Count;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetToolStripItemEnabled(object target, bool value)
		{
			((ToolStripItem)target).Enabled = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsToolStripItemEnabled(object target)
		{
			return ((ToolStripItem)target).Enabled;
		}

		/// <summary>
		/// Clipboard access needs a single-threaded apartment thread such as the UI thread; with
		/// this overload the data is not kept after the application exits.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CopyToClipboard(object data)
		{
			Clipboard.SetDataObject(data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ConcatThreeStrings(object first, object second, object third)
		{
			return string.Concat((string)first, (string)second, (string)third);
		}

		/// <summary>
		/// Shows the dialog modally over the owner window and blocks until the user closes it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static DialogResult ShowDialogForOwner(object dialog, object owner)
		{
			return ((CommonDialog)dialog).ShowDialog((IWin32Window)owner);
		}

		/// <summary>
		/// Returns the same builder, so calls can be chained.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object AppendFormattedText(object builder, object format, object arg)
		{
			return ((StringBuilder)builder).AppendFormat((string)format, arg);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetSelectedFileName(object dialog)
		{
			return ((FileDialog)dialog).FileName;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void WriteText(object writer, object value)
		{
			((TextWriter)writer).Write((string)value);
		}

		/// <summary>
		/// Zero empties the builder for reuse; a smaller value truncates and a larger one pads with
		/// null characters.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetBuilderLength(object builder, int value)
		{
			((StringBuilder)builder).Length = value;
		}

		/// <summary>
		/// Null when no item has focus, so callers need to check before use.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetFocusedListItem(object target)
		{
			return ((ListView)target).FocusedItem;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetListItemIndex(object target)
		{
			return ((ListViewItem)target).Index;
		}

		/// <summary>
		/// Every later item moves down one index, so removing by ascending index in a loop skips
		/// items.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void RemoveListViewItemAt(object target, int index)
		{
			((ListView.ListViewItemCollection)target).RemoveAt(index);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ClearListViewItems(object target)
		{
			((ListView.ListViewItemCollection)target).Clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool DirectoryExistsAt(object path)
		{
			return Directory.Exists((string)path);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetControlVisible(object target, bool value)
		{
			((Control)target).Visible = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ClearPresets(object target)
		{
			((List<Preset>)target).Clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetToolStripItemVisible(object target, bool value)
		{
			((ToolStripItem)target).Visible = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetControlEnabled(object target, bool value)
		{
			((Control)target).Enabled = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetStreamDefCount(object target)
		{
			return ((List<VssHelpers.StreamDef>)target).Count;
		}

		/// <summary>
		/// The point is the drop-down's top-left corner in screen coordinates.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ShowDropDownAt(object target, Point location)
		{
			((ToolStripDropDown)target).Show(location);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetToolStripItems(object target)
		{
			return ((ToolStrip)target).Items;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ClearToolStripItems(object target)
		{
			((ToolStripItemCollection)target).Clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetControlTag(object target, object value)
		{
			((Control)target).Tag = value;
		}

		/// <summary>
		/// Uses +=, so subscribing twice makes the handler run twice per click.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SubscribeToolStripItemClick(object target, object handler)
		{
			((ToolStripItem)target).Click += (EventHandler)handler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetToolStripItemTag(object target, object value)
		{
			((ToolStripItem)target).Tag = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetMenuItemChecked(object target, bool value)
		{
			((ToolStripMenuItem)target).Checked = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetSetDefaultFormatString()
		{
			return Strings.SetDefaultFormat;
		}

		/// <summary>
		/// Fires with the clicked child when an entry in this item's drop-down is chosen.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SubscribeDropDownItemClicked(object target, object handler)
		{
			((ToolStripDropDownItem)target).DropDownItemClicked += (ToolStripItemClickedEventHandler)handler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SubscribeDropDownOpening(object target, object handler)
		{
			((ToolStripDropDownItem)target).DropDownOpening += (EventHandler)handler;
		}

		/// <summary>
		/// Looks the name up for the current UI culture with resource fallback and returns null
		/// when no such name exists.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetResourceString(object manager, object name)
		{
			return ((ResourceManager)manager).GetString((string)name);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetDropDownItems(object target)
		{
			// Items added to this collection show directly in the item's drop-down.
			return ((ToolStripDropDownItem)target).DropDownItems;
		}
	}
}
