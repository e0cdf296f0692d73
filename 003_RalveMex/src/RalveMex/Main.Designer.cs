using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AlnoZa.AppFx;
using AlnoZa.Controls;
using App.Native;

namespace RalveMex
{
    public partial class Main : DvsMain
    {
        /// <summary>
        /// Builds every control and handler; layout stays suspended until all are added.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Main));
            System.Windows.Forms.DataGridViewCellStyle cellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.listContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.openFolderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.listMenuSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.retryMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.startMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.startMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stopMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.listMenuSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.moveUpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pauseMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.playMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.moveDownMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.listMenuSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.listMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.listMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.listMenuSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.removeItemMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearCompletedMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.listMenuSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.deleteAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.presetsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.listMenuSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.cancelListMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openFolderListMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.downloadFormatMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.listMenuSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.listMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.listMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
            this.listMenuSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.downloadAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.enableDownloadingMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.downloadNowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.spareMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveDialog = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.column4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.column5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.column6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.column7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.statusTimer = new System.Windows.Forms.Timer(this.components);
            this.clearHistoryTimer = new System.Windows.Forms.Timer(this.components);
            this.refreshTimer = new System.Windows.Forms.Timer(this.components);
            this.settingsButton = new AlnoZa.Controls.IconButton();
            this.browseButton2 = new AlnoZa.Controls.IconButton();
            this.openFolderButton = new AlnoZa.Controls.IconButton();
            this.contentPanel = new System.Windows.Forms.Panel();
            this.primaryLinkLabel = new System.Windows.Forms.LinkLabel();
            this.helpLink = new System.Windows.Forms.LinkLabel();
            this.titleLabel = new System.Windows.Forms.Label();
            this.actionButton2 = new AlnoZa.Controls.IconButton();
            this.bottomLabel = new System.Windows.Forms.Label();
            this.emptyListLabel = new System.Windows.Forms.Label();
            this.rightLink = new System.Windows.Forms.LinkLabel();
            this.browseButton = new System.Windows.Forms.Button();
            this.mainMenu = new System.Windows.Forms.MenuStrip();
            this.fileMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.fileOpenFolderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fileMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.fileMenuSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.fileMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.fileMenuSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.importUrlListMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportUrlListMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fileMenuSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.fileMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.fileMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
            this.fileMenuSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.fileMenuItem6 = new System.Windows.Forms.ToolStripMenuItem();
            this.downloadsMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.removeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pauseMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.downloadsMenuSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.retryMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.selectAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.downloadsMenuSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.downloadsMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.clearSelectionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.downloadsMenuSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.historyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearHistoryMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.downloadsMenuSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.downloadsMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.cancelMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.startMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.popularMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sitePage23MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sitePage24MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sitePage26MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sitePage27MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sitePage28MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sitePage25MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.popularSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.helpPageMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.weeklyTopMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.billboardMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.popularMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.popularSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.sitePage04MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sitePage03MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sitePage05MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sitePage07MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sitePage06MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sitePage08MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sitePage09MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sitePage10MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sitePage11MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.popularSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.sitePage13MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sitePage12MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sitePage14MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sitePage15MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sitePage16MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sitePage18MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sitePage19MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sitePage20MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sitePage21MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.fallbackMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.applySettingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.optionMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.optionMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.optionMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.optionMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.optionMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
            this.optionMenuItem6 = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.formatMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.helpMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.troubleshooterMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.helpMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.companyWebsiteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.runLogReportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.websiteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.statisticsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.helpMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.helpSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.supportWebsiteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.systemReportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sitePage29MenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.presetComboBox = new System.Windows.Forms.ComboBox();
            this.sessionButton = new System.Windows.Forms.Button();
            this.actionButton = new AlnoZa.Controls.IconButton();
            this.downloadView = new AlnoZa.Controls.Dl2View();
            this.bannerTimer = new System.Windows.Forms.Timer(this.components);
            this.trayIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.trayContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.trayRestoreMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.bottomContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.bottomMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.updateLink = new System.Windows.Forms.LinkLabel();
            this.iconPicture = new System.Windows.Forms.PictureBox();
            this.statusLabel = new System.Windows.Forms.Label();
            this.downloadProgress = new AlnoZa.Controls.AdvancedProgressBar();
            this.footerLabel = new System.Windows.Forms.Label();
            this.resizeTimer = new System.Windows.Forms.Timer(this.components);
            this.listContextMenu.SuspendLayout();
            this.contentPanel.SuspendLayout();
            this.mainMenu.SuspendLayout();
            this.trayContextMenu.SuspendLayout();
            this.bottomPanel.SuspendLayout();
            this.bottomContextMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.iconPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // listContextMenu
            // 
            this.listContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openFolderMenuItem,
            this.listMenuSeparator1,
            this.retryMenuItem,
            this.startMenuItem3,
            this.startMenuItem,
            this.stopMenuItem,
            this.listMenuSeparator2,
            this.moveUpMenuItem,
            this.pauseMenuItem2,
            this.playMenuItem,
            this.moveDownMenuItem,
            this.listMenuSeparator3,
            this.listMenuItem1,
            this.listMenuItem2,
            this.listMenuSeparator4,
            this.removeItemMenuItem,
            this.clearCompletedMenuItem,
            this.listMenuSeparator5,
            this.deleteAllMenuItem,
            this.presetsMenuItem,
            this.listMenuSeparator6,
            this.cancelListMenuItem,
            this.openFolderListMenuItem,
            this.downloadFormatMenuItem,
            this.listMenuSeparator7,
            this.listMenuItem4,
            this.listMenuItem5,
            this.listMenuSeparator8,
            this.downloadAllMenuItem,
            this.enableDownloadingMenuItem,
            this.settingsMenuItem,
            this.downloadNowMenuItem});
            this.listContextMenu.Name = NativeInterop.GetResourceString(31018);
            resources.ApplyResources(this.listContextMenu, NativeInterop.GetResourceString(31048));
            this.listContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuOpening);
            this.listContextMenu.Opened += new System.EventHandler(this.OnRefreshClick);
            // 
            // openFolderMenuItem
            // 
            this.openFolderMenuItem.Name = NativeInterop.GetResourceString(31076);
            resources.ApplyResources(this.openFolderMenuItem, NativeInterop.GetResourceString(31102));
            this.openFolderMenuItem.Click += new System.EventHandler(this.OnOpenFolderClick2);
            // 
            // listMenuSeparator1
            // 
            this.listMenuSeparator1.Name = NativeInterop.GetResourceString(31128);
            resources.ApplyResources(this.listMenuSeparator1, NativeInterop.GetResourceString(31158));
            // 
            // retryMenuItem
            // 
            this.retryMenuItem.Name = NativeInterop.GetResourceString(31188);
            resources.ApplyResources(this.retryMenuItem, NativeInterop.GetResourceString(31218));
            this.retryMenuItem.Click += new System.EventHandler(this.OnRetryClick);
            // 
            // startMenuItem3
            // 
            this.startMenuItem3.Name = NativeInterop.GetResourceString(31248);
            resources.ApplyResources(this.startMenuItem3, NativeInterop.GetResourceString(31298));
            this.startMenuItem3.Click += new System.EventHandler(this.OnRetryClicked);
            // 
            // startMenuItem
            // 
            this.startMenuItem.Name = NativeInterop.GetResourceString(31348);
            resources.ApplyResources(this.startMenuItem, NativeInterop.GetResourceString(31374));
            this.startMenuItem.Click += new System.EventHandler(this.OnRemoveSelectedClick);
            // 
            // stopMenuItem
            // 
            this.stopMenuItem.Name = NativeInterop.GetResourceString(31400);
            resources.ApplyResources(this.stopMenuItem, NativeInterop.GetResourceString(31428));
            this.stopMenuItem.Click += new System.EventHandler(this.OnResetSelectionClick);
            // 
            // listMenuSeparator2
            // 
            this.listMenuSeparator2.Name = NativeInterop.GetResourceString(31456);
            resources.ApplyResources(this.listMenuSeparator2, NativeInterop.GetResourceString(31486));
            // 
            // moveUpMenuItem
            // 
            this.moveUpMenuItem.Name = NativeInterop.GetResourceString(31516);
            resources.ApplyResources(this.moveUpMenuItem, NativeInterop.GetResourceString(31544));
            this.moveUpMenuItem.Click += new System.EventHandler(this.OnMoveUpClick);
            // 
            // pauseMenuItem2
            // 
            this.pauseMenuItem2.Name = NativeInterop.GetResourceString(31572);
            resources.ApplyResources(this.pauseMenuItem2, NativeInterop.GetResourceString(31600));
            this.pauseMenuItem2.Click += new System.EventHandler(this.OnEditSelectedTitle);
            // 
            // playMenuItem
            // 
            this.playMenuItem.Name = NativeInterop.GetResourceString(31628);
            resources.ApplyResources(this.playMenuItem, NativeInterop.GetResourceString(31652));
            this.playMenuItem.Click += new System.EventHandler(this.OnCopyUrlsClick);
            // 
            // moveDownMenuItem
            // 
            this.moveDownMenuItem.Name = NativeInterop.GetResourceString(31676);
            resources.ApplyResources(this.moveDownMenuItem, NativeInterop.GetResourceString(31700));
            this.moveDownMenuItem.Click += new System.EventHandler(this.OnOpenUrlsInBrowserClick);
            // 
            // listMenuSeparator3
            // 
            this.listMenuSeparator3.Name = NativeInterop.GetResourceString(31724);
            resources.ApplyResources(this.listMenuSeparator3, NativeInterop.GetResourceString(31766));
            // 
            // listMenuItem1
            // 
            this.listMenuItem1.Name = NativeInterop.GetResourceString(31808);
            resources.ApplyResources(this.listMenuItem1, NativeInterop.GetResourceString(31830));
            this.listMenuItem1.Click += new System.EventHandler(this.OnRemoveClick);
            // 
            // listMenuItem2
            // 
            this.listMenuItem2.Name = NativeInterop.GetResourceString(31852);
            resources.ApplyResources(this.listMenuItem2, NativeInterop.GetResourceString(31878));
            this.listMenuItem2.Click += new System.EventHandler(this.OnClearSelectionClick);
            // 
            // listMenuSeparator4
            // 
            this.listMenuSeparator4.Name = NativeInterop.GetResourceString(31904);
            resources.ApplyResources(this.listMenuSeparator4, NativeInterop.GetResourceString(31934));
            // 
            // removeItemMenuItem
            // 
            this.removeItemMenuItem.Name = NativeInterop.GetResourceString(31964);
            resources.ApplyResources(this.removeItemMenuItem, NativeInterop.GetResourceString(31986));
            this.removeItemMenuItem.Click += new System.EventHandler(this.OnItemSelectionChanged);
            // 
            // clearCompletedMenuItem
            // 
            this.clearCompletedMenuItem.Name = NativeInterop.GetResourceString(32008);
            resources.ApplyResources(this.clearCompletedMenuItem, NativeInterop.GetResourceString(32036));
            this.clearCompletedMenuItem.Click += new System.EventHandler(this.OnClearSelectionClick);
            // 
            // listMenuSeparator5
            // 
            this.listMenuSeparator5.Name = NativeInterop.GetResourceString(32064);
            resources.ApplyResources(this.listMenuSeparator5, NativeInterop.GetResourceString(32094));
            // 
            // deleteAllMenuItem
            // 
            this.deleteAllMenuItem.Name = NativeInterop.GetResourceString(32124);
            resources.ApplyResources(this.deleteAllMenuItem, NativeInterop.GetResourceString(32162));
            this.deleteAllMenuItem.Click += new System.EventHandler(this.OnDeleteAllClick);
            // 
            // presetsMenuItem
            // 
            this.presetsMenuItem.Name = NativeInterop.GetResourceString(32200);
            resources.ApplyResources(this.presetsMenuItem, NativeInterop.GetResourceString(32234));
            // 
            // listMenuSeparator6
            // 
            this.listMenuSeparator6.Name = NativeInterop.GetResourceString(32268);
            resources.ApplyResources(this.listMenuSeparator6, NativeInterop.GetResourceString(32298));
            // 
            // cancelListMenuItem
            // 
            this.cancelListMenuItem.Name = NativeInterop.GetResourceString(32328);
            resources.ApplyResources(this.cancelListMenuItem, NativeInterop.GetResourceString(32346));
            this.cancelListMenuItem.Click += new System.EventHandler(this.OnCancelClick);
            // 
            // openFolderListMenuItem
            // 
            this.openFolderListMenuItem.Name = NativeInterop.GetResourceString(32364);
            resources.ApplyResources(this.openFolderListMenuItem, NativeInterop.GetResourceString(32394));
            this.openFolderListMenuItem.Click += new System.EventHandler(this.OnOpenFolderClick);
            // 
            // downloadFormatMenuItem
            // 
            this.downloadFormatMenuItem.Name = NativeInterop.GetResourceString(32424);
            resources.ApplyResources(this.downloadFormatMenuItem, NativeInterop.GetResourceString(32462));
            this.downloadFormatMenuItem.Click += new System.EventHandler(this.OnOpenOutputFileClick);
            // 
            // listMenuSeparator7
            // 
            this.listMenuSeparator7.Name = NativeInterop.GetResourceString(32500);
            resources.ApplyResources(this.listMenuSeparator7, NativeInterop.GetResourceString(32530));
            // 
            // listMenuItem4
            // 
            this.listMenuItem4.Name = NativeInterop.GetResourceString(32560);
            resources.ApplyResources(this.listMenuItem4, NativeInterop.GetResourceString(32606));
            this.listMenuItem4.Click += new System.EventHandler(this.OnImportUrlListClick);
            // 
            // listMenuItem5
            // 
            this.listMenuItem5.Name = NativeInterop.GetResourceString(32652);
            resources.ApplyResources(this.listMenuItem5, NativeInterop.GetResourceString(32688));
            this.listMenuItem5.Click += new System.EventHandler(this.OnSelectAllClick);
            // 
            // listMenuSeparator8
            // 
            this.listMenuSeparator8.Name = NativeInterop.GetResourceString(32724);
            resources.ApplyResources(this.listMenuSeparator8, NativeInterop.GetResourceString(32754));
            // 
            // downloadAllMenuItem
            // 
            this.downloadAllMenuItem.Name = NativeInterop.GetResourceString(32784);
            resources.ApplyResources(this.downloadAllMenuItem, NativeInterop.GetResourceString(32850));
            this.downloadAllMenuItem.Click += new System.EventHandler(this.OnBrowseFolderClick);
            // 
            // enableDownloadingMenuItem
            // 
            this.enableDownloadingMenuItem.Name = NativeInterop.GetResourceString(32916);
            resources.ApplyResources(this.enableDownloadingMenuItem, NativeInterop.GetResourceString(32948));
            this.enableDownloadingMenuItem.Click += new System.EventHandler(this.OnEnableDownloadingClick);
            // 
            // settingsMenuItem
            // 
            this.settingsMenuItem.Name = NativeInterop.GetResourceString(32980);
            resources.ApplyResources(this.settingsMenuItem, NativeInterop.GetResourceString(33012));
            this.settingsMenuItem.Click += new System.EventHandler(this.OnOpenSettingsClick);
            // 
            // downloadNowMenuItem
            // 
            this.downloadNowMenuItem.Name = NativeInterop.GetResourceString(33044);
            resources.ApplyResources(this.downloadNowMenuItem, NativeInterop.GetResourceString(33132));
            this.downloadNowMenuItem.Click += new System.EventHandler(this.OnDownloadTimerTick);
            // 
            // spareMenuItem
            // 
            this.spareMenuItem.Name = NativeInterop.GetResourceString(33220);
            resources.ApplyResources(this.spareMenuItem, NativeInterop.GetResourceString(33238));
            // 
            // saveDialog
            // 
            this.saveDialog.DefaultExt = NativeInterop.GetResourceString(33256);
            resources.ApplyResources(this.saveDialog, NativeInterop.GetResourceString(33266));
            // 
            // openFileDialog
            // 
            resources.ApplyResources(this.openFileDialog, NativeInterop.GetResourceString(33306));
            // 
            // toolTip
            // 
            this.toolTip.AutomaticDelay = 0;
            this.toolTip.IsBalloon = true;
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Name = NativeInterop.GetResourceString(33346);
            resources.ApplyResources(this.contextMenuStrip, NativeInterop.GetResourceString(33378));
            this.contextMenuStrip.Closing += new System.Windows.Forms.ToolStripDropDownClosingEventHandler(this.OnContextMenuClosing);
            // 
            // column1
            // 
            resources.ApplyResources(this.column1, NativeInterop.GetResourceString(33410));
            this.column1.Name = NativeInterop.GetResourceString(33466);
            this.column1.ReadOnly = true;
            // 
            // column2
            // 
            resources.ApplyResources(this.column2, NativeInterop.GetResourceString(33522));
            this.column2.Name = NativeInterop.GetResourceString(33578);
            this.column2.ReadOnly = true;
            // 
            // column3
            // 
            cellStyle.Padding = new System.Windows.Forms.Padding(2);
            this.column3.DefaultCellStyle = cellStyle;
            resources.ApplyResources(this.column3, NativeInterop.GetResourceString(33634));
            this.column3.Name = NativeInterop.GetResourceString(33690);
            this.column3.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // column4
            // 
            resources.ApplyResources(this.column4, NativeInterop.GetResourceString(33746));
            this.column4.Name = NativeInterop.GetResourceString(33802);
            this.column4.ReadOnly = true;
            // 
            // column5
            // 
            resources.ApplyResources(this.column5, NativeInterop.GetResourceString(33858));
            this.column5.Name = NativeInterop.GetResourceString(33914);
            this.column5.ReadOnly = true;
            // 
            // column6
            // 
            resources.ApplyResources(this.column6, NativeInterop.GetResourceString(33970));
            this.column6.Name = NativeInterop.GetResourceString(34026);
            this.column6.ReadOnly = true;
            // 
            // column7
            // 
            this.column7.Name = NativeInterop.GetResourceString(34082);
            resources.ApplyResources(this.column7, NativeInterop.GetResourceString(34138));
            // 
            // statusTimer
            // 
            this.statusTimer.Interval = 25000;
            this.statusTimer.Tick += new System.EventHandler(this.OnStatusTimerTick);
            // 
            // clearHistoryTimer
            // 
            this.clearHistoryTimer.Tick += new System.EventHandler(this.OnHistoryTimerTick);
            // 
            // refreshTimer
            // 
            this.refreshTimer.Interval = 86400000;
            this.refreshTimer.Tick += new System.EventHandler(this.OnFormLoad2);
            // 
            // settingsButton
            // 
            this.settingsButton.AlternateState = false;
            this.settingsButton.BackColor = System.Drawing.SystemColors.ControlDark;
            this.settingsButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.settingsButton.DrawFocusOnPressed = false;
            this.settingsButton.Highlighted = false;
            this.settingsButton.HoverColor = System.Drawing.Color.Empty;
            this.settingsButton.ImageSize = new System.Drawing.Size(16, 16);
            resources.ApplyResources(this.settingsButton, NativeInterop.GetResourceString(34194));
            this.settingsButton.Name = NativeInterop.GetResourceString(34214);
            this.settingsButton.TextHighlightColor = System.Drawing.Color.Empty;
            this.settingsButton.Click += new System.EventHandler(this.OpenGooglePlusPage);
            // 
            // browseButton2
            // 
            this.browseButton2.AlternateState = false;
            this.browseButton2.BackColor = System.Drawing.SystemColors.ControlDark;
            this.browseButton2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.browseButton2.DrawFocusOnPressed = false;
            this.browseButton2.Highlighted = false;
            this.browseButton2.HoverColor = System.Drawing.Color.Empty;
            this.browseButton2.ImageSize = new System.Drawing.Size(16, 16);
            resources.ApplyResources(this.browseButton2, NativeInterop.GetResourceString(34234));
            this.browseButton2.Name = NativeInterop.GetResourceString(34258);
            this.browseButton2.TextHighlightColor = System.Drawing.Color.Empty;
            this.browseButton2.Click += new System.EventHandler(this.OpenTwitterPage);
            // 
            // openFolderButton
            // 
            this.openFolderButton.AlternateState = false;
            this.openFolderButton.BackColor = System.Drawing.SystemColors.ControlDark;
            this.openFolderButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.openFolderButton.DrawFocusOnPressed = false;
            this.openFolderButton.Highlighted = false;
            this.openFolderButton.HoverColor = System.Drawing.Color.Empty;
            this.openFolderButton.ImageSize = new System.Drawing.Size(16, 16);
            resources.ApplyResources(this.openFolderButton, NativeInterop.GetResourceString(34282));
            this.openFolderButton.Name = NativeInterop.GetResourceString(34308);
            this.openFolderButton.TextHighlightColor = System.Drawing.Color.Empty;
            this.openFolderButton.Click += new System.EventHandler(this.OpenFacebookPage);
            // 
            // contentPanel
            // 
            this.contentPanel.AllowDrop = true;
            this.contentPanel.Controls.Add(this.primaryLinkLabel);
            this.contentPanel.Controls.Add(this.helpLink);
            this.contentPanel.Controls.Add(this.titleLabel);
            this.contentPanel.Controls.Add(this.actionButton2);
            resources.ApplyResources(this.contentPanel, NativeInterop.GetResourceString(34334));
            this.contentPanel.Name = NativeInterop.GetResourceString(34356);
            this.contentPanel.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnDragDrop);
            this.contentPanel.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnDragOver);
            // 
            // primaryLinkLabel
            // 
            this.primaryLinkLabel.ActiveLinkColor = System.Drawing.Color.FromArgb(17, 88, 206);
            resources.ApplyResources(this.primaryLinkLabel, NativeInterop.GetResourceString(34378));
            this.primaryLinkLabel.LinkColor = System.Drawing.Color.FromArgb(17, 88, 206);
            this.primaryLinkLabel.Name = NativeInterop.GetResourceString(34418);
            this.primaryLinkLabel.TabStop = true;
            this.primaryLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkLabelClicked);
            // 
            // helpLink
            // 
            this.helpLink.ActiveLinkColor = System.Drawing.Color.FromArgb(17, 88, 206);
            resources.ApplyResources(this.helpLink, NativeInterop.GetResourceString(34458));
            this.helpLink.LinkColor = System.Drawing.Color.FromArgb(17, 88, 206);
            this.helpLink.Name = NativeInterop.GetResourceString(34500);
            this.helpLink.TabStop = true;
            this.helpLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnHelpLinkClicked);
            // 
            // titleLabel
            // 
            resources.ApplyResources(this.titleLabel, NativeInterop.GetResourceString(34542));
            this.titleLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.titleLabel.Name = NativeInterop.GetResourceString(34560);
            // 
            // actionButton2
            // 
            this.actionButton2.AlternateState = false;
            this.actionButton2.BackColor = System.Drawing.SystemColors.ControlDark;
            this.actionButton2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.actionButton2.DrawFocusOnPressed = false;
            this.actionButton2.Highlighted = false;
            this.actionButton2.HoverColor = System.Drawing.Color.Empty;
            this.actionButton2.ImageSize = new System.Drawing.Size(80, 27);
            resources.ApplyResources(this.actionButton2, NativeInterop.GetResourceString(34578));
            this.actionButton2.Name = NativeInterop.GetResourceString(34600);
            this.actionButton2.TextHighlightColor = System.Drawing.Color.Empty;
            this.actionButton2.Click += new System.EventHandler(this.OpenDonatePage);
            // 
            // bottomLabel
            // 
            resources.ApplyResources(this.bottomLabel, NativeInterop.GetResourceString(34622));
            this.bottomLabel.BackColor = System.Drawing.SystemColors.ControlLight;
            this.bottomLabel.Name = NativeInterop.GetResourceString(34654);
            // 
            // emptyListLabel
            // 
            this.emptyListLabel.BackColor = System.Drawing.SystemColors.ControlLight;
            resources.ApplyResources(this.emptyListLabel, NativeInterop.GetResourceString(34686));
            this.emptyListLabel.Name = NativeInterop.GetResourceString(34714);
            // 
            // rightLink
            // 
            resources.ApplyResources(this.rightLink, NativeInterop.GetResourceString(34742));
            this.rightLink.BackColor = System.Drawing.Color.Transparent;
            this.rightLink.ForeColor = System.Drawing.Color.Transparent;
            this.rightLink.LinkColor = System.Drawing.Color.Black;
            this.rightLink.Name = NativeInterop.GetResourceString(34784);
            this.rightLink.TabStop = true;
            this.rightLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnWebsiteLinkClicked);
            // 
            // browseButton
            // 
            resources.ApplyResources(this.browseButton, NativeInterop.GetResourceString(34826));
            this.browseButton.Name = NativeInterop.GetResourceString(34846);
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new System.EventHandler(this.OnOpenFolderClick2);
            // 
            // mainMenu
            // 
            this.mainMenu.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.mainMenu, NativeInterop.GetResourceString(34866));
            this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileMenu,
            this.downloadsMenu,
            this.popularMenuItem,
            this.optionsMenu,
            this.helpMenu});
            this.mainMenu.Name = NativeInterop.GetResourceString(34886);
            // 
            // fileMenu
            // 
            this.fileMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileOpenFolderMenuItem,
            this.fileMenuItem2,
            this.fileMenuSeparator1,
            this.fileMenuItem3,
            this.fileMenuSeparator2,
            this.importUrlListMenuItem,
            this.exportUrlListMenuItem,
            this.fileMenuSeparator3,
            this.fileMenuItem4,
            this.fileMenuItem5,
            this.fileMenuSeparator4,
            this.fileMenuItem6});
            this.fileMenu.Name = NativeInterop.GetResourceString(34906);
            resources.ApplyResources(this.fileMenu, NativeInterop.GetResourceString(34924));
            this.fileMenu.DropDownOpening += new System.EventHandler(this.OnFileMenuDropDownOpening);
            // 
            // fileOpenFolderMenuItem
            // 
            this.fileOpenFolderMenuItem.Name = NativeInterop.GetResourceString(34942);
            resources.ApplyResources(this.fileOpenFolderMenuItem, NativeInterop.GetResourceString(34970));
            this.fileOpenFolderMenuItem.Click += new System.EventHandler(this.OnOpenFolderClick2);
            // 
            // fileMenuItem2
            // 
            this.fileMenuItem2.Name = NativeInterop.GetResourceString(34998);
            resources.ApplyResources(this.fileMenuItem2, NativeInterop.GetResourceString(35038));
            this.fileMenuItem2.Click += new System.EventHandler(this.OnOpenHelpPage);
            // 
            // fileMenuSeparator1
            // 
            this.fileMenuSeparator1.Name = NativeInterop.GetResourceString(35078);
            resources.ApplyResources(this.fileMenuSeparator1, NativeInterop.GetResourceString(35120));
            // 
            // fileMenuItem3
            // 
            this.fileMenuItem3.Name = NativeInterop.GetResourceString(35162);
            resources.ApplyResources(this.fileMenuItem3, NativeInterop.GetResourceString(35204));
            this.fileMenuItem3.Click += new System.EventHandler(this.OnOpenOutputFolderClick);
            // 
            // fileMenuSeparator2
            // 
            this.fileMenuSeparator2.Name = NativeInterop.GetResourceString(35246);
            resources.ApplyResources(this.fileMenuSeparator2, NativeInterop.GetResourceString(35288));
            // 
            // importUrlListMenuItem
            // 
            this.importUrlListMenuItem.Name = NativeInterop.GetResourceString(35330);
            resources.ApplyResources(this.importUrlListMenuItem, NativeInterop.GetResourceString(35360));
            this.importUrlListMenuItem.Click += new System.EventHandler(this.OnImportUrlListClick);
            // 
            // exportUrlListMenuItem
            // 
            this.exportUrlListMenuItem.Name = NativeInterop.GetResourceString(35390);
            resources.ApplyResources(this.exportUrlListMenuItem, NativeInterop.GetResourceString(35418));
            this.exportUrlListMenuItem.Click += new System.EventHandler(this.OnExportUrlListClick);
            // 
            // fileMenuSeparator3
            // 
            this.fileMenuSeparator3.Name = NativeInterop.GetResourceString(35446);
            resources.ApplyResources(this.fileMenuSeparator3, NativeInterop.GetResourceString(35488));
            // 
            // fileMenuItem4
            // 
            this.fileMenuItem4.Name = NativeInterop.GetResourceString(35530);
            resources.ApplyResources(this.fileMenuItem4, NativeInterop.GetResourceString(35568));
            this.fileMenuItem4.Click += new System.EventHandler(this.OnStoreClick);
            // 
            // fileMenuItem5
            // 
            this.fileMenuItem5.Name = NativeInterop.GetResourceString(35606);
            resources.ApplyResources(this.fileMenuItem5, NativeInterop.GetResourceString(35632));
            this.fileMenuItem5.Click += new System.EventHandler(this.OnPremiumOfferClick);
            // 
            // fileMenuSeparator4
            // 
            this.fileMenuSeparator4.Name = NativeInterop.GetResourceString(35658);
            resources.ApplyResources(this.fileMenuSeparator4, NativeInterop.GetResourceString(35700));
            // 
            // fileMenuItem6
            // 
            this.fileMenuItem6.Name = NativeInterop.GetResourceString(35742);
            resources.ApplyResources(this.fileMenuItem6, NativeInterop.GetResourceString(35760));
            this.fileMenuItem6.Click += new System.EventHandler(this.OnExitClick);
            // 
            // downloadsMenu
            // 
            this.downloadsMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.removeMenuItem,
            this.pauseMenuItem,
            this.downloadsMenuSeparator1,
            this.retryMenuItem2,
            this.selectAllMenuItem,
            this.downloadsMenuSeparator2,
            this.downloadsMenuItem1,
            this.clearSelectionMenuItem,
            this.downloadsMenuSeparator3,
            this.historyMenuItem,
            this.clearHistoryMenuItem,
            this.downloadsMenuSeparator4,
            this.downloadsMenuItem2,
            this.cancelMenuItem,
            this.startMenuItem2});
            this.downloadsMenu.Name = NativeInterop.GetResourceString(35778);
            resources.ApplyResources(this.downloadsMenu, NativeInterop.GetResourceString(35806));
            this.downloadsMenu.DropDownOpening += new System.EventHandler(this.OnDownloadsMenuDropDownOpening);
            this.downloadsMenu.DropDownOpened += new System.EventHandler(this.UpdateMenuStates);
            // 
            // removeMenuItem
            // 
            this.removeMenuItem.Name = NativeInterop.GetResourceString(35834);
            resources.ApplyResources(this.removeMenuItem, NativeInterop.GetResourceString(35854));
            this.removeMenuItem.Click += new System.EventHandler(this.OnRemoveClick);
            // 
            // pauseMenuItem
            // 
            this.pauseMenuItem.Name = NativeInterop.GetResourceString(35874);
            resources.ApplyResources(this.pauseMenuItem, NativeInterop.GetResourceString(35896));
            this.pauseMenuItem.Click += new System.EventHandler(this.OnPauseClick);
            // 
            // downloadsMenuSeparator1
            // 
            this.downloadsMenuSeparator1.Name = NativeInterop.GetResourceString(35918);
            resources.ApplyResources(this.downloadsMenuSeparator1, NativeInterop.GetResourceString(35960));
            // 
            // retryMenuItem2
            // 
            this.retryMenuItem2.Name = NativeInterop.GetResourceString(36002);
            resources.ApplyResources(this.retryMenuItem2, NativeInterop.GetResourceString(36030));
            this.retryMenuItem2.Click += new System.EventHandler(this.OnRemoveSelectedClick);
            // 
            // selectAllMenuItem
            // 
            this.selectAllMenuItem.Name = NativeInterop.GetResourceString(36058);
            resources.ApplyResources(this.selectAllMenuItem, NativeInterop.GetResourceString(36088));
            this.selectAllMenuItem.Click += new System.EventHandler(this.OnResetSelectionClick);
            // 
            // downloadsMenuSeparator2
            // 
            this.downloadsMenuSeparator2.Name = NativeInterop.GetResourceString(36118);
            resources.ApplyResources(this.downloadsMenuSeparator2, NativeInterop.GetResourceString(36160));
            // 
            // downloadsMenuItem1
            // 
            this.downloadsMenuItem1.Name = NativeInterop.GetResourceString(36202);
            resources.ApplyResources(this.downloadsMenuItem1, NativeInterop.GetResourceString(36226));
            this.downloadsMenuItem1.Click += new System.EventHandler(this.OnItemSelectionChanged);
            // 
            // clearSelectionMenuItem
            // 
            this.clearSelectionMenuItem.Name = NativeInterop.GetResourceString(36250);
            resources.ApplyResources(this.clearSelectionMenuItem, NativeInterop.GetResourceString(36280));
            this.clearSelectionMenuItem.Click += new System.EventHandler(this.OnClearSelectionClick);
            // 
            // downloadsMenuSeparator3
            // 
            this.downloadsMenuSeparator3.Name = NativeInterop.GetResourceString(36310);
            resources.ApplyResources(this.downloadsMenuSeparator3, NativeInterop.GetResourceString(36352));
            // 
            // historyMenuItem
            // 
            this.historyMenuItem.Name = NativeInterop.GetResourceString(36394);
            resources.ApplyResources(this.historyMenuItem, NativeInterop.GetResourceString(36418));
            this.historyMenuItem.Click += new System.EventHandler(this.OnShowHistory);
            // 
            // clearHistoryMenuItem
            // 
            this.clearHistoryMenuItem.Name = NativeInterop.GetResourceString(36442);
            resources.ApplyResources(this.clearHistoryMenuItem, NativeInterop.GetResourceString(36478));
            this.clearHistoryMenuItem.Click += new System.EventHandler(this.OnClearHistoryClick);
            // 
            // downloadsMenuSeparator4
            // 
            this.downloadsMenuSeparator4.Name = NativeInterop.GetResourceString(36514);
            resources.ApplyResources(this.downloadsMenuSeparator4, NativeInterop.GetResourceString(36556));
            // 
            // downloadsMenuItem2
            // 
            this.downloadsMenuItem2.Name = NativeInterop.GetResourceString(36598);
            resources.ApplyResources(this.downloadsMenuItem2, NativeInterop.GetResourceString(36654));
            // 
            // cancelMenuItem
            // 
            this.cancelMenuItem.Name = NativeInterop.GetResourceString(36710);
            resources.ApplyResources(this.cancelMenuItem, NativeInterop.GetResourceString(36730));
            this.cancelMenuItem.Click += new System.EventHandler(this.OnCancelClick);
            // 
            // startMenuItem2
            // 
            this.startMenuItem2.Name = NativeInterop.GetResourceString(36750);
            resources.ApplyResources(this.startMenuItem2, NativeInterop.GetResourceString(36780));
            this.startMenuItem2.Click += new System.EventHandler(this.StartTagging);
            // 
            // popularMenuItem
            // 
            this.popularMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sitePage23MenuItem,
            this.sitePage24MenuItem,
            this.sitePage26MenuItem,
            this.sitePage27MenuItem,
            this.sitePage28MenuItem,
            this.sitePage25MenuItem,
            this.popularSeparator1,
            this.helpPageMenuItem,
            this.weeklyTopMenuItem,
            this.billboardMenuItem,
            this.popularMenuItem2,
            this.popularSeparator2,
            this.sitePage04MenuItem,
            this.sitePage03MenuItem,
            this.sitePage05MenuItem,
            this.sitePage07MenuItem,
            this.sitePage06MenuItem,
            this.sitePage08MenuItem,
            this.sitePage09MenuItem,
            this.sitePage10MenuItem,
            this.sitePage11MenuItem,
            this.popularSeparator3,
            this.sitePage13MenuItem,
            this.sitePage12MenuItem,
            this.sitePage14MenuItem,
            this.sitePage15MenuItem,
            this.sitePage16MenuItem,
            this.sitePage18MenuItem,
            this.sitePage19MenuItem,
            this.sitePage20MenuItem,
            this.sitePage21MenuItem,
            this.menuSeparator,
            this.fallbackMenuItem});
            this.popularMenuItem.Name = NativeInterop.GetResourceString(36810);
            resources.ApplyResources(this.popularMenuItem, NativeInterop.GetResourceString(36834));
            // 
            // sitePage23MenuItem
            // 
            this.sitePage23MenuItem.Name = NativeInterop.GetResourceString(36858);
            resources.ApplyResources(this.sitePage23MenuItem, NativeInterop.GetResourceString(36872));
            this.sitePage23MenuItem.Tag = "";
            this.sitePage23MenuItem.Click += new System.EventHandler(this.OnOpenSitePage23);
            // 
            // sitePage24MenuItem
            // 
            this.sitePage24MenuItem.Name = NativeInterop.GetResourceString(36886);
            resources.ApplyResources(this.sitePage24MenuItem, NativeInterop.GetResourceString(36910));
            this.sitePage24MenuItem.Tag = "";
            this.sitePage24MenuItem.Click += new System.EventHandler(this.OnOpenSitePage24);
            // 
            // sitePage26MenuItem
            // 
            this.sitePage26MenuItem.Name = NativeInterop.GetResourceString(36934);
            resources.ApplyResources(this.sitePage26MenuItem, NativeInterop.GetResourceString(36952));
            this.sitePage26MenuItem.Click += new System.EventHandler(this.OnOpenSitePage26);
            // 
            // sitePage27MenuItem
            // 
            this.sitePage27MenuItem.Name = NativeInterop.GetResourceString(36970);
            resources.ApplyResources(this.sitePage27MenuItem, NativeInterop.GetResourceString(36992));
            this.sitePage27MenuItem.Click += new System.EventHandler(this.OnOpenSitePage27);
            // 
            // sitePage28MenuItem
            // 
            this.sitePage28MenuItem.Name = NativeInterop.GetResourceString(37014);
            resources.ApplyResources(this.sitePage28MenuItem, NativeInterop.GetResourceString(37036));
            this.sitePage28MenuItem.Click += new System.EventHandler(this.OnOpenSitePage28);
            // 
            // sitePage25MenuItem
            // 
            this.sitePage25MenuItem.Name = NativeInterop.GetResourceString(37058);
            resources.ApplyResources(this.sitePage25MenuItem, NativeInterop.GetResourceString(37090));
            this.sitePage25MenuItem.Tag = "";
            this.sitePage25MenuItem.Click += new System.EventHandler(this.OnOpenSitePage25);
            // 
            // popularSeparator1
            // 
            this.popularSeparator1.Name = NativeInterop.GetResourceString(37122);
            resources.ApplyResources(this.popularSeparator1, NativeInterop.GetResourceString(37166));
            // 
            // helpPageMenuItem
            // 
            this.helpPageMenuItem.Name = NativeInterop.GetResourceString(37210);
            resources.ApplyResources(this.helpPageMenuItem, NativeInterop.GetResourceString(37240));
            this.helpPageMenuItem.Click += new System.EventHandler(this.OnOpenHelpPage);
            // 
            // weeklyTopMenuItem
            // 
            this.weeklyTopMenuItem.Name = NativeInterop.GetResourceString(37270);
            resources.ApplyResources(this.weeklyTopMenuItem, NativeInterop.GetResourceString(37302));
            this.weeklyTopMenuItem.Click += new System.EventHandler(this.OnOpenWeeklyTopPageNoCache);
            // 
            // billboardMenuItem
            // 
            this.billboardMenuItem.Name = NativeInterop.GetResourceString(37334);
            resources.ApplyResources(this.billboardMenuItem, NativeInterop.GetResourceString(37366));
            this.billboardMenuItem.Click += new System.EventHandler(this.OnOpenBillboardPageNoCache);
            // 
            // popularMenuItem2
            // 
            this.popularMenuItem2.Name = NativeInterop.GetResourceString(37398);
            resources.ApplyResources(this.popularMenuItem2, NativeInterop.GetResourceString(37430));
            this.popularMenuItem2.Click += new System.EventHandler(this.OnPopularMenuItem2Click);
            // 
            // popularSeparator2
            // 
            this.popularSeparator2.Name = NativeInterop.GetResourceString(37462);
            resources.ApplyResources(this.popularSeparator2, NativeInterop.GetResourceString(37502));
            // 
            // sitePage04MenuItem
            // 
            this.sitePage04MenuItem.Name = NativeInterop.GetResourceString(37542);
            resources.ApplyResources(this.sitePage04MenuItem, NativeInterop.GetResourceString(37580));
            this.sitePage04MenuItem.Tag = NativeInterop.GetResourceString(37618);
            this.sitePage04MenuItem.Click += new System.EventHandler(this.OnOpenSitePage04);
            // 
            // sitePage03MenuItem
            // 
            this.sitePage03MenuItem.Name = NativeInterop.GetResourceString(37624);
            resources.ApplyResources(this.sitePage03MenuItem, NativeInterop.GetResourceString(37680));
            this.sitePage03MenuItem.Tag = NativeInterop.GetResourceString(37736);
            this.sitePage03MenuItem.Click += new System.EventHandler(this.OnOpenSitePage03);
            // 
            // sitePage05MenuItem
            // 
            this.sitePage05MenuItem.Name = NativeInterop.GetResourceString(37742);
            resources.ApplyResources(this.sitePage05MenuItem, NativeInterop.GetResourceString(37798));
            this.sitePage05MenuItem.Tag = NativeInterop.GetResourceString(37854);
            this.sitePage05MenuItem.Click += new System.EventHandler(this.OnOpenSitePage05);
            // 
            // sitePage07MenuItem
            // 
            this.sitePage07MenuItem.Name = NativeInterop.GetResourceString(37860);
            resources.ApplyResources(this.sitePage07MenuItem, NativeInterop.GetResourceString(37910));
            this.sitePage07MenuItem.Tag = NativeInterop.GetResourceString(37960);
            this.sitePage07MenuItem.Click += new System.EventHandler(this.OnOpenSitePage07);
            // 
            // sitePage06MenuItem
            // 
            this.sitePage06MenuItem.Name = NativeInterop.GetResourceString(37966);
            resources.ApplyResources(this.sitePage06MenuItem, NativeInterop.GetResourceString(38020));
            this.sitePage06MenuItem.Tag = NativeInterop.GetResourceString(38074);
            this.sitePage06MenuItem.Click += new System.EventHandler(this.OnOpenSitePage06);
            // 
            // sitePage08MenuItem
            // 
            this.sitePage08MenuItem.Name = NativeInterop.GetResourceString(38080);
            resources.ApplyResources(this.sitePage08MenuItem, NativeInterop.GetResourceString(38132));
            this.sitePage08MenuItem.Tag = NativeInterop.GetResourceString(38184);
            this.sitePage08MenuItem.Click += new System.EventHandler(this.OnOpenSitePage08);
            // 
            // sitePage09MenuItem
            // 
            this.sitePage09MenuItem.Name = NativeInterop.GetResourceString(38190);
            resources.ApplyResources(this.sitePage09MenuItem, NativeInterop.GetResourceString(38234));
            this.sitePage09MenuItem.Tag = NativeInterop.GetResourceString(38278);
            this.sitePage09MenuItem.Click += new System.EventHandler(this.OnOpenSitePage09);
            // 
            // sitePage10MenuItem
            // 
            this.sitePage10MenuItem.Name = NativeInterop.GetResourceString(38284);
            resources.ApplyResources(this.sitePage10MenuItem, NativeInterop.GetResourceString(38322));
            this.sitePage10MenuItem.Tag = NativeInterop.GetResourceString(38360);
            this.sitePage10MenuItem.Click += new System.EventHandler(this.OnOpenSitePage10);
            // 
            // sitePage11MenuItem
            // 
            this.sitePage11MenuItem.Name = NativeInterop.GetResourceString(38366);
            resources.ApplyResources(this.sitePage11MenuItem, NativeInterop.GetResourceString(38396));
            this.sitePage11MenuItem.Tag = NativeInterop.GetResourceString(38426);
            this.sitePage11MenuItem.Click += new System.EventHandler(this.OnOpenSitePage11);
            // 
            // popularSeparator3
            // 
            this.popularSeparator3.Name = NativeInterop.GetResourceString(38432);
            resources.ApplyResources(this.popularSeparator3, NativeInterop.GetResourceString(38506));
            // 
            // sitePage13MenuItem
            // 
            this.sitePage13MenuItem.Name = NativeInterop.GetResourceString(38580);
            resources.ApplyResources(this.sitePage13MenuItem, NativeInterop.GetResourceString(38630));
            this.sitePage13MenuItem.Tag = NativeInterop.GetResourceString(38680);
            this.sitePage13MenuItem.Click += new System.EventHandler(this.OnOpenSitePage13);
            // 
            // sitePage12MenuItem
            // 
            this.sitePage12MenuItem.Name = NativeInterop.GetResourceString(38686);
            resources.ApplyResources(this.sitePage12MenuItem, NativeInterop.GetResourceString(38740));
            this.sitePage12MenuItem.Tag = NativeInterop.GetResourceString(38794);
            this.sitePage12MenuItem.Click += new System.EventHandler(this.OnOpenSitePage12);
            // 
            // sitePage14MenuItem
            // 
            this.sitePage14MenuItem.Name = NativeInterop.GetResourceString(38800);
            resources.ApplyResources(this.sitePage14MenuItem, NativeInterop.GetResourceString(38864));
            this.sitePage14MenuItem.Tag = NativeInterop.GetResourceString(38928);
            this.sitePage14MenuItem.Click += new System.EventHandler(this.OnOpenSitePage14);
            // 
            // sitePage15MenuItem
            // 
            this.sitePage15MenuItem.Name = NativeInterop.GetResourceString(38934);
            resources.ApplyResources(this.sitePage15MenuItem, NativeInterop.GetResourceString(38980));
            this.sitePage15MenuItem.Tag = NativeInterop.GetResourceString(39026);
            this.sitePage15MenuItem.Click += new System.EventHandler(this.OnOpenSitePage15);
            // 
            // sitePage16MenuItem
            // 
            this.sitePage16MenuItem.Name = NativeInterop.GetResourceString(39032);
            resources.ApplyResources(this.sitePage16MenuItem, NativeInterop.GetResourceString(39088));
            this.sitePage16MenuItem.Tag = NativeInterop.GetResourceString(39144);
            this.sitePage16MenuItem.Click += new System.EventHandler(this.OnOpenSitePage16);
            // 
            // sitePage18MenuItem
            // 
            this.sitePage18MenuItem.Name = NativeInterop.GetResourceString(39150);
            resources.ApplyResources(this.sitePage18MenuItem, NativeInterop.GetResourceString(39210));
            this.sitePage18MenuItem.Tag = NativeInterop.GetResourceString(39270);
            this.sitePage18MenuItem.Click += new System.EventHandler(this.OnOpenSitePage18);
            // 
            // sitePage19MenuItem
            // 
            this.sitePage19MenuItem.Name = NativeInterop.GetResourceString(39276);
            resources.ApplyResources(this.sitePage19MenuItem, NativeInterop.GetResourceString(39332));
            this.sitePage19MenuItem.Tag = NativeInterop.GetResourceString(39388);
            this.sitePage19MenuItem.Click += new System.EventHandler(this.OnOpenSitePage19);
            // 
            // sitePage20MenuItem
            // 
            this.sitePage20MenuItem.Name = NativeInterop.GetResourceString(39394);
            resources.ApplyResources(this.sitePage20MenuItem, NativeInterop.GetResourceString(39444));
            this.sitePage20MenuItem.Tag = NativeInterop.GetResourceString(39494);
            this.sitePage20MenuItem.Click += new System.EventHandler(this.OnOpenSitePage20);
            // 
            // sitePage21MenuItem
            // 
            this.sitePage21MenuItem.Name = NativeInterop.GetResourceString(39500);
            resources.ApplyResources(this.sitePage21MenuItem, NativeInterop.GetResourceString(39570));
            this.sitePage21MenuItem.Tag = NativeInterop.GetResourceString(39640);
            this.sitePage21MenuItem.Click += new System.EventHandler(this.OnOpenSitePage21);
            // 
            // menuSeparator
            // 
            this.menuSeparator.Name = NativeInterop.GetResourceString(39646);
            resources.ApplyResources(this.menuSeparator, NativeInterop.GetResourceString(39702));
            // 
            // fallbackMenuItem
            // 
            this.fallbackMenuItem.Name = NativeInterop.GetResourceString(39758);
            resources.ApplyResources(this.fallbackMenuItem, NativeInterop.GetResourceString(39786));
            this.fallbackMenuItem.Click += new System.EventHandler(this.ShowPopularListConfig);
            // 
            // optionsMenu
            // 
            this.optionsMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.applySettingsMenuItem,
            this.optionsSeparator1,
            this.optionMenuItem1,
            this.optionMenuItem2,
            this.optionMenuItem3,
            this.optionMenuItem4,
            this.optionMenuItem5,
            this.optionMenuItem6,
            this.optionsSeparator2,
            this.formatMenu});
            this.optionsMenu.Name = NativeInterop.GetResourceString(39814);
            resources.ApplyResources(this.optionsMenu, NativeInterop.GetResourceString(39834));
            this.optionsMenu.DropDownOpening += new System.EventHandler(this.OnOptionsMenuDropDownOpening);
            // 
            // applySettingsMenuItem
            // 
            this.applySettingsMenuItem.Name = NativeInterop.GetResourceString(39854);
            resources.ApplyResources(this.applySettingsMenuItem, NativeInterop.GetResourceString(39878));
            this.applySettingsMenuItem.Click += new System.EventHandler(this.ApplySettings);
            // 
            // optionsSeparator1
            // 
            this.optionsSeparator1.Name = NativeInterop.GetResourceString(39902);
            resources.ApplyResources(this.optionsSeparator1, NativeInterop.GetResourceString(39942));
            // 
            // optionMenuItem1
            // 
            this.optionMenuItem1.CheckOnClick = true;
            this.optionMenuItem1.Name = NativeInterop.GetResourceString(39982);
            resources.ApplyResources(this.optionMenuItem1, NativeInterop.GetResourceString(40016));
            this.optionMenuItem1.CheckedChanged += new System.EventHandler(this.OnAutoDownloadOptionCheckedChanged);
            // 
            // optionMenuItem2
            // 
            this.optionMenuItem2.CheckOnClick = true;
            this.optionMenuItem2.Name = NativeInterop.GetResourceString(40050);
            resources.ApplyResources(this.optionMenuItem2, NativeInterop.GetResourceString(40090));
            this.optionMenuItem2.Click += new System.EventHandler(this.OnCheckUpdateClick);
            // 
            // optionMenuItem3
            // 
            this.optionMenuItem3.CheckOnClick = true;
            this.optionMenuItem3.Name = NativeInterop.GetResourceString(40130);
            resources.ApplyResources(this.optionMenuItem3, NativeInterop.GetResourceString(40170));
            this.optionMenuItem3.CheckedChanged += new System.EventHandler(this.OnShutdownOptionCheckedChanged);
            // 
            // optionMenuItem4
            // 
            this.optionMenuItem4.CheckOnClick = true;
            this.optionMenuItem4.Name = NativeInterop.GetResourceString(40210);
            resources.ApplyResources(this.optionMenuItem4, NativeInterop.GetResourceString(40254));
            this.optionMenuItem4.CheckedChanged += new System.EventHandler(this.OnAutoPasteOptionCheckedChanged);
            // 
            // optionMenuItem5
            // 
            this.optionMenuItem5.CheckOnClick = true;
            this.optionMenuItem5.Name = NativeInterop.GetResourceString(40298);
            resources.ApplyResources(this.optionMenuItem5, NativeInterop.GetResourceString(40338));
            this.optionMenuItem5.CheckedChanged += new System.EventHandler(this.OnMinimizeToTrayOptionCheckedChanged);
            // 
            // optionMenuItem6
            // 
            this.optionMenuItem6.Name = NativeInterop.GetResourceString(40378);
            resources.ApplyResources(this.optionMenuItem6, NativeInterop.GetResourceString(40424));
            this.optionMenuItem6.Click += new System.EventHandler(this.OnPremiumMembershipClick);
            // 
            // optionsSeparator2
            // 
            this.optionsSeparator2.Name = NativeInterop.GetResourceString(40470);
            resources.ApplyResources(this.optionsSeparator2, NativeInterop.GetResourceString(40514));
            // 
            // formatMenu
            // 
            this.formatMenu.Name = NativeInterop.GetResourceString(40558);
            resources.ApplyResources(this.formatMenu, NativeInterop.GetResourceString(40596));
            // 
            // helpMenu
            // 
            this.helpMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.troubleshooterMenuItem,
            this.helpSeparator1,
            this.helpMenuItem1,
            this.companyWebsiteMenuItem,
            this.runLogReportMenuItem,
            this.helpSeparator2,
            this.websiteMenuItem,
            this.helpSeparator3,
            this.statisticsMenuItem,
            this.helpSeparator4,
            this.helpMenuItem2,
            this.helpSeparator5,
            this.supportWebsiteMenuItem,
            this.systemReportMenuItem,
            this.sitePage29MenuItem});
            this.helpMenu.ForeColor = System.Drawing.SystemColors.ControlText;
            this.helpMenu.Name = NativeInterop.GetResourceString(40634);
            resources.ApplyResources(this.helpMenu, NativeInterop.GetResourceString(40652));
            // 
            // troubleshooterMenuItem
            // 
            this.troubleshooterMenuItem.Name = NativeInterop.GetResourceString(40670);
            resources.ApplyResources(this.troubleshooterMenuItem, NativeInterop.GetResourceString(40708));
            this.troubleshooterMenuItem.Click += new System.EventHandler(this.OnOpenTroubleshooter);
            // 
            // helpSeparator1
            // 
            this.helpSeparator1.Name = NativeInterop.GetResourceString(40746);
            resources.ApplyResources(this.helpSeparator1, NativeInterop.GetResourceString(40786));
            // 
            // helpMenuItem1
            // 
            this.helpMenuItem1.Name = NativeInterop.GetResourceString(40826);
            resources.ApplyResources(this.helpMenuItem1, NativeInterop.GetResourceString(40866));
            this.helpMenuItem1.Click += new System.EventHandler(this.OpenProductWebsiteInBrowser);
            // 
            // companyWebsiteMenuItem
            // 
            this.companyWebsiteMenuItem.Name = NativeInterop.GetResourceString(40906);
            resources.ApplyResources(this.companyWebsiteMenuItem, NativeInterop.GetResourceString(40932));
            this.companyWebsiteMenuItem.Click += new System.EventHandler(this.OnOpenCompanyWebsite);
            // 
            // runLogReportMenuItem
            // 
            this.runLogReportMenuItem.Name = NativeInterop.GetResourceString(40958);
            resources.ApplyResources(this.runLogReportMenuItem, NativeInterop.GetResourceString(41014));
            this.runLogReportMenuItem.Click += new System.EventHandler(this.OnRunLogReportClick);
            // 
            // helpSeparator2
            // 
            this.helpSeparator2.Name = NativeInterop.GetResourceString(41070);
            resources.ApplyResources(this.helpSeparator2, NativeInterop.GetResourceString(41110));
            // 
            // websiteMenuItem
            // 
            this.websiteMenuItem.Name = NativeInterop.GetResourceString(41150);
            resources.ApplyResources(this.websiteMenuItem, NativeInterop.GetResourceString(41232));
            this.websiteMenuItem.Click += new System.EventHandler(this.OpenWebsite);
            // 
            // helpSeparator3
            // 
            this.helpSeparator3.Name = NativeInterop.GetResourceString(41314);
            resources.ApplyResources(this.helpSeparator3, NativeInterop.GetResourceString(41358));
            // 
            // statisticsMenuItem
            // 
            this.statisticsMenuItem.Name = NativeInterop.GetResourceString(41402);
            resources.ApplyResources(this.statisticsMenuItem, NativeInterop.GetResourceString(41432));
            this.statisticsMenuItem.Click += new System.EventHandler(this.OnStatisticsClick);
            // 
            // helpSeparator4
            // 
            this.helpSeparator4.Name = NativeInterop.GetResourceString(41462);
            resources.ApplyResources(this.helpSeparator4, NativeInterop.GetResourceString(41506));
            // 
            // helpMenuItem2
            // 
            this.helpMenuItem2.Name = NativeInterop.GetResourceString(41550);
            resources.ApplyResources(this.helpMenuItem2, NativeInterop.GetResourceString(41584));
            this.helpMenuItem2.Click += new System.EventHandler(this.OpenSupportWebsiteInBrowser);
            // 
            // helpSeparator5
            // 
            this.helpSeparator5.Name = NativeInterop.GetResourceString(41618);
            resources.ApplyResources(this.helpSeparator5, NativeInterop.GetResourceString(41662));
            // 
            // supportWebsiteMenuItem
            // 
            this.supportWebsiteMenuItem.Name = NativeInterop.GetResourceString(41706);
            resources.ApplyResources(this.supportWebsiteMenuItem, NativeInterop.GetResourceString(41748));
            this.supportWebsiteMenuItem.Click += new System.EventHandler(this.OnOpenSupportWebsite);
            // 
            // systemReportMenuItem
            // 
            this.systemReportMenuItem.Name = NativeInterop.GetResourceString(41790);
            resources.ApplyResources(this.systemReportMenuItem, NativeInterop.GetResourceString(41846));
            this.systemReportMenuItem.Click += new System.EventHandler(this.OnSystemReportClick);
            // 
            // sitePage29MenuItem
            // 
            this.sitePage29MenuItem.Name = NativeInterop.GetResourceString(41902);
            resources.ApplyResources(this.sitePage29MenuItem, NativeInterop.GetResourceString(41942));
            this.sitePage29MenuItem.Click += new System.EventHandler(this.OnOpenSitePage29);
            // 
            // presetComboBox
            // 
            resources.ApplyResources(this.presetComboBox, NativeInterop.GetResourceString(41982));
            this.presetComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.presetComboBox.FormattingEnabled = true;
            this.presetComboBox.Name = NativeInterop.GetResourceString(42004);
            this.presetComboBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.OnDrawPresetItem);
            this.presetComboBox.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.OnMeasurePresetItem);
            this.presetComboBox.SelectedIndexChanged += new System.EventHandler(this.UpdatePresetSelection);
            // 
            // sessionButton
            // 
            resources.ApplyResources(this.sessionButton, NativeInterop.GetResourceString(42026));
            this.sessionButton.BackColor = System.Drawing.Color.Transparent;
            this.sessionButton.Name = NativeInterop.GetResourceString(42058);
            this.sessionButton.UseVisualStyleBackColor = false;
            this.sessionButton.Click += new System.EventHandler(this.OnSessionStarted);
            // 
            // actionButton
            // 
            resources.ApplyResources(this.actionButton, NativeInterop.GetResourceString(42090));
            this.actionButton.BackColor = System.Drawing.Color.Transparent;
            this.actionButton.Name = NativeInterop.GetResourceString(42114);
            this.actionButton.UseVisualStyleBackColor = false;
            this.actionButton.Click += new System.EventHandler(this.OnProgressFinished);
            // 
            // downloadView
            // 
            this.downloadView.AllowDrop = true;
            resources.ApplyResources(this.downloadView, NativeInterop.GetResourceString(42138));
            this.downloadView.BackColor = System.Drawing.SystemColors.Window;
            this.downloadView.Blind = false;
            this.downloadView.CheckingMode = false;
            this.downloadView.ContextMenuStrip = this.listContextMenu;
            this.downloadView.DisplayProgressInStatus = true;
            this.downloadView.HistoryMode = false;
            this.downloadView.ItemBackgroundImage = null;
            this.downloadView.Name = NativeInterop.GetResourceString(42160);
            this.downloadView.Position = 0f;
            this.downloadView.RefreshUpdateOnItemCountChanged = true;
            this.downloadView.TabStop = false;
            this.downloadView.RowAction += new System.EventHandler<AlnoZa.Controls.Dl2View.RowActionEventArgs>(this.OnRowAction);
            this.downloadView.DragDrop += new System.Windows.Forms.DragEventHandler(this.HandleDragDrop);
            this.downloadView.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnDragEnter);
            this.downloadView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnStartupMouseMove);
            // 
            // bannerTimer
            // 
            this.bannerTimer.Tick += new System.EventHandler(this.OnResizeLayout);
            // 
            // trayIcon
            // 
            this.trayIcon.ContextMenuStrip = this.trayContextMenu;
            this.trayIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnMouseClickRestore);
            // 
            // trayContextMenu
            // 
            this.trayContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.trayRestoreMenuItem});
            this.trayContextMenu.Name = NativeInterop.GetResourceString(42182);
            resources.ApplyResources(this.trayContextMenu, NativeInterop.GetResourceString(42212));
            // 
            // trayRestoreMenuItem
            // 
            this.trayRestoreMenuItem.Name = NativeInterop.GetResourceString(42242);
            resources.ApplyResources(this.trayRestoreMenuItem, NativeInterop.GetResourceString(42262));
            this.trayRestoreMenuItem.Click += new System.EventHandler(this.OnFormShown2);
            // 
            // bottomPanel
            // 
            resources.ApplyResources(this.bottomPanel, NativeInterop.GetResourceString(42282));
            this.bottomPanel.BackColor = System.Drawing.Color.FromArgb(85, 190, 83);
            this.bottomPanel.ContextMenuStrip = this.bottomContextMenu;
            this.bottomPanel.Controls.Add(this.updateLink);
            this.bottomPanel.Controls.Add(this.iconPicture);
            this.bottomPanel.Controls.Add(this.statusLabel);
            this.bottomPanel.Controls.Add(this.downloadProgress);
            this.bottomPanel.Name = NativeInterop.GetResourceString(42306);
            this.bottomPanel.Click += new System.EventHandler(this.OnBottomPanelClick);
            // 
            // bottomContextMenu
            // 
            this.bottomContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.bottomMenuItem});
            this.bottomContextMenu.Name = NativeInterop.GetResourceString(42330);
            resources.ApplyResources(this.bottomContextMenu, NativeInterop.GetResourceString(42354));
            // 
            // bottomMenuItem
            // 
            this.bottomMenuItem.Name = NativeInterop.GetResourceString(42378);
            resources.ApplyResources(this.bottomMenuItem, NativeInterop.GetResourceString(42400));
            this.bottomMenuItem.Click += new System.EventHandler(this.OnBottomMenuItemClick);
            // 
            // updateLink
            // 
            this.updateLink.ActiveLinkColor = System.Drawing.Color.White;
            resources.ApplyResources(this.updateLink, NativeInterop.GetResourceString(42422));
            this.updateLink.LinkColor = System.Drawing.Color.White;
            this.updateLink.Name = NativeInterop.GetResourceString(42454);
            this.updateLink.TabStop = true;
            this.updateLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnUpdateLinkClicked);
            // 
            // iconPicture
            // 
            resources.ApplyResources(this.iconPicture, NativeInterop.GetResourceString(42486));
            this.iconPicture.Name = NativeInterop.GetResourceString(42520);
            this.iconPicture.TabStop = false;
            this.iconPicture.Click += new System.EventHandler(this.OnPollTimerTick);
            // 
            // statusLabel
            // 
            resources.ApplyResources(this.statusLabel, NativeInterop.GetResourceString(42554));
            this.statusLabel.ForeColor = System.Drawing.Color.White;
            this.statusLabel.Name = NativeInterop.GetResourceString(42602);
            this.statusLabel.Click += new System.EventHandler(this.OnBottomPanelClick);
            // 
            // downloadProgress
            // 
            resources.ApplyResources(this.downloadProgress, NativeInterop.GetResourceString(42650));
            this.downloadProgress.BackColor = System.Drawing.Color.Transparent;
            this.downloadProgress.BorderColor = System.Drawing.Color.White;
            this.downloadProgress.BorderDisplay = true;
            this.downloadProgress.BorderSize = 1;
            this.downloadProgress.Color1 = System.Drawing.Color.FromArgb(200, 200, 200);
            this.downloadProgress.Color2 = System.Drawing.Color.FromArgb(200, 200, 200);
            this.downloadProgress.FillingMethod = AlnoZa.Controls.AdvancedProgressBar.FillingType.Normal;
            this.downloadProgress.ForeColor = System.Drawing.Color.Transparent;
            this.downloadProgress.GradientMethod = AlnoZa.Controls.AdvancedProgressBar.FillDirection.Horizontal;
            this.downloadProgress.Name = NativeInterop.GetResourceString(42678);
            this.downloadProgress.PercentDisplay = false;
            this.downloadProgress.Position = 0;
            this.downloadProgress.ProgressBarBackColor = System.Drawing.Color.White;
            this.downloadProgress.Shape = AlnoZa.Controls.AdvancedProgressBar.ProgressBarShape.RoundedRectangle;
            // 
            // footerLabel
            // 
            this.footerLabel.BackColor = System.Drawing.SystemColors.ControlLight;
            this.footerLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.footerLabel, NativeInterop.GetResourceString(42706));
            this.footerLabel.Name = NativeInterop.GetResourceString(42742);
            // 
            // resizeTimer
            // 
            this.resizeTimer.Tick += new System.EventHandler(this.OnResizeTimerTick);
            // 
            // Main
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this, NativeInterop.GetResourceString(42778));
            this.Controls.Add(this.footerLabel);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.settingsButton);
            this.Controls.Add(this.browseButton2);
            this.Controls.Add(this.openFolderButton);
            this.Controls.Add(this.contentPanel);
            this.Controls.Add(this.bottomLabel);
            this.Controls.Add(this.emptyListLabel);
            this.Controls.Add(this.rightLink);
            this.Controls.Add(this.browseButton);
            this.Controls.Add(this.mainMenu);
            this.Controls.Add(this.presetComboBox);
            this.Controls.Add(this.sessionButton);
            this.Controls.Add(this.actionButton);
            this.Controls.Add(this.downloadView);
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Name = NativeInterop.GetResourceString(42792);
            this.Activated += new System.EventHandler(this.OnFormActivated);
            this.Load += new System.EventHandler(this.OnFormLoad);
            this.Shown += new System.EventHandler(this.OnFormShown);
            this.LocationChanged += new System.EventHandler(this.HandleLocationChanged);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.HandleHelpRequest);
            this.Resize += new System.EventHandler(this.OnFormResize);
            this.listContextMenu.ResumeLayout(false);
            this.contentPanel.ResumeLayout(false);
            this.contentPanel.PerformLayout();
            this.mainMenu.ResumeLayout(false);
            this.mainMenu.PerformLayout();
            this.trayContextMenu.ResumeLayout(false);
            this.bottomPanel.ResumeLayout(false);
            this.bottomPanel.PerformLayout();
            this.bottomContextMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.iconPicture)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
