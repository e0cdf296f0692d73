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
using AlnoZa.Utils.VssHelpers;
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
        /// <summary>
        /// All of these helpers take object and cast it, so an argument of the wrong type throws
        /// InvalidCastException, and a null argument throws NullReferenceException as soon as a
        /// member is used.
        /// </summary>
        internal static bool IsToolStripItemEnabled(object item)
        {
            return ((ToolStripItem)item).Enabled;
        }

        internal static void ClearToolStripItems(object items)
        {
            ((ToolStripItemCollection)items).Clear();
        }

        internal static void SetToolStripItemName(object item, object name)
        {
            ((ToolStripItem)item).Name = (string)name;
        }

        internal static void SetToolStripItemSize(object item, Size size)
        {
            ((ToolStripItem)item).Size = size;
        }

        internal static int GetStreamDefCount(object streamDefs)
        {
            return ((List<StreamDef>)streamDefs).Count;
        }

        internal static object ReadFileText(object path)
        {
            // Detects the encoding from a byte-order mark and otherwise reads as UTF-8.
            return System.IO.File.ReadAllText((string)path);
        }

        /// <summary>
        /// The stage number is only a name: these Stage methods each make one QueueStore call and
        /// enforce no order among themselves.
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

        internal static void SetClipboardData(object data)
        {
            // The clipboard calls need an STA thread, and ThreadStateException is thrown
            // otherwise. This overload does not copy, so the data is gone from the clipboard once
            // the process exits.
            Clipboard.SetDataObject(data);
        }

        internal static void SetProcessWindowStyle(object startInfo, ProcessWindowStyle style)
        {
            ((ProcessStartInfo)startInfo).WindowStyle = style;
        }

        internal static DialogResult ShowDialogWithOwner(object dialog, object owner)
        {
            // The owner window stays disabled while the dialog is open.
            return ((CommonDialog)dialog).ShowDialog((IWin32Window)owner);
        }

        internal static object GetDialogFileName(object dialog)
        {
            return ((FileDialog)dialog).FileName;
        }

        internal static void WriteText(object writer, object text)
        {
            ((TextWriter)writer).Write((string)text);
        }

        /// <summary>
        /// After closing, any further Write on this writer throws ObjectDisposedException.
        /// </summary>
        internal static void CloseWriter(object writer)
        {
            ((TextWriter)writer).Close();
        }

        internal static object GetWarningText()
        {
            return AlnoZa.Resources.CommonData.Warning;
        }

        internal static object GetThirdPartyAccountNote()
        {
            return AlnoZa.YouTubeResources.Strings.NoteSome3rdPartyAcc;
        }

        internal static Point GetFormLocation(object form)
        {
            return ((Form)form).Location;
        }

        internal static Rectangle GetScreenBounds(Point point)
        {
            // Gets the bounds of the screen containing the point, or the nearest screen when the
            // point lies off every screen.
            return Screen.GetBounds(point);
        }

        internal static void SetFormLocation(object form, Point location)
        {
            ((Form)form).Location = location;
        }

        internal static object GetCopyLinkPasteHereText()
        {
            return AlnoZa.Resources.CommonData.CopyLinkPasteHere;
        }

        internal static void SetControlHeight2(object control, int height)
        {
            ((Control)control).Height = height;
        }

        internal static object GetControlText(object control)
        {
            return ((Control)control).Text;
        }

        internal static object GetLoginNicoVideoText()
        {
            return AlnoZa.YouTubeResources.Strings.LoginNicoVideoAccount;
        }

        internal static void SetControlTop(object control, int top)
        {
            ((Control)control).Top = top;
        }

        internal static void SetControlLeft(object control, int left)
        {
            ((Control)control).Left = left;
        }

        internal static int GetControlLeft(object control)
        {
            return ((Control)control).Left;
        }

        internal static void RunDeferredAction(object path)
        {
            SharedTables.OpenFileInShell(path);
        }

        internal static void SetControlTag(object control, object tag)
        {
            ((Control)control).Tag = tag;
        }

        internal static object GetControlTag(object control)
        {
            return ((Control)control).Tag;
        }

        internal static bool ClipboardHasText()
        {
            return Clipboard.ContainsText();
        }

        internal static object GetSetTagsAfterDownloadText()
        {
            return AlnoZa.Resources.CommonData.BeAbleSetTagsAfterDownloadComplete;
        }

        internal static DialogResult ShowMessageBox(object text, object caption, MessageBoxButtons buttons)
        {
            return MessageBox.Show((string)text, (string)caption, buttons);
        }

        internal static void SetFolderBrowserPath(object dialog, object path)
        {
            ((FolderBrowserDialog)dialog).SelectedPath = (string)path;
        }

        internal static DialogResult ShowDialogWithoutOwner(object dialog)
        {
            return ((CommonDialog)dialog).ShowDialog();
        }

        internal static object GetFolderBrowserPath(object dialog)
        {
            return ((FolderBrowserDialog)dialog).SelectedPath;
        }

        internal static void DrawItemBackground(object args)
        {
            ((DrawItemEventArgs)args).DrawBackground();
        }

        internal static void DrawItemFocusRectangle(object args)
        {
            ((DrawItemEventArgs)args).DrawFocusRectangle();
        }

        internal static int GetDrawItemIndex(object args)
        {
            // Index is -1 when the list has no items, so it has to be checked before indexing the
            // item list.
            return ((DrawItemEventArgs)args).Index;
        }

        internal static object GetDrawItemGraphics(object args)
        {
            return ((DrawItemEventArgs)args).Graphics;
        }

        internal static Color GetBlackColor()
        {
            return Color.Black;
        }

        internal static Rectangle GetDrawItemBounds(object args)
        {
            return ((DrawItemEventArgs)args).Bounds;
        }

        internal static RectangleF ToRectangleF(Rectangle rectangle)
        {
            // Uses the implicit conversion from Rectangle; each int converts exactly, so (3, 4,
            // 10, 20) becomes (3f, 4f, 10f, 20f).
            return rectangle;
        }

        internal static void DrawTextString(object graphics, object text, object font, object brush, RectangleF layout)
        {
            ((Graphics)graphics).DrawString((string)text, (Font)font, (Brush)brush, layout);
        }

        internal static void SetMeasureItemHeight(object args, int height)
        {
            ((MeasureItemEventArgs)args).ItemHeight = height;
        }

        internal static Point GetControlLocation(object control)
        {
            return ((Control)control).Location;
        }

        internal static object GetDownloadInProgressText()
        {
            return AlnoZa.YouTubeResources.Strings.DownloadInProgress;
        }

        internal static object GetStopDownloadQuestion()
        {
            return AlnoZa.YouTubeResources.Strings.StopDownloadQuestion;
        }

        internal static void SetControlAutoSize(object control, bool autoSize)
        {
            ((Control)control).AutoSize = autoSize;
        }

        internal static void SetControlName2(object control, object name)
        {
            ((Control)control).Name = (string)name;
        }

        internal static void SetControlSize(object control, Size size)
        {
            ((Control)control).Size = size;
        }

        internal static object GetSignInYouTubeText()
        {
            return AlnoZa.YouTubeResources.Strings.SignInYouTube;
        }

        internal static SizeF MeasureTextString(object graphics, object text, object font)
        {
            // The measured size includes extra padding, so it is a little larger than the drawn
            // glyphs.
            return ((Graphics)graphics).MeasureString((string)text, (Font)font);
        }

        internal static object GetRestartBrowserText()
        {
            return AlnoZa.YouTubeResources.Strings.RestartBrowser;
        }

        internal static object GetRestartProgramText()
        {
            return AlnoZa.YouTubeResources.Strings.RestartProgram;
        }

        internal static object GetRePasteLinkText()
        {
            return AlnoZa.YouTubeResources.Strings.RePasteLink;
        }

        internal static object GetCloseBrowserQuestion()
        {
            return AlnoZa.YouTubeResources.Strings.CloseBrowserQuestion;
        }

        internal static void SetFormSize(object form, Size size)
        {
            ((Form)form).Size = size;
        }

        internal static object GetClickedLink(object args)
        {
            return ((LinkLabelLinkClickedEventArgs)args).Link;
        }

        internal static object GetLinkData(object link)
        {
            return ((LinkLabel.Link)link).LinkData;
        }

        internal static object GetPleaseLoginToYouTubeText()
        {
            return AlnoZa.YouTubeResources.Strings.PleaseLoginToYouTube;
        }

        internal static object GetContactToSupportText()
        {
            return AlnoZa.YouTubeResources.Strings.ContactToSupport;
        }

        internal static void DisposeComponent(object component)
        {
            ((Component)component).Dispose();
        }

        /// <summary>
        /// The position is in screen coordinates.
        /// </summary>
        internal static void ShowDropDownAt(object dropDown, Point position)
        {
            ((ToolStripDropDown)dropDown).Show(position);
        }

        internal static object GetArrangedElementEnumerator(object elements)
        {
            return ((System.Windows.Forms.Layout.ArrangedElementCollection)elements).GetEnumerator();
        }

        internal static object GetLatestFromText()
        {
            return AlnoZa.YouTubeResources.Strings.LatestFrom;
        }

        internal static object GetLatestFunnyFromText()
        {
            return AlnoZa.YouTubeResources.Strings.LatestFunnyFrom;
        }

        internal static object GetConnectionErrorText()
        {
            return AlnoZa.Resources.CommonData.ConnectionError;
        }

        internal static DialogResult ShowMessageBoxWithOwner(object owner, object text, object caption)
        {
            return MessageBox.Show((IWin32Window)owner, (string)text, (string)caption);
        }

        internal static object GetCantFindTagsText()
        {
            return AlnoZa.Resources.CommonData.CantFindTags;
        }

        internal static DateTime ParseDateTime(object text)
        {
            // Parsing uses the current culture, so the same text can give a different date or a
            // FormatException on another system. A null string gives DateTime.MinValue rather than
            // an exception.
            return Convert.ToDateTime((string)text);
        }

        /// <summary>
        /// Loads the image synchronously, so the UI thread is blocked while the path or URL is
        /// read.
        /// </summary>
        internal static void LoadPictureFromPath(object pictureBox, object path)
        {
            ((PictureBox)pictureBox).Load((string)path);
        }

        internal static object GetPictureImage(object pictureBox)
        {
            return ((PictureBox)pictureBox).Image;
        }

        internal static object ReplaceChar(object text, char oldChar, char newChar)
        {
            // Replaces every occurrence, not just the first.
            return ((string)text).Replace(oldChar, newChar);
        }

        internal static object IntToString(int value)
        {
            // The result is formatted with the current culture.
            return Convert.ToString(value);
        }

        internal static void SetProxyCredentials(object proxy, object credentials)
        {
            ((WebProxy)proxy).Credentials = (ICredentials)credentials;
        }

        internal static void SetWebClientProxy(object client, object proxy)
        {
            ((WebClient)client).Proxy = (IWebProxy)proxy;
        }

        internal static object DownloadStringFromUrl(object client, object url)
        {
            // Blocks until the whole response arrives and throws WebException on connection or
            // HTTP errors.
            return ((WebClient)client).DownloadString((string)url);
        }

        internal static int IndexOfChar(object text, char value)
        {
            // Returns -1 when the character is absent.
            return ((string)text).IndexOf(value);
        }

        internal static bool VersionsEqual(object first, object second)
        {
            // The == operator on Version accepts nulls, while CompareVersions throws when the
            // first argument is null and returns 1 when only the second is null.
            return (System.Version)first == (System.Version)second;
        }

        internal static int CompareVersions(object first, object second)
        {
            return ((System.Version)first).CompareTo((System.Version)second);
        }

        internal static bool SignalWaitHandle(object waitHandle)
        {
            // Returns true when the event was set successfully.
            return ((EventWaitHandle)waitHandle).Set();
        }

        /// <summary>
        /// Overwrites any existing file at the path and blocks until the download finishes.
        /// </summary>
        internal static void DownloadFileToPath(object client, object url, object path)
        {
            ((WebClient)client).DownloadFile((string)url, (string)path);
        }

        /// <summary>
        /// A thread can be started once; a second call throws ThreadStateException.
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
            // Returns false when the control cannot take focus, for example when it is hidden or
            // disabled.
            return ((Control)control).Focus();
        }

        internal static object ActivateSubscriptionOnServer(object manager, object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, int arg9, object arg10, object arg11)
        {
            // Every argument except the ninth must be a string or null; any other type throws
            // InvalidCastException here.
            return ((SubscriptionMgr)manager).activateSubscriptionOnServer((string)arg1, (string)arg2, (string)arg3, (string)arg4, (string)arg5, (string)arg6, (string)arg7, (string)arg8, arg9, (string)arg10, (string)arg11);
        }

        internal static object GetCommandLineArgs()
        {
            // The first element is the program's own path, so the actual arguments start at index
            // 1.
            return Environment.GetCommandLineArgs();
        }

        /// <summary>
        /// Runs queued window messages on the calling thread, so event handlers, including the one
        /// that called this, can run again before it returns.
        /// </summary>
        internal static void ProcessPendingEvents()
        {
            Application.DoEvents();
        }

        internal static int CompareStrings(object first, object second, bool ignoreCase)
        {
            // A null string sorts before any other string, and two nulls compare as equal (0).
            return string.Compare((string)first, (string)second, ignoreCase);
        }

        internal static bool IsThreadAlive(object thread)
        {
            return ((Thread)thread).IsAlive;
        }

        /// <summary>
        /// On .NET Framework this raises ThreadAbortException inside the target thread at an
        /// arbitrary point, so finally blocks run but any state that thread was changing may be
        /// left half-updated.
        /// </summary>
        internal static void AbortThread(object thread)
        {
            ((Thread)thread).Abort();
        }

        internal static void ExecuteStageFive(object store)
        {
            ((QueueStore)store).DeletePendingFile();
        }

        internal static object GetDirectoryFiles(object path)
        {
            // Lists only the top level of the folder, as full paths, in no guaranteed order.
            return Directory.GetFiles((string)path);
        }

        internal static object PtrToStructureOfType(IntPtr pointer, Type structureType)
        {
            // Allocates a new managed object each time, so changes to it are not written back to
            // the pointer.
            return Marshal.PtrToStructure(pointer, structureType);
        }

        internal static bool IntPtrNotEqual(IntPtr first, IntPtr second)
        {
            return first != second;
        }

        /// <summary>
        /// Pass deleteOld as true only when the block already holds a structure of this type,
        /// because it frees that structure's referenced memory; on freshly allocated memory it must
        /// be false.
        /// </summary>
        internal static void StructureToPointer(object structure, IntPtr pointer, bool deleteOld)
        {
            Marshal.StructureToPtr(structure, pointer, deleteOld);
        }

        internal static object OpenRegistrySubKey(object key, object name, bool writable)
        {
            // Returns null when the subkey does not exist, so callers must check before reading
            // values.
            return ((Microsoft.Win32.RegistryKey)key).OpenSubKey((string)name, writable);
        }

        internal static object GetRegistryValue(object key, object name)
        {
            // Returns null when the value name is missing in this key.
            return ((Microsoft.Win32.RegistryKey)key).GetValue((string)name);
        }

        internal static object GetRunningProcesses()
        {
            // This is a snapshot: listed processes may already have exited when they are used.
            return Process.GetProcesses();
        }

        internal static object GetProcessName(object process)
        {
            // The name has no path and no ".exe" extension.
            return ((Process)process).ProcessName;
        }

        internal static void SetProcessArguments(object startInfo, object arguments)
        {
            ((ProcessStartInfo)startInfo).Arguments = (string)arguments;
        }

        /// <summary>
        /// Blocks the calling thread with no timeout until the process ends; called on the UI
        /// thread, the window stops responding for that time.
        /// </summary>
        internal static void WaitForProcessExit(object process)
        {
            ((Process)process).WaitForExit();
        }

        internal static int GetProcessExitCode(object process)
        {
            // Reading ExitCode before the process has exited throws InvalidOperationException, so
            // callers go through WaitForProcessExit first.
            return ((Process)process).ExitCode;
        }

        internal static int GetNativeErrorCode(object exception)
        {
            return ((Win32Exception)exception).NativeErrorCode;
        }

        internal static object GetInternetExplorerClosePrompt()
        {
            return AlnoZa.Resources.CommonData.InternetExplorerHasToBeClosed;
        }

        internal static object GetStageStatus(object store)
        {
            // Only returns the result of JoinUrls; the name does not describe any state check.
            return ((QueueStore)store).JoinUrls();
        }

        internal static void ExecuteStageSix(object store)
        {
            ((QueueStore)store).ClearDownloadFolder();
        }
    }
}
