/*
 * Static helpers that take untyped object arguments, cast each one to a concrete type, and forward
 * to a single member of that type. The types covered are WinForms controls and dialogs, threads,
 * processes, web clients, interop marshaling and the download QueueStore. Whatever that member
 * returns is handed back, often boxed as object, so callers must cast results back. A wrong
 * argument type throws InvalidCastException, and a null instance throws NullReferenceException
 * when its member is used. The wrappers share no state, and none of them requires another to run
 * first, including the numbered QueueStore stages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Media;

using AlnoZa.Controls.TextBoxes;
using AlnoZa.AppFx;
using AlnoZa.SubscriptionMgr2;
using AlnoZa.VideoUtils;
using AlnoZa.Dialogs;
using AlnoZa.Utils;
using static AlnoZa.Utils.VssHelpers;
using AlnoZa.PresetsManager;
using AlnoZa.Updaters;
using AlnoZa.YouTubeResources;
using AlnoZa.RockIdHelper;
using AlnoZa.TroubleShooter;
using AlnoZa.DialogForms;
using AlnoZa.Controls;

using System.Runtime;

using TagLib;
using System.Net.Mail;


using DownloadHelpers;
using DownloadQueueStorage;

namespace RalveMex
{
    public partial class Main : DvsMain
    {
        internal static bool IsToolStripItemEnabled(object item)
        {
            return ((ToolStripItem)item).Enabled;
        }

        /// <summary>
        /// Only an actual List&lt;StreamDef&gt; passes the cast; another collection holding the
        /// same items fails.
        /// </summary>
        internal static int GetStreamDefCount(object streamDefs)
        {
            return ((List<StreamDef>)streamDefs).Count;
        }

        /// <summary>
        /// The stage numbers exist only in the method names; nothing here makes stage one run
        /// before stage two or any later stage.
        /// </summary>
        internal static void ExecuteStageOne(object store)
        {
            ((QueueStore)store).LoadTempItems();
        }

        internal static void ExecuteStageTwo(object store)
        {
            ((QueueStore)store).LoadPendingItems();
        }

        internal static void ExecuteStageThree(object store)
        {
            ((QueueStore)store).Reset();
        }

        /// <summary>
        /// WindowStyle is read only when a process is started with this ProcessStartInfo, so it
        /// must be set before that start.
        /// </summary>
        internal static void SetProcessWindowStyle(object startInfo, ProcessWindowStyle style)
        {
            ((ProcessStartInfo)startInfo).WindowStyle = style;
        }

        internal static object GetDialogFileName(object dialog)
        {
            return ((FileDialog)dialog).FileName;
        }

        internal static object GetControlText(object control)
        {
            return ((Control)control).Text;
        }

        /// <summary>
        /// The path is passed on as object without a cast, and the call runs immediately on the
        /// calling thread.
        /// </summary>
        internal static void RunDeferredAction(object path)
        {
            SharedTables.OpenFileInShell(path);
        }

        internal static object GetSetTagsAfterDownloadText()
        {
            return AlnoZa.Resources.CommonData.BeAbleSetTagsAfterDownloadComplete;
        }

        /// <summary>
        /// The string cast lets null through unchanged but rejects any non-string value.
        /// </summary>
        internal static void SetFolderBrowserPath(object dialog, object path)
        {
            ((FolderBrowserDialog)dialog).SelectedPath = (string)path;
        }

        /// <summary>
        /// Blocks until the dialog closes, then reports how it was closed, for example OK or
        /// Cancel.
        /// </summary>
        internal static DialogResult ShowDialogWithoutOwner(object dialog)
        {
            return ((CommonDialog)dialog).ShowDialog();
        }

        internal static object GetFolderBrowserPath(object dialog)
        {
            return ((FolderBrowserDialog)dialog).SelectedPath;
        }

        /// <summary>
        /// Only has an effect inside a MeasureItem handler for an owner-drawn list, where the
        /// height is given in pixels.
        /// </summary>
        internal static void SetMeasureItemHeight(object args, int height)
        {
            ((MeasureItemEventArgs)args).ItemHeight = height;
        }

        internal static object GetStopDownloadQuestion()
        {
            return AlnoZa.YouTubeResources.Strings.StopDownloadQuestion;
        }

        /// <summary>
        /// The size is fractional, so a width of 37.4 must be rounded by a caller that needs whole
        /// pixels.
        /// </summary>
        internal static SizeF MeasureTextString(object graphics, object text, object font)
        {
            return ((Graphics)graphics).MeasureString((string)text, (Font)font);
        }

        internal static object GetCloseBrowserQuestion()
        {
            return AlnoZa.YouTubeResources.Strings.CloseBrowserQuestion;
        }

        internal static object GetPleaseLoginToYouTubeText()
        {
            return AlnoZa.YouTubeResources.Strings.PleaseLoginToYouTube;
        }

        internal static object GetContactToSupportText()
        {
            return AlnoZa.YouTubeResources.Strings.ContactToSupport;
        }

        /// <summary>
        /// The point is in screen coordinates, not coordinates relative to a control.
        /// </summary>
        internal static void ShowDropDownAt(object dropDown, Point position)
        {
            ((ToolStripDropDown)dropDown).Show(position);
        }

        /// <summary>
        /// The result is a non-generic IEnumerator boxed as object, so it must be cast back before
        /// calling MoveNext and Current.
        /// </summary>
        internal static object GetArrangedElementEnumerator(object elements)
        {
            return ((System.Windows.Forms.Layout.ArrangedElementCollection)elements).GetEnumerator();
        }

        internal static object GetCantFindTagsText()
        {
            return AlnoZa.Resources.CommonData.CantFindTags;
        }

        /// <summary>
        /// Loads synchronously and throws if the path cannot be read.
        /// </summary>
        internal static void LoadPictureFromPath(object pictureBox, object path)
        {
            ((PictureBox)pictureBox).Load((string)path);
        }

        internal static object GetPictureImage(object pictureBox)
        {
            return ((PictureBox)pictureBox).Image;
        }

        /// <summary>
        /// Replaces every occurrence and returns a new string: "a/b/c" with '/' replaced by '-'
        /// becomes "a-b-c".
        /// </summary>
        internal static object ReplaceChar(object text, char oldChar, char newChar)
        {
            return ((string)text).Replace(oldChar, newChar);
        }

        /// <summary>
        /// Version's == compares component by component; two nulls count as equal, and one null
        /// counts as unequal.
        /// </summary>
        internal static bool VersionsEqual(object first, object second)
        {
            return (System.Version)first == (System.Version)second;
        }

        /// <summary>
        /// Set returns true when the handle was signaled, which releases threads waiting on it.
        /// </summary>
        internal static bool SignalWaitHandle(object waitHandle)
        {
            return ((EventWaitHandle)waitHandle).Set();
        }

        /// <summary>
        /// Blocks until the whole file has been written to the path, and throws WebException if the
        /// download fails.
        /// </summary>
        internal static void DownloadFileToPath(object client, object url, object path)
        {
            ((WebClient)client).DownloadFile((string)url, (string)path);
        }

        /// <summary>
        /// Start throws ThreadStateException if the thread has already been started.
        /// </summary>
        internal static void StartThread(object thread)
        {
            ((Thread)thread).Start();
        }

        internal static void ExecuteStageFour(object store)
        {
            ((QueueStore)store).LoadPopularList();
        }

        internal static object GetStageResult(object store)
        {
            return ((QueueStore)store).GetResult();
        }

        internal static bool FocusControl(object control)
        {
            return ((Control)control).Focus();
        }

        /// <summary>
        /// Every argument except arg9 is cast to string, so a swapped pair still compiles; the
        /// order must match activateSubscriptionOnServer's parameter order exactly.
        /// </summary>
        internal static object ActivateSubscriptionOnServer(object manager, object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, int arg9, object arg10, object arg11)
        {
            return ((SubscriptionMgr)manager).activateSubscriptionOnServer((string)arg1, (string)arg2, (string)arg3, (string)arg4, (string)arg5, (string)arg6, (string)arg7, (string)arg8, arg9, (string)arg10, (string)arg11);
        }

        /// <summary>
        /// Element zero is the program's own path, so real arguments begin at index one.
        /// </summary>
        internal static object GetCommandLineArgs()
        {
            return Environment.GetCommandLineArgs();
        }

        /// <summary>
        /// Handles queued window messages right away, so event handlers may run again inside the
        /// caller.
        /// </summary>
        internal static void ProcessPendingEvents()
        {
            Application.DoEvents();
        }

        /// <summary>
        /// Uses the current culture, and returns a negative, zero or positive result; "abc" and
        /// "ABC" with ignoreCase true give zero.
        /// </summary>
        internal static int CompareStrings(object first, object second, bool ignoreCase)
        {
            return string.Compare((string)first, (string)second, ignoreCase);
        }

        internal static bool IsThreadAlive(object thread)
        {
            return ((Thread)thread).IsAlive;
        }

        /// <summary>
        /// Raises ThreadAbortException inside the target thread.
        /// </summary>
        internal static void AbortThread(object thread)
        {
            ((Thread)thread).Abort();
        }

        internal static void ExecuteStageFive(object store)
        {
            ((QueueStore)store).DeletePendingFile();
        }

        /// <summary>
        /// Lists only the top level of the folder and returns the paths as a string array boxed as
        /// object.
        /// </summary>
        internal static object GetDirectoryFiles(object path)
        {
            return Directory.GetFiles((string)path);
        }

        /// <summary>
        /// The pointer must address memory laid out exactly as structureType expects; a new managed
        /// object is filled from it.
        /// </summary>
        internal static object PtrToStructureOfType(IntPtr pointer, Type structureType)
        {
            return Marshal.PtrToStructure(pointer, structureType);
        }

        internal static bool IntPtrNotEqual(IntPtr first, IntPtr second)
        {
            return first != second;
        }

        /// <summary>
        /// deleteOld frees sub-structures already at the pointer, so it must be false when that
        /// memory was never written.
        /// </summary>
        internal static void StructureToPointer(object structure, IntPtr pointer, bool deleteOld)
        {
            Marshal.StructureToPtr(structure, pointer, deleteOld);
        }

        /// <summary>
        /// Waits with no timeout until the process exits.
        /// </summary>
        internal static void WaitForProcessExit(object process)
        {
            ((Process)process).WaitForExit();
        }

        internal static int GetNativeErrorCode(object exception)
        {
            return ((Win32Exception)exception).NativeErrorCode;
        }

        internal static object GetInternetExplorerClosePrompt()
        {
            return AlnoZa.Resources.CommonData.InternetExplorerHasToBeClosed;
        }

        /// <summary>
        /// Returns whatever JoinUrls produces, under a status name.
        /// </summary>
        internal static object GetStageStatus(object store)
        {
            return ((QueueStore)store).JoinUrls();
        }

        internal static void ExecuteStageSix(object store)
        {
            ((QueueStore)store).ClearDownloadFolder();
        }
    }
}
