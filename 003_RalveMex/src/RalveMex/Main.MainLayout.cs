/*
 * Builds the main window at run time. It creates the menus, menu items, separators, grid columns,
 * timers, buttons, labels, panels, dialogs and tray icon, then sets their properties, wires their
 * events to handlers in this class and attaches each one to its parent or to the form. Control
 * names and resource keys come from StringTable.Strings2 by numeric id.
 * ComponentResourceManager.ApplyResources then fills in each control's texts, sizes and positions
 * from Main's resources, and getter methods supply the theme colours and cursor. Layout is
 * suspended while controls are built and resumed at the end, innermost containers first.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AlnoZa.AppFx;
using AlnoZa.Controls;

namespace RalveMex
{
    public partial class Main : DvsMain
    {
        /// <summary>
        /// Assigns every control field used by the handlers below, so it has to run before any of
        /// those fields or handlers are used. Each call builds new instances and adds them to
        /// Controls without removing earlier ones, so it should run once per form.
        /// </summary>
        private void BuildMainLayout()
        {
            // Both are locals. The resource manager and the shared cell style are used only while
            // this method builds the layout, and no field keeps a reference to them.
            ComponentResourceManager resources;
            DataGridViewCellStyle cellStyle;
            // Components built with this container (context menus, tooltip, timers, tray icon) are
            // registered in it, so disposing the container disposes all of them together. Menu
            // items and controls are not registered here; they are owned through the menu or
            // Controls collection they are added to further down.
            this.components = new Container();
            // Resources are looked up by the type Main. ApplyResources uses the current UI culture
            // and falls back to the neutral resources when a culture-specific value is missing, so
            // a translated resource set changes texts and sizes without changing this method.
            resources = new ComponentResourceManager(typeof(Main));
            // A single style instance that only textColumn3 uses. Assigning it to a second column
            // would share the object, so a change made through one column would show in both.
            cellStyle = new DataGridViewCellStyle();
            // The download context menu is built first. Its thirty-two entries (items and
            // separators) are only instantiated here and are filled in after layout is suspended.
            this.downloadMenu = new ContextMenuStrip(this.components);
            this.menuStartDownload = new ToolStripMenuItem();
            this.downloadMenuSeparator1 = new ToolStripSeparator();
            this.menuDelete = new ToolStripMenuItem();
            this.menuRefresh = new ToolStripMenuItem();
            this.menuReset = new ToolStripMenuItem();
            this.menuAction1 = new ToolStripMenuItem();
            this.downloadMenuSeparator2 = new ToolStripSeparator();
            this.menuMoveDown = new ToolStripMenuItem();
            this.menuSaveAs = new ToolStripMenuItem();
            this.menuCopy = new ToolStripMenuItem();
            this.menuProperties = new ToolStripMenuItem();
            this.downloadMenuSeparator3 = new ToolStripSeparator();
            this.menuRemove = new ToolStripMenuItem();
            this.menuOpenFolder = new ToolStripMenuItem();
            this.menuRemoveAll = new ToolStripMenuItem();
            this.downloadMenuSeparator4 = new ToolStripSeparator();
            this.menuAction3 = new ToolStripMenuItem();
            this.menuPresets = new ToolStripMenuItem();
            this.downloadMenuSeparator5 = new ToolStripSeparator();
            this.menuConvert = new ToolStripMenuItem();
            this.menuOpenFolder2 = new ToolStripMenuItem();
            this.menuFormat = new ToolStripMenuItem();
            this.downloadMenuSeparator6 = new ToolStripSeparator();
            this.menuAction2 = new ToolStripMenuItem();
            this.menuSelectAll = new ToolStripMenuItem();
            this.downloadMenuSeparator7 = new ToolStripSeparator();
            this.menuAddDefault = new ToolStripMenuItem();
            this.downloadMenuSeparator8 = new ToolStripSeparator();
            this.menuStartAll = new ToolStripMenuItem();
            this.menuSettings = new ToolStripMenuItem();
            this.menuHelp = new ToolStripMenuItem();
            this.menuDownloadItem = new ToolStripMenuItem();
            this.spareMenuItem = new ToolStripMenuItem();
            // The save and open dialogs are not added to the components container, unlike the
            // tooltip and timers below.
            this.saveDialog = new SaveFileDialog();
            this.openDialog = new OpenFileDialog();
            // The tooltip is registered with the container so it is disposed with the form's
            // components.
            this.toolTip = new ToolTip(this.components);
            this.contextMenu = new ContextMenuStrip(this.components);
            // Seven text columns are built and configured below. Most are read-only. textColumn3
            // and textColumn7 do not set ReadOnly here, so they keep the default of editable.
            this.textColumn1 = new DataGridViewTextBoxColumn();
            this.textColumn2 = new DataGridViewTextBoxColumn();
            this.textColumn3 = new DataGridViewTextBoxColumn();
            this.textColumn4 = new DataGridViewTextBoxColumn();
            this.textColumn5 = new DataGridViewTextBoxColumn();
            this.textColumn6 = new DataGridViewTextBoxColumn();
            this.textColumn7 = new DataGridViewTextBoxColumn();
            // These three timers, and bannerTimer further down, are WinForms timers, so their Tick
            // handlers run on the UI thread. None of them is enabled in this method, so none ticks
            // until something starts it.
            this.pollTimer = new Timer(this.components);
            this.clearHistoryTimer = new Timer(this.components);
            this.startupTimer = new Timer(this.components);
            // IconButton is a custom button type. All four instances are configured below with the
            // same set of properties and differ mainly in ImageSize and click handler.
            this.googlePlusButton = new IconButton();
            this.removeButton = new IconButton();
            this.clearButton = new IconButton();
            this.contentPanel = new Panel();
            this.copyrightLink = new LinkLabel();
            this.supportLinkLabel = new LinkLabel();
            this.statusLabel = new Label();
            this.actionButton = new IconButton();
            this.headerLabel = new Label();
            this.infoLabel = new Label();
            this.feedbackLink = new LinkLabel();
            this.addButton = new Button();
            this.mainMenu = new MenuStrip();
            this.fileMenu = new ToolStripMenuItem();
            this.browseMenuItem = new ToolStripMenuItem();
            this.helpPageMenuItem = new ToolStripMenuItem();
            this.fileSeparator1 = new ToolStripSeparator();
            this.outputFolderMenuItem = new ToolStripMenuItem();
            this.fileSeparator2 = new ToolStripSeparator();
            this.action2MenuItem = new ToolStripMenuItem();
            this.listMenuItem = new ToolStripMenuItem();
            this.fileSeparator3 = new ToolStripSeparator();
            this.licenseMenuItem = new ToolStripMenuItem();
            this.fileSeparator4 = new ToolStripSeparator();
            this.reloadMenuItem = new ToolStripMenuItem();
            this.downloadsMenu = new ToolStripMenuItem();
            this.processSelectedMenuItem = new ToolStripMenuItem();
            this.applySelectedMenuItem = new ToolStripMenuItem();
            this.downloadsSeparator1 = new ToolStripSeparator();
            this.resetListMenuItem = new ToolStripMenuItem();
            this.action1MenuItem = new ToolStripMenuItem();
            this.downloadsSeparator2 = new ToolStripSeparator();
            this.editMenuItem = new ToolStripMenuItem();
            this.removeAllMenuItem = new ToolStripMenuItem();
            this.downloadsSeparator3 = new ToolStripSeparator();
            this.historyMenuItem = new ToolStripMenuItem();
            this.queueMenuItem2 = new ToolStripMenuItem();
            this.downloadsSeparator4 = new ToolStripSeparator();
            this.downloadsExtraMenuItem = new ToolStripMenuItem();
            this.itemMenuItem = new ToolStripMenuItem();
            this.queueMenuItem = new ToolStripMenuItem();
            this.popularMenuItem = new ToolStripMenuItem();
            this.popularItem11 = new ToolStripMenuItem();
            this.popularItem12 = new ToolStripMenuItem();
            this.popularItem14 = new ToolStripMenuItem();
            this.popularItem15 = new ToolStripMenuItem();
            this.popularItem16 = new ToolStripMenuItem();
            this.popularItem13 = new ToolStripMenuItem();
            this.popularSeparator1 = new ToolStripSeparator();
            this.aboutMenuItem = new ToolStripMenuItem();
            this.weeklyTopMenuItem = new ToolStripMenuItem();
            this.billboardMenuItem = new ToolStripMenuItem();
            this.linkItem02 = new ToolStripMenuItem();
            this.popularSeparator2 = new ToolStripSeparator();
            this.linkItem04 = new ToolStripMenuItem();
            this.linkItem03 = new ToolStripMenuItem();
            this.linkItem05 = new ToolStripMenuItem();
            this.linkItem07 = new ToolStripMenuItem();
            this.linkItem06 = new ToolStripMenuItem();
            this.linkItem08 = new ToolStripMenuItem();
            this.linkItem09 = new ToolStripMenuItem();
            this.linkItem10 = new ToolStripMenuItem();
            this.linkItem11 = new ToolStripMenuItem();
            this.popularSeparator3 = new ToolStripSeparator();
            this.linkItem13 = new ToolStripMenuItem();
            this.linkItem12 = new ToolStripMenuItem();
            this.popularItem04 = new ToolStripMenuItem();
            this.popularItem02 = new ToolStripMenuItem();
            this.popularItem03 = new ToolStripMenuItem();
            this.popularItem05 = new ToolStripMenuItem();
            this.popularItem06 = new ToolStripMenuItem();
            this.popularItem07 = new ToolStripMenuItem();
            this.popularItem08 = new ToolStripMenuItem();
            this.popularItem09 = new ToolStripMenuItem();
            this.popularItem17 = new ToolStripMenuItem();
            this.popularSeparator4 = new ToolStripSeparator();
            this.configurePopularMenuItem = new ToolStripMenuItem();
            this.optionsMenu = new ToolStripMenuItem();
            this.settingsMenuItem = new ToolStripMenuItem();
            this.optionsSeparator1 = new ToolStripSeparator();
            this.autoDownloadMenuItem = new ToolStripMenuItem();
            this.shutdownMenuItem = new ToolStripMenuItem();
            this.action7MenuItem = new ToolStripMenuItem();
            this.optionsSeparator2 = new ToolStripSeparator();
            this.languageMenu = new ToolStripMenuItem();
            this.helpMenu = new ToolStripMenuItem();
            this.troubleshooterMenuItem = new ToolStripMenuItem();
            this.helpSeparator1 = new ToolStripSeparator();
            this.action5MenuItem = new ToolStripMenuItem();
            this.websiteMenuItem = new ToolStripMenuItem();
            this.helpSeparator2 = new ToolStripSeparator();
            this.openLinkMenuItem = new ToolStripMenuItem();
            this.helpSeparator3 = new ToolStripSeparator();
            this.statisticsMenuItem = new ToolStripMenuItem();
            this.helpSeparator4 = new ToolStripSeparator();
            this.action6MenuItem = new ToolStripMenuItem();
            this.helpSeparator5 = new ToolStripSeparator();
            this.websiteFallbackMenuItem = new ToolStripMenuItem();
            this.sendLogMenuItem = new ToolStripMenuItem();
            this.systemReportMenuItem = new ToolStripMenuItem();
            this.presetComboBox = new ComboBox();
            this.actionButton3 = new Button();
            this.actionButton2 = new IconButton();
            // The download list view. Later in this method it receives downloadMenu as its context
            // menu and gets the drag-and-drop and row-action handlers.
            this.downloadView = new Dl2View();
            this.bannerTimer = new Timer(this.components);
            // The tray icon is registered with the container. Disposing the container therefore
            // disposes the icon, which removes it from the notification area.
            this.trayIcon = new NotifyIcon(this.components);
            this.trayMenu = new ContextMenuStrip(this.components);
            this.trayShowMenuItem = new ToolStripMenuItem();
            // The progress panel hosts the loading picture, the progress label and the progress
            // bar. percentLabel is built alongside it but is added to the form directly, not to
            // the panel.
            this.progressPanel = new Panel();
            this.loadingPictureBox = new PictureBox();
            this.progressLabel = new Label();
            this.progressBar = new AdvancedProgressBar();
            this.percentLabel = new Label();
            this.progressMenu = new ContextMenuStrip(this.components);
            this.progressMenuItem = new ToolStripMenuItem();
            // Layout is suspended on each container that gets children or items in this method.
            // This stops each AddRange, Controls.Add and ApplyResources call from triggering its
            // own layout pass. Each call is paired with a ResumeLayout at the end.
            this.downloadMenu.SuspendLayout();
            this.contentPanel.SuspendLayout();
            this.mainMenu.SuspendLayout();
            this.trayMenu.SuspendLayout();
            this.progressPanel.SuspendLayout();
            ((ISupportInitialize)(this.loadingPictureBox)).BeginInit();
            // progressMenu is suspended after the PictureBox BeginInit. Its ResumeLayout comes
            // right after the matching EndInit, so the two pairs nest in the same order.
            this.progressMenu.SuspendLayout();
            // The form's own layout is suspended last and resumed last, after every child
            // container has resumed.
            this.SuspendLayout();

            // The array order is the on-screen order of the download context menu. The separators
            // split it into eight groups, so inserting an item means choosing its place in this
            // array, not just creating it.
            this.downloadMenu.Items.AddRange(new ToolStripItem[] {
                this.menuStartDownload,
                this.downloadMenuSeparator1,
                this.menuDelete,
                this.menuRefresh,
                this.menuReset,
                this.menuAction1,
                this.downloadMenuSeparator2,
                this.menuMoveDown,
                this.menuSaveAs,
                this.menuCopy,
                this.menuProperties,
                this.downloadMenuSeparator3,
                this.menuRemove,
                this.menuOpenFolder,
                this.menuRemoveAll,
                this.downloadMenuSeparator4,
                this.menuAction3,
                this.menuPresets,
                this.downloadMenuSeparator5,
                this.menuConvert,
                this.menuOpenFolder2,
                this.menuFormat,
                this.downloadMenuSeparator6,
                this.menuAction2,
                this.menuSelectAll,
                this.downloadMenuSeparator7,
                this.menuAddDefault,
                this.downloadMenuSeparator8,
                this.menuStartAll,
                this.menuSettings,
                this.menuHelp,
                this.menuDownloadItem});
            // Name and resource key come from two different string-table ids. ApplyResources
            // matches resource entries by the key string passed to it, not by the control's Name,
            // so changing one id does not change the other.
            this.downloadMenu.Name = StringTable.Strings2.Get(30780);
            // ApplyResources sets every property that has a resource entry under this key, such as
            // text, image, size or shortcut. A property assigned in code after this call overrides
            // the resource value, and one assigned before it can be overwritten by it.
            resources.ApplyResources(this.downloadMenu, StringTable.Strings2.Get(30810));
            // Opening takes a CancelEventHandler, so OnContextMenuOpening can set Cancel to stop
            // the menu from appearing, for example when nothing applies to the current row.
            this.downloadMenu.Opening += new CancelEventHandler(this.OnContextMenuOpening);
            // VisibleChanged fires both when the menu appears and when it closes, so
            // OnToolbarAction runs twice per use of the menu and has to check Visible to tell the
            // two apart.
            this.downloadMenu.VisibleChanged += new EventHandler(this.OnToolbarAction);

            this.menuStartDownload.Name = StringTable.Strings2.Get(30838);
            resources.ApplyResources(this.menuStartDownload, StringTable.Strings2.Get(30864));
            // OnBrowseClick is shared by this item, addButton and browseMenuItem. A change to that
            // handler affects all three entry points.
            this.menuStartDownload.Click += new EventHandler(this.OnBrowseClick);

            this.downloadMenuSeparator1.Name = StringTable.Strings2.Get(30890);
            resources.ApplyResources(this.downloadMenuSeparator1, StringTable.Strings2.Get(30920));

            this.menuDelete.Name = StringTable.Strings2.Get(30950);
            resources.ApplyResources(this.menuDelete, StringTable.Strings2.Get(30980));
            // menuDelete is wired to OnDownloadUrlsClick. The handler decides the action, whatever
            // the field name suggests.
            this.menuDelete.Click += new EventHandler(this.OnDownloadUrlsClick);

            this.menuRefresh.Name = StringTable.Strings2.Get(31010);
            resources.ApplyResources(this.menuRefresh, StringTable.Strings2.Get(31060));
            // menuRefresh is wired to OnRetryFailedClick.
            this.menuRefresh.Click += new EventHandler(this.OnRetryFailedClick);

            this.menuReset.Name = StringTable.Strings2.Get(31110);
            resources.ApplyResources(this.menuReset, StringTable.Strings2.Get(31136));
            // OnResetListClick is shared with resetListMenuItem in the Downloads menu, so the
            // context menu and the main menu run the same code.
            this.menuReset.Click += new EventHandler(this.OnResetListClick);

            this.menuAction1.Name = StringTable.Strings2.Get(31162);
            resources.ApplyResources(this.menuAction1, StringTable.Strings2.Get(31190));
            // OnResetSelectionClick is shared with action1MenuItem in the Downloads menu.
            this.menuAction1.Click += new EventHandler(this.OnResetSelectionClick);

            this.downloadMenuSeparator2.Name = StringTable.Strings2.Get(31218);
            resources.ApplyResources(this.downloadMenuSeparator2, StringTable.Strings2.Get(31248));

            this.menuMoveDown.Name = StringTable.Strings2.Get(31278);
            resources.ApplyResources(this.menuMoveDown, StringTable.Strings2.Get(31306));
            // menuMoveDown is wired to OnCopyTitlesClick.
            this.menuMoveDown.Click += new EventHandler(this.OnCopyTitlesClick);

            this.menuSaveAs.Name = StringTable.Strings2.Get(31334);
            resources.ApplyResources(this.menuSaveAs, StringTable.Strings2.Get(31362));
            // EditSelectedTitle has the EventHandler signature, so it can be attached directly as
            // a click handler.
            this.menuSaveAs.Click += new EventHandler(this.EditSelectedTitle);

            this.menuCopy.Name = StringTable.Strings2.Get(31390);
            resources.ApplyResources(this.menuCopy, StringTable.Strings2.Get(31414));
            this.menuCopy.Click += new EventHandler(this.OnCopyClick);

            this.menuProperties.Name = StringTable.Strings2.Get(31438);
            resources.ApplyResources(this.menuProperties, StringTable.Strings2.Get(31462));
            // menuProperties is wired to OnOpenInBrowserClick.
            this.menuProperties.Click += new EventHandler(this.OnOpenInBrowserClick);

            this.downloadMenuSeparator3.Name = StringTable.Strings2.Get(31486);
            resources.ApplyResources(this.downloadMenuSeparator3, StringTable.Strings2.Get(31516));

            this.menuRemove.Name = StringTable.Strings2.Get(31546);
            resources.ApplyResources(this.menuRemove, StringTable.Strings2.Get(31568));
            // OnRemoveClick is shared with editMenuItem in the Downloads menu.
            this.menuRemove.Click += new EventHandler(this.OnRemoveClick);

            this.menuOpenFolder.Name = StringTable.Strings2.Get(31590);
            resources.ApplyResources(this.menuOpenFolder, StringTable.Strings2.Get(31618));
            // menuOpenFolder is wired to OnRemoveAllClick, which removeAllMenuItem in the
            // Downloads menu also uses.
            this.menuOpenFolder.Click += new EventHandler(this.OnRemoveAllClick);

            this.menuRemoveAll.Name = StringTable.Strings2.Get(31646);
            resources.ApplyResources(this.menuRemoveAll, StringTable.Strings2.Get(31680));
            // menuRemoveAll's Click goes to OnMenuOpening, which queueMenuItem2 also uses. The
            // handler runs on a click, not on a menu opening, despite its name.
            this.menuRemoveAll.Click += new EventHandler(this.OnMenuOpening);

            this.downloadMenuSeparator4.Name = StringTable.Strings2.Get(31714);
            resources.ApplyResources(this.downloadMenuSeparator4, StringTable.Strings2.Get(31744));

            this.menuAction3.Name = StringTable.Strings2.Get(31774);
            resources.ApplyResources(this.menuAction3, StringTable.Strings2.Get(31812));
            // menuAction3 is wired to OnClearDownloadsClick.
            this.menuAction3.Click += new EventHandler(this.OnClearDownloadsClick);

            this.menuPresets.Name = StringTable.Strings2.Get(31850);
            // No click handler is attached to menuPresets in this method.
            resources.ApplyResources(this.menuPresets, StringTable.Strings2.Get(31884));

            this.downloadMenuSeparator5.Name = StringTable.Strings2.Get(31918);
            resources.ApplyResources(this.downloadMenuSeparator5, StringTable.Strings2.Get(31948));

            this.menuConvert.Name = StringTable.Strings2.Get(31978);
            resources.ApplyResources(this.menuConvert, StringTable.Strings2.Get(31996));
            // OnConvertClick is shared with itemMenuItem in the Downloads menu.
            this.menuConvert.Click += new EventHandler(this.OnConvertClick);

            this.menuOpenFolder2.Name = StringTable.Strings2.Get(32014);
            resources.ApplyResources(this.menuOpenFolder2, StringTable.Strings2.Get(32044));
            // menuOpenFolder2 is wired to OnOpenFolderClick.
            this.menuOpenFolder2.Click += new EventHandler(this.OnOpenFolderClick);

            this.menuFormat.Name = StringTable.Strings2.Get(32074);
            resources.ApplyResources(this.menuFormat, StringTable.Strings2.Get(32112));
            // menuFormat is wired to OnOpenOutputFileClick.
            this.menuFormat.Click += new EventHandler(this.OnOpenOutputFileClick);

            this.downloadMenuSeparator6.Name = StringTable.Strings2.Get(32150);
            resources.ApplyResources(this.downloadMenuSeparator6, StringTable.Strings2.Get(32180));

            this.menuAction2.Name = StringTable.Strings2.Get(32210);
            resources.ApplyResources(this.menuAction2, StringTable.Strings2.Get(32236));
            // _LoadLinksFromListFileHandler is shared with action2MenuItem in the File menu.
            this.menuAction2.Click += new EventHandler(this._LoadLinksFromListFileHandler);

            this.menuSelectAll.Name = StringTable.Strings2.Get(32262);
            resources.ApplyResources(this.menuSelectAll, StringTable.Strings2.Get(32288));
            // OnSelectAllClick is shared with listMenuItem in the File menu.
            this.menuSelectAll.Click += new EventHandler(this.OnSelectAllClick);

            this.downloadMenuSeparator7.Name = StringTable.Strings2.Get(32314);
            resources.ApplyResources(this.downloadMenuSeparator7, StringTable.Strings2.Get(32344));

            this.menuAddDefault.Name = StringTable.Strings2.Get(32374);
            resources.ApplyResources(this.menuAddDefault, StringTable.Strings2.Get(32420));
            // AddDefaultConversionItem is attached directly as an EventHandler.
            this.menuAddDefault.Click += new EventHandler(this.AddDefaultConversionItem);

            this.downloadMenuSeparator8.Name = StringTable.Strings2.Get(32466);
            resources.ApplyResources(this.downloadMenuSeparator8, StringTable.Strings2.Get(32496));

            this.menuStartAll.Name = StringTable.Strings2.Get(32526);
            resources.ApplyResources(this.menuStartAll, StringTable.Strings2.Get(32592));
            // menuStartAll, menuSettings, menuHelp and menuDownloadItem close the context menu.
            // Each has its own handler.
            this.menuStartAll.Click += new EventHandler(this.OnStartAllClick);

            this.menuSettings.Name = StringTable.Strings2.Get(32658);
            resources.ApplyResources(this.menuSettings, StringTable.Strings2.Get(32690));
            this.menuSettings.Click += new EventHandler(this.OnShowSettingsClick);

            this.menuHelp.Name = StringTable.Strings2.Get(32722);
            resources.ApplyResources(this.menuHelp, StringTable.Strings2.Get(32754));
            this.menuHelp.Click += new EventHandler(this.OnHelpClick);

            this.menuDownloadItem.Name = StringTable.Strings2.Get(32786);
            resources.ApplyResources(this.menuDownloadItem, StringTable.Strings2.Get(32874));
            this.menuDownloadItem.Click += new EventHandler(this.OnDownloadItemClick);

            this.spareMenuItem.Name = StringTable.Strings2.Get(32962);
            resources.ApplyResources(this.spareMenuItem, StringTable.Strings2.Get(32980));

            // DefaultExt is set before ApplyResources, so a DefaultExt entry in the resources
            // under this key would replace it. With the dialog's AddExtension default of true,
            // this extension is appended when the user types a file name without one.
            this.saveDialog.DefaultExt = StringTable.Strings2.Get(32998);
            resources.ApplyResources(this.saveDialog, StringTable.Strings2.Get(33008));

            // The open dialog takes all of its configured properties from resources.
            resources.ApplyResources(this.openDialog, StringTable.Strings2.Get(33048));

            // With InitialDelay at 0, tooltips appear as soon as the pointer rests on a control.
            // ShowAlways makes them appear even when the form is not the active window.
            this.toolTip.InitialDelay = 0;
            this.toolTip.ShowAlways = true;

            this.contextMenu.Name = StringTable.Strings2.Get(33088);
            resources.ApplyResources(this.contextMenu, StringTable.Strings2.Get(33120));
            // Closing receives a ToolStripDropDownClosingEventArgs, so NotifyActivated can set
            // Cancel to keep the menu open, and can read CloseReason to see why it is closing.
            this.contextMenu.Closing += new ToolStripDropDownClosingEventHandler(this.NotifyActivated);

            // For columns 1 to 6, ApplyResources runs before Name is assigned. Name is set in code
            // afterwards, so it always ends up with the string-table value.
            resources.ApplyResources(this.textColumn1, StringTable.Strings2.Get(33152));
            this.textColumn1.Name = StringTable.Strings2.Get(33208);
            this.textColumn1.ReadOnly = true;

            resources.ApplyResources(this.textColumn2, StringTable.Strings2.Get(33264));
            this.textColumn2.Name = StringTable.Strings2.Get(33320);
            this.textColumn2.ReadOnly = true;

            // A padding of 2 puts 2 pixels on every side of each cell in textColumn3, so with
            // 12-pixel text a cell needs at least 16 pixels of height.
            cellStyle.Padding = new Padding(2);
            this.textColumn3.DefaultCellStyle = cellStyle;
            resources.ApplyResources(this.textColumn3, StringTable.Strings2.Get(33376));
            this.textColumn3.Name = StringTable.Strings2.Get(33432);
            // textColumn3 stays editable and resizable by the user. It is the only column here
            // whose Resizable is set explicitly.
            this.textColumn3.Resizable = DataGridViewTriState.True;

            resources.ApplyResources(this.textColumn4, StringTable.Strings2.Get(33488));
            this.textColumn4.Name = StringTable.Strings2.Get(33544);
            this.textColumn4.ReadOnly = true;

            resources.ApplyResources(this.textColumn5, StringTable.Strings2.Get(33600));
            this.textColumn5.Name = StringTable.Strings2.Get(33656);
            this.textColumn5.ReadOnly = true;

            resources.ApplyResources(this.textColumn6, StringTable.Strings2.Get(33712));
            this.textColumn6.Name = StringTable.Strings2.Get(33768);
            this.textColumn6.ReadOnly = true;

            // textColumn7 sets Name before ApplyResources, the reverse of the other columns. A
            // Name entry in its resources would therefore win.
            this.textColumn7.Name = StringTable.Strings2.Get(33824);
            resources.ApplyResources(this.textColumn7, StringTable.Strings2.Get(33880));

            // 25000 ms means OnQueueUrlTimerTick runs every 25 seconds once the timer is enabled.
            // Nothing in this method enables it.
            this.pollTimer.Interval = 25000;
            this.pollTimer.Tick += new EventHandler(this.OnQueueUrlTimerTick);

            // No Interval is set for clearHistoryTimer, startupTimer or bannerTimer here, so each
            // keeps the WinForms default of 100 ms unless it is changed before being started.
            this.clearHistoryTimer.Tick += new EventHandler(this.OnClearHistoryTick);

            // Tick goes to StartWorkerThread. A WinForms timer keeps ticking until it is stopped,
            // so at the default 100 ms the handler would run about ten times a second if the timer
            // were left enabled.
            this.startupTimer.Tick += new EventHandler(this.StartWorkerThread);

            // BackColor and Cursor come from getter methods called once per button, so a theme
            // change after this point does not update these buttons unless the values are assigned
            // again.
            this.googlePlusButton.AlternateState = false;
            this.googlePlusButton.BackColor = GetIconButtonBackColor();
            this.googlePlusButton.Cursor = GetButtonCursor();
            this.googlePlusButton.DrawFocusOnPressed = false;
            this.googlePlusButton.Highlighted = false;
            this.googlePlusButton.HoverColor = Color.Empty;
            // The three small icon buttons use 16×16 images. actionButton further down uses 80×27.
            this.googlePlusButton.ImageSize = new Size(16, 16);
            resources.ApplyResources(this.googlePlusButton, StringTable.Strings2.Get(33936));
            this.googlePlusButton.Name = StringTable.Strings2.Get(33956);
            this.googlePlusButton.TextHighlightColor = Color.Empty;
            // googlePlusButton is wired to OnGooglePlusClick.
            this.googlePlusButton.Click += new EventHandler(this.OnGooglePlusClick);

            this.removeButton.AlternateState = false;
            this.removeButton.BackColor = GetIconButtonBackColor();
            this.removeButton.Cursor = GetButtonCursor();
            this.removeButton.DrawFocusOnPressed = false;
            this.removeButton.Highlighted = false;
            this.removeButton.HoverColor = Color.Empty;
            this.removeButton.ImageSize = new Size(16, 16);
            resources.ApplyResources(this.removeButton, StringTable.Strings2.Get(33976));
            this.removeButton.Name = StringTable.Strings2.Get(34000);
            this.removeButton.TextHighlightColor = Color.Empty;
            // removeButton's Click goes to OnTwitterClick. The handler, not the field name,
            // decides what the button does.
            this.removeButton.Click += new EventHandler(this.OnTwitterClick);

            this.clearButton.AlternateState = false;
            this.clearButton.BackColor = GetIconButtonBackColor();
            this.clearButton.Cursor = GetButtonCursor();
            this.clearButton.DrawFocusOnPressed = false;
            this.clearButton.Highlighted = false;
            this.clearButton.HoverColor = Color.Empty;
            this.clearButton.ImageSize = new Size(16, 16);
            resources.ApplyResources(this.clearButton, StringTable.Strings2.Get(34024));
            this.clearButton.Name = StringTable.Strings2.Get(34050);
            this.clearButton.TextHighlightColor = Color.Empty;
            // clearButton's Click goes to OnFacebookClick.
            this.clearButton.Click += new EventHandler(this.OnFacebookClick);

            // AllowDrop has to be true for the panel to raise DragEnter and DragDrop at all. The
            // drop is then accepted only if the DragEnter handler sets an Effect other than None.
            this.contentPanel.AllowDrop = true;
            // The panel is added to the form further down. Its four children move with it and are
            // clipped to its bounds.
            this.contentPanel.Controls.Add(this.copyrightLink);
            this.contentPanel.Controls.Add(this.supportLinkLabel);
            this.contentPanel.Controls.Add(this.statusLabel);
            this.contentPanel.Controls.Add(this.actionButton);
            resources.ApplyResources(this.contentPanel, StringTable.Strings2.Get(34076));
            this.contentPanel.Name = StringTable.Strings2.Get(34098);
            // DragDrop goes to OnDragDrop, while DragEnter goes to OnDragOver. The download view
            // below uses a different pair, HandleDragDrop and OnDragEnter.
            this.contentPanel.DragDrop += new DragEventHandler(this.OnDragDrop);
            this.contentPanel.DragEnter += new DragEventHandler(this.OnDragOver);

            // LinkColor and ActiveLinkColor are both RGB (17, 88, 206), so the link does not
            // change colour while it is being clicked. supportLinkLabel uses the same pair.
            this.copyrightLink.ActiveLinkColor = Color.FromArgb(17, 88, 206);
            resources.ApplyResources(this.copyrightLink, StringTable.Strings2.Get(34120));
            this.copyrightLink.LinkColor = Color.FromArgb(17, 88, 206);
            this.copyrightLink.Name = StringTable.Strings2.Get(34160);
            // TabStop lets keyboard users reach the link with Tab and activate it without a mouse.
            this.copyrightLink.TabStop = true;
            this.copyrightLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.HandleLinkClicked);

            this.supportLinkLabel.ActiveLinkColor = Color.FromArgb(17, 88, 206);
            resources.ApplyResources(this.supportLinkLabel, StringTable.Strings2.Get(34200));
            this.supportLinkLabel.LinkColor = Color.FromArgb(17, 88, 206);
            this.supportLinkLabel.Name = StringTable.Strings2.Get(34242);
            this.supportLinkLabel.TabStop = true;
            this.supportLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnSupportLinkClicked);

            resources.ApplyResources(this.statusLabel, StringTable.Strings2.Get(34284));
            // ForeColor is set after ApplyResources, so the theme colour from GetTextColor
            // overrides any colour stored in the resources.
            this.statusLabel.ForeColor = GetTextColor();
            this.statusLabel.Name = StringTable.Strings2.Get(34302);

            // actionButton, inside contentPanel, gets the same IconButton setup as the three
            // buttons above, but with a larger image size and OnDonateClick as its handler.
            this.actionButton.AlternateState = false;
            this.actionButton.BackColor = GetIconButtonBackColor();
            this.actionButton.Cursor = GetButtonCursor();
            this.actionButton.DrawFocusOnPressed = false;
            this.actionButton.Highlighted = false;
            this.actionButton.HoverColor = Color.Empty;
            this.actionButton.ImageSize = new Size(80, 27);
            resources.ApplyResources(this.actionButton, StringTable.Strings2.Get(34320));
            this.actionButton.Name = StringTable.Strings2.Get(34342);
            this.actionButton.TextHighlightColor = Color.Empty;
            this.actionButton.Click += new EventHandler(this.OnDonateClick);

            resources.ApplyResources(this.headerLabel, StringTable.Strings2.Get(34364));
            // headerLabel sets BackColor after ApplyResources and infoLabel sets it before. A
            // BackColor resource entry could therefore override infoLabel's colour but not
            // headerLabel's.
            this.headerLabel.BackColor = GetLabelBackColor();
            this.headerLabel.Name = StringTable.Strings2.Get(34396);

            this.infoLabel.BackColor = GetLabelBackColor();
            resources.ApplyResources(this.infoLabel, StringTable.Strings2.Get(34428));
            this.infoLabel.Name = StringTable.Strings2.Get(34456);

            resources.ApplyResources(this.feedbackLink, StringTable.Strings2.Get(34484));
            // BackColor and ForeColor are both GetPanelColor(). The link text itself is drawn with
            // LinkColor from GetFeedbackLinkColor, since ForeColor applies only to text outside
            // the link area.
            this.feedbackLink.BackColor = GetPanelColor();
            this.feedbackLink.ForeColor = GetPanelColor();
            this.feedbackLink.LinkColor = GetFeedbackLinkColor();
            this.feedbackLink.Name = StringTable.Strings2.Get(34526);
            this.feedbackLink.TabStop = true;
            this.feedbackLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnWebsiteLinkClicked);

            resources.ApplyResources(this.addButton, StringTable.Strings2.Get(34568));
            this.addButton.Name = StringTable.Strings2.Get(34588);
            // UseVisualStyleBackColor makes addButton draw with the system visual style, so its
            // background follows the OS theme rather than a BackColor. actionButton2 and
            // actionButton3 set this to false.
            this.addButton.UseVisualStyleBackColor = true;
            this.addButton.Click += new EventHandler(this.OnBrowseClick);

            // BackColor is set before ApplyResources, so a BackColor entry in the resources would
            // replace the window colour on the menu strip.
            this.mainMenu.BackColor = GetWindowBackColor();
            resources.ApplyResources(this.mainMenu, StringTable.Strings2.Get(34608));
            // The five top-level menus appear left to right in this order. mainMenu is added to
            // Controls below, but MainMenuStrip is not set in this method.
            this.mainMenu.Items.AddRange(new ToolStripItem[] {
                this.fileMenu,
                this.downloadsMenu,
                this.popularMenuItem,
                this.optionsMenu,
                this.helpMenu});
            this.mainMenu.Name = StringTable.Strings2.Get(34628);

            this.fileMenu.DropDownItems.AddRange(new ToolStripItem[] {
                this.browseMenuItem,
                this.helpPageMenuItem,
                this.fileSeparator1,
                this.outputFolderMenuItem,
                this.fileSeparator2,
                this.action2MenuItem,
                this.listMenuItem,
                this.fileSeparator3,
                this.licenseMenuItem,
                this.fileSeparator4,
                this.reloadMenuItem});
            this.fileMenu.Name = StringTable.Strings2.Get(34648);
            resources.ApplyResources(this.fileMenu, StringTable.Strings2.Get(34666));
            // DropDownOpened fires after the File menu is shown, so UpdateFileMenuStates changes
            // item states on an already visible list.
            this.fileMenu.DropDownOpened += new EventHandler(this.UpdateFileMenuStates);

            this.browseMenuItem.Name = StringTable.Strings2.Get(34684);
            resources.ApplyResources(this.browseMenuItem, StringTable.Strings2.Get(34712));
            this.browseMenuItem.Click += new EventHandler(this.OnBrowseClick);

            this.helpPageMenuItem.Name = StringTable.Strings2.Get(34740);
            resources.ApplyResources(this.helpPageMenuItem, StringTable.Strings2.Get(34780));
            // helpPageMenuItem's Click goes to OpenHelpPage. The item sits in the File menu,
            // separate from the Help menu.
            this.helpPageMenuItem.Click += new EventHandler(this.OpenHelpPage);

            this.fileSeparator1.Name = StringTable.Strings2.Get(34820);
            resources.ApplyResources(this.fileSeparator1, StringTable.Strings2.Get(34862));

            this.outputFolderMenuItem.Name = StringTable.Strings2.Get(34904);
            resources.ApplyResources(this.outputFolderMenuItem, StringTable.Strings2.Get(34946));
            this.outputFolderMenuItem.Click += new EventHandler(this.OpenOutputFolder);

            this.fileSeparator2.Name = StringTable.Strings2.Get(34988);
            resources.ApplyResources(this.fileSeparator2, StringTable.Strings2.Get(35030));

            this.action2MenuItem.Name = StringTable.Strings2.Get(35072);
            resources.ApplyResources(this.action2MenuItem, StringTable.Strings2.Get(35102));
            this.action2MenuItem.Click += new EventHandler(this._LoadLinksFromListFileHandler);

            this.listMenuItem.Name = StringTable.Strings2.Get(35132);
            resources.ApplyResources(this.listMenuItem, StringTable.Strings2.Get(35160));
            this.listMenuItem.Click += new EventHandler(this.OnSelectAllClick);

            this.fileSeparator3.Name = StringTable.Strings2.Get(35188);
            resources.ApplyResources(this.fileSeparator3, StringTable.Strings2.Get(35230));

            this.licenseMenuItem.Name = StringTable.Strings2.Get(35272);
            resources.ApplyResources(this.licenseMenuItem, StringTable.Strings2.Get(35310));
            // licenseMenuItem is wired to OpenStorePage.
            this.licenseMenuItem.Click += new EventHandler(this.OpenStorePage);

            this.fileSeparator4.Name = StringTable.Strings2.Get(35348);
            resources.ApplyResources(this.fileSeparator4, StringTable.Strings2.Get(35390));

            this.reloadMenuItem.Name = StringTable.Strings2.Get(35432);
            resources.ApplyResources(this.reloadMenuItem, StringTable.Strings2.Get(35450));
            // reloadMenuItem is wired to ClearBusyAndReload.
            this.reloadMenuItem.Click += new EventHandler(this.ClearBusyAndReload);

            this.downloadsMenu.DropDownItems.AddRange(new ToolStripItem[] {
                this.processSelectedMenuItem,
                this.applySelectedMenuItem,
                this.downloadsSeparator1,
                this.resetListMenuItem,
                this.action1MenuItem,
                this.downloadsSeparator2,
                this.editMenuItem,
                this.removeAllMenuItem,
                this.downloadsSeparator3,
                this.historyMenuItem,
                this.queueMenuItem2,
                this.downloadsSeparator4,
                this.downloadsExtraMenuItem,
                this.itemMenuItem,
                this.queueMenuItem});
            this.downloadsMenu.Name = StringTable.Strings2.Get(35468);
            resources.ApplyResources(this.downloadsMenu, StringTable.Strings2.Get(35496));
            // WinForms raises DropDownOpening before the list is shown and DropDownOpened after.
            // UpdateMenuState therefore sets item states before the user sees them, and
            // OnDownloadsMenuOpened runs once the menu is visible.
            this.downloadsMenu.DropDownOpened += new EventHandler(this.OnDownloadsMenuOpened);
            this.downloadsMenu.DropDownOpening += new EventHandler(this.UpdateMenuState);

            this.processSelectedMenuItem.Name = StringTable.Strings2.Get(35524);
            resources.ApplyResources(this.processSelectedMenuItem, StringTable.Strings2.Get(35544));
            // ProcessSelectedItems and ApplyToSelectedItems are the first two entries of the
            // Downloads menu. Neither has a counterpart in the download context menu.
            this.processSelectedMenuItem.Click += new EventHandler(this.ProcessSelectedItems);

            this.applySelectedMenuItem.Name = StringTable.Strings2.Get(35564);
            resources.ApplyResources(this.applySelectedMenuItem, StringTable.Strings2.Get(35586));
            this.applySelectedMenuItem.Click += new EventHandler(this.ApplyToSelectedItems);

            this.downloadsSeparator1.Name = StringTable.Strings2.Get(35608);
            resources.ApplyResources(this.downloadsSeparator1, StringTable.Strings2.Get(35650));

            this.resetListMenuItem.Name = StringTable.Strings2.Get(35692);
            resources.ApplyResources(this.resetListMenuItem, StringTable.Strings2.Get(35720));
            this.resetListMenuItem.Click += new EventHandler(this.OnResetListClick);

            this.action1MenuItem.Name = StringTable.Strings2.Get(35748);
            resources.ApplyResources(this.action1MenuItem, StringTable.Strings2.Get(35778));
            this.action1MenuItem.Click += new EventHandler(this.OnResetSelectionClick);

            this.downloadsSeparator2.Name = StringTable.Strings2.Get(35808);
            resources.ApplyResources(this.downloadsSeparator2, StringTable.Strings2.Get(35850));

            this.editMenuItem.Name = StringTable.Strings2.Get(35892);
            resources.ApplyResources(this.editMenuItem, StringTable.Strings2.Get(35916));
            this.editMenuItem.Click += new EventHandler(this.OnRemoveClick);

            this.removeAllMenuItem.Name = StringTable.Strings2.Get(35940);
            resources.ApplyResources(this.removeAllMenuItem, StringTable.Strings2.Get(35970));
            this.removeAllMenuItem.Click += new EventHandler(this.OnRemoveAllClick);

            this.downloadsSeparator3.Name = StringTable.Strings2.Get(36000);
            resources.ApplyResources(this.downloadsSeparator3, StringTable.Strings2.Get(36042));

            this.historyMenuItem.Name = StringTable.Strings2.Get(36084);
            resources.ApplyResources(this.historyMenuItem, StringTable.Strings2.Get(36108));
            // historyMenuItem is wired to ShowHistoryList.
            this.historyMenuItem.Click += new EventHandler(this.ShowHistoryList);

            this.queueMenuItem2.Name = StringTable.Strings2.Get(36132);
            resources.ApplyResources(this.queueMenuItem2, StringTable.Strings2.Get(36168));
            // queueMenuItem2 shares OnMenuOpening with menuRemoveAll, which is a click handler in
            // both places.
            this.queueMenuItem2.Click += new EventHandler(this.OnMenuOpening);

            this.downloadsSeparator4.Name = StringTable.Strings2.Get(36204);
            resources.ApplyResources(this.downloadsSeparator4, StringTable.Strings2.Get(36246));

            this.downloadsExtraMenuItem.Name = StringTable.Strings2.Get(36288);
            // No click handler is attached to downloadsExtraMenuItem in this method.
            resources.ApplyResources(this.downloadsExtraMenuItem, StringTable.Strings2.Get(36344));

            this.itemMenuItem.Name = StringTable.Strings2.Get(36400);
            resources.ApplyResources(this.itemMenuItem, StringTable.Strings2.Get(36420));
            this.itemMenuItem.Click += new EventHandler(this.OnConvertClick);

            this.queueMenuItem.Name = StringTable.Strings2.Get(36440);
            resources.ApplyResources(this.queueMenuItem, StringTable.Strings2.Get(36470));
            // queueMenuItem is wired to StartTagging.
            this.queueMenuItem.Click += new EventHandler(this.StartTagging);

            // The display order is the order of this array, not the numbers in the field names.
            // For example, popularItem13 comes after popularItem16 and linkItem04 before
            // linkItem03. Four separators split the menu into five groups.
            this.popularMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.popularItem11,
                this.popularItem12,
                this.popularItem14,
                this.popularItem15,
                this.popularItem16,
                this.popularItem13,
                this.popularSeparator1,
                this.aboutMenuItem,
                this.weeklyTopMenuItem,
                this.billboardMenuItem,
                this.linkItem02,
                this.popularSeparator2,
                this.linkItem04,
                this.linkItem03,
                this.linkItem05,
                this.linkItem07,
                this.linkItem06,
                this.linkItem08,
                this.linkItem09,
                this.linkItem10,
                this.linkItem11,
                this.popularSeparator3,
                this.linkItem13,
                this.linkItem12,
                this.popularItem04,
                this.popularItem02,
                this.popularItem03,
                this.popularItem05,
                this.popularItem06,
                this.popularItem07,
                this.popularItem08,
                this.popularItem09,
                this.popularItem17,
                this.popularSeparator4,
                this.configurePopularMenuItem});
            this.popularMenuItem.Name = StringTable.Strings2.Get(36500);
            // No handler is attached to popularMenuItem itself. Its entries act only through their
            // own click handlers.
            resources.ApplyResources(this.popularMenuItem, StringTable.Strings2.Get(36524));

            this.popularItem11.Name = StringTable.Strings2.Get(36548);
            resources.ApplyResources(this.popularItem11, StringTable.Strings2.Get(36562));
            this.popularItem11.Tag = "";
            // Each popular and link item has its own handler (OnCommandNNClick or OpenLinkNN), so
            // adding an entry means adding a handler as well as a field.
            this.popularItem11.Click += new EventHandler(this.OnCommand11Click);

            this.popularItem12.Name = StringTable.Strings2.Get(36576);
            resources.ApplyResources(this.popularItem12, StringTable.Strings2.Get(36600));
            this.popularItem12.Tag = "";
            this.popularItem12.Click += new EventHandler(this.OnCommand12Click);

            this.popularItem14.Name = StringTable.Strings2.Get(36624);
            resources.ApplyResources(this.popularItem14, StringTable.Strings2.Get(36642));
            this.popularItem14.Click += new EventHandler(this.OnCommand14Click);

            this.popularItem15.Name = StringTable.Strings2.Get(36660);
            resources.ApplyResources(this.popularItem15, StringTable.Strings2.Get(36682));
            this.popularItem15.Click += new EventHandler(this.OnCommand15Click);

            this.popularItem16.Name = StringTable.Strings2.Get(36704);
            resources.ApplyResources(this.popularItem16, StringTable.Strings2.Get(36726));
            this.popularItem16.Click += new EventHandler(this.OnCommand16Click);

            this.popularItem13.Name = StringTable.Strings2.Get(36748);
            resources.ApplyResources(this.popularItem13, StringTable.Strings2.Get(36780));
            this.popularItem13.Tag = "";
            this.popularItem13.Click += new EventHandler(this.OnCommand13Click);

            this.popularSeparator1.Name = StringTable.Strings2.Get(36812);
            resources.ApplyResources(this.popularSeparator1, StringTable.Strings2.Get(36856));

            this.aboutMenuItem.Name = StringTable.Strings2.Get(36900);
            resources.ApplyResources(this.aboutMenuItem, StringTable.Strings2.Get(36930));
            this.aboutMenuItem.Click += new EventHandler(this.OpenAboutPage);

            this.weeklyTopMenuItem.Name = StringTable.Strings2.Get(36960);
            resources.ApplyResources(this.weeklyTopMenuItem, StringTable.Strings2.Get(36992));
            // weeklyTopMenuItem and billboardMenuItem have dedicated handlers and no Tag.
            this.weeklyTopMenuItem.Click += new EventHandler(this.OpenYouTubeWeeklyTop);

            this.billboardMenuItem.Name = StringTable.Strings2.Get(37024);
            resources.ApplyResources(this.billboardMenuItem, StringTable.Strings2.Get(37056));
            this.billboardMenuItem.Click += new EventHandler(this.OpenYouTubeBillboard);

            this.linkItem02.Name = StringTable.Strings2.Get(37088);
            resources.ApplyResources(this.linkItem02, StringTable.Strings2.Get(37120));
            this.linkItem02.Click += new EventHandler(this.OpenLink02);

            this.popularSeparator2.Name = StringTable.Strings2.Get(37152);
            resources.ApplyResources(this.popularSeparator2, StringTable.Strings2.Get(37192));

            this.linkItem04.Name = StringTable.Strings2.Get(37232);
            resources.ApplyResources(this.linkItem04, StringTable.Strings2.Get(37270));
            // The Tag holds a string-table value. A handler can read it back through the sender
            // argument cast to ToolStripItem, which avoids hard-coding the value in the handler.
            this.linkItem04.Tag = StringTable.Strings2.Get(37308);
            this.linkItem04.Click += new EventHandler(this.OpenLink04);

            this.linkItem03.Name = StringTable.Strings2.Get(37314);
            resources.ApplyResources(this.linkItem03, StringTable.Strings2.Get(37370));
            this.linkItem03.Tag = StringTable.Strings2.Get(37426);
            this.linkItem03.Click += new EventHandler(this.OpenLink03);

            this.linkItem05.Name = StringTable.Strings2.Get(37432);
            resources.ApplyResources(this.linkItem05, StringTable.Strings2.Get(37488));
            this.linkItem05.Tag = StringTable.Strings2.Get(37544);
            this.linkItem05.Click += new EventHandler(this.OpenLink05);

            this.linkItem07.Name = StringTable.Strings2.Get(37550);
            resources.ApplyResources(this.linkItem07, StringTable.Strings2.Get(37600));
            this.linkItem07.Tag = StringTable.Strings2.Get(37650);
            this.linkItem07.Click += new EventHandler(this.OpenLink07);

            this.linkItem06.Name = StringTable.Strings2.Get(37656);
            resources.ApplyResources(this.linkItem06, StringTable.Strings2.Get(37710));
            this.linkItem06.Tag = StringTable.Strings2.Get(37764);
            this.linkItem06.Click += new EventHandler(this.OpenLink06);

            this.linkItem08.Name = StringTable.Strings2.Get(37770);
            resources.ApplyResources(this.linkItem08, StringTable.Strings2.Get(37822));
            this.linkItem08.Tag = StringTable.Strings2.Get(37874);
            this.linkItem08.Click += new EventHandler(this.OpenLink08);

            this.linkItem09.Name = StringTable.Strings2.Get(37880);
            resources.ApplyResources(this.linkItem09, StringTable.Strings2.Get(37924));
            this.linkItem09.Tag = StringTable.Strings2.Get(37968);
            this.linkItem09.Click += new EventHandler(this.OpenLink09);

            this.linkItem10.Name = StringTable.Strings2.Get(37974);
            resources.ApplyResources(this.linkItem10, StringTable.Strings2.Get(38012));
            this.linkItem10.Tag = StringTable.Strings2.Get(38050);
            this.linkItem10.Click += new EventHandler(this.OpenLink10);

            this.linkItem11.Name = StringTable.Strings2.Get(38056);
            resources.ApplyResources(this.linkItem11, StringTable.Strings2.Get(38086));
            this.linkItem11.Tag = StringTable.Strings2.Get(38116);
            this.linkItem11.Click += new EventHandler(this.OpenLink11);

            this.popularSeparator3.Name = StringTable.Strings2.Get(38122);
            resources.ApplyResources(this.popularSeparator3, StringTable.Strings2.Get(38196));

            this.linkItem13.Name = StringTable.Strings2.Get(38270);
            resources.ApplyResources(this.linkItem13, StringTable.Strings2.Get(38320));
            this.linkItem13.Tag = StringTable.Strings2.Get(38370);
            this.linkItem13.Click += new EventHandler(this.OpenLink13);

            this.linkItem12.Name = StringTable.Strings2.Get(38376);
            resources.ApplyResources(this.linkItem12, StringTable.Strings2.Get(38430));
            this.linkItem12.Tag = StringTable.Strings2.Get(38484);
            this.linkItem12.Click += new EventHandler(this.OpenLink12);

            this.popularItem04.Name = StringTable.Strings2.Get(38490);
            resources.ApplyResources(this.popularItem04, StringTable.Strings2.Get(38554));
            // popularItem02 to popularItem09 each get a Tag from the string table, like the link
            // items. popularItem14 to popularItem17 get no Tag here.
            this.popularItem04.Tag = StringTable.Strings2.Get(38618);
            this.popularItem04.Click += new EventHandler(this.OnCommand04Click);

            this.popularItem02.Name = StringTable.Strings2.Get(38624);
            resources.ApplyResources(this.popularItem02, StringTable.Strings2.Get(38670));
            this.popularItem02.Tag = StringTable.Strings2.Get(38716);
            this.popularItem02.Click += new EventHandler(this.OnCommand02Click);

            this.popularItem03.Name = StringTable.Strings2.Get(38722);
            resources.ApplyResources(this.popularItem03, StringTable.Strings2.Get(38778));
            this.popularItem03.Tag = StringTable.Strings2.Get(38834);
            this.popularItem03.Click += new EventHandler(this.OnCommand03Click);

            this.popularItem05.Name = StringTable.Strings2.Get(38840);
            resources.ApplyResources(this.popularItem05, StringTable.Strings2.Get(38900));
            this.popularItem05.Tag = StringTable.Strings2.Get(38960);
            this.popularItem05.Click += new EventHandler(this.OnCommand05Click);

            this.popularItem06.Name = StringTable.Strings2.Get(38966);
            resources.ApplyResources(this.popularItem06, StringTable.Strings2.Get(39020));
            this.popularItem06.Tag = StringTable.Strings2.Get(39074);
            this.popularItem06.Click += new EventHandler(this.OnCommand06Click);

            this.popularItem07.Name = StringTable.Strings2.Get(39080);
            resources.ApplyResources(this.popularItem07, StringTable.Strings2.Get(39136));
            this.popularItem07.Tag = StringTable.Strings2.Get(39192);
            this.popularItem07.Click += new EventHandler(this.OnCommand07Click);

            this.popularItem08.Name = StringTable.Strings2.Get(39198);
            resources.ApplyResources(this.popularItem08, StringTable.Strings2.Get(39248));
            this.popularItem08.Tag = StringTable.Strings2.Get(39298);
            this.popularItem08.Click += new EventHandler(this.OnCommand08Click);

            this.popularItem09.Name = StringTable.Strings2.Get(39304);
            resources.ApplyResources(this.popularItem09, StringTable.Strings2.Get(39374));
            this.popularItem09.Tag = StringTable.Strings2.Get(39444);
            this.popularItem09.Click += new EventHandler(this.OnCommand09Click);

            this.popularItem17.Name = StringTable.Strings2.Get(39450);
            resources.ApplyResources(this.popularItem17, StringTable.Strings2.Get(39490));
            this.popularItem17.Click += new EventHandler(this.OnCommand17Click);

            this.popularSeparator4.Name = StringTable.Strings2.Get(39530);
            resources.ApplyResources(this.popularSeparator4, StringTable.Strings2.Get(39586));

            this.configurePopularMenuItem.Name = StringTable.Strings2.Get(39642);
            resources.ApplyResources(this.configurePopularMenuItem, StringTable.Strings2.Get(39670));
            // The last entry, after the fourth separator, goes to ConfigurePopularList.
            this.configurePopularMenuItem.Click += new EventHandler(this.ConfigurePopularList);

            this.optionsMenu.DropDownItems.AddRange(new ToolStripItem[] {
                this.settingsMenuItem,
                this.optionsSeparator1,
                this.autoDownloadMenuItem,
                this.shutdownMenuItem,
                this.action7MenuItem,
                this.optionsSeparator2,
                this.languageMenu});
            this.optionsMenu.Name = StringTable.Strings2.Get(39698);
            resources.ApplyResources(this.optionsMenu, StringTable.Strings2.Get(39718));
            // RefreshMenuState runs on DropDownOpened, so the Options entries are refreshed each
            // time the menu opens.
            this.optionsMenu.DropDownOpened += new EventHandler(this.RefreshMenuState);

            this.settingsMenuItem.Name = StringTable.Strings2.Get(39738);
            resources.ApplyResources(this.settingsMenuItem, StringTable.Strings2.Get(39762));
            // settingsMenuItem's Click goes to ApplySettings. The context menu's menuSettings uses
            // OnShowSettingsClick instead.
            this.settingsMenuItem.Click += new EventHandler(this.ApplySettings);

            this.optionsSeparator1.Name = StringTable.Strings2.Get(39786);
            resources.ApplyResources(this.optionsSeparator1, StringTable.Strings2.Get(39826));

            // CheckOnClick flips Checked on every click and raises CheckedChanged.
            // OnAutoDownloadCheckedChanged also runs when code sets Checked to a different value,
            // for example when it restores a saved option.
            this.autoDownloadMenuItem.CheckOnClick = true;
            this.autoDownloadMenuItem.Name = StringTable.Strings2.Get(39866);
            resources.ApplyResources(this.autoDownloadMenuItem, StringTable.Strings2.Get(39900));
            this.autoDownloadMenuItem.CheckedChanged += new EventHandler(this.OnAutoDownloadCheckedChanged);

            // The shutdown option behaves the same way: each click toggles the check mark and
            // OnShutdownCheckedChanged sees the new Checked value.
            this.shutdownMenuItem.CheckOnClick = true;
            this.shutdownMenuItem.Name = StringTable.Strings2.Get(39934);
            resources.ApplyResources(this.shutdownMenuItem, StringTable.Strings2.Get(39974));
            this.shutdownMenuItem.CheckedChanged += new EventHandler(this.OnShutdownCheckedChanged);

            this.action7MenuItem.Name = StringTable.Strings2.Get(40014);
            resources.ApplyResources(this.action7MenuItem, StringTable.Strings2.Get(40060));
            // action7MenuItem is wired to OnCheckUpdatesClick.
            this.action7MenuItem.Click += new EventHandler(this.OnCheckUpdatesClick);

            this.optionsSeparator2.Name = StringTable.Strings2.Get(40106);
            resources.ApplyResources(this.optionsSeparator2, StringTable.Strings2.Get(40150));

            this.languageMenu.Name = StringTable.Strings2.Get(40194);
            // No handler is attached to languageMenu in this method.
            resources.ApplyResources(this.languageMenu, StringTable.Strings2.Get(40232));

            this.helpMenu.DropDownItems.AddRange(new ToolStripItem[] {
                this.troubleshooterMenuItem,
                this.helpSeparator1,
                this.action5MenuItem,
                this.websiteMenuItem,
                this.helpSeparator2,
                this.openLinkMenuItem,
                this.helpSeparator3,
                this.statisticsMenuItem,
                this.helpSeparator4,
                this.action6MenuItem,
                this.helpSeparator5,
                this.websiteFallbackMenuItem,
                this.sendLogMenuItem,
                this.systemReportMenuItem});
            // helpMenu sets ForeColor from GetTextColor before ApplyResources. It is the only
            // top-level menu with a foreground colour set here.
            this.helpMenu.ForeColor = GetTextColor();
            this.helpMenu.Name = StringTable.Strings2.Get(40270);
            resources.ApplyResources(this.helpMenu, StringTable.Strings2.Get(40288));

            this.troubleshooterMenuItem.Name = StringTable.Strings2.Get(40306);
            resources.ApplyResources(this.troubleshooterMenuItem, StringTable.Strings2.Get(40344));
            // Help menu entries and their handlers: troubleshooterMenuItem → RunTroubleshooter,
            // action5MenuItem → OnHomePageClick, websiteMenuItem → OpenCompanyWebsite.
            this.troubleshooterMenuItem.Click += new EventHandler(this.RunTroubleshooter);

            this.helpSeparator1.Name = StringTable.Strings2.Get(40382);
            resources.ApplyResources(this.helpSeparator1, StringTable.Strings2.Get(40422));

            this.action5MenuItem.Name = StringTable.Strings2.Get(40462);
            resources.ApplyResources(this.action5MenuItem, StringTable.Strings2.Get(40502));
            this.action5MenuItem.Click += new EventHandler(this.OnHomePageClick);

            this.websiteMenuItem.Name = StringTable.Strings2.Get(40542);
            resources.ApplyResources(this.websiteMenuItem, StringTable.Strings2.Get(40568));
            this.websiteMenuItem.Click += new EventHandler(this.OpenCompanyWebsite);

            this.helpSeparator2.Name = StringTable.Strings2.Get(40594);
            resources.ApplyResources(this.helpSeparator2, StringTable.Strings2.Get(40634));

            this.openLinkMenuItem.Name = StringTable.Strings2.Get(40674);
            resources.ApplyResources(this.openLinkMenuItem, StringTable.Strings2.Get(40756));
            // openLinkMenuItem is wired to OpenLinkInBrowser.
            this.openLinkMenuItem.Click += new EventHandler(this.OpenLinkInBrowser);

            this.helpSeparator3.Name = StringTable.Strings2.Get(40838);
            resources.ApplyResources(this.helpSeparator3, StringTable.Strings2.Get(40882));

            this.statisticsMenuItem.Name = StringTable.Strings2.Get(40926);
            resources.ApplyResources(this.statisticsMenuItem, StringTable.Strings2.Get(40956));
            this.statisticsMenuItem.Click += new EventHandler(this.OnStatisticsClick);

            this.helpSeparator4.Name = StringTable.Strings2.Get(40986);
            resources.ApplyResources(this.helpSeparator4, StringTable.Strings2.Get(41030));

            this.action6MenuItem.Name = StringTable.Strings2.Get(41074);
            resources.ApplyResources(this.action6MenuItem, StringTable.Strings2.Get(41108));
            // action6MenuItem is wired to OnSupportPageClick.
            this.action6MenuItem.Click += new EventHandler(this.OnSupportPageClick);

            this.helpSeparator5.Name = StringTable.Strings2.Get(41142);
            resources.ApplyResources(this.helpSeparator5, StringTable.Strings2.Get(41186));

            this.websiteFallbackMenuItem.Name = StringTable.Strings2.Get(41230);
            resources.ApplyResources(this.websiteFallbackMenuItem, StringTable.Strings2.Get(41272));
            // websiteFallbackMenuItem uses a separate handler from websiteMenuItem,
            // OpenCompanyWebsiteFallback.
            this.websiteFallbackMenuItem.Click += new EventHandler(this.OpenCompanyWebsiteFallback);

            this.sendLogMenuItem.Name = StringTable.Strings2.Get(41314);
            resources.ApplyResources(this.sendLogMenuItem, StringTable.Strings2.Get(41370));
            this.sendLogMenuItem.Click += new EventHandler(this.SendLogReport);

            this.systemReportMenuItem.Name = StringTable.Strings2.Get(41426);
            resources.ApplyResources(this.systemReportMenuItem, StringTable.Strings2.Get(41482));
            // The Help menu ends with sendLogMenuItem → SendLogReport and systemReportMenuItem →
            // LaunchSystemReport.
            this.systemReportMenuItem.Click += new EventHandler(this.LaunchSystemReport);

            resources.ApplyResources(this.presetComboBox, StringTable.Strings2.Get(41538));
            // DropDownList lets the user only pick existing entries, so SelectedIndexChanged
            // reports a change of selection, never typed text.
            this.presetComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.presetComboBox.FormattingEnabled = true;
            this.presetComboBox.Name = StringTable.Strings2.Get(41560);
            // DrawMode is not set in this method. WinForms raises DrawItem only in an owner-draw
            // mode and MeasureItem only in OwnerDrawVariable, so these handlers depend on that
            // mode being set.
            this.presetComboBox.DrawItem += new DrawItemEventHandler(this.OnDrawPresetItem);
            this.presetComboBox.MeasureItem += new MeasureItemEventHandler(this.OnMeasurePresetItem);
            // SelectedIndexChanged also fires when code changes SelectedIndex, so
            // InitializePresetSelection runs when the list is filled or preselected as well as on
            // user picks.
            this.presetComboBox.SelectedIndexChanged += new EventHandler(this.InitializePresetSelection);

            resources.ApplyResources(this.actionButton3, StringTable.Strings2.Get(41582));
            this.actionButton3.BackColor = GetPanelColor();
            this.actionButton3.Name = StringTable.Strings2.Get(41614);
            // With UseVisualStyleBackColor false, the panel colour set above is actually drawn.
            // Left true, the visual style would replace it.
            this.actionButton3.UseVisualStyleBackColor = false;
            // actionButton3 is wired to ShowBannerIfReady.
            this.actionButton3.Click += new EventHandler(this.ShowBannerIfReady);

            resources.ApplyResources(this.actionButton2, StringTable.Strings2.Get(41646));
            this.actionButton2.BackColor = GetPanelColor();
            this.actionButton2.Name = StringTable.Strings2.Get(41670);
            this.actionButton2.UseVisualStyleBackColor = false;
            // actionButton2 is wired to OnProgressReset.
            this.actionButton2.Click += new EventHandler(this.OnProgressReset);

            // As with contentPanel, AllowDrop must be true for the view to raise DragEnter and
            // DragDrop.
            this.downloadView.AllowDrop = true;
            resources.ApplyResources(this.downloadView, StringTable.Strings2.Get(41694));
            this.downloadView.BackColor = GetViewBackColor();
            this.downloadView.Blind = false;
            this.downloadView.CheckingMode = false;
            // The view shares downloadMenu as its context menu, so right-clicking a row opens the
            // same menu that OnContextMenuOpening prepares.
            this.downloadView.ContextMenuStrip = this.downloadMenu;
            this.downloadView.DisplayProgressInStatus = true;
            this.downloadView.HistoryMode = false;
            this.downloadView.ItemBackgroundImage = null;
            this.downloadView.Name = StringTable.Strings2.Get(41716);
            // The view's Position starts at 0.
            this.downloadView.Position = 0f;
            this.downloadView.RefreshUpdateOnItemCountChanged = true;
            this.downloadView.TabStop = false;
            // RowAction carries Dl2View.RowActionEventArgs, so OnRowAction receives the view's own
            // event data, not plain EventArgs.
            this.downloadView.RowAction += new EventHandler<Dl2View.RowActionEventArgs>(this.OnRowAction);
            this.downloadView.DragDrop += new DragEventHandler(this.HandleDragDrop);
            this.downloadView.DragEnter += new DragEventHandler(this.OnDragEnter);
            // MouseMove on the view goes to OnPremiumMouseMove, which therefore runs on every
            // pointer movement over the list.
            this.downloadView.MouseMove += new MouseEventHandler(this.OnPremiumMouseMove);

            // bannerTimer's Tick goes to UpdateBannerLayout.
            this.bannerTimer.Tick += new EventHandler(this.UpdateBannerLayout);

            this.trayIcon.ContextMenuStrip = this.trayMenu;
            // Double-clicking the tray icon calls HandleRestoreClick. A right-click opens
            // trayMenu.
            this.trayIcon.MouseDoubleClick += new MouseEventHandler(this.HandleRestoreClick);

            // trayMenu has a single entry.
            this.trayMenu.Items.AddRange(new ToolStripItem[] {
                this.trayShowMenuItem});
            this.trayMenu.Name = StringTable.Strings2.Get(41738);
            resources.ApplyResources(this.trayMenu, StringTable.Strings2.Get(41768));

            this.trayShowMenuItem.Name = StringTable.Strings2.Get(41798);
            resources.ApplyResources(this.trayShowMenuItem, StringTable.Strings2.Get(41818));
            // The tray entry's Click goes to HandleFormLoad. The form's Load event uses
            // HandleFormLoad2.
            this.trayShowMenuItem.Click += new EventHandler(this.HandleFormLoad);

            resources.ApplyResources(this.progressPanel, StringTable.Strings2.Get(41838));
            // The panel colour is the fixed RGB (252, 246, 212), not a getter, so it does not
            // follow the theme methods used elsewhere.
            this.progressPanel.BackColor = Color.FromArgb(252, 246, 212);
            // Right-clicking the progress panel opens progressMenu.
            this.progressPanel.ContextMenuStrip = this.progressMenu;
            this.progressPanel.Controls.Add(this.loadingPictureBox);
            this.progressPanel.Controls.Add(this.progressLabel);
            this.progressPanel.Controls.Add(this.progressBar);
            this.progressPanel.Name = StringTable.Strings2.Get(41862);
            // OnProgressPanelClick is shared by the panel and progressLabel, so a click on either
            // reaches the same handler. The loading picture has its own handler,
            // OnLoadingPictureClick.
            this.progressPanel.Click += new EventHandler(this.OnProgressPanelClick);

            resources.ApplyResources(this.loadingPictureBox, StringTable.Strings2.Get(41886));
            this.loadingPictureBox.Name = StringTable.Strings2.Get(41920);
            // TabStop is false so keyboard focus skips the picture.
            this.loadingPictureBox.TabStop = false;
            this.loadingPictureBox.Click += new EventHandler(this.OnLoadingPictureClick);

            resources.ApplyResources(this.progressLabel, StringTable.Strings2.Get(41954));
            this.progressLabel.Name = StringTable.Strings2.Get(42002);
            this.progressLabel.Click += new EventHandler(this.OnProgressPanelClick);

            resources.ApplyResources(this.progressBar, StringTable.Strings2.Get(42050));
            this.progressBar.BackColor = GetPanelColor();
            // The border uses the window colour from GetWindowBackColor with BorderSize 1.
            this.progressBar.BorderColor = GetWindowBackColor();
            this.progressBar.BorderDisplay = true;
            this.progressBar.BorderSize = 1;
            // Color1 and Color2 are both RGB (103, 201, 24). With equal colours the horizontal
            // gradient comes out as one flat colour.
            this.progressBar.Color1 = Color.FromArgb(103, 201, 24);
            this.progressBar.Color2 = Color.FromArgb(103, 201, 24);
            this.progressBar.FillingMethod = AdvancedProgressBar.FillingType.Normal;
            this.progressBar.ForeColor = GetPanelColor();
            this.progressBar.GradientMethod = AdvancedProgressBar.FillDirection.Horizontal;
            this.progressBar.Name = StringTable.Strings2.Get(42078);
            // PercentDisplay is false, and Position starts at 0, so the bar is empty and shows no
            // number inside itself.
            this.progressBar.PercentDisplay = false;
            this.progressBar.Position = 0;
            // The unfilled track is RGB (201, 237, 172).
            this.progressBar.ProgressBarBackColor = Color.FromArgb(201, 237, 172);
            this.progressBar.Shape = AdvancedProgressBar.ProgressBarShape.RoundedRectangle;

            // percentLabel sets its colours before ApplyResources, so colour entries in its
            // resources would take precedence. It is added straight to the form, not to
            // progressPanel.
            this.percentLabel.BackColor = GetLabelBackColor();
            this.percentLabel.ForeColor = GetTextColor();
            resources.ApplyResources(this.percentLabel, StringTable.Strings2.Get(42106));
            this.percentLabel.Name = StringTable.Strings2.Get(42142);

            this.progressMenu.Items.AddRange(new ToolStripItem[] {
                this.progressMenuItem});
            // progressMenu holds a single item, which is wired to OnProgressMenuItemClick.
            this.progressMenu.Name = StringTable.Strings2.Get(42178);
            resources.ApplyResources(this.progressMenu, StringTable.Strings2.Get(42202));

            this.progressMenuItem.Name = StringTable.Strings2.Get(42226);
            resources.ApplyResources(this.progressMenuItem, StringTable.Strings2.Get(42248));
            this.progressMenuItem.Click += new EventHandler(this.OnProgressMenuItemClick);

            // AutoScaleMode.None turns off automatic scaling for DPI or font changes, so the sizes
            // and positions from the resources are used as raw pixels.
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = GetWindowBackColor();
            // ApplyResources on the form itself loads the form-level resource entries under this
            // key, such as its caption, size or icon.
            resources.ApplyResources(this, StringTable.Strings2.Get(42270));
            // Controls.Add order sets the z-order. The first control added is at index 0 and is
            // drawn on top, so percentLabel sits above progressPanel and downloadView, the last
            // added, sits at the bottom where they overlap.
            this.Controls.Add(this.percentLabel);
            this.Controls.Add(this.progressPanel);
            this.Controls.Add(this.googlePlusButton);
            this.Controls.Add(this.removeButton);
            this.Controls.Add(this.clearButton);
            this.Controls.Add(this.contentPanel);
            this.Controls.Add(this.headerLabel);
            this.Controls.Add(this.infoLabel);
            this.Controls.Add(this.feedbackLink);
            this.Controls.Add(this.addButton);
            // mainMenu is added like an ordinary control, so its place in the z-order is set by
            // its position in this sequence.
            this.Controls.Add(this.mainMenu);
            this.Controls.Add(this.presetComboBox);
            this.Controls.Add(this.actionButton3);
            this.Controls.Add(this.actionButton2);
            this.Controls.Add(this.downloadView);
            this.ForeColor = GetTextColor();
            this.Name = StringTable.Strings2.Get(42284);
            // Activated fires every time the window gains focus, Load once before the first
            // display and Shown once after it. These handlers must tolerate that order and
            // repetition.
            this.Activated += new EventHandler(this.HandleFormActivated);
            this.Load += new EventHandler(this.HandleFormLoad2);
            this.Shown += new EventHandler(this.HandleFormShown);
            // SizeChanged and Resize are both raised when the size changes, including minimize and
            // restore. HandleWindowStateChanged and HandleFormResize therefore both run on the
            // same change.
            this.SizeChanged += new EventHandler(this.HandleWindowStateChanged);
            // HelpRequested fires when the user presses F1 while the form or one of its controls
            // has focus.
            this.HelpRequested += new HelpEventHandler(this.HandleHelpRequested);
            this.Resize += new EventHandler(this.HandleFormResize);
            // Child containers resume before the form. ResumeLayout(false) lets any pending layout
            // wait, and the PerformLayout calls then lay out contentPanel, mainMenu and
            // progressPanel once each, with all their children in place.
            this.downloadMenu.ResumeLayout(false);
            this.contentPanel.ResumeLayout(false);
            this.contentPanel.PerformLayout();
            this.mainMenu.ResumeLayout(false);
            this.mainMenu.PerformLayout();
            this.trayMenu.ResumeLayout(false);
            this.progressPanel.ResumeLayout(false);
            this.progressPanel.PerformLayout();
            ((ISupportInitialize)(this.loadingPictureBox)).EndInit();
            // progressMenu resumes after EndInit, mirroring the order in which the two were
            // started above.
            this.progressMenu.ResumeLayout(false);
            // The form resumes last, with layout deferred. The final PerformLayout lays out the
            // whole window in one pass, with every control and resource value in place.
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
