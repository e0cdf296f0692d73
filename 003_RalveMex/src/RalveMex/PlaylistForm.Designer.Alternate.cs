/*
 * Builds the playlist window's controls, shared context menu and event wiring.
 */
namespace RalveMex
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using AlnoZa.AppFx;
    using AlnoZa.Controls;

    public partial class PlaylistForm : LocalizableForm, IPlaylist
    {
        /// <summary>
        /// Layout stays suspended until every control is configured and added.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = null;

            this.components = new Container();
            resources = new ComponentResourceManager(typeof(PlaylistForm));
            this.contextMenu = new ContextMenuStrip(this.components);
            this.defaultActionMenuItem = new ToolStripMenuItem();
            this.copyUrlsMenuItem = new ToolStripMenuItem();
            this.openInBrowserMenuItem = new ToolStripMenuItem();
            this.separator1 = new ToolStripSeparator();
            this.sortByMenuItem = new ToolStripMenuItem();
            this.sortByIdMenuItem = new ToolStripMenuItem();
            this.sortByTitleMenuItem = new ToolStripMenuItem();
            this.sortByDurationMenuItem = new ToolStripMenuItem();
            this.sortBySizeMenuItem = new ToolStripMenuItem();
            this.sortByUploadDateMenuItem = new ToolStripMenuItem();
            this.separator2 = new ToolStripSeparator();
            this.notifyUrlsMenuItem = new ToolStripMenuItem();
            this.itemActionMenuItem = new ToolStripMenuItem();
            this.removeMenuItem = new ToolStripMenuItem();
            this.listActionMenuItem = new ToolStripMenuItem();
            this.separator3 = new ToolStripSeparator();
            this.openFolderMenuItem = new ToolStripMenuItem();
            this.separator4 = new ToolStripSeparator();
            this.exportMenuItem = new ToolStripMenuItem();
            this.separator5 = new ToolStripSeparator();
            this.otherActionMenuItem = new ToolStripMenuItem();
            this.separator6 = new ToolStripSeparator();
            this.checkAllMenuItem = new ToolStripMenuItem();
            this.checkGroupMenuItem = new ToolStripMenuItem();
            this.checkOtherGroupMenuItem = new ToolStripMenuItem();
            this.uncheckAllMenuItem = new ToolStripMenuItem();
            this.separator7 = new ToolStripSeparator();
            this.checkSelectedMenuItem = new ToolStripMenuItem();
            this.uncheckSelectedMenuItem = new ToolStripMenuItem();
            this.separator8 = new ToolStripSeparator();
            this.toggleSelectedMenuItem = new ToolStripMenuItem();
            this.timer = new Timer(this.components);
            this.dropDownMenu = new ContextMenuStrip(this.components);
            this.saveFileDialog = new SaveFileDialog();
            this.resetSettingCheckBox = new CheckBox();
            this.captionLabel = new Label();
            this.separatorLabel = new Label();
            this.confirmButton = new Button();
            this.downloadView = new Dl2View();
            this.searchBox = new SearchTextBox();
            this.playlistView = new SkinListView();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.columnHeader3 = new ColumnHeader();
            this.columnHeader4 = new ColumnHeader();
            this.contextMenu.SuspendLayout();
            this.SuspendLayout();

            this.contextMenu.Items.AddRange(new ToolStripItem[]
            {
                this.defaultActionMenuItem,
                this.copyUrlsMenuItem,
                this.openInBrowserMenuItem,
                this.separator1,
                this.sortByMenuItem,
                this.separator2,
                this.notifyUrlsMenuItem,
                this.itemActionMenuItem,
                this.removeMenuItem,
                this.listActionMenuItem,
                this.separator3,
                this.openFolderMenuItem,
                this.separator4,
                this.exportMenuItem,
                this.separator5,
                this.otherActionMenuItem,
                this.separator6,
                this.checkAllMenuItem,
                this.checkGroupMenuItem,
                this.checkOtherGroupMenuItem,
                this.uncheckAllMenuItem,
                this.separator7,
                this.checkSelectedMenuItem,
                this.uncheckSelectedMenuItem,
                this.separator8,
                this.toggleSelectedMenuItem
            });
            this.contextMenu.Name = StringTable.Strings2.Get(46838);
            resources.ApplyResources(this.contextMenu, StringTable.Strings2.Get(46868));
            this.contextMenu.Opening += new CancelEventHandler(this.OnContextMenuOpening);

            this.defaultActionMenuItem.Name = StringTable.Strings2.Get(46898);
            resources.ApplyResources(this.defaultActionMenuItem, StringTable.Strings2.Get(46926));
            this.defaultActionMenuItem.Click += new EventHandler(this.OnDefaultActionClick);

            this.copyUrlsMenuItem.Name = StringTable.Strings2.Get(46954);
            resources.ApplyResources(this.copyUrlsMenuItem, StringTable.Strings2.Get(46978));
            this.copyUrlsMenuItem.Click += new EventHandler(this.CopySelectedUrls);

            this.openInBrowserMenuItem.Name = StringTable.Strings2.Get(47002);
            resources.ApplyResources(this.openInBrowserMenuItem, StringTable.Strings2.Get(47026));
            this.openInBrowserMenuItem.Click += new EventHandler(this.OpenSelectedUrlsInBrowser);

            this.separator1.Name = StringTable.Strings2.Get(47050);
            resources.ApplyResources(this.separator1, StringTable.Strings2.Get(47090));

            this.sortByMenuItem.DropDownItems.AddRange(new ToolStripItem[]
            {
                this.sortByIdMenuItem,
                this.sortByTitleMenuItem,
                this.sortByDurationMenuItem,
                this.sortBySizeMenuItem,
                this.sortByUploadDateMenuItem
            });
            this.sortByMenuItem.Name = StringTable.Strings2.Get(47130);
            resources.ApplyResources(this.sortByMenuItem, StringTable.Strings2.Get(47152));
            this.sortByMenuItem.DropDownOpening += new EventHandler(this.OnSortMenuOpening);

            this.sortByIdMenuItem.Name = StringTable.Strings2.Get(47174);
            resources.ApplyResources(this.sortByIdMenuItem, StringTable.Strings2.Get(47214));
            this.sortByIdMenuItem.Click += new EventHandler(this.OnSortById);

            this.sortByTitleMenuItem.Name = StringTable.Strings2.Get(47254);
            resources.ApplyResources(this.sortByTitleMenuItem, StringTable.Strings2.Get(47296));
            this.sortByTitleMenuItem.Click += new EventHandler(this.OnSortByTitle);

            this.sortByDurationMenuItem.Name = StringTable.Strings2.Get(47338);
            resources.ApplyResources(this.sortByDurationMenuItem, StringTable.Strings2.Get(47386));
            this.sortByDurationMenuItem.Click += new EventHandler(this.OnSortByDuration);

            this.sortBySizeMenuItem.Name = StringTable.Strings2.Get(47434);
            resources.ApplyResources(this.sortBySizeMenuItem, StringTable.Strings2.Get(47474));
            this.sortBySizeMenuItem.Click += new EventHandler(this.OnSortBySize);

            this.sortByUploadDateMenuItem.Name = StringTable.Strings2.Get(47514);
            resources.ApplyResources(this.sortByUploadDateMenuItem, StringTable.Strings2.Get(47554));
            this.sortByUploadDateMenuItem.Click += new EventHandler(this.OnSortByUploadDate);

            this.separator2.Name = StringTable.Strings2.Get(47594);
            resources.ApplyResources(this.separator2, StringTable.Strings2.Get(47642));

            this.notifyUrlsMenuItem.Name = StringTable.Strings2.Get(47690);
            resources.ApplyResources(this.notifyUrlsMenuItem, StringTable.Strings2.Get(47720));
            this.notifyUrlsMenuItem.Click += new EventHandler(this.NotifyEachSelectedUrl);

            this.itemActionMenuItem.Name = StringTable.Strings2.Get(47750);
            resources.ApplyResources(this.itemActionMenuItem, StringTable.Strings2.Get(47800));
            this.itemActionMenuItem.Click += new EventHandler(this.OnItemActionClick);

            resources.ApplyResources(this.removeMenuItem, StringTable.Strings2.Get(47850));
            this.removeMenuItem.Name = StringTable.Strings2.Get(47872);
            this.removeMenuItem.Click += new EventHandler(this.RemoveSelectedItems);

            resources.ApplyResources(this.listActionMenuItem, StringTable.Strings2.Get(47894));
            this.listActionMenuItem.Name = StringTable.Strings2.Get(47922);
            this.listActionMenuItem.Click += new EventHandler(this.OnListActionClick);

            this.separator3.Name = StringTable.Strings2.Get(47950);
            resources.ApplyResources(this.separator3, StringTable.Strings2.Get(47998));

            this.openFolderMenuItem.Name = StringTable.Strings2.Get(48046);
            resources.ApplyResources(this.openFolderMenuItem, StringTable.Strings2.Get(48076));
            this.openFolderMenuItem.Click += new EventHandler(this.OpenSelectedItemFolder);

            this.separator4.Name = StringTable.Strings2.Get(48106);
            resources.ApplyResources(this.separator4, StringTable.Strings2.Get(48150));

            this.exportMenuItem.Name = StringTable.Strings2.Get(48194);
            resources.ApplyResources(this.exportMenuItem, StringTable.Strings2.Get(48234));
            this.exportMenuItem.Click += new EventHandler(this.ExportUrlList);

            this.separator5.Name = StringTable.Strings2.Get(48274);
            resources.ApplyResources(this.separator5, StringTable.Strings2.Get(48310));

            this.otherActionMenuItem.Name = StringTable.Strings2.Get(48346);
            resources.ApplyResources(this.otherActionMenuItem, StringTable.Strings2.Get(48364));
            this.otherActionMenuItem.Click += new EventHandler(this.OnOtherActionClick);

            this.separator6.Name = StringTable.Strings2.Get(48382);
            resources.ApplyResources(this.separator6, StringTable.Strings2.Get(48422));

            this.checkAllMenuItem.Name = StringTable.Strings2.Get(48462);
            resources.ApplyResources(this.checkAllMenuItem, StringTable.Strings2.Get(48490));
            this.checkAllMenuItem.Click += new EventHandler(this.OnCheckAllClicked);

            this.checkGroupMenuItem.Name = StringTable.Strings2.Get(48518);
            resources.ApplyResources(this.checkGroupMenuItem, StringTable.Strings2.Get(48556));
            this.checkGroupMenuItem.Click += new EventHandler(this.OnCheckGroupClick);

            this.checkOtherGroupMenuItem.Name = StringTable.Strings2.Get(48594);
            resources.ApplyResources(this.checkOtherGroupMenuItem, StringTable.Strings2.Get(48642));
            this.checkOtherGroupMenuItem.Click += new EventHandler(this.OnCheckOtherGroupClick);

            this.uncheckAllMenuItem.Name = StringTable.Strings2.Get(48690);
            resources.ApplyResources(this.uncheckAllMenuItem, StringTable.Strings2.Get(48720));
            this.uncheckAllMenuItem.Click += new EventHandler(this.OnUncheckAllClicked);

            this.separator7.Name = StringTable.Strings2.Get(48750);
            resources.ApplyResources(this.separator7, StringTable.Strings2.Get(48794));

            this.checkSelectedMenuItem.Name = StringTable.Strings2.Get(48838);
            resources.ApplyResources(this.checkSelectedMenuItem, StringTable.Strings2.Get(48882));
            this.checkSelectedMenuItem.Click += new EventHandler(this.OnCheckSelectedVideos);

            this.uncheckSelectedMenuItem.Name = StringTable.Strings2.Get(48926);
            resources.ApplyResources(this.uncheckSelectedMenuItem, StringTable.Strings2.Get(48974));
            this.uncheckSelectedMenuItem.Click += new EventHandler(this.OnUncheckSelectedVideos);

            this.separator8.Name = StringTable.Strings2.Get(49022);
            resources.ApplyResources(this.separator8, StringTable.Strings2.Get(49080));

            this.toggleSelectedMenuItem.Name = StringTable.Strings2.Get(49138);
            resources.ApplyResources(this.toggleSelectedMenuItem, StringTable.Strings2.Get(49178));
            this.toggleSelectedMenuItem.Click += new EventHandler(this.ToggleSelectedItems);

            this.timer.Tick += new EventHandler(this.OnTimerTick);

            this.dropDownMenu.Name = StringTable.Strings2.Get(49218);
            resources.ApplyResources(this.dropDownMenu, StringTable.Strings2.Get(49250));
            this.dropDownMenu.Closing += new ToolStripDropDownClosingEventHandler(this.OnDropDownClosing);

            this.saveFileDialog.DefaultExt = StringTable.Strings2.Get(49282);

            resources.ApplyResources(this.resetSettingCheckBox, StringTable.Strings2.Get(49292));
            this.resetSettingCheckBox.Name = StringTable.Strings2.Get(49320);
            this.resetSettingCheckBox.UseVisualStyleBackColor = true;
            this.resetSettingCheckBox.Click += new EventHandler(this.OnResetSettingClick);

            resources.ApplyResources(this.captionLabel, StringTable.Strings2.Get(49348));
            this.captionLabel.Name = StringTable.Strings2.Get(49382);

            resources.ApplyResources(this.separatorLabel, StringTable.Strings2.Get(49416));
            this.separatorLabel.BackColor = Color.FromArgb(211, 211, 212);
            this.separatorLabel.Name = StringTable.Strings2.Get(49448);

            resources.ApplyResources(this.confirmButton, StringTable.Strings2.Get(49480));
            this.confirmButton.DialogResult = DialogResult.Cancel;
            this.confirmButton.Name = StringTable.Strings2.Get(49500);
            this.confirmButton.UseVisualStyleBackColor = true;
            this.confirmButton.Click += new EventHandler(this.OnConfirmClick);

            resources.ApplyResources(this.downloadView, StringTable.Strings2.Get(49520));
            this.downloadView.BackColor = Color.White;
            this.downloadView.Blind = false;
            this.downloadView.CheckingMode = true;
            this.downloadView.ContextMenuStrip = this.contextMenu;
            this.downloadView.DisplayProgressInStatus = true;
            this.downloadView.ForeColor = Color.Black;
            this.downloadView.HistoryMode = false;
            this.downloadView.ItemBackgroundImage = (Image)resources.GetObject(StringTable.Strings2.Get(49542));
            this.downloadView.Name = StringTable.Strings2.Get(49604);
            this.downloadView.Position = 0f;
            this.downloadView.RefreshUpdateOnItemCountChanged = true;
            this.downloadView.TabStop = false;
            this.downloadView.RowAction += new EventHandler<Dl2View.RowActionEventArgs>(this.OnRowAction);

            resources.ApplyResources(this.searchBox, StringTable.Strings2.Get(49626));
            this.searchBox.BackColor = Color.White;
            this.searchBox.Name = StringTable.Strings2.Get(49648);

            resources.ApplyResources(this.playlistView, StringTable.Strings2.Get(49670));
            this.playlistView.BorderStyle = BorderStyle.None;
            this.playlistView.CheckBoxes = true;
            this.playlistView.Columns.AddRange(new ColumnHeader[]
            {
                this.columnHeader1,
                this.columnHeader2,
                this.columnHeader3,
                this.columnHeader4
            });
            this.playlistView.ContextMenuStrip = this.contextMenu;
            this.playlistView.DrawBackgroundImage = true;
            this.playlistView.FullRowSelect = true;
            this.playlistView.Name = StringTable.Strings2.Get(49690);
            this.playlistView.UseCompatibleStateImageBehavior = false;
            this.playlistView.View = View.Details;
            this.playlistView.ColumnClick += new ColumnClickEventHandler(this.OnColumnClick);
            this.playlistView.ItemCheck += new ItemCheckEventHandler(this.OnItemCheck);

            resources.ApplyResources(this.columnHeader1, StringTable.Strings2.Get(49710));
            resources.ApplyResources(this.columnHeader2, StringTable.Strings2.Get(49736));
            resources.ApplyResources(this.columnHeader3, StringTable.Strings2.Get(49768));
            resources.ApplyResources(this.columnHeader4, StringTable.Strings2.Get(49792));

            this.AcceptButton = this.confirmButton;
            this.AutoScaleMode = AutoScaleMode.None;
            this.CancelButton = this.confirmButton;
            resources.ApplyResources(this, StringTable.Strings2.Get(49820));
            this.Controls.Add(this.playlistView);
            this.Controls.Add(this.searchBox);
            this.Controls.Add(this.resetSettingCheckBox);
            this.Controls.Add(this.captionLabel);
            this.Controls.Add(this.separatorLabel);
            this.Controls.Add(this.confirmButton);
            this.Controls.Add(this.downloadView);
            this.Name = StringTable.Strings2.Get(49834);
            this.ShowInTaskbar = false;
            this.Deactivate += new EventHandler(this.OnPlaylistFormDeactivate);
            this.FormClosing += new FormClosingEventHandler(this.OnPlaylistFormClosing);
            this.Load += new EventHandler(this.OnPlaylistFormLoad);
            this.Shown += new EventHandler(this.OnPlaylistFormShown);
            this.contextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
