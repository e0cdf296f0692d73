/*
 * Shows download history in an owned window. ShowHistory takes the item list and a preference
 * provider, sorts the list newest first, marks where each new day starts, and loads it into the
 * Dl2View. The search-text handler and every removal go through SearchItems, which rebuilds the
 * view from _historyItems using a case-insensitive title match. Redownload, clear and export are
 * passed out as events, and removed items stay readable through ItemsToRemove. The window's height
 * and position are written to the provider when it closes and read back the first time it is
 * shown.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using App.Native;
using DownloadHelpers;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Controls;
using AlnoZa.Utils;
using Sorting;

#endregion

namespace RalveMex {
  public partial class HistoryForm: LocalizableForm {
    /// <summary>
    /// Win32 WM_GETMINMAXINFO, handled in WndProc so the window's maximized and tracking sizes can
    /// be set here.
    /// </summary>
    const int WmGetMinMaxInfo = 0x24;

    /// <summary>
    /// Window the form is shown over and positioned from, at an offset of 50 right and 120 down.
    /// </summary>
    Form _owner;
    IList<DliItem> _historyItems;
    IList<DliItem> _itemsToRemove;
    /// <summary>
    /// _inSearching is true while SearchItems runs. _repeatSearching is set when SearchItems is
    /// called during a search, and it stops the title loop early. SearchItems resets both flags at
    /// the end.
    /// </summary>
    bool _inSearching = false;
    bool _repeatSearching = false;
    /// <summary>
    /// Preference store, assigned in ShowHistory. Sizes, location, output folder and the cover
    /// setting are all read from it, so ShowHistory must run before the form is shown.
    /// </summary>
    PropsProvider _provider;

    IContainer components;
    Dl2View dl2View;
    ContextMenuStrip contextMenuStrip;
    ToolStripMenuItem redownloadToolStripMenuItem;
    ToolStripSeparator toolStripSeparator1;
    ToolStripMenuItem removeToolStripMenuItem;
    ToolStripMenuItem clearHistoryToolStripMenuItem;
    Label labelLine;
    Panel panelSearch;
    LinkLabel ctrlLinkLabelClear;
    Label labelTitle;
    SearchTextBox textBoxSearch;
    ToolStripSeparator toolStripSeparator;
    ToolStripMenuItem exportHistoryToolStripMenuItem;

    /// <summary>
    /// Raised once for each selected row, with that row's Url.
    /// </summary>
    public event VoidStringDelegate RedownloadActionClick;

    public event VoidDelegate ExportHistory;

    public event VoidDelegate ClearHistory;

    /// <summary>
    /// The same list object passed to ShowHistory. RemoveItems removes entries from it in place.
    /// </summary>
    public IList<DliItem> HistoryItems {
      get { return _historyItems; }
    }

    public IList<DliItem> ItemsToRemove {
      get { return _itemsToRemove; }
    }

    /// <summary>
    /// The message is answered here and not passed to base.WndProc, so only the sizes set in
    /// WmGetMinMaxInfoMethod apply.
    /// </summary>
    protected override void WndProc(ref Message m) {
      switch(m.Msg) {
        case WmGetMinMaxInfo:
          WmGetMinMaxInfoMethod(m.HWnd, m.LParam);
          return;
      }

      base.WndProc(ref m);
    }

    private static void WmGetMinMaxInfoMethod(IntPtr hWnd, IntPtr lParam) {
      MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));
      IntPtr monitor = WinApiGraphics.MonitorFromWindow(hWnd, 2);

      if(monitor != IntPtr.Zero) {
        WinApiGraphics.MONITORINFO monitorInfo = new WinApiGraphics.MONITORINFO();
        WinApiGraphics.GetMonitorInfo(monitor, ref monitorInfo);

        mmi.ptMaxPosition.X = Main.MaximizedModeLeft;
        mmi.ptMaxPosition.Y = 0;
        mmi.ptMaxSize.X = Main.MaximizedModeMaxWidth;
        // The maximized height is the primary screen height less 36. For example, a 1080-pixel
        // screen gives 1044.
        mmi.ptMaxSize.Y = Screen.PrimaryScreen.Bounds.Height - 36;
        // Minimum and maximum track widths are the same value, so the user cannot change the
        // width. Height can range from 385 to 1280.
        mmi.ptMaxTrackSize = new POINT(Main.MaximizedModeMaxWidth, 1280);
        mmi.ptMinTrackSize = new POINT(Main.MaximizedModeMaxWidth, 385);
      }

      // Writes the changed structure back into the message buffer so Windows uses the new limits.
      Marshal.StructureToPtr(mmi, lParam, true);
    }

    public void ShowHistory(IList<DliItem> historyItems, PropsProvider provider) {
      _provider = provider;
      _historyItems = historyItems;

      dl2View.Items.Clear();

      // With a null or empty list the view is left empty and the form is not shown.
      if(_historyItems == null || _historyItems.Count == 0) {
        return;
      }

      MyStandardSortHistoryItems(historyItems);
      dl2View.SetItems(historyItems);
      outputFolderLink.Text = _provider.getString(Defs.PN.OutputFolder.ToString());
      // Shown is raised only on the first display, so this owner-relative position applies on
      // later calls. On the first call, OnScreenAppear replaces it with the saved location.
      Location = new Point(_owner.Left + 50, _owner.Top + 120);
      Height = MinimumSize.Height;

      PositionLinksLabel();

      Show(_owner);
    }

    IList<DliItem> filterHistory(IList<DliItem> historyItems) {
      IList<DliItem> filtered = new List<DliItem>();

      foreach (DliItem item in historyItems) {
        if (item.State == DliItem.ItemState.Completed) {
          filtered.Add(item);
        }
      }

      return filtered;
    }

    /// <summary>
    /// The sort casts to List&lt;DliItem&gt;, so the list passed in must be one at runtime. Each
    /// item's UserData must be a DliItemInfo.
    /// </summary>
    private void MyStandardSortHistoryItems(IList<DliItem> historyItems) {
      if(historyItems == null || historyItems.Count < 1) {
        return;
      }

      DliItemComparer c = new DliItemComparer();
      c.Direction = SortOrder.Descending;
      c.SortKind = MediaFormatHelper.SortType.ByDownloadDate;
      (historyItems as List<DliItem>).Sort(c);

      DateTime dateProcessed = (historyItems[0].UserData as DliItemInfo).DownloadDate;
      DateTime dateCurrent;
      // Only the first row, and each row whose calendar day differs from the row before it, gets a
      // painted date. For example, day 5 at 10:00, day 5 at 08:00 and day 4 give true, false,
      // true.
      foreach(DliItem item in historyItems) {
        dateCurrent = (item.UserData as DliItemInfo).DownloadDate;
        (item.UserData as DliItemInfo).DownloadDateShouldBePainted = 
          (historyItems.IndexOf(item) == 0) || (dateProcessed.Date != dateCurrent.Date);
        dateProcessed = dateCurrent;
      }
    }

    void SearchTextChanged(object sender, EventArgs e) {
      SearchItems();
      textBoxSearch.Focus();
    }

    /// <summary>
    /// Only the view is emptied here. This method does not change _historyItems.
    /// </summary>
    void ClearHistoryClick(object sender, EventArgs e) {
      if(ClearHistory != null) {
        ClearHistory();
      }

      dl2View.ShowItems(false);
      dl2View.Items.Clear();
      dl2View.ShowItems(true);
      dl2View.Refresh(true);
    }

    void RedownloadItemClick(object sender, EventArgs e) {
      foreach(DliItem item in dl2View.SelectedItems) {
        if(RedownloadActionClick != null) {
          RedownloadActionClick(item.Url);
        }
      }
    }

    void RemoveItemClick(object sender, EventArgs e) {
      IList<DliItem> itemsToRemove = new List<DliItem>();

      foreach(DliItem item in dl2View.SelectedItems) {
        itemsToRemove.Add(item);
      }

      RemoveItems(itemsToRemove);
    }

    void ExportHistoryClick(object sender, EventArgs e) {
      if(ExportHistory != null) {
        ExportHistory();
      }
    }

    /// <summary>
    /// A null argument means every item currently in the view. The previous _itemsToRemove list is
    /// cleared first, so any caller still holding it sees it empty.
    /// </summary>
    void RemoveItems(IList<DliItem> itemsToRemove) {
      _itemsToRemove.Clear();

      if (itemsToRemove == null) {
        itemsToRemove = new List<DliItem>();
        
        foreach (DliItem item in dl2View.Items) {
          itemsToRemove.Add(item);
        }
      }

      _itemsToRemove = itemsToRemove;

      int focusedInd = -1;

      // Records where the last removed row sits before removal, so the selection can stay near it
      // afterwards.
      if(itemsToRemove.Count > 1) {
        focusedInd = dl2View.Items.IndexOf(itemsToRemove[itemsToRemove.Count - 1]);
      }

      dl2View.ShowItems(false);

      foreach (DliItem item in itemsToRemove) {
        dl2View.Items.Remove(item, true);
        _historyItems.Remove(item);

        // Cover artwork files are deleted unless the SaveCover preference is set.
        if (!_provider.getBool(Main.PreferenceKeys.SaveCover.ToString())) {
          DownloadUtilities.DeleteArtworkFiles(item);
        }
      }

      MyStandardSortHistoryItems(_historyItems);
      // The search refills, shows and redraws the view.
      SearchItems();

      if (dl2View.Focused && dl2View.FocusedIndex >= 0) {
        dl2View.SelectItem(dl2View.Items[dl2View.FocusedIndex]);
      } else if (dl2View.Items.Count != 0 && focusedInd >= 0) {
        if (focusedInd >= dl2View.Items.Count) {
          focusedInd = dl2View.Items.Count - 1;
        }

        dl2View.SelectItem(dl2View.Items[focusedInd]);
      }
    }

    void RowActionEventHandler(object sender, Dl2View.RowActionEventArgs e) {
      ListItemActionType actionType = e.ActionType;

      if(actionType == ListItemActionType.RemoveButtonClicked) {
        RemoveItems(new List<DliItem>() { e.Item } );
        return;
      }

      if(actionType == ListItemActionType.LearnMoreButtonClicked) {
        return;
      }

      if(actionType == ListItemActionType.PlayButtonClicked) {
        // Multi-items are skipped and no file is opened for them.
        if( e.Item.IsMultiItem ) {
          return;
        }

        string outputFile = (e.Item.UserData as DliItemInfo).OutputFileNameAfterDownloading;

        DownloadUtilities.OpenFileMaximized(outputFile);

        return;
      }

      if(actionType == ListItemActionType.OutputFolderButtonClicked) {
        DliItem item = e.Item;
        DliItemInfo itemInfo;

        // Nothing happens if the item carries no item info.
        if(!DownloadUtilities.TryGetItemInfo(item, out itemInfo))
          return;

        FileUtils.OpenContainingFolder(itemInfo.OutputFileNameAfterDownloading);

        return;
      }
    }

    void FormResize(object sender, EventArgs e) {
      // A minimized form has a collapsed client area, which would give the view a negative height.
      if(WindowState == FormWindowState.Minimized) {
        return;
      }

      dl2View.Height = ClientSize.Height - dl2View.Top;
      dl2View.Refresh();
    }

    void SearchItems() {
      if (_inSearching) {
        _repeatSearching = true;
      }

      Monitor.Enter(textBoxSearch);

      try {
        List<DliItem> itemsToShow = new List<DliItem>();

        _inSearching = true;

        int itemsCount = 0;
        int i = dl2View.VisibleCount;

        foreach(DliItem item in _historyItems) {
          // Both sides are lowercased, so matching ignores case. An empty search text matches
          // every title.
          if(item.Title.ToLower().IndexOf(textBoxSearch.Text.ToLower()) >= 0) {
            itemsToShow.Add(item);
            itemsCount++;
          }

          if(_repeatSearching) {
            break;
          }
        }

        dl2View.ShowItems(false);

        // The filtered subset is sorted again, so day markers are recomputed for the rows that are
        // actually shown.
        MyStandardSortHistoryItems(itemsToShow);
        dl2View.SetItems(itemsToShow);
        dl2View.ShowItems(true);
        dl2View.Refresh(true);

        _inSearching = false;
        _repeatSearching = false;
      } finally {
        Monitor.Exit(textBoxSearch);
      }
    }

    void OnScreenAppear(object sender, EventArgs e) {
      int height = _provider.getInt(Main.PreferenceKeys.HistoryFormHeight.ToString());
      // A saved height at or below the minimum, including a missing 0, falls back to
      // MinimumSize.Height.
      Height = height <= MinimumSize.Height ? MinimumSize.Height : height;
      dl2View.Height = ClientSize.Height - dl2View.Top;

      int left = 0;
      int top = 0;
      FormattingFunctions.ParseSizeString(_provider.getString(Main.PreferenceKeys.HistoryFormLocation.ToString()), ref left, ref top);

      Rectangle screenBounds = Screen.PrimaryScreen.Bounds;

      // If the saved top-left corner is off the primary screen, the form is placed at the
      // owner-relative offset.
      if(!screenBounds.Contains(new Point(left, top))) {
        left = _owner.Left + 50;
        top = _owner.Top + 120;
      }

      Location = new Point(left, top);

      if(dl2View.Items.Count != 0) {
        dl2View.SelectItem(dl2View.Items[0]);
      }

      dl2View.Refresh();
    }

    void linkLabel1_LinkClicked_1(object sender, LinkLabelLinkClickedEventArgs e) {
      ClearHistoryClick(sender, e);
    }

    void OutputFolderLinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
      string folder = _provider.getString(Defs.PN.OutputFolder.ToString());

      if(!Directory.Exists(folder)) {
        folder = FileUtils.GetMyVideoFolderPath();
      }

      FileUtils.OpenDirectory(folder);
    }

    /// <summary>
    /// The form sees this key because KeyPreview is true, so Escape works even when a child control
    /// has focus.
    /// </summary>
    void Escape(object sender, KeyEventArgs e) {
      if(e.KeyCode == Keys.Escape) {
        Close();
        DialogResult = DialogResult.Cancel;
      }
    }

    /// <summary>
    /// Saves size and position. A user close is cancelled and the form hidden, so the same instance
    /// can be shown again.
    /// </summary>
    void WhenFormClosing(object sender, FormClosingEventArgs e) {
      _provider.set(Main.PreferenceKeys.HistoryFormHeight.ToString(), (object)Height);
      // OnScreenAppear parses this string back into left and top using ParseSizeString.
      _provider.set(Main.PreferenceKeys.HistoryFormLocation.ToString(), string.Format(NativeInterop.GetResourceString(70156), Left, Top));

      if(e.CloseReason == CloseReason.UserClosing) {
        e.Cancel = true;
        Hide();
      }
    }

    void ContextMenuStripOpening(object sender, CancelEventArgs e) {
      // Selects the row under the cursor before the menu opens, so its commands act on the row
      // that was right-clicked.
      dl2View.SelectItemAtPoint(WinApi.GetCursorPos());
    }

    void PositionLinksLabel() {
      // Keeps the clear link 20 pixels from the right edge. For example, a 600-wide client area
      // and an 80-wide label give Left 500.
      ctrlLinkLabelClear.Left = this.ClientSize.Width - ctrlLinkLabelClear.Width - 20;
    }

    public override void SetCulture(string culture) {
      // The view is re-localized from the thread's current UI culture, not from the culture
      // argument. The link is then moved because its width may have changed.
      dl2View.OnCultureChanged(Thread.CurrentThread.CurrentUICulture.Name);
      PositionLinksLabel();
    }

    protected override void Dispose(bool disposing) {
      if(disposing) {
        if(components != null) {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region InitializeComponent()
    
    /// <summary>
    /// Control names and layout come from resource strings. The context menu is attached to
    /// dl2View, and the form's KeyUp, Resize, Shown and FormClosing events are wired to the
    /// handlers above.
    /// </summary>
    void InitializeComponent() {
		this.components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HistoryForm));
		this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
		this.redownloadToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
		this.removeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.clearHistoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.toolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
		this.exportHistoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.labelLine = new System.Windows.Forms.Label();
		this.panelSearch = new System.Windows.Forms.Panel();
		this.labelTitle = new System.Windows.Forms.Label();
		this.ctrlLinkLabelClear = new System.Windows.Forms.LinkLabel();
		this.dl2View = new AlnoZa.Controls.Dl2View();
		this.textBoxSearch = new AlnoZa.Controls.SearchTextBox();
		this.contextMenuStrip.SuspendLayout();
		this.panelSearch.SuspendLayout();
		this.SuspendLayout();
		// 
		// contextMenuStrip
		// 
		resources.ApplyResources(this.contextMenuStrip, NativeInterop.GetResourceString(70174));
		this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.redownloadToolStripMenuItem,
									this.toolStripSeparator1,
									this.removeToolStripMenuItem,
									this.clearHistoryToolStripMenuItem,
									this.toolStripSeparator,
									this.exportHistoryToolStripMenuItem});
		this.contextMenuStrip.Name = NativeInterop.GetResourceString(70192);
		this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenuStripOpening);
		// 
		// redownloadToolStripMenuItem
		// 
		resources.ApplyResources(this.redownloadToolStripMenuItem, NativeInterop.GetResourceString(70210));
		this.redownloadToolStripMenuItem.Name = NativeInterop.GetResourceString(70240);
		this.redownloadToolStripMenuItem.Click += new System.EventHandler(this.RedownloadItemClick);
		// 
		// toolStripSeparator1
		// 
		resources.ApplyResources(this.toolStripSeparator1, NativeInterop.GetResourceString(70270));
		this.toolStripSeparator1.Name = NativeInterop.GetResourceString(70312);
		// 
		// removeToolStripMenuItem
		// 
		resources.ApplyResources(this.removeToolStripMenuItem, NativeInterop.GetResourceString(70354));
		this.removeToolStripMenuItem.Name = NativeInterop.GetResourceString(70376);
		this.removeToolStripMenuItem.Click += new System.EventHandler(this.RemoveItemClick);
		// 
		// clearHistoryToolStripMenuItem
		// 
		resources.ApplyResources(this.clearHistoryToolStripMenuItem, NativeInterop.GetResourceString(70398));
		this.clearHistoryToolStripMenuItem.Name = NativeInterop.GetResourceString(70426);
		this.clearHistoryToolStripMenuItem.Click += new System.EventHandler(this.ClearHistoryClick);
		// 
		// toolStripSeparator
		// 
		resources.ApplyResources(this.toolStripSeparator, NativeInterop.GetResourceString(70454));
		this.toolStripSeparator.Name = NativeInterop.GetResourceString(70496);
		// 
		// exportHistoryToolStripMenuItem
		// 
		resources.ApplyResources(this.exportHistoryToolStripMenuItem, NativeInterop.GetResourceString(70538));
		this.exportHistoryToolStripMenuItem.Name = NativeInterop.GetResourceString(70574);
		this.exportHistoryToolStripMenuItem.Click += new System.EventHandler(this.ExportHistoryClick);
		// 
		// labelLine
		// 
		resources.ApplyResources(this.labelLine, NativeInterop.GetResourceString(70610));
		this.labelLine.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(194)))), ((int)(((byte)(239)))));
		this.labelLine.Name = NativeInterop.GetResourceString(70638);
		// 
		// panelSearch
		// 
		resources.ApplyResources(this.panelSearch, NativeInterop.GetResourceString(70666));
		this.panelSearch.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(239)))), ((int)(((byte)(249)))));
		this.panelSearch.Controls.Add(this.labelTitle);
		this.panelSearch.Name = NativeInterop.GetResourceString(70682);
		// 
		// labelTitle
		// 
		resources.ApplyResources(this.labelTitle, NativeInterop.GetResourceString(70698));
		this.labelTitle.Name = NativeInterop.GetResourceString(70726);
		// 
		// ctrlLinkLabelClear
		// 
		resources.ApplyResources(this.ctrlLinkLabelClear, NativeInterop.GetResourceString(70754));
		this.ctrlLinkLabelClear.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(88)))), ((int)(((byte)(206)))));
		this.ctrlLinkLabelClear.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
		this.ctrlLinkLabelClear.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(88)))), ((int)(((byte)(206)))));
		this.ctrlLinkLabelClear.Name = NativeInterop.GetResourceString(70796);
		this.ctrlLinkLabelClear.TabStop = true;
		this.ctrlLinkLabelClear.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked_1);
		// 
		// dl2View
		// 
		resources.ApplyResources(this.dl2View, NativeInterop.GetResourceString(70838));
		this.dl2View.BackColor = System.Drawing.SystemColors.Window;
		this.dl2View.Blind = false;
		this.dl2View.CheckingMode = false;
		this.dl2View.ContextMenuStrip = this.contextMenuStrip;
		this.dl2View.DisplayProgressInStatus = true;
		this.dl2View.HistoryMode = false;
		this.dl2View.ItemBackgroundImage = null;
		this.dl2View.Name = NativeInterop.GetResourceString(70864);
		this.dl2View.Position = 0F;
		this.dl2View.RefreshUpdateOnItemCountChanged = true;
		this.dl2View.TabStop = false;
		this.dl2View.RowAction += new System.EventHandler<AlnoZa.Controls.Dl2View.RowActionEventArgs>(this.RowActionEventHandler);
		// 
		// textBoxSearch
		// 
		resources.ApplyResources(this.textBoxSearch, NativeInterop.GetResourceString(70890));
		this.textBoxSearch.BackColor = System.Drawing.Color.White;
		this.textBoxSearch.Name = NativeInterop.GetResourceString(70912);
		// 
		// HistoryForm
		// 
		resources.ApplyResources(this, NativeInterop.GetResourceString(70934));
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
		this.BackColor = System.Drawing.Color.White;
		this.Controls.Add(this.ctrlLinkLabelClear);
		this.Controls.Add(this.panelSearch);
		this.Controls.Add(this.labelLine);
		this.Controls.Add(this.dl2View);
		this.Controls.Add(this.textBoxSearch);
		this.KeyPreview = true;
		this.Name = NativeInterop.GetResourceString(70948);
		this.ShowInTaskbar = false;
		this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.WhenFormClosing);
		this.Shown += new System.EventHandler(this.OnScreenAppear);
		this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Escape);
		this.Resize += new System.EventHandler(this.FormResize);
		this.contextMenuStrip.ResumeLayout(false);
		this.panelSearch.ResumeLayout(false);
		this.panelSearch.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();

	}
    #endregion
  }
}
