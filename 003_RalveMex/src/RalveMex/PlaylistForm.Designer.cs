using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using App.Native;
using AlnoZa.AppFx;
using AlnoZa.Controls;

namespace RalveMex
{
	public partial class PlaylistForm : LocalizableForm, IPlaylist
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			ComponentResourceManager resources = new ComponentResourceManager(ResolveTypeFromHandle(typeof(PlaylistForm).TypeHandle));
			listContextMenu = new ContextMenuStrip(components);
			menuItemSaveAs = new ToolStripMenuItem();
			menuItemRetry = new ToolStripMenuItem();
			menuItemCopyUrl = new ToolStripMenuItem();
			toolStripSeparator1 = new ToolStripSeparator();
			menuItemOpenSource = new ToolStripMenuItem();
			menuItemSortById = new ToolStripMenuItem();
			menuItemSortByTitle = new ToolStripMenuItem();
			menuItemSortByDuration = new ToolStripMenuItem();
			startMenuItem = new ToolStripMenuItem();
			startContextMenuItem = new ToolStripMenuItem();
			toolStripSeparator2 = new ToolStripSeparator();
			menuItemCancel = new ToolStripMenuItem();
			toolStripSeparator3 = new ToolStripSeparator();
			menuItemOpenUrl = new ToolStripMenuItem();
			menuItemOpenFolder = new ToolStripMenuItem();
			menuItemPause = new ToolStripMenuItem();
			menuItemRemove = new ToolStripMenuItem();
			toolStripSeparator4 = new ToolStripSeparator();
			menuItemPlay = new ToolStripMenuItem();
			toolStripSeparator5 = new ToolStripSeparator();
			menuItemMoveDown = new ToolStripMenuItem();
			toolStripSeparator6 = new ToolStripSeparator();
			menuItemCopyTitle = new ToolStripMenuItem();
			toolStripSeparator7 = new ToolStripSeparator();
			menuItemSelectAll = new ToolStripMenuItem();
			menuItemExportList = new ToolStripMenuItem();
			menuItemStop = new ToolStripMenuItem();
			menuItemProperties = new ToolStripMenuItem();
			toolStripSeparator8 = new ToolStripSeparator();
			menuItemDownloadNow = new ToolStripMenuItem();
			menuItemDownloadLater = new ToolStripMenuItem();
			toolStripSeparator9 = new ToolStripSeparator();
			menuItemSettings = new ToolStripMenuItem();
			refreshTimer = new Timer(components);
			contextMenu = new ContextMenuStrip(components);
			saveDialog = new SaveFileDialog();
			simplifiedCheckBox = new CheckBox();
			infoLabel = new Label();
			dividerLabel = new Label();
			closeButton = new Button();
			downloadListView = new Dl2View();
			searchBox = new SearchTextBox();
			skinListView = new SkinListView();
			columnHeader1 = new ColumnHeader();
			columnHeader2 = new ColumnHeader();
			columnHeader3 = new ColumnHeader();
			columnHeader4 = new ColumnHeader();
			SuspendControlLayout(listContextMenu);
			SuspendControlLayout2(this);

			AddToolStripItems(GetToolStripItems(listContextMenu), new ToolStripItem[28]
			{
				menuItemSaveAs,
				menuItemRetry,
				menuItemCopyUrl,
				toolStripSeparator1,
				menuItemOpenSource,
				toolStripSeparator2,
				menuItemCancel,
				toolStripSeparator3,
				menuItemOpenUrl,
				menuItemOpenFolder,
				menuItemPause,
				menuItemRemove,
				toolStripSeparator4,
				menuItemPlay,
				toolStripSeparator5,
				menuItemMoveDown,
				toolStripSeparator6,
				menuItemCopyTitle,
				toolStripSeparator7,
				menuItemSelectAll,
				menuItemExportList,
				menuItemStop,
				menuItemProperties,
				toolStripSeparator8,
				menuItemDownloadNow,
				menuItemDownloadLater,
				toolStripSeparator9,
				menuItemSettings
			});
			SetControlName(listContextMenu, NativeInterop.GetResourceString(44594));
			ApplyLocalizedResources(resources, listContextMenu, NativeInterop.GetResourceString(44624));
			AddDropDownOpeningHandler(listContextMenu, new CancelEventHandler(OnContextMenuOpening));

			SetToolStripItemName(menuItemSaveAs, NativeInterop.GetResourceString(44654));
			ApplyLocalizedResources(resources, menuItemSaveAs, NativeInterop.GetResourceString(44682));
			SubscribeToolStripItemClick(menuItemSaveAs, new EventHandler(CopySelectedTitles));

			SetToolStripItemName(menuItemRetry, NativeInterop.GetResourceString(44710));
			ApplyLocalizedResources(resources, menuItemRetry, NativeInterop.GetResourceString(44734));
			SubscribeToolStripItemClick(menuItemRetry, new EventHandler(CopySelectedUrls));

			SetToolStripItemName(menuItemCopyUrl, NativeInterop.GetResourceString(44758));
			ApplyLocalizedResources(resources, menuItemCopyUrl, NativeInterop.GetResourceString(44782));
			SubscribeToolStripItemClick(menuItemCopyUrl, new EventHandler(OpenSelectedUrlsInBrowser));

			SetToolStripItemName(toolStripSeparator1, NativeInterop.GetResourceString(44806));
			ApplyLocalizedResources(resources, toolStripSeparator1, NativeInterop.GetResourceString(44846));

			AddToolStripItems(GetDropDownItems(menuItemOpenSource), new ToolStripItem[5]
			{
				menuItemSortById,
				menuItemSortByTitle,
				menuItemSortByDuration,
				startMenuItem,
				startContextMenuItem
			});
			SetToolStripItemName(menuItemOpenSource, NativeInterop.GetResourceString(44886));
			ApplyLocalizedResources(resources, menuItemOpenSource, NativeInterop.GetResourceString(44908));
			SubscribeDropDownOpening(menuItemOpenSource, new EventHandler(OnMenuOpening));

			SetToolStripItemName(menuItemSortById, NativeInterop.GetResourceString(44930));
			ApplyLocalizedResources(resources, menuItemSortById, NativeInterop.GetResourceString(44970));
			SubscribeToolStripItemClick(menuItemSortById, new EventHandler(OnSortById));

			SetToolStripItemName(menuItemSortByTitle, NativeInterop.GetResourceString(45010));
			ApplyLocalizedResources(resources, menuItemSortByTitle, NativeInterop.GetResourceString(45052));
			SubscribeToolStripItemClick(menuItemSortByTitle, new EventHandler(OnSortByTitle));

			SetToolStripItemName(menuItemSortByDuration, NativeInterop.GetResourceString(45094));
			ApplyLocalizedResources(resources, menuItemSortByDuration, NativeInterop.GetResourceString(45142));
			SubscribeToolStripItemClick(menuItemSortByDuration, new EventHandler(OnSortByDuration));

			SetToolStripItemName(startMenuItem, NativeInterop.GetResourceString(45190));
			ApplyLocalizedResources(resources, startMenuItem, NativeInterop.GetResourceString(45230));
			SubscribeToolStripItemClick(startMenuItem, new EventHandler(OnSortBySize));

			SetToolStripItemName(startContextMenuItem, NativeInterop.GetResourceString(45270));
			ApplyLocalizedResources(resources, startContextMenuItem, NativeInterop.GetResourceString(45310));
			SubscribeToolStripItemClick(startContextMenuItem, new EventHandler(OnSortByUploadDate));

			SetToolStripItemName(toolStripSeparator2, NativeInterop.GetResourceString(45350));
			ApplyLocalizedResources(resources, toolStripSeparator2, NativeInterop.GetResourceString(45398));

			SetToolStripItemName(menuItemCancel, NativeInterop.GetResourceString(45446));
			ApplyLocalizedResources(resources, menuItemCancel, NativeInterop.GetResourceString(45464));
			SubscribeToolStripItemClick(menuItemCancel, new EventHandler(OnMenuItemCancelClick));

			SetToolStripItemName(toolStripSeparator3, NativeInterop.GetResourceString(45482));
			ApplyLocalizedResources(resources, toolStripSeparator3, NativeInterop.GetResourceString(45524));

			SetToolStripItemName(menuItemOpenUrl, NativeInterop.GetResourceString(45566));
			ApplyLocalizedResources(resources, menuItemOpenUrl, NativeInterop.GetResourceString(45596));
			SubscribeToolStripItemClick(menuItemOpenUrl, new EventHandler(InvokeUrlHandlerForSelection));

			SetToolStripItemName(menuItemOpenFolder, NativeInterop.GetResourceString(45626));
			ApplyLocalizedResources(resources, menuItemOpenFolder, NativeInterop.GetResourceString(45676));
			SubscribeToolStripItemClick(menuItemOpenFolder, new EventHandler(OnMenuItemOpenFolderClick));

			ApplyLocalizedResources(resources, menuItemPause, NativeInterop.GetResourceString(45726));
			SetToolStripItemName(menuItemPause, NativeInterop.GetResourceString(45748));
			SubscribeToolStripItemClick(menuItemPause, new EventHandler(RemoveSelectedItems));

			ApplyLocalizedResources(resources, menuItemRemove, NativeInterop.GetResourceString(45770));
			SetToolStripItemName(menuItemRemove, NativeInterop.GetResourceString(45798));
			SubscribeToolStripItemClick(menuItemRemove, new EventHandler(RefreshListView));

			SetToolStripItemName(toolStripSeparator4, NativeInterop.GetResourceString(45826));
			ApplyLocalizedResources(resources, toolStripSeparator4, NativeInterop.GetResourceString(45874));

			SetToolStripItemName(menuItemPlay, NativeInterop.GetResourceString(45922));
			ApplyLocalizedResources(resources, menuItemPlay, NativeInterop.GetResourceString(45952));
			SubscribeToolStripItemClick(menuItemPlay, new EventHandler(OnFirstItemActivated));

			SetToolStripItemName(toolStripSeparator5, NativeInterop.GetResourceString(45982));
			ApplyLocalizedResources(resources, toolStripSeparator5, NativeInterop.GetResourceString(46026));

			SetToolStripItemName(menuItemMoveDown, NativeInterop.GetResourceString(46070));
			ApplyLocalizedResources(resources, menuItemMoveDown, NativeInterop.GetResourceString(46110));
			SubscribeToolStripItemClick(menuItemMoveDown, new EventHandler(ExportPlaylist));

			SetToolStripItemName(toolStripSeparator6, NativeInterop.GetResourceString(46150));
			ApplyLocalizedResources(resources, toolStripSeparator6, NativeInterop.GetResourceString(46186));

			SetToolStripItemName(menuItemCopyTitle, NativeInterop.GetResourceString(46222));
			ApplyLocalizedResources(resources, menuItemCopyTitle, NativeInterop.GetResourceString(46240));
			SubscribeToolStripItemClick(menuItemCopyTitle, new EventHandler(OnMenuItemCopyTitleClick));

			SetToolStripItemName(toolStripSeparator7, NativeInterop.GetResourceString(46258));
			ApplyLocalizedResources(resources, toolStripSeparator7, NativeInterop.GetResourceString(46298));

			SetToolStripItemName(menuItemSelectAll, NativeInterop.GetResourceString(46338));
			ApplyLocalizedResources(resources, menuItemSelectAll, NativeInterop.GetResourceString(46366));
			SubscribeToolStripItemClick(menuItemSelectAll, new EventHandler(OnCheckAllClicked));

			SetToolStripItemName(menuItemExportList, NativeInterop.GetResourceString(46394));
			ApplyLocalizedResources(resources, menuItemExportList, NativeInterop.GetResourceString(46432));
			SubscribeToolStripItemClick(menuItemExportList, new EventHandler(CheckAllVisible));

			SetToolStripItemName(menuItemStop, NativeInterop.GetResourceString(46470));
			ApplyLocalizedResources(resources, menuItemStop, NativeInterop.GetResourceString(46518));
			SubscribeToolStripItemClick(menuItemStop, new EventHandler(OnMenuItemStopClick));

			SetToolStripItemName(menuItemProperties, NativeInterop.GetResourceString(46566));
			ApplyLocalizedResources(resources, menuItemProperties, NativeInterop.GetResourceString(46596));
			SubscribeToolStripItemClick(menuItemProperties, new EventHandler(OnUncheckAllClicked));

			SetToolStripItemName(toolStripSeparator8, NativeInterop.GetResourceString(46626));
			ApplyLocalizedResources(resources, toolStripSeparator8, NativeInterop.GetResourceString(46670));

			SetToolStripItemName(menuItemDownloadNow, NativeInterop.GetResourceString(46714));
			ApplyLocalizedResources(resources, menuItemDownloadNow, NativeInterop.GetResourceString(46758));
			SubscribeToolStripItemClick(menuItemDownloadNow, new EventHandler(OnCheckSelectedClick));

			SetToolStripItemName(menuItemDownloadLater, NativeInterop.GetResourceString(46802));
			ApplyLocalizedResources(resources, menuItemDownloadLater, NativeInterop.GetResourceString(46850));
			SubscribeToolStripItemClick(menuItemDownloadLater, new EventHandler(OnUncheckSelectedClick));

			SetToolStripItemName(toolStripSeparator9, NativeInterop.GetResourceString(46898));
			ApplyLocalizedResources(resources, toolStripSeparator9, NativeInterop.GetResourceString(46956));

			SetToolStripItemName(menuItemSettings, NativeInterop.GetResourceString(47014));
			ApplyLocalizedResources(resources, menuItemSettings, NativeInterop.GetResourceString(47054));
			SubscribeToolStripItemClick(menuItemSettings, new EventHandler(InvertChecks));

			AddTimerTickHandler(refreshTimer, new EventHandler(OnRefreshTimerTick));

			SetControlName(contextMenu, NativeInterop.GetResourceString(47094));
			ApplyLocalizedResources(resources, contextMenu, NativeInterop.GetResourceString(47126));
			AddDropDownClosingHandler(contextMenu, new ToolStripDropDownClosingEventHandler(NotifyParentActivated));

			SetDefaultExtension(saveDialog, NativeInterop.GetResourceString(47158));

			ApplyLocalizedResources(resources, simplifiedCheckBox, NativeInterop.GetResourceString(47168));
			SetControlName(simplifiedCheckBox, NativeInterop.GetResourceString(47196));
			SetUseVisualStyleBackColor(simplifiedCheckBox, true);
			AddControlClickHandler(simplifiedCheckBox, new EventHandler(OnSimplifiedCheckChanged));

			ApplyLocalizedResources(resources, infoLabel, NativeInterop.GetResourceString(47224));
			SetControlName(infoLabel, NativeInterop.GetResourceString(47258));

			ApplyLocalizedResources(resources, dividerLabel, NativeInterop.GetResourceString(47292));
			SetControlBackColor(dividerLabel, CreateColorFromArgb(211, 211, 212));
			SetControlName(dividerLabel, NativeInterop.GetResourceString(47324));

			ApplyLocalizedResources(resources, closeButton, NativeInterop.GetResourceString(47356));
			SetButtonDialogResult(closeButton, DialogResult.Cancel);
			SetControlName(closeButton, NativeInterop.GetResourceString(47376));
			SetUseVisualStyleBackColor(closeButton, true);
			AddControlClickHandler(closeButton, new EventHandler(CloseWithOk));

			ApplyLocalizedResources(resources, downloadListView, NativeInterop.GetResourceString(47396));
			SetControlBackColor(downloadListView, GetWhiteColor());
			downloadListView.Blind = false;
			downloadListView.CheckingMode = true;
			SetContextMenuStrip(downloadListView, listContextMenu);
			downloadListView.DisplayProgressInStatus = true;
			SetControlForeColor(downloadListView, GetBlackColor());
			downloadListView.HistoryMode = false;
			downloadListView.ItemBackgroundImage = (Image)GetResourceObject(resources, NativeInterop.GetResourceString(47418));
			SetControlName(downloadListView, NativeInterop.GetResourceString(47480));
			downloadListView.Position = 0f;
			downloadListView.RefreshUpdateOnItemCountChanged = true;
			SetControlTabStop(downloadListView, false);
			downloadListView.RowAction += OnRowAction;

			ApplyLocalizedResources(resources, searchBox, NativeInterop.GetResourceString(47502));
			SetControlBackColor(searchBox, GetWhiteColor());
			SetControlName(searchBox, NativeInterop.GetResourceString(47524));
			searchBox.TextChanged += OnSearchTextChanged;

			ApplyLocalizedResources(resources, skinListView, NativeInterop.GetResourceString(47546));
			SetListViewBorderStyle(skinListView, BorderStyle.None);
			SetListViewCheckBoxes(skinListView, true);
			AddColumnHeaders(GetListViewColumns(skinListView), new ColumnHeader[]
			{
				columnHeader1,
				columnHeader2,
				columnHeader3,
				columnHeader4
			});
			SetContextMenuStrip(skinListView, listContextMenu);
			skinListView.DrawBackgroundImage = true;
			SetListViewFullRowSelect(skinListView, true);
			SetControlName(skinListView, NativeInterop.GetResourceString(47566));
			SetListViewCompatibleStateImageBehavior(skinListView, false);
			SetListViewView(skinListView, View.Details);
			AddListViewColumnClickHandler(skinListView, new ColumnClickEventHandler(OnSkinListViewColumnClick));
			AddListViewItemCheckHandler(skinListView, new ItemCheckEventHandler(OnSkinListViewItemCheck));

			ApplyLocalizedResources(resources, columnHeader1, NativeInterop.GetResourceString(47586));
			ApplyLocalizedResources(resources, columnHeader2, NativeInterop.GetResourceString(47612));
			ApplyLocalizedResources(resources, columnHeader3, NativeInterop.GetResourceString(47644));
			ApplyLocalizedResources(resources, columnHeader4, NativeInterop.GetResourceString(47668));

			SetFormAcceptButton(this, closeButton);
			SetAutoScaleMode(this, AutoScaleMode.None);
			SetFormCancelButton(this, closeButton);
			ApplyLocalizedResources(resources, this, NativeInterop.GetResourceString(47696));
			AddControlToCollection(GetControlControls(this), skinListView);
			AddControlToCollection(GetControlControls(this), searchBox);
			AddControlToCollection(GetControlControls(this), simplifiedCheckBox);
			AddControlToCollection(GetControlControls(this), infoLabel);
			AddControlToCollection(GetControlControls(this), dividerLabel);
			AddControlToCollection(GetControlControls(this), closeButton);
			AddControlToCollection(GetControlControls(this), downloadListView);
			SetControlIdentifier(this, NativeInterop.GetResourceString(47710));
			SetFormShowInTaskbar(this, false);
			AddFormActivatedHandler(this, new EventHandler(OnFormActivated));
			AddFormClosingHandler(this, new FormClosingEventHandler(OnFormClosing));
			AddFormShownHandler(this, new EventHandler(OnFormShown));
			AddControlResizeHandler(this, new EventHandler(OnFormResize));
			ResumeControlLayout(listContextMenu, false);
			ResumeControlLayoutNow(this, false);
			PerformControlLayout(this);
		}
	}
}
