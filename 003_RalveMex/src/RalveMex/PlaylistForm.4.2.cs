namespace RalveMex
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using AlnoZa.AppFx;
    using AlnoZa.Presets;
    using AlnoZa.Utils;
    using AlnoZa.Utils.VssHelpers;
    using AlnoZa.YouTubeResources;

    public partial class PlaylistForm : LocalizableForm, IPlaylist
    {
        /// <summary>
        /// NoInlining on every wrapper keeps each one a real call. Here it also stops the JIT from
        /// folding a caller's branch on the constant result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool AlwaysTrue()
        {
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool AlwaysFalse()
        {
            return false;
        }

        /// <summary>
        /// Returns the other argument when one is null, and null when both are. Throws
        /// ArgumentException if the two delegates are of different types.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CombineHandlers(object e, object m)
        {
            return Delegate.Combine((Delegate)e, (Delegate)m);
        }
        /// <summary>
        /// Returns the first delegate unchanged if the second is not in its list, and null once the
        /// last handler is removed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object RemoveHandler(object e, object m)
        {
            return Delegate.Remove((Delegate)e, (Delegate)m);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ReleaseResources()
        {
            CacheSupport.CacheManager.ReleaseResources();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Type GetObjectType(object e)
        {
            return e.GetType();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetMemberName(object e)
        {
            return ((MemberInfo)e).Name;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Type GetTypeFromHandle(RuntimeTypeHandle e)
        {
            return Type.GetTypeFromHandle(e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetControlTop(object e)
        {
            return ((Control)e).Top;
        }
        /// <summary>
        /// A zero width or height means that dimension has no limit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlMaximumSize(object e, Size m)
        {
            ((Control)e).MaximumSize = m;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object PtrToStructure(IntPtr e, Type m)
        {
            return Marshal.PtrToStructure(e, m);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsDifferentPointer(IntPtr e, IntPtr m)
        {
            return e != m;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPrimaryScreen()
        {
            return Screen.PrimaryScreen;
        }
        /// <summary>
        /// Bounds cover the whole screen, including the taskbar area.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Rectangle GetScreenBounds(object e)
        {
            return ((Screen)e).Bounds;
        }

        /// <summary>
        /// Pass true as the last argument only when the memory already holds a valid structure of
        /// the same type. On fresh or uninitialised memory it would try to free whatever pointers
        /// the garbage bytes happen to hold.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void StructureToPointer(object e, IntPtr m, bool o)
        {
            Marshal.StructureToPtr(e, m, o);
        }

        /// <summary>
        /// Returns false when the control cannot take focus, for example while it is hidden or
        /// disabled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool FocusControl(object e)
        {
            return ((Control)e).Focus();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTimerEnabled(object e, bool m)
        {
            ((System.Windows.Forms.Timer)e).Enabled = m;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static FormWindowState GetWindowState(object e)
        {
            return ((Form)e).WindowState;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlTop(object e, int m)
        {
            ((Control)e).Top = m;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlHeight(object e, int m)
        {
            ((Control)e).Height = m;
        }
        /// <summary>
        /// Invalidates the control and repaints it at once, before the call returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RefreshControl(object e)
        {
            ((Control)e).Refresh();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetItemTag(object e, object m)
        {
            ((ListViewItem)e).Tag = m;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsNullOrEmptyText(object e)
        {
            return string.IsNullOrEmpty((string)e);
        }
        /// <summary>
        /// The item's Text is the same value as sub item 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetItemText(object e, object m)
        {
            ((ListViewItem)e).Text = (string)m;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetItemSubItems(object e)
        {
            return ((ListViewItem)e).SubItems;
        }
        /// <summary>
        /// Throws OverflowException for values outside the TimeSpan range and ArgumentException for
        /// NaN. For example, 90.4 gives 00:01:30.4000000.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static TimeSpan SecondsToTimeSpan(double e)
        {
            return TimeSpan.FromSeconds(e);
        }
        /// <summary>
        /// Appends after the existing sub items, so columns fill in the order of the calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AddSubItem(object e, object m)
        {
            return ((ListViewItem.ListViewSubItemCollection)e).Add((string)m);
        }

        /// <summary>
        /// On a list with check boxes, this raises ItemCheck and ItemChecked just as a click does.
        /// The handler wrappers below let a caller detach ItemChecked around bulk changes so its
        /// code does not run once per row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetItemChecked(object e, bool m)
        {
            ((ListViewItem)e).Checked = m;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetListViewItems(object e)
        {
            return ((ListView)e).Items;
        }
        /// <summary>
        /// Throws ArgumentException if the item already belongs to a list; an item can sit in only
        /// one ListView.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AddListViewItem(object e, object m)
        {
            return ((ListView.ListViewItemCollection)e).Add((ListViewItem)m);
        }

        /// <summary>
        /// Returns false while any parent is hidden, even if this control's own Visible was set to
        /// true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsControlVisible(object e)
        {
            return ((Control)e).Visible;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetListItemsEnumerator(object e)
        {
            return ((ListView.ListViewItemCollection)e).GetEnumerator();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetEnumeratorCurrent(object e)
        {
            return ((IEnumerator)e).Current;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetItemTag(object e)
        {
            return ((ListViewItem)e).Tag;
        }
        /// <summary>
        /// Index 0 is the item's own text; added sub items start at 1. An index out of range throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSubItemAt(object e, int m)
        {
            return ((ListViewItem.ListViewSubItemCollection)e)[m];
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetSubItemText(object e, object m)
        {
            ((ListViewItem.ListViewSubItem)e).Text = (string)m;
        }
        /// <summary>
        /// Every placeholder must have an argument. A format containing {1} with only one value
        /// throws FormatException, and literal braces must be doubled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatText(object e, object m)
        {
            return string.Format((string)e, m);
        }
        /// <summary>
        /// A null argument counts as an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatText(object e, object m)
        {
            return string.Concat((string)e, (string)m);
        }

        /// <summary>
        /// Removing a handler that was never attached does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RemoveItemCheckedHandler(object e, object m)
        {
            ((ListView)e).ItemChecked -= (ItemCheckedEventHandler)m;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddItemCheckedHandler(object e, object m)
        {
            ((ListView)e).ItemChecked += (ItemCheckedEventHandler)m;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool MoveNextEnumerator(object e)
        {
            return ((IEnumerator)e).MoveNext();
        }
        /// <summary>
        /// Throws InvalidCastException if the object does not implement IDisposable.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DisposeObject(object e)
        {
            ((IDisposable)e).Dispose();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCheckedItem(object e)
        {
            return ((ItemCheckedEventArgs)e).Item;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsItemChecked(object e)
        {
            return ((ListViewItem)e).Checked;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetCheckEventIndex(object e)
        {
            return ((ItemCheckEventArgs)e).Index;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetListViewItemAt(object e, int m)
        {
            return ((ListView.ListViewItemCollection)e)[m];
        }
        /// <summary>
        /// ItemCheck fires before the change is applied, so CurrentValue still holds the old state.
        /// Writing NewValue replaces the change the user asked for, for example setting it back to
        /// CurrentValue to block the click.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static CheckState GetCheckEventCurrentValue(object e)
        {
            return ((ItemCheckEventArgs)e).CurrentValue;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCheckEventNewValue(object e, CheckState m)
        {
            ((ItemCheckEventArgs)e).NewValue = m;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetClickedColumn(object e)
        {
            return ((ColumnClickEventArgs)e).Column;
        }
        /// <summary>
        /// Uses the current culture, so the result can differ between locales. For a
        /// case-insensitive search, lower both strings before calling ContainsText.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToLowerText(object e)
        {
            return ((string)e).ToLower();
        }
        /// <summary>
        /// This is an ordinal, case-sensitive match. A null search string throws
        /// ArgumentNullException, and an empty one always matches.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ContainsText(object e, object m)
        {
            return ((string)e).Contains((string)m);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatTextWithArgs(object e, object m, object o)
        {
            return string.Format((string)e, m, o);
        }

        /// <summary>
        /// Checked reads true for both Checked and Indeterminate.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCheckBoxState(object e, CheckState m)
        {
            ((CheckBox)e).CheckState = m;
        }

        /// <summary>
        /// Must be paired with ResumeControlLayout; layout stays held until every suspend has been
        /// resumed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SuspendControlLayout2(object e)
        {
            ((Control)e).SuspendLayout();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetDliItemCount(object e)
        {
            return ((List<DliItem>)e).Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCommonDataOf()
        {
            return AlnoZa.Resources.CommonData.Of;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCommonDataVideos()
        {
            return AlnoZa.Resources.CommonData.Videos;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDiscSpaceString()
        {
            return Strings.DiscSpace;
        }
        /// <summary>
        /// The array supplies the arguments by position. A null array throws ArgumentNullException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatWithArray(object e, object m)
        {
            return string.Format((string)e, (object[])m);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlText(object e, object m)
        {
            ((Control)e).Text = (string)m;
        }

        /// <summary>
        /// Carries out any layout that was held while suspended.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ResumeControlLayout(object e)
        {
            ((Control)e).ResumeLayout();
        }

        /// <summary>
        /// Calls must be matched by ExitMonitor on the same thread, usually in a finally block. A
        /// value type passed here is boxed into a new object on each call, so Enter and Exit would
        /// not lock the same object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void EnterMonitor(object e)
        {
            Monitor.Enter(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetControlText(object e)
        {
            return ((Control)e).Text;
        }
        /// <summary>
        /// Culture-sensitive search. Returns -1 when the text is not found and 0 for an empty
        /// search string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int IndexOfText(object e, object m)
        {
            return ((string)e).IndexOf((string)m);
        }

        /// <summary>
        /// Throws SynchronizationLockException if the current thread does not hold the lock on this
        /// object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ExitMonitor(object e)
        {
            Monitor.Exit(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsCheckBoxChecked(object e)
        {
            return ((CheckBox)e).Checked;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsVisibleControl(object e)
        {
            return ((Control)e).Visible;
        }

        /// <summary>
        /// Returns false rather than throwing for a null, empty or invalid path, for a directory,
        /// or when access is denied.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool FileExists(object e)
        {
            return File.Exists((string)e);
        }

        /// <summary>
        /// Passes the value to SharedTables.OpenFileInShell.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void HandleObject(object e)
        {
            DownloadHelpers.SharedTables.OpenFileInShell(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetUrlProcessingMessage()
        {
            return Strings.UrlIsProcessing;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetStopProcessQuestion()
        {
            return Strings.StopProcessQuestion;
        }

        /// <summary>
        /// Returns the result of SharedTables.ConfirmAction.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool AreEqual(object e, object m)
        {
            return DownloadHelpers.SharedTables.ConfirmAction(e, m);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsValidObject(object e)
        {
            return DownloadHelpers.SharedTables.IsItemActive(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static char GetKeyPressChar(object e)
        {
            return ((KeyPressEventArgs)e).KeyChar;
        }

        /// <summary>
        /// Accepts any ICollection&lt;DliItem&gt;, while GetDliItemCount needs a
        /// List&lt;DliItem&gt;.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetDliItemCollectionCount(object e)
        {
            return ((ICollection<DliItem>)e).Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetToolStripItemEnabled(object e, bool m)
        {
            ((ToolStripItem)e).Enabled = m;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsToolStripItemEnabled(object e)
        {
            return ((ToolStripItem)e).Enabled;
        }

        /// <summary>
        /// Needs an STA thread. Throws ExternalException if another process holds the clipboard.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetClipboardData(object e)
        {
            Clipboard.SetDataObject(e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatThreeText(object e, object m, object o)
        {
            return string.Concat((string)e, (string)m, (string)o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DialogResult ShowCommonDialog(object e, object m)
        {
            return ((CommonDialog)e).ShowDialog((IWin32Window)m);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AppendFormattedText(object e, object m, object o)
        {
            return ((StringBuilder)e).AppendFormat((string)m, o);
        }

        /// <summary>
        /// Empty when the user picked no file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDialogFileName(object e)
        {
            return ((FileDialog)e).FileName;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteText(object e, object m)
        {
            ((TextWriter)e).Write((string)m);
        }
        /// <summary>
        /// Flushes buffered text and closes the stream beneath the writer. Further writes throw
        /// ObjectDisposedException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CloseWriter(object e)
        {
            ((TextWriter)e).Close();
        }

        /// <summary>
        /// Setting Length to 0 empties the builder but keeps its allocated capacity.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetBuilderLength(object e, int m)
        {
            ((StringBuilder)e).Length = m;
        }
        /// <summary>
        /// Capacity may not drop below the current Length, or ArgumentOutOfRangeException is
        /// thrown. Set Length first: with Length 500, setting Length to 0 and then Capacity to 16
        /// works, but setting Capacity to 16 first throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetBuilderCapacity(object e, int m)
        {
            ((StringBuilder)e).Capacity = m;
        }
        /// <summary>
        /// Null when no item has focus.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFocusedItem(object e)
        {
            return ((ListView)e).FocusedItem;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetListViewItemIndex(object e)
        {
            return ((ListViewItem)e).Index;
        }

        /// <summary>
        /// Later items move down one index after each removal. To remove several items, go from the
        /// highest index to the lowest.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RemoveListViewItemAt(object e, int m)
        {
            ((ListView.ListViewItemCollection)e).RemoveAt(m);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearListViewItems(object e)
        {
            ((ListView.ListViewItemCollection)e).Clear();
        }

        /// <summary>
        /// Returns false rather than throwing for a null, empty or invalid path, or when access is
        /// denied.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool DirectoryExists(object e)
        {
            return Directory.Exists((string)e);
        }

        /// <summary>
        /// On a form shown with ShowDialog, any value other than None closes the form.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFormDialogResult(object e, DialogResult m)
        {
            ((Form)e).DialogResult = m;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlVisibility(object e, bool m)
        {
            ((Control)e).Visible = m;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearPresetList(object e)
        {
            ((List<Preset>)e).Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetToolStripItemVisible(object e, bool m)
        {
            ((ToolStripItem)e).Visible = m;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlEnabled(object e, bool m)
        {
            ((Control)e).Enabled = m;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetStreamDefCount(object e)
        {
            return ((List<StreamDef>)e).Count;
        }

        /// <summary>
        /// The point is in screen coordinates, not client coordinates.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ShowDropDown(object e, Point m)
        {
            ((ToolStripDropDown)e).Show(m);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetToolStripItems(object e)
        {
            return ((ToolStrip)e).Items;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearToolStripItems(object e)
        {
            ((ToolStripItemCollection)e).Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlTag(object e, object m)
        {
            ((Control)e).Tag = m;
        }
        /// <summary>
        /// Each call adds another subscription, so adding the same handler twice makes it run twice
        /// per click.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddClickHandler(object e, object m)
        {
            ((ToolStripItem)e).Click += (EventHandler)m;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetToolStripItemTag(object e, object m)
        {
            ((ToolStripItem)e).Tag = m;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMenuItemChecked(object e, bool m)
        {
            ((ToolStripMenuItem)e).Checked = m;
        }
        /// <summary>
        /// Returns the index the item was added at.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int AddToolStripItem(object e, object m)
        {
            return ((ToolStripItemCollection)e).Add((ToolStripItem)m);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetControlTag(object e)
        {
            return ((Control)e).Tag;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetToolStripItemTag(object e)
        {
            return ((ToolStripItem)e).Tag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetPresetCount(object e)
        {
            return ((List<Preset>)e).Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDropDownItems(object e)
        {
            return ((ToolStripDropDownItem)e).DropDownItems;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetArrangedElementsEnumerator(object e)
        {
            return ((System.Windows.Forms.Layout.ArrangedElementCollection)e).GetEnumerator();
        }
        /// <summary>
        /// Returns -1 when the item is not in the collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int IndexOfToolStripItem(object e, object m)
        {
            return ((ToolStripItemCollection)e).IndexOf((ToolStripItem)m);
        }
    }
}
