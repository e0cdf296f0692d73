/*
 * Shows the download history in a window over a parent form whose height the user can change but
 * whose width is fixed. ShowHistory stores the item list and settings provider, sorts the list
 * newest first and fills the list control. HistoryForm_Shown then restores the saved height and
 * position, and OnFormClosing saves them and hides the form on a user close. Loading and removal
 * rebuild the visible rows from HistoryItems_ through OnFilterChange, which re-sorts the filtered
 * items so the date headers stay correct. Clearing, exporting and re-downloading are raised as
 * events for the owner to handle, while this form itself only changes its own list control.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using System.Runtime.InteropServices;

using AlnoZa.Controls;
using AlnoZa.AppFxApi;
using AlnoZa.AppFx;
using AlnoZa.Utils;

using DliItemSorting;
using DownloadHelpers;

namespace RalveMex
{
	public class HistoryForm : LocalizableForm
	{
		/// <summary>
		/// The message the system sends to ask for the window's size limits, which WndProc handles.
		/// </summary>
		private const int WM_GETMINMAXINFO = 0x24;
		/// <summary>
		/// Tells MonitorFromWindow to return the nearest monitor even when the window lies on none.
		/// </summary>
		private const uint MONITOR_DEFAULTTONEAREST = 2;

		/// <summary>
		/// The owner the form is shown over and placed relative to. It must be set before
		/// ShowHistory or HistoryForm_Shown run, because both read its Left and Top.
		/// </summary>
		private Form parentForm;

		/// <summary>
		/// This is the caller's list itself, not a copy, so the in-place sort and RemoveItems both
		/// change the caller's list.
		/// </summary>
		private IList<DliItem> HistoryItems_;
		/// <summary>
		/// The items removed by the last RemoveItems call, which the caller reads through
		/// ItemsToRemove; it is replaced on each call.
		/// </summary>
		private IList<DliItem> ItemsToRemove_;
		/// <summary>
		/// Together with FilterCancelRequested, this lets a new OnFilterChange call end a running
		/// filter loop early.
		/// </summary>
		private bool FilterIsRunning;
		private bool FilterCancelRequested;
		/// <summary>
		/// The settings store that is read for the saved size, position and output folder, and
		/// written when the form closes.
		/// </summary>
		private PropsProvider PropsProvider_;

		private System.ComponentModel.IContainer components;
		private AlnoZa.Controls.Dl2View HistoryListCtrl;
		private System.Windows.Forms.ContextMenuStrip HistoryContextMenu;
		private System.Windows.Forms.ToolStripMenuItem RedownloadMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem RemoveMenuItem;
		private System.Windows.Forms.ToolStripMenuItem ClearHistoryMenuItem;
		private System.Windows.Forms.Label BorderLabel;
		private System.Windows.Forms.Panel HeaderPanel;
		private System.Windows.Forms.LinkLabel ClearHistoryLink;
		private System.Windows.Forms.Label TitleLabel;
		private AlnoZa.Controls.SearchTextBox SearchTextBox;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripMenuItem ExportMenuItem;

		/// <summary>
		/// Raised once for each selected item, with that item's URL.
		/// </summary>
		public event VoidStringDelegate RedownloadActionClick = null;
		public event VoidDelegate ExportHistory = null;
		public event VoidDelegate ClearHistory = null;

		public IList<DliItem> HistoryItems
		{
			get { return HistoryItems_; }
		}

		public IList<DliItem> ItemsToRemove
		{
			get { return ItemsToRemove_; }
		}

		/// <summary>
		/// WM_GETMINMAXINFO is answered here and never passed to the base, so the limits InitSize
		/// writes are the only ones the system sees.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_GETMINMAXINFO)
			{
				InitSize(m.HWnd, m.LParam);
				return;
			}

			base.WndProc(ref m);
		}

		/// <summary>
		/// Width is pinned to Main.MaximizedModeMaxWidth for both the minimum and maximum track
		/// size, so the user can only resize vertically, between 385 and 1280 pixels. If no monitor
		/// is found, the structure is written back unchanged.
		/// </summary>
		static private void InitSize(IntPtr hWnd, IntPtr lParam)
		{
			// Copies the system's structure out of the message pointer so its fields can be edited
			// before they are copied back at the end.
			MINMAXINFO MinMaxInfo = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));

			IntPtr current = WinApiGraphics.MonitorFromWindow(hWnd, MONITOR_DEFAULTTONEAREST);

		    if (current != IntPtr.Zero)
			{
				WinApiGraphics.MONITORINFO monitorInfo = new WinApiGraphics.MONITORINFO();
				WinApiGraphics.GetMonitorInfo(current, ref monitorInfo);

				// When maximized, the window sits on the top edge at Main.MaximizedModeLeft.
				MinMaxInfo.ptMaxPosition.X = Main.MaximizedModeLeft;
				MinMaxInfo.ptMaxPosition.Y = 0;
				MinMaxInfo.ptMaxSize.X = Main.MaximizedModeMaxWidth;
				// Maximized height is the primary screen height less 36, whichever monitor holds
				// the window.
				MinMaxInfo.ptMaxSize.Y = Screen.PrimaryScreen.Bounds.Height - 36;
				MinMaxInfo.ptMaxTrackSize = new POINT(Main.MaximizedModeMaxWidth, 1280);
				MinMaxInfo.ptMinTrackSize = new POINT(Main.MaximizedModeMaxWidth, 385);
			}

		    // Writes the edited structure, or the unchanged one, back into the memory the message
		    // points to.
		    Marshal.StructureToPtr(MinMaxInfo, lParam, true);
		}

		/// <summary>
		/// With a null or empty list the control is cleared and the form is not shown. The position
		/// and minimum height set here are replaced by the saved values in HistoryForm_Shown.
		/// </summary>
		public void ShowHistory(IList<DliItem> historyItems, PropsProvider provider)
		{
			// The provider is kept for HistoryForm_Shown and OnFormClosing, which run later.
			PropsProvider_ = provider;

			HistoryItems_ = historyItems;
			this.HistoryListCtrl.Items.Clear();

			// An empty history still leaves the control cleared, so rows from a previous showing
			// do not remain.
			if (HistoryItems_ == null || HistoryItems_.Count == 0)
                return;
            // The caller's list is sorted in place, so HistoryItems_ ends up in the same
            // newest-first order.
            SortHistoryItems(historyItems);
			HistoryListCtrl.SetItems(historyItems);
			Location = new Point(parentForm.Left + 50, parentForm.Top + 120);
			Height = this.MinimumSize.Height;

			LayoutControls();
			// Passing the parent makes this form owned by it, so it stays above the parent.
			Show(parentForm);
		}

		/// <summary>
		/// Keeps the items whose state is Completed, in their original order, and leaves the input
		/// list unchanged.
		/// </summary>
		private IList<DliItem> GetCompletedItems(IList<DliItem> historyItems)
		{
			IList<DliItem> completed = new List<DliItem>();
			foreach (DliItem item in historyItems)
			{
				if (DliItem.ItemState.Completed == item.State)
					completed.Add(item);
			}
			return completed;
		}

		/// <summary>
		/// Sorts in place, newest first, then flags the first item of each calendar day so its date
		/// is painted once per group. Every UserData must be a DliItemInfo. Example: 5 Mar 14:00, 5
		/// Mar 09:00, 4 Mar 22:00 gives true, false, true.
		/// </summary>
		private void SortHistoryItems(IList<DliItem> historyItems)
		{
			if (historyItems == null || historyItems.Count < 1)
				return;

			DliItemComparer comparer = new DliItemComparer();
			comparer.SetSortDirection(System.Windows.Forms.SortOrder.Descending);
			comparer.SetSortType(MediaFormatHelper.SortType.ByDownloadDate);
			(historyItems as List<DliItem>).Sort(comparer);

			// The previous date starts at the newest item's date; the IndexOf test below marks the
			// first item in any case.
			DateTime prevdate = (historyItems[0].UserData as DliItemInfo).DownloadDate;
			foreach (DliItem item in historyItems)
			{
			    DateTime currDate = (item.UserData as DliItemInfo).DownloadDate;
				(item.UserData as DliItemInfo).DownloadDateShouldBePainted = (historyItems.IndexOf(item) == 0 || prevdate.Date != currDate.Date);
				prevdate = currDate;
			}
		}

		private void HistoryForm_Load(object sender, EventArgs e)
		{
			// Fills the control through the filter, so the first display already follows the
			// search text and has its date flags set.
			OnFilterChange();
			this.SearchTextBox.Focus();
		}

		private void ClearHistoryMenuItem_Click(object sender, EventArgs e)
		{
			// The owner's handler clears the stored history; this handler does not change
			// HistoryItems_ itself.
			if (ClearHistory != null)
				ClearHistory();

			// The clear is wrapped in ShowItems(false) and ShowItems(true), the same pattern used
			// around every bulk change in this form.
			HistoryListCtrl.ShowItems(false);
			HistoryListCtrl.Items.Clear();
			HistoryListCtrl.ShowItems(true);
			HistoryListCtrl.Refresh(true);
		}

		private void RedownloadMenuItem_Click(object sender, EventArgs e)
		{
			foreach (DliItem item in HistoryListCtrl.SelectedItems)
			{
				if (RedownloadActionClick != null)
					RedownloadActionClick(item.Url);
			}
		}

		private void RemoveMenuItem_Click(object sender, EventArgs e)
		{
			// Copies the selection into a list of its own before RemoveItems changes the control's
			// rows.
			List<DliItem> items = new List<DliItem>();
			foreach (DliItem item in HistoryListCtrl.SelectedItems)
			{
				items.Add(item);
			}
			RemoveItems(items);
		}

		private void ExportMenuItem_Click(object sender, EventArgs e)
		{
			if (ExportHistory != null)
				ExportHistory();
		}

		/// <summary>
		/// A null list means every item now in the control. Removed items go to ItemsToRemove for
		/// the caller and are dropped from both the control and HistoryItems_.
		/// </summary>
		private void RemoveItems(IList<DliItem> itemsToRemove)
		{
			// Clears the previous result list before ItemsToRemove_ is pointed at the new one.
			ItemsToRemove_.Clear();
			if (itemsToRemove == null)
			{
				itemsToRemove = new List<DliItem>();
				foreach (DliItem item in HistoryListCtrl.Items)
				{
					itemsToRemove.Add(item);
				}
			}

			ItemsToRemove_ = itemsToRemove;
			int lastSelectedIndex = -1;
			// The index is taken before removal, while the item can still be found; it is only
			// used when more than one item is removed.
			if (itemsToRemove.Count > 1)
				lastSelectedIndex = HistoryListCtrl.Items.IndexOf(itemsToRemove[itemsToRemove.Count - 1]);
			HistoryListCtrl.ShowItems(false);
			foreach (DliItem item in itemsToRemove)
			{
				// Each item is removed from the control and from the full history, and is then
				// passed to SharedTables.CollectArtworkFiles.
				HistoryListCtrl.Items.Remove(item, true);
				HistoryItems_.Remove(item);
				SharedTables.CollectArtworkFiles(item);
			}
			// Re-sorting recomputes the date flags, because removing the first item of a day
			// leaves the next one without a date header.
			OnFilterChange();
			HistoryListCtrl.ShowItems(true);
			HistoryListCtrl.Refresh(true);

			// If the control kept focus, the row now at its focused index is selected; otherwise
			// the selection moves to where the last removed item was. For example, removing
			// indexes 3 and 4 of 5 gives lastSelectedIndex 4 and leaves 3 rows, so the index is
			// clamped to 2. Removing a single item while the control is unfocused selects nothing.
			if (HistoryListCtrl.Focused && HistoryListCtrl.FocusedIndex >= 0)
			{
				HistoryListCtrl.SelectItem(HistoryListCtrl.Items[HistoryListCtrl.FocusedIndex]);
			}
			else
			{
				if (HistoryListCtrl.Items.Count != 0 && lastSelectedIndex >= 0)
				{
					// Clamp when the removed items were at the end of the list.
					if (lastSelectedIndex >= HistoryListCtrl.Items.Count)
						lastSelectedIndex = HistoryListCtrl.Items.Count - 1;
					HistoryListCtrl.SelectItem(HistoryListCtrl.Items[lastSelectedIndex]);
				}
			}
		}

		private void HistoryListCtrl_RowAction(object sender, Dl2View.RowActionEventArgs e)
		{
			switch (e.ActionType)
			{
				case ListItemActionType.RemoveButtonClicked:
					{
						// Wrapped in a one-item list, so RemoveItems leaves lastSelectedIndex at
						// -1.
						RemoveItems(new List<DliItem>(new DliItem[] { e.Item }));
						break;
					}
				case ListItemActionType.PlayButtonClicked:
					{
						// A multi-item has no single output file to play.
						if (e.Item.IsMultiItem)
							return;

						string filePath = (e.Item.UserData as DliItemInfo).OutputFileNameAfterDownloading;
						SharedTables.OpenFileInShell(filePath);

						break;
					}
				case ListItemActionType.OutputFolderButtonClicked:
					{
						DliItem item = e.Item;
						DliItemInfo itemInfo;
						// Does nothing when the item carries no details.
						if (SharedTables.TryGetItemInfo(item, out itemInfo))
						{
							FileUtils.OpenContainingFolder(itemInfo.OutputFileNameAfterDownloading);
						}

						break;
					}
				// A learn-more click has no action in this window.
				case ListItemActionType.LearnMoreButtonClicked:
					break;
				default:
					break;
			}
		}

		private void HistoryForm_Resize(object sender, EventArgs e)
		{
			if (WindowState == FormWindowState.Minimized)
				return;

			// Stretches the list down to the bottom of the client area, below the header controls.
			HistoryListCtrl.Height = this.ClientSize.Height - HistoryListCtrl.Top;
			HistoryListCtrl.Refresh();
		}

		/// <summary>
		/// Case-insensitive substring match on the title; empty search text keeps every item. The
		/// filtered list is sorted on its own so date headers follow only the visible items.
		/// </summary>
		private void OnFilterChange()
		{
			// A pass that is still in its loop is asked to stop early and keeps the items it has
			// matched so far.
			if (FilterIsRunning)
				FilterCancelRequested = true;

			lock (SearchTextBox)
			{
				IList<DliItem> items = new List<DliItem>();

				FilterIsRunning = true;

				foreach (DliItem item in this.HistoryItems_)
				{
					// For example, a search for "Cat" finds the title "My cat video", because both
					// strings are lower-cased before IndexOf.
					if (item.Title.ToLower().IndexOf(SearchTextBox.Text.ToLower()) >= 0)
					{
						items.Add(item);
					}
					if (FilterCancelRequested)
						break;
				}

				HistoryListCtrl.ShowItems(false);

				SortHistoryItems(items);
				HistoryListCtrl.SetItems(items);

				HistoryListCtrl.ShowItems(true);
				HistoryListCtrl.Refresh(true);

				// Both flags are reset at the end, so a cancel request aimed at a finished pass
				// does not stop the next one.
				FilterIsRunning = false;
				FilterCancelRequested = false;
			}
		}

		private void HistoryForm_Shown(object sender, EventArgs e)
		{
			// The height is restored first, because the list height below is worked out from
			// ClientSize.
			int savedHeight = PropsProvider_.GetInt(Main.PrefNames.HistoryFormHeight.ToString());
			// A stored height at or below the minimum, such as 0, falls back to the minimum
			// height.
			this.Height = savedHeight <= this.MinimumSize.Height ? this.MinimumSize.Height : savedHeight;
			this.HistoryListCtrl.Height = this.ClientSize.Height - this.HistoryListCtrl.Top;

			int left = 0;
			int top = 0;
			// Fills left and top from the saved location string. If they stay at 0, the point
			// (0,0) lies on the primary screen, so the window goes to its top-left corner.
			FormattingFunctions.ParseSizeString(
				PropsProvider_.GetString(Main.PrefNames.HistoryFormLocation.ToString()),
				ref left, ref top);

			Rectangle screenBounds = Screen.PrimaryScreen.Bounds;
			// A saved position is kept only if its top-left corner lies on the primary screen;
			// otherwise the window is placed relative to the parent, as in ShowHistory.
			if (!screenBounds.Contains(new Point(left, top)))
			{
				left = parentForm.Left + 50;
				top = parentForm.Top + 120;
			}

			this.Location = new Point(left, top);

			// Selects the newest entry, since the list is sorted newest first.
			if (HistoryListCtrl.Items.Count != 0)
				HistoryListCtrl.SelectItem(HistoryListCtrl.Items[0]);

			HistoryListCtrl.Refresh();
			this.FormClosing += new FormClosingEventHandler(OnFormClosing);
		}

		private void ClearHistoryLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (ClearHistory != null)
				ClearHistory();

			HistoryListCtrl.ShowItems(false);
			HistoryListCtrl.Items.Clear();
			HistoryListCtrl.ShowItems(true);
			HistoryListCtrl.Refresh(true);
		}

		private void OutputFolderLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Opens the saved output folder in the shell, or the user's video folder when the
			// saved path does not exist.
			string path = PropsProvider_.GetString(Defs.PN.OutputFolder.ToString());
			if (!Directory.Exists(path))
			{
				path = FileUtils.GetMyVideoFolderPath();
			}

			ProcessStartInfo startInfo = new ProcessStartInfo(path);
			Process.Start(startInfo);
		}

		private void HistoryForm_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				this.Close();
				this.DialogResult = DialogResult.Cancel;
			}
		}

		private void OnFormClosing(object sender, FormClosingEventArgs e)
		{
			PropsProvider_.Set(Main.PrefNames.HistoryFormHeight.ToString(), this.Height);
			// This string is the one HistoryForm_Shown later reads back with ParseSizeString.
			string s = string.Format(StringTable.Strings2.Get(65232),
				this.Left, this.Top);
			PropsProvider_.Set(Main.PrefNames.HistoryFormLocation.ToString(), s);
			// A user close is cancelled and the form hidden, so the same instance is shown again
			// by ShowHistory. Height and position are saved on every close.
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				this.Hide();
			}
		}

		private void HistoryContextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Selects the row under the cursor so Redownload and Remove act on the row that was
			// right-clicked.
			HistoryListCtrl.SelectItemAtPoint(WinApi.GetCursorPos());
		}

		private void LayoutControls()
		{
			// Keeps the link 20 pixels from the right edge; SetCulture runs this again after a
			// culture change.
			this.ClearHistoryLink.Left = this.ClientSize.Width - this.ClearHistoryLink.Width - 20;
		}

		public override void SetCulture(string culture)
		{
			// Passes the current UI culture name to the list control, then places the link again.
			this.HistoryListCtrl.OnCultureChanged(Thread.CurrentThread.CurrentUICulture.Name);
			this.LayoutControls();
		}

		/// <summary>
		/// Disposing the container also disposes the context menu, which was created inside it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

#region Windows Form Designer generated code

		/// <summary>
		/// Builds the controls and wires up their events, taking control names and resource keys
		/// from StringTable.Strings2.Get. The context menu is attached to the list control, and
		/// KeyPreview lets the form receive the Escape key before its controls do.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HistoryForm));
			this.HistoryContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.RedownloadMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.RemoveMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ClearHistoryMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.ExportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.BorderLabel = new System.Windows.Forms.Label();
			this.HeaderPanel = new System.Windows.Forms.Panel();
			this.TitleLabel = new System.Windows.Forms.Label();
			this.ClearHistoryLink = new System.Windows.Forms.LinkLabel();
			this.HistoryListCtrl = new AlnoZa.Controls.Dl2View();
			this.SearchTextBox = new AlnoZa.Controls.SearchTextBox();
			this.HistoryContextMenu.SuspendLayout();
			this.HeaderPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// HistoryContextMenu
			// 
			resources.ApplyResources(this.HistoryContextMenu, StringTable.Strings2.Get(65250));
			this.HistoryContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.RedownloadMenuItem,
            this.toolStripSeparator1,
            this.RemoveMenuItem,
            this.ClearHistoryMenuItem,
            this.toolStripSeparator3,
            this.ExportMenuItem});
			this.HistoryContextMenu.Name = StringTable.Strings2.Get(65268);
			this.HistoryContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.HistoryContextMenu_Opening);
			// 
			// RedownloadMenuItem
			// 
			resources.ApplyResources(this.RedownloadMenuItem, StringTable.Strings2.Get(65286));
			this.RedownloadMenuItem.Name = StringTable.Strings2.Get(65316);
			this.RedownloadMenuItem.Click += new System.EventHandler(this.RedownloadMenuItem_Click);
			// 
			// toolStripSeparator1
			// 
			resources.ApplyResources(this.toolStripSeparator1, StringTable.Strings2.Get(65346));
			this.toolStripSeparator1.Name = StringTable.Strings2.Get(65388);
			// 
			// RemoveMenuItem
			// 
			resources.ApplyResources(this.RemoveMenuItem, StringTable.Strings2.Get(65430));
			this.RemoveMenuItem.Name = StringTable.Strings2.Get(65452);
			this.RemoveMenuItem.Click += new System.EventHandler(this.RemoveMenuItem_Click);
			// 
			// ClearHistoryMenuItem
			// 
			resources.ApplyResources(this.ClearHistoryMenuItem, StringTable.Strings2.Get(65474));
			this.ClearHistoryMenuItem.Name = StringTable.Strings2.Get(65502);
			this.ClearHistoryMenuItem.Click += new System.EventHandler(this.ClearHistoryMenuItem_Click);
			// 
			// toolStripSeparator3
			// 
			resources.ApplyResources(this.toolStripSeparator3, StringTable.Strings2.Get(65530));
			this.toolStripSeparator3.Name = StringTable.Strings2.Get(65572);
			// 
			// ExportMenuItem
			// 
			resources.ApplyResources(this.ExportMenuItem, StringTable.Strings2.Get(65614));
			this.ExportMenuItem.Name = StringTable.Strings2.Get(65650);
			this.ExportMenuItem.Click += new System.EventHandler(this.ExportMenuItem_Click);
			// 
			// BorderLabel
			// 
			resources.ApplyResources(this.BorderLabel, StringTable.Strings2.Get(65686));
			this.BorderLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(194)))), ((int)(((byte)(239)))));
			this.BorderLabel.Name = StringTable.Strings2.Get(65714);
			// 
			// HeaderPanel
			// 
			resources.ApplyResources(this.HeaderPanel, StringTable.Strings2.Get(65742));
			this.HeaderPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(239)))), ((int)(((byte)(249)))));
			this.HeaderPanel.Controls.Add(this.TitleLabel);
			this.HeaderPanel.Name = StringTable.Strings2.Get(65758);
			// 
			// TitleLabel
			// 
			resources.ApplyResources(this.TitleLabel, StringTable.Strings2.Get(65774));
			this.TitleLabel.Name = StringTable.Strings2.Get(65802);
			// 
			// ClearHistoryLink
			// 
			resources.ApplyResources(this.ClearHistoryLink, StringTable.Strings2.Get(65830));
			this.ClearHistoryLink.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(88)))), ((int)(((byte)(206)))));
			this.ClearHistoryLink.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.ClearHistoryLink.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(88)))), ((int)(((byte)(206)))));
			this.ClearHistoryLink.Name = StringTable.Strings2.Get(65872);
			this.ClearHistoryLink.TabStop = true;
			this.ClearHistoryLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ClearHistoryLink_LinkClicked);
			// 
			// HistoryListCtrl
			// 
			resources.ApplyResources(this.HistoryListCtrl, StringTable.Strings2.Get(65914));
			this.HistoryListCtrl.BackColor = System.Drawing.SystemColors.Window;
			this.HistoryListCtrl.Blind = false;
			this.HistoryListCtrl.CheckingMode = false;
			this.HistoryListCtrl.ContextMenuStrip = this.HistoryContextMenu;
			this.HistoryListCtrl.DisplayProgressInStatus = true;
			this.HistoryListCtrl.HistoryMode = false;
			this.HistoryListCtrl.ItemBackgroundImage = null;
			this.HistoryListCtrl.Name = StringTable.Strings2.Get(65940);
			this.HistoryListCtrl.Position = 0F;
			this.HistoryListCtrl.RefreshUpdateOnItemCountChanged = true;
			this.HistoryListCtrl.TabStop = false;
			this.HistoryListCtrl.RowAction += new System.EventHandler<AlnoZa.Controls.Dl2View.RowActionEventArgs>(this.HistoryListCtrl_RowAction);
			// 
			// SearchTextBox
			// 
			resources.ApplyResources(this.SearchTextBox, StringTable.Strings2.Get(65966));
			this.SearchTextBox.BackColor = System.Drawing.Color.White;
			this.SearchTextBox.Name = StringTable.Strings2.Get(65988);
			// 
			// HistoryForm
			// 
			resources.ApplyResources(this, StringTable.Strings2.Get(66010));
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.ClearHistoryLink);
			this.Controls.Add(this.HeaderPanel);
			this.Controls.Add(this.BorderLabel);
			this.Controls.Add(this.HistoryListCtrl);
			this.Controls.Add(this.SearchTextBox);
			this.KeyPreview = true;
			this.Name = StringTable.Strings2.Get(66024);
			this.ShowInTaskbar = false;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
			this.Shown += new System.EventHandler(this.HistoryForm_Shown);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.HistoryForm_KeyUp);
			this.Resize += new System.EventHandler(this.HistoryForm_Resize);
			this.HistoryContextMenu.ResumeLayout(false);
			this.HeaderPanel.ResumeLayout(false);
			this.HeaderPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

#endregion
	}
}
