/*
 * Handles the culture menu and automatic tagging of converted output files. ShowTagsDialog starts
 * a background thread and then shows the shared tagsForm modally. That thread runs
 * RockIdHelper.Analyze on the output file into a DictHelper, then closes tagsForm when it is done.
 * The analysis result is passed to WriteTagsWithRetry, which moves to the UI thread to copy the
 * found entries and any downloaded artwork into a TagsInfo. For some non-zero results it also
 * shows a message box, and it logs every non-zero result unless the call is an update.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using App.Native;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Controls;
using AlnoZa.DialogForms;
using AlnoZa.Presets;
using AlnoZa.TroubleShooter;
using AlnoZa.Utils;
using AlnoZa.VideoUtils;
using TagAdapter;

namespace RalveMex
{
    /// <summary>
    /// Summary description for Main.
    /// </summary>
    public partial class Main : DvsMain
    {
        #region misc

        /// <summary>
        /// check the menu item of the selected culture and uncheck the item of the current one
        /// </summary>
        /// <param name="link">culture name</param>
        private void SyncMenuChecks(string link)
        {
            // Runs on every call, even when the requested culture is already active.
            if (Log.IsTraceEnabled)
                Log.Trace(NativeInterop.GetResourceString(16826) + link);

            string match = Thread.CurrentThread.CurrentUICulture.Name;
            // Choosing the active culture again returns here, before any check mark, caption or
            // saved culture is touched.
            if (string.Equals(link, match))
                return;

            int oldIndex = -1;
            int newIndex = -1;
            // Finds the old and new items by comparing each item's Tag string with the culture
            // names, so the menu's order does not matter; if several items match, the last one
            // wins.
            for (int i = 0; i < this.formatMenu.DropDownItems.Count; i++)
            {
                if ((this.formatMenu.DropDownItems[i].Tag as string) == match)
                    oldIndex = i;
                if ((this.formatMenu.DropDownItems[i].Tag as string) == link)
                    newIndex = i;
            }

            (this.formatMenu.DropDownItems[oldIndex] as ToolStripMenuItem).Checked = false;
            (this.formatMenu.DropDownItems[newIndex] as ToolStripMenuItem).Checked = true;

            // The culture is applied and the popular captions rebuilt before it is written, so the
            // stored culture matches what the menu shows.
            this.UpdatePopularMenu(link);
            locMgr.WriteCurrentCulture();
        }

        /// <summary>
        /// Applies the culture and refreshes the captions of the trending list in the menu
        /// </summary>
        private void UpdatePopularMenu(string culture)
        {
            // Applies the culture first so the localized caption templates below are read in the
            // new language.
            locMgr.ApplyCultureForAll(culture);

            foreach (ToolStripItem mit in this.popularMenuItem.DropDownItems)
            {
                AlnoZa.Utils.MediaFormatHelper.PopularListItem tmp = mit.Tag as AlnoZa.Utils.MediaFormatHelper.PopularListItem;
                if (tmp == null)
                    continue;

                // The template depends on the item's category: LatestFunny, Latest, or a resource
                // template for any other category. The item's Title fills the template's
                // placeholder.
                mit.Text = string.Format(tmp.Category == AlnoZa.Utils.MediaFormatHelper.PopularListCategory.LatestFunny ? GetLatestFunnyFromText() : tmp.Category == AlnoZa.Utils.MediaFormatHelper.PopularListCategory.Latest ? GetLatestFromText() : NativeInterop.GetResourceString(16884), tmp.Title);
            }
        }

        private void AnalyzeConversionItem(AlnoZa.Utils.ConversionItem e)
        {
            // Runs on the worker thread; with no output file there is nothing to analyze, and
            // tagsForm is left open.
            if (!System.IO.File.Exists(e.OutFilePath))
                return;

            AlnoZa.RockIdHelper.DictHelper rockIdDictionary = new AlnoZa.RockIdHelper.DictHelper();
            int analysisResult;
            var rockIdHelper = new AlnoZa.RockIdHelper.RockIdHelper();
            // Analyze fills rockIdDictionary with the entries it finds and returns a code, where 0
            // is treated as success by WriteTagsWithRetry.
            analysisResult = rockIdHelper.Analyze(e.OutFilePath, rockIdDictionary);

            try
            {
                // Any exception from writing the tags is dropped, so the code below still closes
                // the progress form.
                this.WriteTagsWithRetry(e.Info as AlnoZa.Utils.TagsInfo, analysisResult,
                    rockIdDictionary, false);
            }
            catch (Exception)
            {
            }

            if (this.tagsForm != null)
                this.tagsForm.CloseForm();
        }

        //----------[ TAGS ]-------------------
        private void ShowTagsDialog(AlnoZa.Utils.ConversionItem e)
        {
            if (!System.IO.File.Exists(e.OutFilePath))
                return;

            // The progress form is stored in a field because the worker thread closes it when
            // analysis ends.
            this.tagsForm = new AlnoZa.DialogForms.GettingTagsForm((Form)GetAdvancedTagsForm());
            Thread thread = new Thread(new ParameterizedThreadStart(this.AnalyzeWorker));
            // The worker is started before ShowModal, since ShowModal blocks this thread until the
            // form is closed.
            thread.Start(e);

            // Only the file name, not the full path, is passed to the progress form.
            this.tagsForm.ShowModal((string)Path.GetFileName(e.OutFilePath));
        }

        private void AnalyzeWorker(object o)
        {
            Log.Debug(NativeInterop.GetResourceString(16894));
            this.AnalyzeConversionItem(o as AlnoZa.Utils.ConversionItem);
            Log.Debug(NativeInterop.GetResourceString(16952));
        }

        private void WriteTagsWithRetry(AlnoZa.Utils.TagsInfo e, int result, AlnoZa.RockIdHelper.DictHelper d, bool isUpdate)
        {
            // This method is reached from the analysis worker thread. The tags are filled on the UI
            // thread before the worker goes on to clear the entries and write the file.
            if (this.InvokeRequired)
            {
                // Invoke blocks the worker until the UI thread has run this same method with the
                // same arguments, and the return stops the worker's copy from running it a second
                // time.
                this.Invoke((Delegate)new Main.TagWriteCallback(this.WriteTagsWithRetry), new object[4]
                {
                    (object) e,
                    (object) result,
                    (object) d,
                    (object) isUpdate
                });
                return;
            }

            // Entries are copied into the tags for every result, including failures, before the
            // result is checked.
            this.PrepareTagsInfo(e, d);

            // A zero result and update calls end here, with no message box and no log.
            if (result == 0 || isUpdate)
                return;

            switch (result)
            {
                // Only this code gets the connection-error message; 1288 and 1289 show nothing,
                // and any other code shows the cannot-find-tags message. All three paths are still
                // logged below.
                case 1287:
                    ShowMessageBoxWithOwner(GetAdvancedTagsForm(), GetConnectionErrorText(), GetInformationText());
                    break;
                case 1288:
                case 1289:
                    break;
                default:
                    ShowMessageBoxWithOwner(GetAdvancedTagsForm(), GetCantFindTagsText(), GetInformationText());
                    break;
            }

            Log.Error(NativeInterop.GetResourceString(17012) + e.Title + NativeInterop.GetResourceString(17058) + result);
        }

        private void PrepareTagsInfo(AlnoZa.Utils.TagsInfo e, AlnoZa.RockIdHelper.DictHelper m)
        {
            if (m == null || e == null)
                return;

            // While the advanced tags form is open, the entries are written to a copy, so the
            // conversion item's own TagsInfo is not changed.
            if (GetAdvancedTagsForm().Visible)
                e = new AlnoZa.Utils.TagsInfo(e);

            this.FillTagsFromEntries(m, e);
        }

        //---------[ SET METADATA ]------
        private void FillTagsFromEntries(AlnoZa.RockIdHelper.DictHelper e, AlnoZa.Utils.TagsInfo m)
        {
            if (e == null)
                return;

            // Each field is overwritten only when its entry has a non-empty value, so fields the
            // analysis did not find keep their current text.
            string str1 = e.FindEntry(AlnoZa.RockId_EXTERN.RockIdEntryIds.Artist.ToString()).GetValue();
            if (!string.IsNullOrEmpty(str1))
                m.Artist = str1;

            string str2 = e.FindEntry(AlnoZa.RockId_EXTERN.RockIdEntryIds.Track.ToString()).GetValue();
            if (!string.IsNullOrEmpty(str2))
                m.Title = str2;

            string value = e.FindEntry(AlnoZa.RockId_EXTERN.RockIdEntryIds.Release.ToString()).GetValue();
            if (!string.IsNullOrEmpty(value))
                m.Album = value;

            string genre = e.FindEntry(AlnoZa.RockId_EXTERN.RockIdEntryIds.ReleaseGenre.ToString()).GetValue();
            if (!string.IsNullOrEmpty(genre))
                m.Genre = genre;

            string releaseDate = e.FindEntry(AlnoZa.RockId_EXTERN.RockIdEntryIds.ReleaseDate.ToString()).GetValue();
            if (!string.IsNullOrEmpty(releaseDate))
            {
                // Only the year of the release date is kept; text that cannot be read as a date
                // leaves the year as it is.
                DateTime timestamp;
                if (DateTime.TryParse(releaseDate, out timestamp))
                    m.Year = timestamp.Year.ToString();
            }

            // Track numbers that are not integers, or are zero or negative, are skipped; for
            // example, "07" gives 7 and "0" leaves Track unchanged.
            string s = e.FindEntry(AlnoZa.RockId_EXTERN.RockIdEntryIds.TrackNumber.ToString()).GetValue();
            int result;
            if (int.TryParse(s, out result) && result > 0)
                m.Track = result;

            string releaseArtworkUrl = e.FindEntry(AlnoZa.RockId_EXTERN.RockIdEntryIds.ReleaseArtworkUrl.ToString()).GetValue();
            if (!string.IsNullOrEmpty(releaseArtworkUrl))
            {
                PictureBox pb = new PictureBox();
                // Load downloads the image from the URL synchronously on the UI thread, because
                // this method is reached through Invoke.
                pb.Load(releaseArtworkUrl);

                string uriStr = this.SaveArtworkImage(pb.Image);
                // Artwork is recorded only when SaveArtworkImage returned a path that exists; a
                // null path fails this check.
                if (System.IO.File.Exists(uriStr))
                {
                    m.Artworks.Add(AlnoZa.Utils.ArtworkType.Original, uriStr);
                    m.Artworks.UsableArtwork = AlnoZa.Utils.ArtworkType.Original;
                    m.ArtworkFileName = uriStr;
                }
            }

            // Pushes the filled tags into the open advanced form so the user sees them.
            if (GetAdvancedTagsForm().Visible)
                GetAdvancedTagsForm().Update(m);
        }

        private AlnoZa.Utils.TagsInfo FindTagsForFile(string e)
        {
            // Returns the TagsInfo of the first conversion item, top-level or nested under a
            // multi-item, whose output path equals e exactly.
            foreach (AlnoZa.Utils.DliItem dliItem in this.downloadView.Items)
            {
                AlnoZa.Utils.DliItemInfo dliItemInfo1 = (AlnoZa.Utils.DliItemInfo)dliItem.UserData;
                if (dliItem.IsMultiItem)
                {
                    foreach (AlnoZa.Utils.DliItem subItem in dliItemInfo1.SubItems)
                    {
                        AlnoZa.Utils.DliItemInfo userData = subItem.UserData as AlnoZa.Utils.DliItemInfo;
                        if (userData.ConvItem != null && string.Equals(userData.ConvItem.OutFilePath, e))                            
                            return userData.ConvItem.Info as AlnoZa.Utils.TagsInfo;
                    }
                }
                else if (dliItemInfo1.ConvItem != null && string.Equals(dliItemInfo1.ConvItem.OutFilePath, e))
                    return dliItemInfo1.ConvItem.Info as AlnoZa.Utils.TagsInfo;
            }
            // Null when no item, or no sub-item, has that output path.
            return (AlnoZa.Utils.TagsInfo)null;
        }

        private string SaveArtworkImage(Image image)
        {
            if (image == null)
                return null;

            string folder = GetProvider().getString(AlnoZa.AppFxApi.Defs.PN.OutputFolder.ToString());
            try
            {
                // If the configured output folder cannot be created, the user's video folder is
                // used instead.
                if (!Directory.Exists(folder))
                    Directory.CreateDirectory(folder);
            }
            catch
            {
                folder = AlnoZa.Utils.FileUtils.GetMyVideoFolderPath();
            }

            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                return null;

            // The file name comes from a resource template into which the folder is formatted;
            // AppendIndexToFileName then alters that path before saving.
            string path = string.Format(NativeInterop.GetResourceString(17080), folder);
            path = AlnoZa.Utils.FileUtils.AppendIndexToFileName(path);

            try
            {
                image.Save(path);
                return path;
            }
            catch
            {
                // Any failure while saving gives null, which callers treat as no artwork.
                return null;
            }
        }

        #endregion
    }

}
