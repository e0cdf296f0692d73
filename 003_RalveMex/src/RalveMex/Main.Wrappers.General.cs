/*
 * Groups static helpers for the main form. Most of them take their arguments as object, cast them
 * to a concrete type (string, a WinForms control, a timer, a process, a collection) and then make
 * one framework call or read or set one property. Because the casts happen inside each helper,
 * passing the wrong type fails at run time with an InvalidCastException, not at compile time. The
 * helpers keep no state of their own. Any order of calls comes from the underlying APIs, such as
 * pairing Monitor Enter with Exit, or calling MoveNext before reading Current. A few forward to
 * DownloadHelpers.SharedTables, or set a flag on a DownloadQueueStorage.QueueStore.
 */
using System;
using AlnoZa.AppFx;

namespace RalveMex
{
    public partial class Main : DvsMain
    {
        internal static object ToLowerText(object e)
        {
            // ToLower with no arguments uses the current culture, so the result can differ between
            // machines. A null input passes the cast and then throws NullReferenceException.
            return ((string)e).ToLower();
        }

        internal static object ReplaceText(object e, object m, object o)
        {
            // string.Replace throws when the search text is null or empty. A null replacement
            // removes every occurrence, so Replace("a-b", "-", null) gives "ab".
            return ((string)e).Replace((string)m, (string)o);
        }

        internal static object ConcatStrings(object e, object m)
        {
            // string.Concat treats a null argument as empty, so ("x", null) yields "x" rather than
            // throwing.
            return string.Concat((string)e, (string)m);
        }

        internal static object CombinePath(object e, object m)
        {
            // If the second part is rooted, Path.Combine returns it unchanged. For example,
            // ("C:\\a", "b") gives "C:\\a\\b", but ("C:\\a", "D:\\b") gives "D:\\b".
            return System.IO.Path.Combine((string)e, (string)m);
        }

        internal static object ConcatFour(object e, object m, object o, object x)
        {
            return string.Concat((string)e, (string)m, (string)o, (string)x);
        }

        /// <summary>
        /// A WinForms Timer rejects an interval below 1 millisecond with
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal static void SetTimerInterval(object e, int m)
        {
            ((System.Windows.Forms.Timer)e).Interval = m;
        }

        /// <summary>
        /// The cast requires an EventHandler delegate. Adding the same handler twice makes it run
        /// twice on each tick.
        /// </summary>
        internal static void AddTimerTick(object e, object m)
        {
            ((System.Windows.Forms.Timer)e).Tick += (System.EventHandler)m;
        }

        internal static System.DateTime GetNow()
        {
            // Returns local time, so a difference between two readings can be skewed by clock or
            // daylight-saving changes.
            return System.DateTime.Now;
        }

        internal static System.TimeSpan GetTimeDifference(System.DateTime e, System.DateTime m)
        {
            // The result is positive when the first time is later. For example, 10:05 minus 10:00
            // gives 00:05:00.
            return e - m;
        }

        internal static void StartTimer(object e)
        {
            ((System.Windows.Forms.Timer)e).Start();
        }

        /// <summary>
        /// Returns a constant, with no input and no side effect.
        /// </summary>
        internal static bool AlwaysTrue()
        {
            return true;
        }

        internal static bool AlwaysFalse()
        {
            return false;
        }

        internal static bool FileExists(object e)
        {
            // Returns false, without throwing, for a null, empty or malformed path, and for a path
            // the caller cannot access.
            return System.IO.File.Exists((string)e);
        }

        internal static int GetIdCount(object e)
        {
            return ((System.Collections.Generic.ICollection<AlnoZa.Utils.Programs.ID>)e).Count;
        }

        internal static object GetFileVersionInfo(object e)
        {
            // Throws FileNotFoundException when the file is missing, so callers usually check
            // FileExists first.
            return System.Diagnostics.FileVersionInfo.GetVersionInfo((string)e);
        }

        internal static object GetFileVersion(object e)
        {
            // FileVersion is null when the file carries no version resource, so callers must
            // handle a null result.
            return ((System.Diagnostics.FileVersionInfo)e).FileVersion;
        }

        internal static object GetExecutablePath()
        {
            return System.Windows.Forms.Application.ExecutablePath;
        }

        internal static bool IsVersionNewer(object e, object m)
        {
            // Compares components numerically, so 1.10 counts as newer than 1.9, which a plain
            // string comparison would get wrong.
            return (System.Version)e > (System.Version)m;
        }

        internal static object GetStartInfo(object e)
        {
            return ((System.Diagnostics.Process)e).StartInfo;
        }

        internal static void SetProcessFileName(object e, object m)
        {
            ((System.Diagnostics.ProcessStartInfo)e).FileName = (string)m;
        }

        internal static bool StartProcess(object e)
        {
            // Returns false when no new process was started, for example when an existing one was
            // reused.
            return ((System.Diagnostics.Process)e).Start();
        }

        internal static void ExitApplication(int e)
        {
            // Ends the whole process with the given exit code, and code after this call does not
            // run.
            System.Environment.Exit(e);
        }

        internal static object GetExceptionMessage(object e)
        {
            return ((System.Exception)e).Message;
        }

        internal static void DeleteFile(object e)
        {
            // Deleting a path that does not exist is not an error, but a missing directory in the
            // path throws.
            System.IO.File.Delete((string)e);
        }

        internal static void SetFormIcon(object e, object m)
        {
            ((System.Windows.Forms.Form)e).Icon = (System.Drawing.Icon)m;
        }

        internal static void SetNotifyIcon(object e, object m)
        {
            ((System.Windows.Forms.NotifyIcon)e).Icon = (System.Drawing.Icon)m;
        }

        internal static void SetNotifyText(object e, object m)
        {
            ((System.Windows.Forms.NotifyIcon)e).Text = (string)m;
        }

        internal static void SetNotifyVisible(object e, bool m)
        {
            ((System.Windows.Forms.NotifyIcon)e).Visible = m;
        }

        internal static bool StringEquals(object e, object m)
        {
            // The == operator compares ordinally and accepts nulls on either side, so (null, null)
            // is true.
            return (string)e == (string)m;
        }

        internal static bool IsEmptyString(object e)
        {
            return string.IsNullOrEmpty((string)e);
        }

        internal static bool DirectoryExists(object e)
        {
            return System.IO.Directory.Exists((string)e);
        }

        internal static string EnsureDirectory(object e)
        {
            // CreateDirectory also creates any missing parent folders and does nothing if the
            // folder already exists. The full path it returns is absolute even when the input is
            // relative.
            return System.IO.Directory.CreateDirectory((string)e).FullName;
        }

        internal static object GetSpecialFolderPath(System.Environment.SpecialFolder e)
        {
            return System.Environment.GetFolderPath(e);
        }

        internal static object GetDropDownItems(object e)
        {
            return ((System.Windows.Forms.ToolStripDropDownItem)e).DropDownItems;
        }

        internal static object AddMenuItemByText(object e, object m)
        {
            // Add(string) creates a new ToolStripItem and returns it, so the caller can then
            // attach a click handler or a tag to it.
            return ((System.Windows.Forms.ToolStripItemCollection)e).Add((string)m);
        }

        internal static object GetItemAt(object e, int m)
        {
            // An index outside the collection throws ArgumentOutOfRangeException.
            return ((System.Windows.Forms.ToolStripItemCollection)e)[m];
        }

        internal static void AddItemClick(object e, object m)
        {
            ((System.Windows.Forms.ToolStripItem)e).Click += (System.EventHandler)m;
        }

        internal static void SetItemTag(object e, object m)
        {
            ((System.Windows.Forms.ToolStripItem)e).Tag = m;
        }

        internal static int GetStringCount(object e)
        {
            return ((System.Collections.Generic.ICollection<string>)e).Count;
        }

        internal static object GetCurrentThread()
        {
            return System.Threading.Thread.CurrentThread;
        }

        internal static object GetUiCulture(object e)
        {
            return ((System.Threading.Thread)e).CurrentUICulture;
        }

        internal static object GetCultureName(object e)
        {
            // Returns the culture name, in a form such as "en-US".
            return ((System.Globalization.CultureInfo)e).Name;
        }

        internal static object GetItemTag(object e)
        {
            return ((System.Windows.Forms.ToolStripItem)e).Tag;
        }

        internal static int GetArrangedCount(object e)
        {
            return ((System.Windows.Forms.Layout.ArrangedElementCollection)e).Count;
        }

        internal static void SetMenuChecked(object e, bool m)
        {
            ((System.Windows.Forms.ToolStripMenuItem)e).Checked = m;
        }

        internal static int GetControlHeight(object e)
        {
            return ((System.Windows.Forms.Control)e).Height;
        }

        internal static int ParseInt(object e)
        {
            // int.Parse uses the current culture and throws FormatException on non-numeric text
            // and OverflowException beyond the Int32 range.
            return int.Parse((string)e);
        }

        internal static object ConcatObjects(object e, object m)
        {
            // Unlike ConcatStrings, this accepts any objects: each is turned into text with
            // ToString, and a null counts as empty, so (5, "px") gives "5px".
            return string.Concat(e, m);
        }

        internal static object GetSelectedItem(object e)
        {
            return ((System.Windows.Forms.ComboBox)e).SelectedItem;
        }

        internal static System.Windows.Forms.FormWindowState GetWindowState(object e)
        {
            return ((System.Windows.Forms.Form)e).WindowState;
        }

        internal static void SetWindowState(object e, System.Windows.Forms.FormWindowState m)
        {
            ((System.Windows.Forms.Form)e).WindowState = m;
        }

        internal static object GetPrimaryScreen()
        {
            return System.Windows.Forms.Screen.PrimaryScreen;
        }

        internal static System.Drawing.Rectangle GetScreenBounds(object e)
        {
            return ((System.Windows.Forms.Screen)e).Bounds;
        }

        internal static int GetControlWidth2(object e)
        {
            return ((System.Windows.Forms.Control)e).Width;
        }

        internal static void SetControlParent(object e, object m)
        {
            ((System.Windows.Forms.Control)e).Parent = (System.Windows.Forms.Control)m;
        }

        internal static void SetControlVisible(object e, bool m)
        {
            ((System.Windows.Forms.Control)e).Visible = m;
        }

        internal static void SetControlText(object e, object m)
        {
            ((System.Windows.Forms.Control)e).Text = (string)m;
        }

        internal static void SetLabelTabStop(object e, bool m)
        {
            ((System.Windows.Forms.Label)e).TabStop = m;
        }

        internal static System.Type ResolveType(System.RuntimeTypeHandle e)
        {
            return System.Type.GetTypeFromHandle(e);
        }

        internal static object GetMemberName(object e)
        {
            return ((System.Reflection.MemberInfo)e).Name;
        }

        internal static IntPtr GetControlHandle(object e)
        {
            // Reading Handle creates the window handle if it does not exist yet, which ties the
            // control to the calling thread.
            return ((System.Windows.Forms.Control)e).Handle;
        }

        internal static int HandleToInt(IntPtr e)
        {
            // On a 64-bit process this conversion throws OverflowException when the pointer value
            // lies outside the Int32 range.
            return (int)(System.IntPtr)e;
        }

        internal static IntPtr IntToHandle(int e)
        {
            return (System.IntPtr)e;
        }

        internal static object ForwardLookup(object e)
        {
            return DownloadHelpers.SharedTables.LoadResourceImage(e);
        }

        internal static void SetPictureImage(object e, object m)
        {
            ((System.Windows.Forms.PictureBox)e).Image = (System.Drawing.Image)m;
        }

        internal static object GetToolStripItems(object e)
        {
            return ((System.Windows.Forms.ToolStrip)e).Items;
        }

        internal static void RemoveToolStripItem(object e, object m)
        {
            ((System.Windows.Forms.ToolStripItemCollection)e).Remove((System.Windows.Forms.ToolStripItem)m);
        }

        internal static void SetToolStripImage(object e, object m)
        {
            ((System.Windows.Forms.ToolStripItem)e).Image = (System.Drawing.Image)m;
        }

        internal static object ToCharBuffer(object e)
        {
            // The char array it returns has the shape SplitText expects for its separator
            // argument.
            return ((string)e).ToCharArray();
        }

        internal static object SplitText(object e, object m, System.StringSplitOptions o)
        {
            // Each character in the array is a separate delimiter. With RemoveEmptyEntries,
            // splitting "a,,b" on ',' gives ["a", "b"] instead of three entries.
            return ((string)e).Split((char[])m, o);
        }

        internal static int AddToolStripItem(object e, object m)
        {
            // Returns the index at which the item was inserted.
            return ((System.Windows.Forms.ToolStripItemCollection)e).Add((System.Windows.Forms.ToolStripItem)m);
        }

        internal static bool MoveNextItem(object e)
        {
            // Must be called before GetCurrentItem reads Current. When it returns false, the
            // enumeration has ended and Current is no longer valid.
            return ((System.Collections.IEnumerator)e).MoveNext();
        }

        internal static void DisposeResource(object e)
        {
            ((System.IDisposable)e).Dispose();
        }

        internal static object StartProcessByPath(object e)
        {
            // The static Process.Start can return null when no new process is started, so callers
            // must check the result before using it.
            return System.Diagnostics.Process.Start((string)e);
        }

        internal static int GetSelectedIndex(object e)
        {
            return ((System.Windows.Forms.ListControl)e).SelectedIndex;
        }

        internal static object GetComboItems(object e)
        {
            return ((System.Windows.Forms.ComboBox)e).Items;
        }

        internal static void ClearComboItems(object e)
        {
            ((System.Windows.Forms.ComboBox.ObjectCollection)e).Clear();
        }

        internal static object GetDownloadOnlyText()
        {
            return AlnoZa.YouTubeResources.Strings.DownloadOnly;
        }

        internal static int AddComboItem(object e, object m)
        {
            return ((System.Windows.Forms.ComboBox.ObjectCollection)e).Add(m);
        }

        internal static int GetComboItemCount(object e)
        {
            return ((System.Windows.Forms.ComboBox.ObjectCollection)e).Count;
        }

        /// <summary>
        /// Passing -1 clears the selection, while any other value outside the item range throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal static void SetSelectedIndex(object e, int m)
        {
            ((System.Windows.Forms.ListControl)e).SelectedIndex = m;
        }

        internal static int GetPresetCount(object e)
        {
            return ((System.Collections.Generic.ICollection<AlnoZa.Presets.Preset>)e).Count;
        }

        internal static object GetComboItemAt(object e, int m)
        {
            return ((System.Windows.Forms.ComboBox.ObjectCollection)e)[m];
        }

        internal static bool IsInvokeRequired(object e)
        {
            return ((System.Windows.Forms.Control)e).InvokeRequired;
        }

        internal static object InvokeOnControl(object e, object m)
        {
            // Invoke runs the delegate on the control's UI thread and blocks the caller until it
            // finishes. Calling it while the UI thread waits on the caller would deadlock.
            return ((System.Windows.Forms.Control)e).Invoke((System.Delegate)m);
        }

        internal static void EnterLock(object e)
        {
            // Must be balanced by ExitLock on the same thread with the same object. Until then,
            // other threads that enter the lock on this object wait.
            System.Threading.Monitor.Enter(e);
        }

        internal static bool IsControlVisible(object e)
        {
            return ((System.Windows.Forms.Control)e).Visible;
        }

        internal static object GetCollectionEnumerator(object e)
        {
            return ((System.Collections.CollectionBase)e).GetEnumerator();
        }

        internal static object GetCurrentItem(object e)
        {
            return ((System.Collections.IEnumerator)e).Current;
        }

        internal static bool CheckHelperState(object e)
        {
            // Forwards to DownloadHelpers.SharedTables.IsItemActive and returns its result
            // unchanged.
            return DownloadHelpers.SharedTables.IsItemActive(e);
        }

        internal static void SetControlEnabled(object e, bool m)
        {
            ((System.Windows.Forms.Control)e).Enabled = m;
        }

        internal static void ClearDliItems(object e)
        {
            ((System.Collections.Generic.ICollection<AlnoZa.Utils.DliItem>)e).Clear();
        }

        internal static void ExitLock(object e)
        {
            // Calling Exit from a thread that does not hold the lock throws
            // SynchronizationLockException.
            System.Threading.Monitor.Exit(e);
        }

        internal static void SetToolStripEnabled(object e, bool m)
        {
            ((System.Windows.Forms.ToolStripItem)e).Enabled = m;
        }

        internal static bool GetControlVisible(object e)
        {
            return ((System.Windows.Forms.Control)e).Visible;
        }

        internal static object GetFormIcon(object e)
        {
            return ((System.Windows.Forms.Form)e).Icon;
        }

        internal static void ApplyFormIcon(object e, object m)
        {
            ((System.Windows.Forms.Form)e).Icon = (System.Drawing.Icon)m;
        }

        internal static object CombineDelegates(object e, object m)
        {
            // If either delegate is null, Delegate.Combine returns the other one, and the result
            // has to be cast back to the handler type before use.
            return System.Delegate.Combine((System.Delegate)e, (System.Delegate)m);
        }

        internal static void RemoveFormClosingHandler(object e, object m)
        {
            ((System.Windows.Forms.Form)e).FormClosing -= (System.Windows.Forms.FormClosingEventHandler)m;
        }

        internal static int GetDliItemCount(object e)
        {
            // Unlike ClearDliItems, which accepts any ICollection of DliItem, this cast requires a
            // concrete List.
            return ((System.Collections.Generic.List<AlnoZa.Utils.DliItem>)e).Count;
        }

        internal static void SetHelperFlag(object e, bool m)
        {
            ((DownloadQueueStorage.QueueStore)e).HasPendingChanges = m;
        }

        internal static void ClearDliList(object e)
        {
            ((System.Collections.Generic.List<AlnoZa.Utils.DliItem>)e).Clear();
        }

        internal static bool StringEqualsValue(object e, object m)
        {
            // Unlike StringEquals, the instance Equals throws NullReferenceException when the
            // first string is null.
            return ((string)e).Equals((string)m);
        }

        internal static object InvokeWithArgs(object e, object m, object o)
        {
            // The object array is unpacked as the delegate's parameters, so its length and element
            // types must match the delegate's signature.
            return ((System.Windows.Forms.Control)e).Invoke((System.Delegate)m, (object[])o);
        }

        internal static object GetClipboardText()
        {
            // Clipboard access requires the calling thread to be in the single-threaded apartment
            // state, otherwise it throws ThreadStateException.
            return System.Windows.Forms.Clipboard.GetText();
        }

        internal static void StartThread(object e, object m)
        {
            ((System.Threading.Thread)e).Start(m);
        }

        internal static bool HandlesEqual(System.IntPtr e, IntPtr m)
        {
            return e == m;
        }

        internal static System.Type GetObjectType(object e)
        {
            // Throws NullReferenceException on null, since GetType is an instance call.
            return e.GetType();
        }

        internal static void SetCancel(object e, bool m)
        {
            ((System.ComponentModel.CancelEventArgs)e).Cancel = m;
        }

        internal static void HideControl(object e)
        {
            ((System.Windows.Forms.Control)e).Hide();
        }

        internal static void StopTimer(object e)
        {
            ((System.Windows.Forms.Timer)e).Stop();
        }

        internal static object GetWaitCursor()
        {
            return System.Windows.Forms.Cursors.WaitCursor;
        }

        internal static void SetControlCursor(object e, object m)
        {
            ((System.Windows.Forms.Control)e).Cursor = (System.Windows.Forms.Cursor)m;
        }

        internal static void ReleaseHelperResource(object e)
        {
            // Forwards its argument to DownloadHelpers.SharedTables.CollectArtworkFiles and
            // returns nothing.
            DownloadHelpers.SharedTables.CollectArtworkFiles(e);
        }
    }
}
