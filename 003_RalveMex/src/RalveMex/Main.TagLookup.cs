/*
 * Fills a conversion item's tags from a recognition pass over its output file, and handles the
 * related UI and download-list steps. A lookup, started directly or through the object-typed
 * thread entry, analyzes the output file into a dictionary. It then hands the result code to
 * ProcessTagResult, which moves onto the UI thread, copies the recognized entries into the tags
 * and reports failures by code. Artwork named by URL is loaded into a picture box and saved to the
 * output folder before it is attached. Other methods find an item's tags by output file name and
 * queue, pause or keep a download item after a free-space check.
 */
using System.Runtime.CompilerServices;

namespace RalveMex
{
    /// <summary>
    ///   the converter.main portion for ralvemex
    /// </summary>
    public partial class Main : AlnoZa.AppFx.DvsMain
    {
        /// <summary>
        ///   Attempts to retrieve the tags of the track being converted.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        private void LookupTagsForItem (AlnoZa.Utils.ConversionItem item)
        {
            // Recognition needs the converted output on disk, so with no output file nothing is
            // analyzed and the getting-tags form is left open.
            if (!System.IO.File.Exists (item.OutFileName)) {
                return;
            }
            AlnoZa.RockIdHelper.DictHelper dict =
                new AlnoZa.RockIdHelper.DictHelper();
            AlnoZa.RockIdHelper.RockIdHelper helper =
                new AlnoZa.RockIdHelper.RockIdHelper();
            // Analyze fills dict as a side effect, and its int return is the code that
            // ProcessTagResult branches on.
            int result = helper.Analyze (item.OutFileName, dict);
            // silent is false here, so a nonzero code can show a message box; the getting-tags
            // form is closed only after this call returns.
            ProcessTagResult (item.Info as AlnoZa.Utils.TagsInfo, result,
                    dict, false);
            if (gettingTagsForm != null) {
                gettingTagsForm.CloseForm();
            }
        }
        /// <summary>
        ///   A wrapper to LookupTagsForItem in a thread-compatible way..
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        private void RunTagLookupThread (object item)
        {
            // The single object parameter lets this serve as a thread start routine; anything that
            // is not a ConversionItem arrives as null.
            LookupTagsForItem (item as AlnoZa.Utils.ConversionItem);
        }
        /// <summary>
        ///   Applies the recognized tags and reports a failed recognition...
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        private void ProcessTagResult (AlnoZa.Utils.TagsInfo tags,
                int result, AlnoZa.RockIdHelper.DictHelper dict, bool silent)
        {
            // Called from the lookup thread, the method re-enters itself through the synchronous
            // Invoke, so the worker waits while the tag copy and any message box run on the UI
            // thread.
            if (InvokeRequired) {
                Invoke (new TagsErrorHandler (ProcessTagResult),
                        new object[] { tags, result, dict, silent });
                return;
            }
            // Tags are applied before the code is checked, so any partial entries are kept even
            // when recognition reports a failure.
            PrepareTagsCopy (tags, dict);
            // Code 0 and silent calls stop here, with no message and no log entry.
            if (result == 0 || silent) {
                return;
            }
            // Code 1287 shows the connection-error text and returns, so it is never logged.
            if (result == 1287) {
                ShowMessageBoxWithOwner (GetAdvancedTagsForm(), GetConnectionErrorText(),
                        GetInformationText());
                return;
            }
            // Codes 1288 and 1289 skip the message box but still reach the log; any other nonzero
            // code gets both.
            if (result != 1288 && result != 1289) {
                ShowMessageBoxWithOwner (GetAdvancedTagsForm(), GetCantFindTagsText(),
                        GetInformationText());
            }
            AlnoZa.AppFx.DvsMain.Log.Error (string.Concat (
                        new object[] {
                            StringTable.Strings2.Get (14888),
                            tags.Title,
                            StringTable.Strings2.Get (14934),
                            result }));
        }
        /// <summary>
        ///   Ok.. now add tags as required...
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        private void PrepareTagsCopy (AlnoZa.Utils.TagsInfo tags,
                AlnoZa.RockIdHelper.DictHelper dict)
        {
            if (dict == null || tags == null) {
                return;
            }
            // While the advanced tags form is shown, entries go into a new TagsInfo built from the
            // item's tags, and the form is then updated from that instance rather than from the
            // item's own object.
            if (IsControlVisible (GetAdvancedTagsForm())) {
                tags = new AlnoZa.Utils.TagsInfo (tags);
            }
            CopyEntriesToTags (dict, tags);
        }
        /// <summary>
        ///   Copies the recognized entries and the artwork into the tags..
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        private void CopyEntriesToTags (AlnoZa.RockIdHelper.DictHelper dict,
                AlnoZa.Utils.TagsInfo tags)
        {
            if (dict == null) {
                return;
            }
            string artist = dict.FindEntry (AlnoZa.RockId_EXTERN.
                    RockIdEntryIds.Artist.ToString()).GetValue();
            if (!string.IsNullOrEmpty (artist)) {
                tags.Artist = artist;
            }
            string title = dict.FindEntry (AlnoZa.RockId_EXTERN.
                    RockIdEntryIds.Track.ToString()).GetValue();
            if (!string.IsNullOrEmpty (title)) {
                tags.Title = title;
            }
            string album = dict.FindEntry (AlnoZa.RockId_EXTERN.
                    RockIdEntryIds.Release.ToString()).GetValue();
            if (!string.IsNullOrEmpty (album)) {
                tags.Album = album;
            }
            string genre = dict.FindEntry (AlnoZa.RockId_EXTERN.
                    RockIdEntryIds.ReleaseGenre.ToString()).GetValue();
            if (!string.IsNullOrEmpty (genre)) {
                tags.Genre = genre;
            }
            string releaseDate = dict.FindEntry (AlnoZa.RockId_EXTERN.
                    RockIdEntryIds.ReleaseDate.ToString()).GetValue();
            if (!string.IsNullOrEmpty (releaseDate)) {
                // Text that cannot be read as a date leaves the current year in place; only the
                // year is kept, so a parsed "1999-05-01" becomes "1999".
                System.DateTime date;
                // Only the year is written. A value such as "1999-05-01" sets Year to "1999", and
                // unparsable text leaves Year unchanged.
                if (System.DateTime.TryParse (releaseDate, out date)) {
                    tags.Year = date.Year.ToString();
                }
            }
            string trackNumber = dict.FindEntry (AlnoZa.RockId_EXTERN.
                    RockIdEntryIds.TrackNumber.ToString()).GetValue();
            int track;
            // int.TryParse fails on null or non-numeric text, and zero or negative numbers are
            // also skipped. "7" sets Track to 7, while "0" leaves it unchanged.
            if (int.TryParse (trackNumber, out track) && track > 0) {
                tags.Track = track;
            }
            string artworkUrl = dict.FindEntry (AlnoZa.RockId_EXTERN.
                    RockIdEntryIds.ReleaseArtworkUrl.ToString()).GetValue();
            if (!string.IsNullOrEmpty (artworkUrl)) {
                System.Windows.Forms.PictureBox pictureBox =
                    new System.Windows.Forms.PictureBox();
                // If loading yields no image, SaveArtworkToFile returns null, File.Exists(null) is
                // false, and no artwork is attached.
                LoadPictureBox (pictureBox, artworkUrl);
                string artworkFile = SaveArtworkToFile (pictureBox.Image);
                if (System.IO.File.Exists (artworkFile)) {
                    tags.Artworks.Add (AlnoZa.Utils.ArtworkType.Original,
                            artworkFile);
                    tags.Artworks.UsableArtwork = AlnoZa.Utils.ArtworkType.
                        Original;
                    tags.ArtworkFileName = artworkFile;
                }
            }
            if (IsControlVisible (GetAdvancedTagsForm())) {
                GetAdvancedTagsForm().Update (tags);
            }
        }
        /// <summary>
        ///   Gets the tags of the item whose output file has the given name..
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        private AlnoZa.Utils.TagsInfo FindTagsByFileName (string fileName)
        {
            // For a multi-item only its sub-items are searched, and the parent's own conversion
            // item is never compared. File names match case-insensitively, and the first match
            // wins.
            foreach (AlnoZa.Utils.DliItem item in downloadView.Items) {
                AlnoZa.Utils.DliItemInfo info = item.UserData as
                    AlnoZa.Utils.DliItemInfo;
                if (item.IsMultiItem) {
                    foreach (AlnoZa.Utils.DliItem subItem in info.SubItems) {
                        AlnoZa.Utils.DliItemInfo subInfo = subItem.UserData as
                            AlnoZa.Utils.DliItemInfo;
                        if (subInfo.ConvItem != null && EqualsIgnoringCase (
                                    subInfo.ConvItem.OutFileName, fileName)) {
                            return subInfo.ConvItem.Info as
                                AlnoZa.Utils.TagsInfo;
                        }
                    }
                    continue;
                }
                if (info.ConvItem != null && EqualsIgnoringCase (
                            info.ConvItem.OutFileName, fileName)) {
                    return info.ConvItem.Info as AlnoZa.Utils.TagsInfo;
                }
            }
            // null means no listed item produces that output file.
            return null;
        }
        /// <summary>
        ///   saves the artwork under a unique file name in the output folder..
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        private string SaveArtworkToFile (System.Drawing.Image image)
        {
            if (image == null) {
                return null;
            }
            // The configured output folder is created on demand. If the existence check or the
            // creation throws, the code falls back to the folder from GetMyVideoFolderPath, which
            // is not created here.
            string folder = GetProvider().GetString (AlnoZa.AppFxApi.Defs.
                    PN.OutputFolder.ToString());
            try {
                if (!System.IO.Directory.Exists (folder)) {
                    System.IO.Directory.CreateDirectory (folder);
                }
            } catch {
                folder = AlnoZa.Utils.FileUtils.GetMyVideoFolderPath();
            }
            if (string.IsNullOrEmpty (folder)) {
                return null;
            }
            // Returns null when no usable folder exists, which tells the caller there is no
            // artwork to attach.
            if (!System.IO.Directory.Exists (folder)) {
                return null;
            }
            string fileName = (string) CombineFileAndFolder (
                    StringTable.Strings2.Get (14956), folder);
            // The base name from the string table is passed through AppendIndexToFileName, which
            // the summary describes as giving a unique name in that folder.
            fileName = AlnoZa.Utils.FileUtils.AppendIndexToFileName (fileName);
            string savedFileName;
            try {
                image.Save (fileName);
                savedFileName = fileName;
            } catch {
                savedFileName = null;
            }
            return savedFileName;
        }
        /// <summary>
        ///   Tells whether the item info can be processed; always true.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        private bool CanProcessItemInfo (AlnoZa.Utils.DliItemInfo info)
        {
            return true;
        }
        /// <summary>
        ///   Queues, pauses or keeps the item according to its state, after
        ///   checking the free disk space..
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        private void ProcessItemState (AlnoZa.Utils.DliItem item)
        {
            if (AlnoZa.AppFx.DvsMain.Log.IsDebugEnabled) {
                AlnoZa.AppFx.DvsMain.Log.Debug (
                        StringTable.Strings2.Get (14992));
            }
            ulong requiredSize;
            // HasEnoughDiskSpace reports the needed byte count through requiredSize, which the
            // message shows as a size string together with the root of the output folder.
            if (!HasEnoughDiskSpace (item, out requiredSize)) {
                System.Windows.Forms.MessageBox.Show ((string)FormatTextWithTwoArgs (
                            ComposeText (GetNotEnoughSpaceMessage(),
                                StringTable.Strings2.Get (15026),
                                StringTable.Strings2.Get (15034)),
                            AlnoZa.Utils.SysUtils.GetSizeString (requiredSize, false),
                            System.IO.Path.GetPathRoot (GetOutputFolder())),
                        GetInformationText(),
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Asterisk);
                // On insufficient space the downloads are cleared and the item is neither queued
                // nor added to pendingItems.
                ClearDownloads (null);
                return;
            }
            if (item.State == AlnoZa.Utils.DliItem.ItemState.PreReady
                    || item.State == AlnoZa.Utils.DliItem.ItemState.Ready) {
                // Ready and pre-ready items are enqueued and then queued, in that order.
                EnqueueItem (item);
                QueueItem (item, false);
            } else if (item.State == AlnoZa.Utils.DliItem.ItemState.Paused) {
                PauseDownloadingItem (item);
            }
            // Items in any other state still reach the pending list and get a progress update,
            // with no queue or pause call.
            pendingItems.Add (item);
            UpdateConversionProgress (item);
        }
    }
}
