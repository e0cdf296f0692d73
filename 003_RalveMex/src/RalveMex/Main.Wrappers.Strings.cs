/*
 * Static pass-through helpers on the Main form. Most take loosely typed object arguments, cast
 * them to a concrete string, WinForms, drawing, network, threading or download-list type, and
 * forward to one framework or DownloadUtilities call. The rest return a localized text from
 * Strings or CommonData. No helper keeps state, so the caller owns any ordering, such as setting a
 * WebClient proxy before DownloadFileTo or showing a dialog before reading its path. Every cast is
 * unchecked: a wrong runtime type throws InvalidCastException, and a null reference typically ends
 * in a NullReferenceException or ArgumentNullException. NoInlining keeps each helper a separate
 * call that the JIT does not fold into its caller.
 */
#pragma warning disable 1591
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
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
using AlnoZa.dlhpr_extern;
using DownloadHelpers;
using DownloadListStorage;
using System.Runtime.CompilerServices;

namespace RalveMex
{
	public partial class Main : DvsMain
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetUseCookiesNotice()
		{
			return Strings.UseCookiesWillBeEnabled;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsDifferentString(object first, object second)
		{
			// The string operator != compares contents ordinally, so two nulls count as equal
			// while null and an empty string differ; a non-string argument throws
			// InvalidCastException at the cast.
			return (string)first != (string)second;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetUrlNotSupportedMessage()
		{
			return Strings.URLNotSupported;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsUrlSupported(UrlType urlType)
		{
			// The result is whatever DownloadUtilities.NeedsYouTubeResolving reports for this URL
			// type; no other check is made here.
			return DownloadUtilities.NeedsYouTubeResolving(urlType);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CloseForm(object form)
		{
			((Form)form).Close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CollectGarbage()
		{
			// GC.Collect with no arguments forces a blocking collection of all generations, which
			// stalls the calling thread, including the UI thread, until it finishes.
			GC.Collect();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int FindLastIndexOfChar(object text, char value)
		{
			// Returns -1 when the character is absent. For example, "a.b.mp4" with '.' gives 3,
			// and SubstringFrom(text, 3 + 1) then yields "mp4"; passing -1 on unadjusted would
			// make Substring throw.
			return ((string)text).LastIndexOf(value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object SubstringFrom(object text, int startIndex)
		{
			// Substring throws ArgumentOutOfRangeException for a negative start or one past the
			// length; a start equal to the length returns an empty string.
			return ((string)text).Substring(startIndex);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int IndexOfString(object text, object value)
		{
			// String.IndexOf(string) compares using the current culture; an empty value returns 0,
			// and a null value throws ArgumentNullException.
			return ((string)text).IndexOf((string)value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object SplitString(object text, object separators, StringSplitOptions options)
		{
			// With RemoveEmptyEntries, "a,,b" split on "," gives ["a","b"]; with None it gives
			// ["a","","b"]. The separators must be a string[]; a null or empty array splits on
			// whitespace.
			return ((string)text).Split((string[])separators, options);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static float ConvertToFloat(object item, bool flag)
		{
			// Returns the float that DownloadUtilities.GetProgressPercent computes for the item;
			// the flag is passed through unchanged.
			return DownloadUtilities.GetProgressPercent(item, flag);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ChangeFileExtension(object path, object extension)
		{
			// "video.flv" with ".mp3" or "mp3" becomes "video.mp3", since a missing period is
			// added; a null extension strips the existing one.
			return System.IO.Path.ChangeExtension((string)path, (string)extension);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetWebClientProxy(object client, object proxy)
		{
			((WebClient)client).Proxy = (IWebProxy)proxy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DownloadFileTo(object client, object address, object fileName)
		{
			((WebClient)client).DownloadFile((string)address, (string)fileName);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int IndexOfStringFrom(object text, object value, int startIndex)
		{
			// Uses the same culture-sensitive comparison as IndexOfString; a startIndex beyond the
			// text length throws ArgumentOutOfRangeException.
			return ((string)text).IndexOf((string)value, startIndex);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object IntToString(int value)
		{
			// Formats with the current culture; 42 gives "42".
			return Convert.ToString(value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetProxyCredentials(object proxy, object credentials)
		{
			((WebProxy)proxy).Credentials = (ICredentials)credentials;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetConversionErrorText()
		{
			return Strings.ConversionError;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ListToArray(object list)
		{
			// ToArray copies into a new array, so later changes to the list are not reflected in
			// the result.
			return ((List<string>)list).ToArray();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static char GetCharAt(object text, int index)
		{
			// An index outside 0 to Length-1 throws IndexOutOfRangeException.
			return ((string)text)[index];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool StringStartsWith(object text, object value)
		{
			// Compares using the current culture; an empty value always returns true.
			return ((string)text).StartsWith((string)value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetListCount(object list)
		{
			// The cast requires exactly List<string>; a list with another element type throws
			// InvalidCastException.
			return ((List<string>)list).Count;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool WaitForSignal(object waitHandle, int timeout)
		{
			// Returns true if the handle is signalled within timeout milliseconds and false on
			// timeout; -1 waits forever and 0 only tests the current state.
			return ((WaitHandle)waitHandle).WaitOne(timeout);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DisposeHelperObject(object item)
		{
			// Hands the item to DownloadUtilities.LoadThumbnail; nothing is disposed in this
			// method itself.
			DownloadUtilities.LoadThumbnail(item);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetPlaylistLabel()
		{
			return CommonData.Playlist;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetVideoLabel()
		{
			return CommonData.Video;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ActivateForm(object form)
		{
			((Form)form).Activate();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetVideoMaybePlaylistMessage()
		{
			return Strings.VideoMaybePartOfPlaylist;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetDontAskAgainText()
		{
			return CommonData.DontAskAgain_EnableInOptions;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetVideoAlreadyInListMessage()
		{
			return CommonData.VideoAlreadyInList;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetReDownloadUrlText()
		{
			return Strings.ReDownloadUrl;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetTimerTag(object timer)
		{
			// The Tag is whatever object was last stored on the timer, or null if none was set.
			return ((System.Windows.Forms.Timer)timer).Tag;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetNotEnoughSpaceMessage()
		{
			return Strings.NotEnoughSpaceForUrls;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object FormatSizeValue(ulong size, bool flag)
		{
			// The unsigned size rules out negative input; the size and flag go unchanged to
			// DownloadUtilities.FormatFileSize.
			return DownloadUtilities.FormatFileSize(size, flag);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetDirectoryRootPath(object path)
		{
			// For a path on drive C, such as a video file in a folder there, this returns "C:\"; a
			// relative path resolves against the current directory.
			return System.IO.Directory.GetDirectoryRoot((string)path);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ResetHelperState(object item)
		{
			// Hands the item to DownloadUtilities.DeleteItemFiles.
			DownloadUtilities.DeleteItemFiles(item);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void QueueDownloadItem(object store, object item)
		{
			((DownloadListStore)store).SelectedItem = (DliItem)item;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetQueuedItems(object store)
		{
			// Returns the store's single SelectedItem, not a collection.
			return ((DownloadListStore)store).SelectedItem;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetTimerEnabled(object timer, bool enabled)
		{
			((System.Windows.Forms.Timer)timer).Enabled = enabled;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsControlEnabled(object control)
		{
			return ((Control)control).Enabled;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsToolStripItemVisible(object item)
		{
			return ((ToolStripItem)item).Visible;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetPlayDownloadedVideoText()
		{
			return CommonData.PlayDownloadedVideo;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetToolStripItemText(object item, object text)
		{
			((ToolStripItem)item).Text = (string)text;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetPlayDownloadedAudioText()
		{
			return CommonData.PlayDownloadedAudioFile;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ClearToolStripItems(object items)
		{
			((ToolStripItemCollection)items).Clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetToolStripItemName(object item, object name)
		{
			((ToolStripItem)item).Name = (string)name;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetToolStripItemSize(object item, Size size)
		{
			((ToolStripItem)item).Size = size;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReadFileText(object path)
		{
			return System.IO.File.ReadAllText((string)path);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void StartQueue(object store)
		{
			((DownloadListStore)store).LoadPlaylistNames();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void StopQueue(object store)
		{
			((DownloadListStore)store).Stop();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CancelQueue(object store)
		{
			((DownloadListStore)store).Cancel();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetClipboardData(object data)
		{
			// Clipboard access needs an STA thread; called from an MTA thread it throws
			// ThreadStateException.
			Clipboard.SetDataObject(data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static DialogResult ShowDialogWithOwner(object dialog, object owner)
		{
			// Shows the dialog modally over the owner window and returns the button that closed
			// it, for example OK or Cancel.
			return ((CommonDialog)dialog).ShowDialog((IWin32Window)owner);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetSelectedFileName(object dialog)
		{
			// FileName is meaningful only after the dialog has returned OK.
			return ((FileDialog)dialog).FileName;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void WriteText(object writer, object text)
		{
			((TextWriter)writer).Write((string)text);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CloseWriter(object writer)
		{
			((TextWriter)writer).Close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetWarningText()
		{
			return CommonData.Warning;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetThirdPartyAccountNote()
		{
			return Strings.NoteSome3rdPartyAcc;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Point GetFormLocation(object form)
		{
			return ((Form)form).Location;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Rectangle GetScreenBounds(Point point)
		{
			// Returns the bounds of the display that contains the point, in screen coordinates,
			// the same system used by Form.Location.
			return Screen.GetBounds(point);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetFormLocation(object form, Point location)
		{
			((Form)form).Location = location;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetCopyLinkPasteHereText()
		{
			return CommonData.CopyLinkPasteHere;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetControlHeight2(object control, int height)
		{
			((Control)control).Height = height;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetLoginNicoVideoText()
		{
			return Strings.LoginNicoVideoAccount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetControlTop(object control, int top)
		{
			((Control)control).Top = top;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetControlLeft(object control, int left)
		{
			((Control)control).Left = left;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetControlLeft(object control)
		{
			return ((Control)control).Left;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CloseHelperSession(object item)
		{
			// Hands the item to DownloadUtilities.OpenFileMaximized.
			DownloadUtilities.OpenFileMaximized(item);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetControlTag(object control, object tag)
		{
			((Control)control).Tag = tag;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetControlTag(object control)
		{
			return ((Control)control).Tag;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool ClipboardHasText()
		{
			// Like SetClipboardData, this needs an STA thread.
			return Clipboard.ContainsText();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetTagsAfterDownloadText()
		{
			return CommonData.BeAbleSetTagsAfterDownloadComplete;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static DialogResult ShowMessageBox(object text, object caption, MessageBoxButtons buttons)
		{
			// Blocks until the user picks a button and returns which one was chosen.
			return System.Windows.Forms.MessageBox.Show((string)text, (string)caption, buttons);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetSelectedFolderPath(object dialog, object path)
		{
			((FolderBrowserDialog)dialog).SelectedPath = (string)path;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static DialogResult ShowDialogNoOwner(object dialog)
		{
			return ((CommonDialog)dialog).ShowDialog();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetSelectedFolderPath(object dialog)
		{
			// Read this only after the dialog has returned OK; otherwise it still holds the
			// preselected path.
			return ((FolderBrowserDialog)dialog).SelectedPath;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DrawItemBackground(object args)
		{
			((DrawItemEventArgs)args).DrawBackground();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DrawItemFocusRectangle(object args)
		{
			((DrawItemEventArgs)args).DrawFocusRectangle();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetDrawItemIndex(object args)
		{
			return ((DrawItemEventArgs)args).Index;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetDrawItemGraphics(object args)
		{
			return ((DrawItemEventArgs)args).Graphics;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Color GetBlackColor()
		{
			return Color.Black;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Rectangle GetDrawItemBounds(object args)
		{
			return ((DrawItemEventArgs)args).Bounds;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static RectangleF ToRectangleF(Rectangle rectangle)
		{
			// Rectangle converts implicitly to RectangleF, so (1, 2, 30, 40) becomes the same
			// values as floats.
			return rectangle;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DrawTextString(object graphics, object text, object font, object brush, RectangleF layout)
		{
			((Graphics)graphics).DrawString((string)text, (Font)font, (Brush)brush, layout);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetMeasuredItemHeight(object args, int height)
		{
			((MeasureItemEventArgs)args).ItemHeight = height;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Point GetControlLocation(object control)
		{
			return ((Control)control).Location;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetDownloadInProgressText()
		{
			return Strings.DownloadInProgress;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetStopDownloadQuestionText()
		{
			return Strings.StopDownloadQuestion;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetControlAutoSize(object control, bool autoSize)
		{
			((Control)control).AutoSize = autoSize;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetControlName2(object control, object name)
		{
			((Control)control).Name = (string)name;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetControlSize(object control, Size size)
		{
			((Control)control).Size = size;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetSignInYouTubeText()
		{
			return Strings.SignInYouTube;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static SizeF MeasureTextSize(object graphics, object text, object font)
		{
			// Returns a fractional SizeF; round it up before using it as an integer control size.
			return ((Graphics)graphics).MeasureString((string)text, (Font)font);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetRestartBrowserText()
		{
			return Strings.RestartBrowser;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetRestartProgramText()
		{
			return Strings.RestartProgram;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetRePasteLinkText()
		{
			return Strings.RePasteLink;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetCloseBrowserQuestionText()
		{
			return Strings.CloseBrowserQuestion;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetFormSize(object form, Size size)
		{
			((Form)form).Size = size;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetClickedLink(object args)
		{
			return ((LinkLabelLinkClickedEventArgs)args).Link;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetLinkData(object link)
		{
			return ((LinkLabel.Link)link).LinkData;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetInstallFlashPlayerText()
		{
			return Strings.InstallFlashPlayer;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object StartProcess(object fileName, object arguments)
		{
			// Process.Start can return null when no new process is started, for example when an
			// existing process handles a document.
			return System.Diagnostics.Process.Start((string)fileName, (string)arguments);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetContactSupportText()
		{
			return Strings.ContactToSupport;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DisposeComponent(object component)
		{
			((Component)component).Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ShowDropDown(object dropDown, Point position)
		{
			((ToolStripDropDown)dropDown).Show(position);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetArrangedElementsEnumerator(object collection)
		{
			// Returns a non-generic IEnumerator, so the caller must cast each element it reads.
			return ((System.Windows.Forms.Layout.ArrangedElementCollection)collection).GetEnumerator();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetLatestFromText()
		{
			return Strings.LatestFrom;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetLatestFunnyFromText()
		{
			return Strings.LatestFunnyFrom;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetConnectionErrorText()
		{
			return CommonData.ConnectionError;
		}
	}
}
