/*
 * Covers the main window's Options menus and several command handlers: exporting the download
 * queue to a text file, building the language and preset menus, keeping menu items enabled and
 * checked, opening a web page, launching report tools, and running tag analysis on finished
 * downloads. The position of the chosen item in the preset menu is saved as the
 * DesiredVideoQuality preference, and the menu-opening handler reads that index back to place the
 * check mark. Tagging is split across two threads: StartTagging collects the finished items and
 * starts AnalyzeTagsWorker on a new thread, then shows the progress form modally; the worker
 * closes that form and hands the same list to ConvertItemsWorker.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Resources;
using System.Diagnostics;
using System.Threading;
using System.Reflection;
using System.IO;
using System.Runtime.CompilerServices;
using AlnoZa.Utils;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.DialogForms;
using AlnoZa.Controls;
using AlnoZa.Presets;
using AlnoZa.Resources;
using AlnoZa.RockIdHelper;
using App.Native;

namespace RalveMex
{
    public partial class Main : DvsMain
    {            
        #region Methods



        [MethodImpl(MethodImplOptions.NoInlining)]
        void ExportUrlsToFile()
        {
            // Nothing is written unless the save dialog returns OK; cancelling leaves no file
            // behind.
            if(ShowDialogWithOwner(saveDialog, this) != DialogResult.OK)
                return;

            StringBuilder sb = new StringBuilder();

            // The item names come first, then each queued item's Url. Each entry is added through
            // a format string read from resources.
            foreach(String Url in downloadQueue.GetItemNames())
                AppendFormattedText(sb, NativeInterop.GetResourceString(25538), Url);


            // export dli
            {
                foreach(DliItem Url in downloadQueue.Items)
                    AppendFormattedText(sb, NativeInterop.GetResourceString(25552), Url.Url);
            }

            // The whole text is built in memory first, and the file is only opened once everything
            // is collected.
            StreamWriter sw = new StreamWriter((string)GetSelectedFileName(saveDialog));
            WriteText(sw, sb.ToString());
            CloseWriter(sw);

            // The builder's length and capacity are both set to zero after writing, which releases
            // the buffered text.
            SetStringBuilderLength(sb, 0);
            SetStringBuilderCapacity(sb, 0);
        }
            [MethodImpl(MethodImplOptions.NoInlining)]
            void UpdateMenuStates(object e, EventArgs m)
            {
                // Cancel is enabled only when it is visible and at least one row in the view is
                // selected. Start also requires a non-empty queue and a true result from
                // CanStartTask.
                SetToolStripItemEnabled(cancelMenuItem, IsToolStripItemVisible(cancelMenuItem) && GetDliCollectionCount(downloadView.SelectedItems) > 0);
                SetToolStripItemEnabled(startMenuItem2, IsToolStripItemVisible(startMenuItem2) && GetDliItemCount(downloadQueue.Items) > 0 && CanStartTask(downloadQueue));
            }


            [MethodImpl(MethodImplOptions.NoInlining)]
            void OnPresetMenuItemClick(object e, EventArgs m)
            {
                // The Tag holds the culture name that BuildLanguageMenu stored on the item.
                string s = (e as ToolStripMenuItem).Tag as string;
                SyncMenuChecks(s);
            }

            /// <summary>
            /// Fills the language menu: the culture the program runs in and the languages of the suite's site, the
            /// culture name in each item's Tag; the current one is checked.
            /// </summary>
            void BuildLanguageMenu()
            {
                List<string> cultures = new List<string>(LocaleUtils.CulturesSupportedOnSite);
                // The running culture is added at the front if the site list does not contain it,
                // so the current language always appears and can be checked.
                if (!cultures.Contains(locMgr.CurrentCulture))
                    cultures.Insert(0, locMgr.CurrentCulture);
                foreach (string culture in cultures)
                {
                    // Each item shows the culture's native name and keeps the raw culture name in
                    // its Tag.
                    ToolStripMenuItem item = new ToolStripMenuItem(new System.Globalization.CultureInfo(culture).NativeName);
                    item.Tag = culture;
                    item.Checked = culture == locMgr.CurrentCulture;
                    item.Click += OnPresetMenuItemClick;
                    formatMenu.DropDownItems.Add(item);
                }
            }


        [MethodImpl(MethodImplOptions.NoInlining)]
        ToolStripMenuItem BuildPresetsMenu()
        {
            this.bestAudioMenuItem = new ToolStripMenuItem((string)GetSetDefaultFormatText());

            bestAudioMenuItem.DropDownItemClicked += new ToolStripItemClickedEventHandler(OnPresetSubItemClicked);
            AddDropDownOpeningHandler(bestAudioMenuItem, new EventHandler(OnPresetsMenuOpening));

            // Preset names are looked up in a resource set from the assembly that contains
            // CommonData.
            ResourceManager rm = new ResourceManager(NativeInterop.GetResourceString(25566), typeof(CommonData).Assembly);

            foreach(Preset pr in this.presetCollection.Presets)
            {
                // The localized name is used when the lookup gives a non-empty string; otherwise
                // the preset's own name is shown. The menu order follows the collection order, so
                // an item's index matches the index that is stored as the preference.
                ToolStripItem ti = bestAudioMenuItem.DropDownItems.Add(String.IsNullOrEmpty((string)GetResourceString(rm, pr.Name)) ? pr.Name : (string)GetResourceString(rm, pr.Name));

                // The Preset object in the Tag is read again when the menu opens, to check its
                // VideoHeight.
                ti.Tag = pr;
            }

            return bestAudioMenuItem;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        ToolStripMenuItem CreateExtraMenuItem()
        {
            bestVideoMenuItem = new ToolStripMenuItem((string)GetShowAllFormatsText());

            AddClickHandler(bestVideoMenuItem, new EventHandler(OnShowAllFormatsClick));
            return bestVideoMenuItem;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnPresetsMenuOpening(object e, EventArgs m)
        {
            int iv = 0;

            // An item is disabled only in this case: the program ID is that one enum value, the
            // preset has a VideoHeight of 0, and the combo box has a selected index above 0. If
            // any one of these is false, the item stays enabled.
            foreach(ToolStripItem tsi in bestAudioMenuItem.DropDownItems)
                SetToolStripItemEnabled(tsi, AlnoZa.Utils.Programs.GetProgramID(Id) != Programs.ID.FreeYTVDownloaderClassic || (tsi.Tag as Preset).VideoHeight != 0 || !(GetSelectedIndex(presetComboBox) > 0));

            // All check marks are cleared first, so at most one item ends up checked.
            foreach(Object tsi in bestAudioMenuItem.DropDownItems)
                if(tsi is ToolStripMenuItem)
                    (tsi as ToolStripMenuItem).Checked = false;

            iv = GetProvider().getInt(Defs.PN.DesiredVideoQuality.ToString());

            // If the stored index is not below the item count, for example 5 with 4 items, no item
            // is checked.
            if(iv < bestAudioMenuItem.DropDownItems.Count)
                (bestAudioMenuItem.DropDownItems[iv] as ToolStripMenuItem).Checked = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnPresetSubItemClicked(object e, ToolStripItemClickedEventArgs m)
        {
            // Clicking the item that is already checked changes nothing and does not queue
            // anything again.
            if(IsMenuItemChecked(m.ClickedItem as ToolStripMenuItem))
            {
                return;
            }

            // The index of the clicked item is saved as the preference before SelectDefaultPreset
            // and QueueItemsForDownload run.
            GetProvider().set(Defs.PN.DesiredVideoQuality.ToString(), (object)GetToolStripItemIndex(bestAudioMenuItem.DropDownItems, m.ClickedItem));
            SelectDefaultPreset();
            QueueItemsForDownload();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OpenWebsite(object e, EventArgs m)
        {
            string Url;

            Url = NativeInterop.GetResourceString(25636);

            // A non-zero result from opening the browser is treated as failure and logged together
            // with the URL.
            if(AlnoZa.Utils.NetUtils.OpenUrlInBrowser(Url) != 0)
                DvsMain.Log.Error((string)ConcatThreeStrings(NativeInterop.GetResourceString(25712), Url, NativeInterop.GetResourceString(25754)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnRunLogReportClick(object e, EventArgs m)
        {
            Functions.RunLogReport();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnSystemReportClick(object e, EventArgs m)
        {
            // The window is closed and the application exit is requested before the report tool is
            // launched.
            CloseForm(this);
            ExitApplication();
            Functions.LaunchTool(Programs.ToolID.DVSSysReport, NativeInterop.GetResourceString(25782), false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void StartTagging(object e, EventArgs m)
        {
            IList<DliItem> il = new List<DliItem>();

            foreach(DliItem Item in downloadView.Items)
            {
                // A multi-item with sub-items contributes only its completed sub-items and never
                // itself. Any other item is added when it is completed.
                if(Item.IsMultiItem && Item.UserData != null && GetDliItemCount((Item.UserData as DliItemInfo).SubItems) != 0)
                {
                    foreach(DliItem iter in (Item.UserData as DliItemInfo).SubItems)
                    {
                        if(iter.State == AlnoZa.Utils.DliItem.ItemState.Completed)
                            il.Add(iter);
                    }

                    continue;
                }

                if(Item.State == AlnoZa.Utils.DliItem.ItemState.Completed)
                    il.Add(Item);
            }

            if(GetDliCollectionCount(il) > 0)
            {
                // The form is created before the thread starts, because the worker reports
                // progress to it and closes it.
                tagsForm = new AlnoZa.DialogForms.GettingTagsForm(this);
                tagsForm.IsAutoClosing = true;

                Thread th = new Thread(new ParameterizedThreadStart(AnalyzeTagsWorker));
                // The thread is started first, because ShowModal blocks this thread until the form
                // closes.
                StartThread(th, il);

                //И сразу же покажем.
                tagsForm.ShowModal(il[0].Title);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ShowPopularListConfig(object e, EventArgs m)
        {
            IList<MediaFormatHelper.PopularListItem> items = GetPopularItems();

            popularListForm = new ConfigurePopularListForm(this);
            popularListForm.ResetToDefaultClick += new VoidDelegate(RefreshPopularList);
            items = popularListForm.ShowModal(items);

            PopulatePopularMenu(items);
            downloadQueue.PopularItems = (List<MediaFormatHelper.PopularListItem>)items;
            ReloadTaskState(downloadQueue);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ConfigureHistoryTimer()
        {
            // Index 1 is used when no preference is stored.
            int index = GetProvider().get<int>(PreferenceKeys.ClearHistoryIndex.ToString(), 1);
            long interval;

            switch(index)
            {
                case 0:
                    interval = oneDayMilliseconds;
                    break;
                case 1:
                    interval = DefaultClearHistoryInterval;
                    break;
                // Any index other than 0 or 1 selects the 20-day interval.
                default:
                    interval = V20DaysClearHistoryInterval;
                    break;
            }

            // Timer.Interval takes an int, so the long value is narrowed here.
            clearHistoryTimer.Interval = (int)interval;
            clearHistoryTimer.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnHistoryTimerTick(object e, EventArgs m)
        {
            ClearHistory();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void AnalyzeTagsWorker(object e)
        {
            DvsMain.Log.Debug(NativeInterop.GetResourceString(25798));

            IList<DliItem> il = e as IList<DliItem>;

            if(il != null)
            {
                DictHelper dh = new DictHelper();
                RockIdHelper rh = new RockIdHelper();

                foreach(DliItem item in il)
                {
                    DliItemInfo info = item.UserData as DliItemInfo;
                    // The converted output is preferred. If that file does not exist, the
                    // downloaded file is used, and the item is skipped when neither exists.
                    string fileName = FileExists(info.OutputFileNameAfterConversion) ? info.OutputFileNameAfterConversion : info.OutputFileNameAfterDownloading;

                    if(!FileExists(fileName))
                        continue;

                    tagsForm.SetScannedFileName((string)GetFileNameOnly(fileName));

                    // Analyze fills dh and returns an index, which is passed to
                    // WriteTagsWithRetry. dh is cleared after each file so the next item starts
                    // empty.
                    int Index = rh.Analyze(fileName, dh);
                    WriteTagsWithRetry(((item.UserData as DliItemInfo).ConvItem.Info as TagsInfo), Index, dh, true);

                    dh.Clear();
                }

                if(tagsForm != null && IsFormReady(tagsForm))
                    tagsForm.CloseForm();
            }

            // This runs even when the argument was not a list of items, in which case il is null.
            ConvertItemsWorker(il);

            DvsMain.Log.Debug(NativeInterop.GetResourceString(25886));
        }
    #endregion
    }
}
