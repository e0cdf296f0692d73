/*
 * Wraps single framework and library calls in static helper methods so callers can drive WinForms
 * controls, strings, files, processes, message boxes and the shared app helpers through loosely
 * typed arguments. Each method is internal, static and marked NoInlining, so it stays a distinct
 * call, and each makes exactly one call, most after casting object parameters back to their real
 * types. A wrong type throws InvalidCastException at the cast, and null usually surfaces as a
 * NullReferenceException or as the library's own argument exception. The methods hold no fields.
 * Text getters return values from CommonData or Strings, and several other methods only forward to
 * SharedTables.
 */
namespace RalveMex
{
    #region Using Directives
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Net;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Windows.Forms;

    using AlnoZa.AppFx;
    using AlnoZa.dlhpr_extern;
    using AlnoZa.Resources;
    using AlnoZa.Utils;
    using AlnoZa.YouTubeResources;

    using DownloadHelpers;
    using DownloadQueueStorage;
    #endregion

    public partial class Main : DvsMain
    {
        #region Methods

        /// <summary>
        /// The arrow cursor is returned as object, so callers must cast it back to Cursor before
        /// assigning it to a control or to Cursor.Current.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDefaultCursor()
        {
            return Cursors.Default;
        }

        /// <summary>
        /// Assigning Height raises the control's resize and layout events, so handlers may run
        /// before this call returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlHeight(object control, int height)
        {
            ((Control)control).Height = height;
        }

        /// <summary>
        /// Top is measured from the top of the parent's client area, not from the screen.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetControlTop(object control)
        {
            return ((Control)control).Top;
        }

        /// <summary>
        /// Height is the outer height, including any border, unlike a client-area size.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetControlHeight2(object control)
        {
            return ((Control)control).Height;
        }

        /// <summary>
        /// Location is relative to the parent container, and setting it moves the control in one
        /// step instead of setting Left and Top separately.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlLocation(object control, Point location)
        {
            ((Control)control).Location = location;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetBuyJustForTemplate()
        {
            return CommonData.BuyJustFor_template;
        }

        /// <summary>
        /// The single arg fills the {0} placeholder: FormatString("Buy for {0}", "5") yields "Buy
        /// for 5". A placeholder index above 0 throws FormatException, and a null format throws
        /// ArgumentNullException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatString(object format, object arg)
        {
            return string.Format((string)format, arg);
        }

        /// <summary>
        /// Setting Visible changes the item's own flag, but reading Visible back also depends on
        /// whether the owning strip is shown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetToolStripItemVisible(object item, bool visible)
        {
            ((ToolStripItem)item).Visible = visible;
        }

        /// <summary>
        /// string.Contains compares ordinally and case-sensitively, so "Video" does not match
        /// "video"; a null value throws ArgumentNullException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringContains(object text, object value)
        {
            return ((string)text).Contains((string)value);
        }

        /// <summary>
        /// GetString looks the name up for the current UI culture and returns null when no resource
        /// has that name, so a missing key gives null rather than an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetResourceString(object resourceManager, object name)
        {
            return ((ResourceManager)resourceManager).GetString((string)name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetBestQualityText()
        {
            return CommonData.BestQuality;
        }

        /// <summary>
        /// string.Concat treats null arguments as empty, so ConcatStrings("a", null, "c") gives
        /// "ac".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatStrings(object first, object second, object third)
        {
            return string.Concat((string)first, (string)second, (string)third);
        }

        /// <summary>
        /// File.Copy is called without the overwrite flag, so it throws IOException if destination
        /// already exists; relative paths resolve against the current working directory.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CopyFile(object source, object destination)
        {
            File.Copy((string)source, (string)destination);
        }

        /// <summary>
        /// The cast to string[] selects the array overload, which joins elements in order with no
        /// separator and treats null elements as empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatStringArray(object values)
        {
            return string.Concat((string[])values);
        }

        /// <summary>
        /// For "C:\dl\clip.mp4" this returns "C:\dl"; for a root path such as "C:\" it returns
        /// null, which later string casts pass through.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetParentDirectory(object path)
        {
            return Path.GetDirectoryName((string)path);
        }

        /// <summary>
        /// For "C:\dl\clip.mp4" this returns "clip"; only the last extension is removed, so
        /// "a.tar.gz" gives "a.tar".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetBaseName(object path)
        {
            return Path.GetFileNameWithoutExtension((string)path);
        }

        /// <summary>
        /// The result keeps its leading period, ".mp4" for "clip.mp4", and is an empty string when
        /// the name has no extension.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFileExtension(object path)
        {
            return Path.GetExtension((string)path);
        }

        /// <summary>
        /// File.Move throws IOException when destination already exists, so callers must delete or
        /// rename the target first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void MoveFile(object source, object destination)
        {
            File.Move((string)source, (string)destination);
        }

        /// <summary>
        /// AppendAllText creates the file if it is missing and adds the text as is, without a
        /// trailing newline, so callers supply their own line breaks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AppendTextToFile(object path, object text)
        {
            File.AppendAllText((string)path, (string)text);
        }

        /// <summary>
        /// The returned Process is IDisposable and is not disposed here, so that responsibility
        /// passes to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCurrentProcessInfo()
        {
            return Process.GetCurrentProcess();
        }

        /// <summary>
        /// WorkingSet64 is physical memory in bytes. Process caches such values, so a Process
        /// object that is kept and reused reports old numbers until Refresh is called on it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static long GetWorkingSetBytes(object process)
        {
            return ((Process)process).WorkingSet64;
        }

        /// <summary>
        /// Casting args to object[] binds it as the params array, so {0} and {1} map to its first
        /// and second elements; without the cast the whole array would fill {0} alone.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatWithArray(object format, object args)
        {
            return string.Format((string)format, (object[])args);
        }

        /// <summary>
        /// Returns the last path segment with its extension, "clip.mp4" for "C:\dl\clip.mp4".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFileNameOnly(object path)
        {
            return Path.GetFileName((string)path);
        }

        /// <summary>
        /// AppendFormat changes the builder in place and returns that same instance, which lets
        /// calls be chained.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AppendFormatToBuilder(object builder, object format, object arg)
        {
            return ((StringBuilder)builder).AppendFormat((string)format, arg);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetInformationText()
        {
            return CommonData.Information;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetUnsupportedFilesMessage()
        {
            return Strings.UnsupportedFilesByiTunesExist;
        }

        /// <summary>
        /// Application.Exit asks every message loop to end and closes forms after their closing
        /// handlers run; it returns to the caller instead of ending the process at once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ExitApplication()
        {
            Application.Exit();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAgeVerificationPrompt()
        {
            return Strings.ThisVideoRequiresAgeVerificationDoItNow;
        }

        /// <summary>
        /// Passing an owner makes the box modal to that window; text and caption are cast to string
        /// before display.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DialogResult ShowOwnedMessageBox(object owner, object text, object caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show((IWin32Window)owner, (string)text, (string)caption, buttons, icon);
        }

        /// <summary>
        /// Blocks the calling thread for the whole interval, and on the UI thread the window stops
        /// repainting until it ends; 0 only gives up the rest of the time slice.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SleepThread(int milliseconds)
        {
            System.Threading.Thread.Sleep(milliseconds);
        }

        /// <summary>
        /// Tag is a free object slot on the timer and does not affect its interval or whether it is
        /// enabled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTimerTag(object timer, object tag)
        {
            ((System.Windows.Forms.Timer)timer).Tag = tag;
        }

        /// <summary>
        /// Forwards the value to SharedTables.ConvertCode and returns its result unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConvertUIntToObject(uint value)
        {
            return SharedTables.ConvertCode(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetNoVideoToDownloadMessage()
        {
            return Strings.NoVideoToDownload;
        }

        /// <summary>
        /// Only forwards item, code and message to SharedTables.SetItemErrorStatus.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SendWithOffset(object item, ulong code, object message)
        {
            SharedTables.SetItemErrorStatus(item, code, message);
        }

        /// <summary>
        /// Reads the same Top property as GetControlTop.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetControlTopEdge(object control)
        {
            return ((Control)control).Top;
        }

        /// <summary>
        /// ClientSize excludes the title bar and borders, so it is the area left for child
        /// controls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Size GetFormClientSize(object form)
        {
            return ((Form)form).ClientSize;
        }

        /// <summary>
        /// Left plus Width gives the right edge: Left 10 and Width 200 put it at 210, the same
        /// value as Control.Right.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetControlLeft2(object control)
        {
            return ((Control)control).Left;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetControlWidth(object control)
        {
            return ((Control)control).Width;
        }

        /// <summary>
        /// Each element is turned into text with ToString and null elements become empty, so { "v",
        /// 2, null } gives "v2".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatObjects(object values)
        {
            return string.Concat((object[])values);
        }

        /// <summary>
        /// GetTempPath returns a path that ends in a directory separator, so a file name can be
        /// appended directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTempFolderPath()
        {
            return Path.GetTempPath();
        }

        /// <summary>
        /// Save with only a path takes the format from the image itself, not from the extension in
        /// path.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SaveImage(object image, object path)
        {
            ((Image)image).Save((string)path);
        }

        /// <summary>
        /// Returns the same builder for chaining; appending a null string adds nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AppendToBuilder(object builder, object text)
        {
            return ((StringBuilder)builder).Append((string)text);
        }

        /// <summary>
        /// Length 0 clears the builder; a smaller length truncates the text, and a larger one pads
        /// it with '\0' characters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetBuilderLength(object builder, int length)
        {
            ((StringBuilder)builder).Length = length;
        }

        /// <summary>
        /// A capacity below the current Length throws ArgumentOutOfRangeException, so shrink with
        /// SetBuilderLength first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetBuilderCapacity(object builder, int capacity)
        {
            ((StringBuilder)builder).Capacity = capacity;
        }

        /// <summary>
        /// Trim removes only leading and trailing whitespace; spaces inside the text stay.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object TrimString(object text)
        {
            return ((string)text).Trim();
        }

        /// <summary>
        /// DefaultWebProxy is process-wide and applies to WebRequest objects created afterward;
        /// null means requests use no proxy.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDefaultWebProxy(object proxy)
        {
            WebRequest.DefaultWebProxy = (IWebProxy)proxy;
        }

        /// <summary>
        /// Convert.ToBoolean returns false for null, parses "True" or "false" case-insensitively,
        /// treats nonzero numbers as true and throws FormatException for other text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ConvertToBool(object value)
        {
            return Convert.ToBoolean(value);
        }

        /// <summary>
        /// Convert.ToString returns an empty string for null and otherwise formats the value with
        /// the current culture.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConvertToText(object value)
        {
            return Convert.ToString(value);
        }

        /// <summary>
        /// Like FormatWithArray, the cast to object[] spreads args over {0}, {1} and onward, but
        /// the result is appended to the builder.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AppendFormattedToBuilder(object builder, object format, object args)
        {
            return ((StringBuilder)builder).AppendFormat((string)format, (object[])args);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetNoVideoSelectedMessage()
        {
            return Strings.NoVideoSelected;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSelectVideosPrompt()
        {
            return Strings.SelectVideosToDownload;
        }

        /// <summary>
        /// first fills {0} and second fills {1}; a format naming {2} or higher throws
        /// FormatException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatMessage(object format, object first, object second)
        {
            return string.Format((string)format, first, second);
        }

        /// <summary>
        /// The cast needs an ICollection&lt;DliItem&gt;, so a List&lt;DliItem&gt; or DliItem[]
        /// works and any other collection type throws InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetDliItemCount2(object items)
        {
            return ((ICollection<DliItem>)items).Count;
        }

        /// <summary>
        /// Process.Start can return null when no new process is started, for example when shell
        /// execution hands the target to an instance that is already running.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object StartProcess2(object startInfo)
        {
            return Process.Start((ProcessStartInfo)startInfo);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetControlFont(object control)
        {
            return ((Control)control).Font;
        }

        /// <summary>
        /// Child controls that do not set their own Font take on the new font as well.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlFont(object control, object font)
        {
            ((Control)control).Font = (Font)font;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAdFreeVersionsMessage()
        {
            return CommonData.AdFreeVersionsAreForPremium;
        }

        /// <summary>
        /// With no owner, the box is not tied to any particular window.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DialogResult ShowMessageWithButtons(object text, object caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show((string)text, (string)caption, buttons, icon);
        }

        /// <summary>
        /// EndsWith(string) is culture-sensitive and case-sensitive, so checking "clip.MP4" for
        /// ".mp4" returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool EndsWithText(object text, object value)
        {
            return ((string)text).EndsWith((string)value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetNoValidUrlsMessage()
        {
            return Strings.NoValidUrlsInClipboard;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetConfirmCaption()
        {
            return CommonData.Confirm;
        }

        /// <summary>
        /// Returns SharedTables.IsKnownUrl's answer unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ValidateWithHelper(object url)
        {
            return SharedTables.IsKnownUrl(url);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetStringLength(object text)
        {
            return ((string)text).Length;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int MinInt(int first, int second)
        {
            return Math.Min(first, second);
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException unless start plus length fits within the text.
        /// Clamping with MinInt avoids this: for a 5-character text, SubstringRange(text, 0,
        /// MinInt(5, 100)) returns the whole string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SubstringRange(object text, int start, int length)
        {
            return ((string)text).Substring(start, length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTooManyVideosMessage()
        {
            return Strings.TooManyVideos;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetChooseVideosPrompt()
        {
            return Strings.ChooseSpecificVideosPlaylistsToDownload;
        }

        /// <summary>
        /// first, second and third fill {0}, {1} and {2} in that order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatMessageWithValues(object format, object first, object second, object third)
        {
            return string.Format((string)format, first, second, third);
        }

        /// <summary>
        /// Shows the text with no caption and a single OK button.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DialogResult ShowMessage(object text)
        {
            return MessageBox.Show((string)text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetUseCookiesMessage()
        {
            return Strings.UseCookiesWillBeEnabled;
        }

        /// <summary>
        /// Uses string equality, which is ordinal and case-sensitive: two nulls count as equal,
        /// while null and "" count as different.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsStringDifferent(object first, object second)
        {
            return (string)first != (string)second;
        }

        /// <summary>
        /// Returns SharedTables.IsSupportedUrlType's answer for the given UrlType.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsSupportedUrlType(UrlType urlType)
        {
            return SharedTables.IsSupportedUrlType(urlType);
        }

        /// <summary>
        /// GC.Collect forces a blocking collection of all generations and can pause every managed
        /// thread while it runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunGarbageCollection()
        {
            GC.Collect();
        }

        /// <summary>
        /// Returns -1 when the character is absent; for "a\b\c" and '\' it returns 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int LastIndexOfChar(object text, char value)
        {
            return ((string)text).LastIndexOf(value);
        }

        /// <summary>
        /// IndexOf(string) is culture-sensitive and returns -1 when value is absent and 0 when
        /// value is empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int IndexOfText(object text, object value)
        {
            return ((string)text).IndexOf((string)value);
        }

        /// <summary>
        /// Returns SharedTables.CalculateProgress's result for the item and flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static float GetHelperFloat(object item, bool flag)
        {
            return SharedTables.CalculateProgress(item, flag);
        }

        /// <summary>
        /// The search starts at start. A start equal to the text length is allowed and finds
        /// nothing, but a larger start throws ArgumentOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int IndexOfTextFrom(object text, object value, int start)
        {
            return ((string)text).IndexOf((string)value, start);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetConversionErrorMessage()
        {
            return Strings.ConversionError;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDownloadingErrorMessage()
        {
            return Strings.DownloadingError;
        }

        /// <summary>
        /// StartsWith(string) is culture-sensitive and case-sensitive; a null value throws
        /// ArgumentNullException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StartsWithText(object text, object value)
        {
            return ((string)text).StartsWith((string)value);
        }

        /// <summary>
        /// WaitOne returns true if the handle is signaled within the time and false on timeout; -1
        /// waits indefinitely and 0 only tests the current state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool WaitForHandle(object handle, int milliseconds)
        {
            return ((System.Threading.WaitHandle)handle).WaitOne(milliseconds);
        }

        /// <summary>
        /// Only passes the item to SharedTables.FetchThumbnail.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DisposeHelperItem(object item)
        {
            SharedTables.FetchThumbnail(item);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPlaylistText()
        {
            return CommonData.Playlist;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetVideoText()
        {
            return CommonData.Video;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetVideoPartOfPlaylistMessage()
        {
            return Strings.VideoMaybePartOfPlaylist;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDontAskAgainEnableText()
        {
            return CommonData.DontAskAgain_EnableInOptions;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetReDownloadUrlMessage()
        {
            return Strings.ReDownloadUrl;
        }

        /// <summary>
        /// Returns SharedTables.FormatFileSize's result for the byte count and flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHelperObject(ulong size, bool flag)
        {
            return SharedTables.FormatFileSize(size, flag);
        }

        /// <summary>
        /// Returns SharedTables.GetPresetResolutionCode's result for the preset.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetHelperInt(object preset)
        {
            return SharedTables.GetPresetResolutionCode(preset);
        }

        /// <summary>
        /// Passes the item to SharedTables.CloseHelperObject.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CloseHelperObject(object item)
        {
            SharedTables.CloseHelperObject(item);
        }

        /// <summary>
        /// Assigns the store's CurrentItem, replacing any earlier value rather than adding to a
        /// collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddDliItem(object store, object item)
        {
            ((QueueStore)store).CurrentItem = (DliItem)item;
        }

        /// <summary>
        /// Returns the store's single CurrentItem property as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDliItems(object store)
        {
            return ((QueueStore)store).CurrentItem;
        }

        /// <summary>
        /// ReleaseMutex throws ApplicationException when the calling thread does not own the mutex,
        /// so it must run on the thread that acquired it, once for each acquisition.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ReleaseMutexHandle(object mutex)
        {
            ((System.Threading.Mutex)mutex).ReleaseMutex();
        }

        #endregion
    } // end - class
} // end - namespace
