/*
 * Holds the playlist window's state and behaviour: ShowDialog loads one playlist item, puts its
 * videos into whichever of the two list views the SimplifiedPlaylist preference selects, and
 * writes the checked count and duration back to the playlist item and the window title. Actions on
 * rows are not carried out here; they are handed to the main window through private delegates that
 * the public events fill, and each call site invokes a delegate only when one is attached.
 * currentItem and playlistInfo are set by ShowDialog and read by the title, search and cancel
 * paths, so ShowDialog must run before those are used. A timer started when the form is shown
 * refreshes the active list until the form closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Controls;
using AlnoZa.Presets;
using AlnoZa.Utils;
using DownloadHelpers;
using Sorting;

namespace RalveMex
{
    /// <summary>
    /// The playlist window's state, its events towards the main window and the handlers its
    /// designer wires that no file holds.
    /// </summary>
    public partial class PlaylistForm
    {
        /// <summary>
        /// Source of preferences; IsSimplifiedView reads it on each call.
        /// </summary>
        private readonly PropsProvider propsProvider;
        /// <summary>
        /// The playlist row from the main window; UpdateVideosInfo writes the checked count and
        /// duration back into it, and the cancel handlers pass it as the first argument.
        /// </summary>
        private DliItem currentItem;
        /// <summary>
        /// The playlist's info taken from currentItem.UserData; its SubItems list is the full set
        /// of videos, from which the search filters and the checked count is taken.
        /// </summary>
        private DliItemInfo playlistInfo;
        /// <summary>
        /// Replaced by a new list copied from the caller's presets on each ShowDialog, so later
        /// changes to the caller's list don't reach it.
        /// </summary>
        private List<Preset> allPresets = new List<Preset>();
        private readonly List<Preset> selectedPresets = new List<Preset>();
        private DliItemComparer sortComparer;
        private readonly object sortLock = new object();
        private readonly ILogWriter logWriter = Log;
        private ToolStripMenuItem downloadMenuItem;
        private readonly ToolStripMenuItem qualityMenuItem = new ToolStripMenuItem();
        private readonly ToolStripMenuItem resetSettingMenuItem = new ToolStripMenuItem();

        /// <summary>
        /// Each delegate below is null until a handler subscribes through the matching public
        /// event.
        /// </summary>
        private VoidStringDelegate urlHandler;
        private TaskActionClickDelegate cancelAction;
        private TaskActionClickDelegate removeAction;
        private TaskActionClickDelegate pauseAction;
        private TaskActionClickDelegate startAction;
        private TaskActionClickDelegate checkedAction;
        private TaskActionClickDelegate showAllFormatsHandler;
        private ItemsActionDelegate tagsHandler;
        private VoidDelegate qualityChanged;
        private VoidDelegate setDefaultFormatHandler;

        public PlaylistForm(PropsProvider provider)
        {
            propsProvider = provider;
            InitializeComponent();
        }

        /// <summary>A link the user wants downloaded again.</summary>
        public event VoidStringDelegate RedownloadActionClick { add { urlHandler += value; } remove { urlHandler -= value; } }
        public event TaskActionClickDelegate CancelActionClick { add { cancelAction += value; } remove { cancelAction -= value; } }
        /// <summary>
        /// Subscribers of LearnMoreActionClick are stored in removeAction.
        /// </summary>
        public event TaskActionClickDelegate LearnMoreActionClick { add { removeAction += value; } remove { removeAction -= value; } }
        public event TaskActionClickDelegate PauseActionClick { add { pauseAction += value; } remove { pauseAction -= value; } }
        public event TaskActionClickDelegate StartActionClick { add { startAction += value; } remove { startAction -= value; } }
        public event ItemsActionDelegate TagsButtonClick { add { tagsHandler += value; } remove { tagsHandler -= value; } }
        public event VoidDelegate setDefaultFormatClick { add { setDefaultFormatHandler += value; } remove { setDefaultFormatHandler -= value; } }

        /// <summary>The list reads its rows aloud-friendly (no drawing-only hints) for screen readers.</summary>
        public bool Blind
        {
            // Only the full list view is switched; the simplified list is not affected.
            get { return downloadListView.Blind; }
            set { downloadListView.Blind = value; }
        }

        /// <summary>
        /// Shows the videos of one playlist; the user picks which to download.
        /// </summary>
        public DialogResult ShowDialog(DliItem item, string outputFolder, IList<Preset> presets, Preset selectedPreset)
        {
            currentItem = item;
            // item.UserData must be a DliItemInfo; the next lines read playlistInfo without a null
            // check.
            playlistInfo = item.UserData as DliItemInfo;
            allPresets = new List<Preset>(presets);
            // The caller's folder is used only when the playlist has none, so a folder stored
            // earlier stays on reopening.
            if (string.IsNullOrEmpty(playlistInfo.OutputFolder))
                playlistInfo.OutputFolder = outputFolder;
            Text = item.Title;
            // A previous showing may have left the list disabled through DisableControls or
            // SetProcessing.
            downloadListView.Enabled = true;
            FillItemsList(CopySubItems());
            UpdateVideosInfo();
            UpdateCheckButtons();
            // The inherited modal ShowDialog; it returns after OnFormClosing has updated the
            // counts.
            return ShowDialog();
        }

        /// <summary>A download of this playlist started: its rows can no longer be changed.</summary>
        public void DisableControls(ulong id)
        {
            // Ids of other playlists are ignored, and before the first ShowDialog playlistInfo is
            // null, so nothing changes.
            if (playlistInfo != null && playlistInfo.Id == id)
                downloadListView.Enabled = false;
        }

        public List<DliItem> GetSelectedVideoItems()
        {
            List<DliItem> items = new List<DliItem>();
            // Selection is taken from the visible view only; with nothing selected the list is
            // empty.
            if (IsSimplifiedView())
            {
                // Rows of the simplified list carry their DliItem in Tag, set by FillItemsList.
                foreach (ListViewItem row in skinListView.SelectedItems)
                    items.Add((DliItem)row.Tag);
            }
            else
            {
                items.AddRange(downloadListView.SelectedItems);
            }
            return items;
        }

        #region Names the other window version uses
        /// <summary>
        /// Read-only aliases over the fields above; they add no state.
        /// </summary>
        private DliItemInfo itemInfo { get { return playlistInfo; } }
        private PropsProvider settings { get { return propsProvider; } }
        private Dl2View downloadView { get { return downloadListView; } }
        private SkinListView playlistView { get { return skinListView; } }
        private SaveFileDialog saveFileDialog { get { return saveDialog; } }
        #endregion

        private bool IsSimplifiedView()
        {
            // Read on every call, so a changed preference takes effect at the next FillItemsList.
            return propsProvider.getBool(Main.PreferenceKeys.SimplifiedPlaylist.ToString());
        }

        private static string L(string text)
        {
            // Returns the text unchanged.
            return text;
        }

        /// <summary>Shows the given videos in both views.</summary>
        private void FillItemsList(IList<DliItem> items)
        {
            // Both views are cleared and refilled from the same items in the same order, so
            // switching the preference shows the same videos; only the visibility below differs.
            downloadListView.Items.Clear();
            skinListView.Items.Clear();
            foreach (DliItem item in items)
            {
                downloadListView.Items.Add(item);
                ListViewItem row = new ListViewItem(item.Title);
                row.Tag = item;
                // The row is checked before it is added to the list.
                row.Checked = item.Checked;
                skinListView.Items.Add(row);
            }
            skinListView.Visible = IsSimplifiedView();
            downloadListView.Visible = !skinListView.Visible;
            RefreshControls();
        }

        /// <summary>The number, duration and size of the checked videos, in the window title.</summary>
        private void UpdateVideosInfo()
        {
            if (playlistInfo == null)
                return;
            int checkedCount = 0;
            // Counts over all SubItems, not the rows the search left, so filtering doesn't change
            // the numbers: with 12 videos of which 5 are checked the title reads "Title (5/12)".
            foreach (DliItem item in playlistInfo.SubItems)
            {
                if (item.Checked)
                    checkedCount++;
            }
            currentItem.CheckedVideoCount = checkedCount;
            currentItem.Duration = (int)playlistInfo.SelectedVideosDuration;
            Text = string.Format("{0} ({1}/{2})", currentItem.Title, checkedCount, playlistInfo.SubItems.Count);
        }

        private void UpdateCheckButtons()
        {
            // True only when info is loaded and holds at least one video; the checked count plays
            // no part.
            bool any = playlistInfo != null && playlistInfo.SubItems.Count > 0;
            menuItemSelectAll.Enabled = any;
            menuItemProperties.Enabled = any;
            menuItemSettings.Enabled = any;
        }

        private void RefreshControls()
        {
            RefreshControl(ActiveListControl);
        }

        private void RefreshView()
        {
            RefreshControls();
        }

        private void UpdateControlsState(bool processing)
        {
            SetProcessing(processing);
        }

        /// <summary>While the playlist downloads, its list can't be changed.</summary>
        private void SetProcessing(bool processing)
        {
            // Both views are switched, whichever one is visible.
            downloadListView.Enabled = !processing;
            skinListView.Enabled = !processing;
        }

        /// <summary>Shows only the videos whose title holds the search text.</summary>
        private void UpdateSearchResults()
        {
            string text = searchBox.Text;
            List<DliItem> items = new List<DliItem>();
            foreach (DliItem item in playlistInfo.SubItems)
            {
                // An empty search text keeps every video; otherwise a case-insensitive ordinal
                // substring match is used, so "live" matches "Live at noon".
                if (string.IsNullOrEmpty(text) || item.Title.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                    items.Add(item);
            }
            // The views are rebuilt, so any previous selection is lost.
            FillItemsList(items);
        }

        /// <summary>The format menu of one video row.</summary>
        private void ShowFormatMenu(DliItem item)
        {
            DliItemInfo info;
            // When the video's info can't be found, no menu is shown.
            if (!DownloadUtilities.TryGetItemInfo(item, out info))
                return;
            // Cleared first so entries of an earlier video don't pile up; the old entries and
            // their Click handlers are dropped with them.
            contextMenu.Items.Clear();
            contextMenu.Tag = info;
            foreach (VssHelpers.StreamDef stream in info.StreamDefs)
            {
                // One entry per stream of the video, with the stream itself in Tag for the click
                // handler.
                ToolStripMenuItem menuItem = new ToolStripMenuItem(VssHelpers.StreamDefToLongString(stream, 0));
                menuItem.Tag = stream;
                menuItem.Click += OnFormatItemClick;
                contextMenu.Items.Add(menuItem);
            }
            // The download entry always comes after the format entries.
            contextMenu.Items.Add(CreateDownloadMenuItem());
            contextMenu.Show(Cursor.Position);
        }

        #region Handlers the designer wires
        private void OnMenuItemCancelClick(object sender, EventArgs e)
        {
            if (cancelAction != null)
                cancelAction(currentItem, 0);
        }

        private void OnMenuItemStopClick(object sender, EventArgs e)
        {
            foreach (DliItem item in GetSelectedVideoItems())
            {
                DliItemInfo info;
                // Videos whose info can't be found are skipped; each other one gets its own call.
                if (cancelAction != null && DownloadUtilities.TryGetItemInfo(item, out info))
                    cancelAction(currentItem, info.Id);
            }
        }

        private void OnMenuItemOpenFolderClick(object sender, EventArgs e)
        {
            if (GetSelectedVideoItems().Count > 0)
                OpenItemOutput(GetSelectedVideoItems()[0]);
        }

        private void OnMenuItemCopyTitleClick(object sender, EventArgs e)
        {
            if (tagsHandler != null)
                tagsHandler(GetSelectedVideoItems());
        }

        private void OnRefreshTimerTick(object sender, EventArgs e)
        {
            RefreshControls();
        }

        private void OnSkinListViewColumnClick(object sender, ColumnClickEventArgs e)
        {
            // The clicked column's index is cast straight to SortType, so the column order must
            // match that enum's order.
            SortItems((MediaFormatHelper.SortType)e.Column);
        }

        private void OnSkinListViewItemCheck(object sender, ItemCheckEventArgs e)
        {
            DliItem item = (DliItem)skinListView.Items[e.Index].Tag;
            // ItemCheck fires before the change, so setting NewValue back to the item's current
            // state cancels the toggle when CanActOn rejects the item.
            if (!CanActOn(item))
                e.NewValue = item.Checked ? CheckState.Checked : CheckState.Unchecked;
        }

        private void OnSkinListItemChecked(object sender, ItemCheckedEventArgs e)
        {
            ((DliItem)e.Item.Tag).Checked = e.Item.Checked;
            // ItemChecked fires after the change has been applied to the row, so the row's state
            // is written to its DliItem before the counts are taken again.
            UpdateVideosInfo();
            UpdateCheckButtons();
        }

        private void OnFormActivated(object sender, EventArgs e)
        {
            RefreshControls();
        }

        private void OnFormShown(object sender, EventArgs e)
        {
            // Started only once the form is on screen; OnFormClosing stops it.
            refreshTimer.Start();
        }

        private void OnFormResize(object sender, EventArgs e)
        {
            RefreshControls();
        }

        /// <summary>Closing keeps the choice of videos and stops the refresh.</summary>
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            refreshTimer.Stop();
            // Stores the final count and duration in the playlist item before ShowDialog returns.
            UpdateVideosInfo();
        }
        #endregion
    }
}
