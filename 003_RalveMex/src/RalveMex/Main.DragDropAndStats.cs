/*
 * Main-form handlers for drag and drop, the tag-scanning and update threads, the banner layout,
 * the tray restore and usage statistics. The paused and closing flags are read and written under
 * syncRoot, so worker threads and UI handlers see consistent values. The tag-scanning thread
 * analyzes each downloaded file, passes the result to tag processing, closes the progress form and
 * then starts conversion. Statistics reports go through IsStatsReady, so they are dropped until
 * InitializeStats has created and initialized the manager; StatMgr failures are logged instead of
 * thrown.
 */
namespace RalveMex
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using AlnoZa.AppFx;
    using AlnoZa.Controls;
    using AlnoZa.DialogForms;
    using AlnoZa.RockIdHelper;
    using AlnoZa.SlibPinv;
    using AlnoZa.Utils;
    using AlnoZa.AppFxApi;
    using DownloadHelpers;

    public partial class Main : DvsMain
    {
        #region Methods
        #region Private

        /// <summary>
        /// Guarded by syncRoot because the flag is shared between the UI thread and background
        /// threads; the getter copies the value inside the lock and returns it after releasing.
        /// </summary>
        private bool IsPaused
        {
            get
            {
                bool res;
                lock(syncRoot)
                {
                    res = isPaused;
                }
                return res;
            }
            set
            {
                lock(syncRoot)
                {
                    isPaused = value;
                }
            }
        }

        private bool IsClosing
        {
            get
            {
                bool res;
                lock(syncRoot)
                {
                    res = isClosing;
                }
                return res;
            }
            set
            {
                lock(syncRoot)
                {
                    isClosing = value;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void getDLIMediaInfo_ThreadStart(Object e)
        {
            // The thread start argument arrives as object, so anything that is not an
            // IList<DliItem> becomes null here.
            IList<DliItem> items = e as IList<DliItem>;

            if (items == null)
            {
                ConvertSelectedItems(items);
                return;
            }

            RockIdHelper rih = new RockIdHelper();
            int coverSrc;
            DictHelper mDictHelper = new DictHelper();

            // Items whose output file is not on disk are skipped, so they get no tags but are
            // still passed to conversion at the end.
            foreach (DliItem item in items)
            {
                String fileName = ((DliItemInfo)item.UserData).OutputFileNameAfterDownloading;
                if (!File.Exists(fileName))
                    continue;

                // Shows the scanned file name without its directory in the progress form.
                gettingTagsForm.SetScannedFileName(Path.GetFileName(fileName));
                // Analyze fills mDictHelper with the tags it finds and returns a cover-source
                // code, which is passed unchanged to ProcessTagResult along with the tags.
                coverSrc = rih.Analyze(fileName, mDictHelper);
                ProcessTagResult(((DliItemInfo)item.UserData).ConvItem.Info as TagsInfo, coverSrc, mDictHelper, true);
                // One DictHelper is reused for every file, so clearing it here keeps one file's
                // tags from leaking into the next.
                mDictHelper.Clear();
            }

            // The progress form is closed before conversion starts, and only if it exists and is
            // still visible.
            if (gettingTagsForm != null && gettingTagsForm.Visible)
                gettingTagsForm.CloseForm();

            ConvertSelectedItems(items);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartWorkerThread(Object sender, EventArgs e)
        {
            // Only one update check runs at a time; a click while the previous thread is alive
            // does nothing.
            if (backgroundThread.IsAlive)
                return;

            // The true argument is handed to CheckForUpdates as its thread parameter.
            backgroundThread = new Thread(new ParameterizedThreadStart(CheckForUpdates));
            backgroundThread.Start(true);            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            String url;

            // For this program ID the link opens the secondary host instead of the string-table
            // URL.
            if (Programs.GetProgramID(Id) == Programs.ID.FreeDailymotionDownload)
            {
                // A non-zero result from OpenUrlInBrowser is treated as failure and only logged;
                // the user gets no message.
                if (NetUtils.OpenUrlInBrowser(SharedTables.SecondaryHost) != 0)
                    Log.Error(String.Concat(StringTable.Strings2.GetString(27098), SharedTables.SecondaryHost, StringTable.Strings2.GetString(27140)));
                return;
            }

            url = StringTable.Strings2.GetString(27168);
            if (NetUtils.OpenUrlInBrowser(url) != 0)
            {
                Log.Error(String.Concat(StringTable.Strings2.GetString(27252), url, StringTable.Strings2.GetString(27294)));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IList<MediaFormatHelper.PopularListItem> GetPopularListItems()
        {
            List<MediaFormatHelper.PopularListItem> l = new List<MediaFormatHelper.PopularListItem>();

            // The Tag of each popular-menu entry carries its list item; separators and untagged
            // entries are skipped, so the result follows menu order without them.
            foreach (ToolStripItem ti in popularMenuItem.DropDownItems)
            {
                if (ti is ToolStripSeparator)
                    continue;

                if (ti.Tag == null)
                    continue;

                l.Add(ti.Tag as MediaFormatHelper.PopularListItem);
            }

            return l;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDragEnter(object sender, DragEventArgs e)
        {
            // The copy effect is offered for any dragged data; the check of what was dropped is
            // left to HandleDragDrop.
            e.Effect = DragDropEffects.Copy;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDragDrop(object sender, DragEventArgs e)
        {
            HandleDragDrop(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPremiumMouseMove(object sender, MouseEventArgs e)
        {
            // Mouse moves are forwarded only while the premium panel exists and is shown.
            if (premiumSubscription != null)
            {
                if (premiumSubscription.Visible)
                {
                    premiumSubscription.OnMouseMove();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateBannerLayout(object sender, EventArgs e)
        {
            if (webBanner != null && webBanner.Visible)
            {
                // The banner and the download view share a fixed total height. Example: view 400
                // and banner 100 give 500; if the banner becomes 60, the view is set to 440.
                int totalHeight = downloadView.Height + webBanner.Height;
                int bannerNewHeight = 0;
                String url = GetUrlForBanner(out bannerNewHeight);
                webBanner.UpdateBanner(url, bannerNewHeight);
                // Places the banner directly above the header label, using the banner height as it
                // is after UpdateBanner.
                webBanner.Location = new Point(0, headerLabel.Top - webBanner.Height);
                downloadView.Height = totalHeight - webBanner.Height;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleFormLoad(object sender, EventArgs e)
        {
            ClearBusyAndReload(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleRestoreClick(object sender, MouseEventArgs e)
        {
            // Only a left click restores the window; Show comes first so a hidden form is made
            // visible before its state is set to Normal.
            if (e.Button == MouseButtons.Left)
            {
                Show();
                WindowState = FormWindowState.Normal;
            }
        }
        #endregion
        #region HttpHitsHelperExtAppConnSupport

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsStatsReady()
        {
            // Reports need a created and initialized manager and, as well, the paused flag set; if
            // any of these is missing the report methods return without doing anything.
            return (statManager != null && statManager.isInitialized() && IsPaused);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool InitializeStats()
        {
            try
            {
                // The manager is created on first use and initialized only once, so repeated calls
                // are cheap and return true.
                if (statManager == null)
                    statManager = new StatMgr();

                if (!statManager.isInitialized())
                    statManager.initialize();

                return true;
            }
            catch (StatMgrException x)
            {
                // StatMgrException carries system and custom error codes, which are logged with
                // the full exception text.
                if (Log.IsErrorEnabled)
                    Log.Error(String.Concat(new String[] { "::tryToPerform..StatMgrException|SystemError: ", x.SystemError.ToString()
															,"|CustomError: ", x.CustomError.ToString()
															,"|Exception: ", x.ToString()
														}));
                return (false);
            }
            catch (Exception x)
            {
                if (Log.IsErrorEnabled)
                    Log.Error(String.Concat("::tryToPerform..Exception|Exception:", x.ToString()));
            }
            // Reached only after a general exception, since the try block and the StatMgrException
            // handler both return.
            return (false);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReportMediaItemAddedWithSize(int iOpId, long lItems)
        {
            // Report failures are logged and swallowed so that statistics problems never interrupt
            // the caller.
            if (!IsStatsReady())
                return;
            try
            {
                statManager.onMediaItemAdded(iOpId, lItems);
            }
            catch (StatMgrException x)
            {
                if (Log.IsErrorEnabled)
                    Log.Error(String.Concat(new String[] { "::mediaItemDialogStarted..StatMgrException|SystemError: ", x.SystemError.ToString()
															,"|CustomError: ", x.CustomError.ToString()
															,"|Exception: ", x.ToString()
														}));
            }
            catch (Exception x)
            {
                if (Log.IsErrorEnabled)
                    Log.Error(String.Concat("::mediaItemDialogStarted..Exception|Exception:", x.ToString()));
            }
        }

        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReportMediaItemAddedWithName(int iOpId, String szDt)
        {
            if (!IsStatsReady())
                return;
            // While the form is not closing, a plain item-added report for the same operation is
            // sent before the named one.
            if (!IsClosing)
                ReportMediaItemAdded(iOpId);
            try
            {
                statManager.onMediaItemAdded(iOpId, szDt);
            }
            catch (StatMgrException x)
            {
                if (Log.IsErrorEnabled)
                    Log.Error(String.Concat(new String[] { "::mediaItemDialogStarted..StatMgrException|SystemError: ", x.SystemError.ToString()
															,"|CustomError: ", x.CustomError.ToString()
															,"|Exception: ", x.ToString()
														}));
            }
            catch (Exception x)
            {
                if (Log.IsErrorEnabled)
                    Log.Error(String.Concat("::mediaItemDialogStarted..Exception|Exception:", x.ToString()));
            }
        }

        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReportMediaItemAddedWithDetails(int iOpId, long lItems, String szDt)
        {
            if (!IsStatsReady())
                return;
            // While the form is not closing, the size report goes first; it runs its own readiness
            // check and error handling.
            if (!IsClosing)
                ReportMediaItemAddedWithSize(iOpId, lItems);
            try
            {
                // The details report sends only the operation ID and string here; the count is
                // passed in the size report above.
                statManager.onMediaItemAdded(iOpId, szDt);
            }
            catch (StatMgrException x)
            {
                if (Log.IsErrorEnabled)
                    Log.Error(String.Concat(new String[] { "::mediaItemDialogStarted..StatMgrException|SystemError: ", x.SystemError.ToString()
															,"|CustomError: ", x.CustomError.ToString()
															,"|Exception: ", x.ToString()
														}));
            }
            catch (Exception x)
            {
                if (Log.IsErrorEnabled)
                    Log.Error(String.Concat("::mediaItemDialogStarted..Exception|Exception:", x.ToString()));
            }
        }
        #endregion
        #endregion
    }
}
