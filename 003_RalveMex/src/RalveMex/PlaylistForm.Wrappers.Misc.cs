/*
 * Static forwarding helpers for the playlist form: each method takes loosely typed object
 * arguments, casts them to a concrete framework or application type, and performs one call or
 * property access, returning the result as object or as a value type. NoInlining keeps every
 * helper a separate call instead of letting the JIT fold it into its caller. The helpers hold no
 * state of their own. A wrong argument type fails with InvalidCastException at the cast, and a
 * null target of a member access fails with NullReferenceException.
 */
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
    using static AlnoZa.Utils.VssHelpers;
    using AlnoZa.YouTubeResources;

    public partial class PlaylistForm : LocalizableForm, IPlaylist
    {
        /// <summary>
        /// Delegate.Combine accepts null on either side and returns the other operand, so a null
        /// handler list can be grown directly; both delegates must have the same type or it throws
        /// ArgumentException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CombineHandlers(object e, object m)
        {
            return Delegate.Combine((Delegate)e, (Delegate)m);
        }
        /// <summary>
        /// Delegate.Remove drops the last occurrence of m's invocation list from e, returns e
        /// unchanged if m is absent, and returns null once the list becomes empty.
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

        /// <summary>
        /// Turns a runtime type handle back into its Type object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Type GetTypeFromHandle(RuntimeTypeHandle e)
        {
            return Type.GetTypeFromHandle(e);
        }
        /// <summary>
        /// A zero width or height in m means no limit in that dimension.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlMaximumSize(object e, Size m)
        {
            ((Control)e).MaximumSize = m;
        }

        /// <summary>
        /// Builds a new managed instance of type m from the unmanaged memory at e; e must point to
        /// a block laid out as that structure.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object PtrToStructure(IntPtr e, Type m)
        {
            return Marshal.PtrToStructure(e, m);
        }

        /// <summary>
        /// Bounds covers the whole screen, including areas such as the taskbar that WorkingArea
        /// excludes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Rectangle GetScreenBounds(object e)
        {
            return ((Screen)e).Bounds;
        }

        /// <summary>
        /// When o is true, the structure already stored at m is destroyed first, freeing any memory
        /// it references, before e is copied in; pass false for memory that has never been written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void StructureToPointer(object e, IntPtr m, bool o)
        {
            Marshal.StructureToPtr(e, m, o);
        }

        /// <summary>
        /// Returns false when the control cannot take focus, for example when it is hidden or
        /// disabled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool FocusControl(object e)
        {
            return ((Control)e).Focus();
        }

        /// <summary>
        /// Invalidates the control and repaints it synchronously before returning.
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
        /// Setting Text also changes SubItems[0], which holds the item's own text.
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
        /// For example, 90 becomes 00:01:30; NaN throws ArgumentException and out-of-range values
        /// throw OverflowException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static TimeSpan SecondsToTimeSpan(double e)
        {
            return TimeSpan.FromSeconds(e);
        }
        /// <summary>
        /// Appends a new subitem with text m and returns it; its index is one past the previous
        /// last column.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AddSubItem(object e, object m)
        {
            return ((ListViewItem.ListViewSubItemCollection)e).Add((string)m);
        }

        /// <summary>
        /// When the item belongs to a ListView, this raises that list's ItemCheck and ItemChecked
        /// events, so handlers attached through AddItemCheckedHandler run as well.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetItemChecked(object e, bool m)
        {
            ((ListViewItem)e).Checked = m;
        }

        /// <summary>
        /// An item can belong to only one ListView, so adding one that is already in another list
        /// throws ArgumentException; the added item is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AddListViewItem(object e, object m)
        {
            return ((ListView.ListViewItemCollection)e).Add((ListViewItem)m);
        }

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
        internal static object GetItemTag(object e)
        {
            return ((ListViewItem)e).Tag;
        }
        /// <summary>
        /// Index 0 is the item's own text and later indexes are the extra columns; an index past
        /// the end throws ArgumentOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSubItemAt(object e, int m)
        {
            return ((ListViewItem.ListViewSubItemCollection)e)[m];
        }
        /// <summary>
        /// m is passed as a single format argument, so an object[] here fills only {0};
        /// FormatWithArray is the helper that spreads an array across placeholders.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatText(object e, object m)
        {
            return string.Format((string)e, m);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatText(object e, object m)
        {
            return string.Concat((string)e, (string)m);
        }

        /// <summary>
        /// Removing a handler that was never attached does nothing, so detach and attach calls can
        /// surround a programmatic check change to keep the handler from running.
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
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DisposeObject(object e)
        {
            ((IDisposable)e).Dispose();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsItemChecked(object e)
        {
            return ((ListViewItem)e).Checked;
        }

        /// <summary>
        /// CurrentValue is the state before the pending change; writing it back through
        /// SetCheckEventNewValue cancels that change.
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

        /// <summary>
        /// Lowercases using the current culture, so results can vary with the user's locale.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToLowerText(object e)
        {
            return ((string)e).ToLower();
        }
        /// <summary>
        /// Ordinal, case-sensitive match; combine with ToLowerText for a case-insensitive search.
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
        /// Setting Indeterminate also leaves Checked true, and the change raises CheckStateChanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCheckBoxState(object e, CheckState m)
        {
            ((CheckBox)e).CheckState = m;
        }

        /// <summary>
        /// Each call must be paired with ResumeLayout; layout stays suspended until the calls
        /// balance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SuspendControlLayout2(object e)
        {
            ((Control)e).SuspendLayout();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCommonDataVideos()
        {
            return AlnoZa.Resources.CommonData.Videos;
        }
        /// <summary>
        /// Casting m to object[] makes each element fill its own placeholder: "{0} of {1}" with {3,
        /// 10} gives "3 of 10".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatWithArray(object e, object m)
        {
            return string.Format((string)e, (object[])m);
        }

        /// <summary>
        /// No lockTaken flag is used, so the caller must reach ExitMonitor in a finally block;
        /// ExitMonitor on a thread that does not hold the lock throws SynchronizationLockException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void EnterMonitor(object e)
        {
            Monitor.Enter(e);
        }

        /// <summary>
        /// Culture-sensitive search that returns -1 when m is absent and 0 when m is empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int IndexOfText(object e, object m)
        {
            return ((string)e).IndexOf((string)m);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ExitMonitor(object e)
        {
            Monitor.Exit(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsVisibleControl(object e)
        {
            return ((Control)e).Visible;
        }

        /// <summary>
        /// Returns false instead of throwing for a null, malformed or inaccessible path.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool FileExists(object e)
        {
            return File.Exists((string)e);
        }

        /// <summary>
        /// Hands e to SharedTables.OpenFileInShell.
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

        /// <summary>
        /// Forwards both arguments to SharedTables.ConfirmAction and returns its result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool AreEqual(object e, object m)
        {
            return DownloadHelpers.SharedTables.ConfirmAction(e, m);
        }

        /// <summary>
        /// Forwards to SharedTables.IsItemActive and returns its result.
        /// </summary>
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

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetDliItemCollectionCount(object e)
        {
            return ((ICollection<DliItem>)e).Count;
        }

        /// <summary>
        /// SetDataObject without a copy flag leaves the data on the clipboard only while the
        /// application runs, and the caller must be on an STA thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetClipboardData(object e)
        {
            Clipboard.SetDataObject(e);
        }
        /// <summary>
        /// Null parts are treated as empty strings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatThreeText(object e, object m, object o)
        {
            return string.Concat((string)e, (string)m, (string)o);
        }

        /// <summary>
        /// Shows the dialog modally, owned by m, and returns OK or Cancel according to the user's
        /// choice.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DialogResult ShowCommonDialog(object e, object m)
        {
            return ((CommonDialog)e).ShowDialog((IWin32Window)m);
        }

        /// <summary>
        /// Empty when no file was chosen.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDialogFileName(object e)
        {
            return ((FileDialog)e).FileName;
        }
        /// <summary>
        /// Close also disposes the writer and, for stream-based writers, the underlying stream.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CloseWriter(object e)
        {
            ((TextWriter)e).Close();
        }

        /// <summary>
        /// A capacity smaller than the current Length throws ArgumentOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetBuilderCapacity(object e, int m)
        {
            ((StringBuilder)e).Capacity = m;
        }
        /// <summary>
        /// Null when no item has focus, so check before passing it to GetListViewItemIndex.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFocusedItem(object e)
        {
            return ((ListView)e).FocusedItem;
        }
        /// <summary>
        /// Returns -1 for an item that is not in a ListView.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetListViewItemIndex(object e)
        {
            return ((ListViewItem)e).Index;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool DirectoryExists(object e)
        {
            return Directory.Exists((string)e);
        }

        /// <summary>
        /// On a form shown modally, any value other than None closes the form and becomes
        /// ShowDialog's result.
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

        /// <summary>
        /// m is in screen coordinates.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ShowDropDown(object e, Point m)
        {
            ((ToolStripDropDown)e).Show(m);
        }

        /// <summary>
        /// Each call adds another subscription, so attaching the same handler twice makes it run
        /// twice per click.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddClickHandler(object e, object m)
        {
            ((ToolStripItem)e).Click += (EventHandler)m;
        }

        /// <summary>
        /// Returns the index where the item was added.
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

        /// <summary>
        /// Control.ControlCollection derives from ArrangedElementCollection, so a form's Controls
        /// collection can be enumerated here.
        /// </summary>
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
