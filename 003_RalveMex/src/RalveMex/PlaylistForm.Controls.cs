/*
 * Declares the controls of the playlist window as fields of the partial class, so the other part
 * of the class can reach them by name. The window has two alternative lists of the same videos, a
 * Dl2View and a SkinListView, and the simplified-view preference decides which one is visible. The
 * context menus, dialog, search box and refresh timer declared here are driven from the members
 * part, which fills the lists, rebuilds the format menu and starts and stops the timer.
 */
using System.ComponentModel;
using System.Windows.Forms;
using AlnoZa.Controls;

namespace RalveMex
{
    public partial class PlaylistForm
    {
        #region Controls built by InitializeComponent (PlaylistForm.Designer.cs)
        private Button closeButton;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        /// <summary>
        /// Container that the form's components can be registered with.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Format menu of one video: it is cleared and refilled on every opening, and its Tag holds
        /// the info of the video it was opened for.
        /// </summary>
        private ContextMenuStrip contextMenu;
        private Label dividerLabel;
        /// <summary>
        /// Full list view, shown when the simplified preference is off; it receives the same items
        /// as skinListView.
        /// </summary>
        private Dl2View downloadListView;
        private Label infoLabel;
        private ContextMenuStrip listContextMenu;
        private ToolStripMenuItem menuItemCancel;
        private ToolStripMenuItem menuItemCopyTitle;
        private ToolStripMenuItem menuItemCopyUrl;
        private ToolStripMenuItem menuItemDownloadLater;
        private ToolStripMenuItem menuItemDownloadNow;
        private ToolStripMenuItem menuItemExportList;
        private ToolStripMenuItem menuItemMoveDown;
        private ToolStripMenuItem menuItemOpenFolder;
        private ToolStripMenuItem menuItemOpenSource;
        private ToolStripMenuItem menuItemOpenUrl;
        private ToolStripMenuItem menuItemPause;
        private ToolStripMenuItem menuItemPlay;
        private ToolStripMenuItem menuItemProperties;
        private ToolStripMenuItem menuItemRemove;
        private ToolStripMenuItem menuItemRetry;
        private ToolStripMenuItem menuItemSaveAs;
        private ToolStripMenuItem menuItemSelectAll;
        private ToolStripMenuItem menuItemSettings;
        private ToolStripMenuItem menuItemSortByDuration;
        private ToolStripMenuItem menuItemSortById;
        private ToolStripMenuItem menuItemSortByTitle;
        private ToolStripMenuItem menuItemStop;
        /// <summary>
        /// Started when the form is shown and stopped when it closes; each tick refreshes the
        /// active list.
        /// </summary>
        private System.Windows.Forms.Timer refreshTimer;
        /// <summary>
        /// Also reachable through the saveFileDialog alias.
        /// </summary>
        private SaveFileDialog saveDialog;
        /// <summary>
        /// Its text filters the shown videos by title, case-insensitively.
        /// </summary>
        private SearchTextBox searchBox;
        private CheckBox simplifiedCheckBox;
        /// <summary>
        /// Simplified list, shown only when the SimplifiedPlaylist preference is on; each row's Tag
        /// holds its DliItem and its check box edits that item's Checked flag.
        /// </summary>
        private SkinListView skinListView;
        private ToolStripMenuItem startContextMenuItem;
        private ToolStripMenuItem startMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripSeparator toolStripSeparator9;
        #endregion
    }
}
