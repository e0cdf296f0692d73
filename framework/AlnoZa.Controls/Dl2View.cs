using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using AlnoZa.Utils;

namespace AlnoZa.Controls
{
    /// <summary>What a click, key or edit on a row of the download list asks for.</summary>
    public enum ListItemActionType
    {
        StartButtonClicked,
        PauseButtonClicked,
        StopButtonClicked,
        RemoveButtonClicked,
        PlayButtonClicked,
        OutputFolderButtonClicked,
        FormatButtonClicked,
        LearnMoreButtonClicked,
        CancelOpeningClick,
        CheckClicked,
        DoubleClick,
        DoubleClickCtrl,
        TitleChanged,
    }

    /// <summary>
    /// The download list: owner-drawn rows of DliItems (check box, title, status, format and size, progress bar) with the
    /// buttons the item's state allows; a click on a button raises RowAction. Rows are selected with the mouse
    /// (Ctrl/Shift add), scrolled with the scroll bar or the wheel, and a title is edited in place.
    /// </summary>
    public class Dl2View : UserControl
    {
        public enum ParentEvent
        {
            Activated,
        }

        public class RowActionEventArgs : EventArgs
        {
            public RowActionEventArgs(ListItemActionType actionType, DliItem item, object param)
            {
                ActionType = actionType;
                Item = item;
                Param = param;
            }

            public ListItemActionType ActionType { get; private set; }
            public DliItem Item { get; private set; }
            /// <summary>For CheckClicked, the new check state (bool).</summary>
            public object Param { get; private set; }
        }

        /// <summary>The rows of a view; a change of their number refreshes the view when RefreshUpdateOnItemCountChanged is set.</summary>
        public class DliItemCollection : Collection<DliItem>
        {
            private readonly Dl2View owner;

            internal DliItemCollection(Dl2View owner)
            {
                this.owner = owner;
            }

            /// <summary>Puts an item at the top.</summary>
            public void Insert(DliItem item)
            {
                Insert(0, item);
            }

            /// <summary>Removes an item; with refresh the view is redrawn at once.</summary>
            public bool Remove(DliItem item, bool refresh)
            {
                // Remove already refreshes through OnItemCountChanged when
                // RefreshUpdateOnItemCountChanged is set. The refresh flag forces a redraw either
                // way.
                bool removed = Remove(item);
                if (refresh)
                    owner.Refresh(true);
                return removed;
            }

            /// <summary>Moves an item by offset rows (negative: up), kept inside the list.</summary>
            public void Move(DliItem item, int offset)
            {
                int index = IndexOf(item);
                if (index < 0)
                    return;
                // This works on the inner list, so the item keeps its handlers and no count change
                // or refresh is raised; only a repaint follows.
                Items.RemoveAt(index);
                // The clamp uses the count without the item, and Count itself means the end. For
                // example, with 5 items, index 1 and offset +10 give Min(4, 11) = 4, the last
                // place.
                Items.Insert(Math.Max(0, Math.Min(Items.Count, index + offset)), item);
                owner.Invalidate();
            }

            protected override void InsertItem(int index, DliItem item)
            {
                base.InsertItem(index, item);
                // Every insertion adds a handler set, and RemoveItem, SetItem and ClearItems take
                // one off.
                item.TitleEditRequested += owner.OnTitleEditRequested;
                item.RemoveRequested += OnRemoveRequested;
                item.Changed += owner.OnItemChanged;
                owner.OnItemCountChanged();
            }

            protected override void SetItem(int index, DliItem item)
            {
                // The old item's handlers are removed before it is replaced, so it stops reaching
                // this view.
                this[index].TitleEditRequested -= owner.OnTitleEditRequested;
                this[index].RemoveRequested -= OnRemoveRequested;
                this[index].Changed -= owner.OnItemChanged;
                base.SetItem(index, item);
                item.TitleEditRequested += owner.OnTitleEditRequested;
                item.RemoveRequested += OnRemoveRequested;
                item.Changed += owner.OnItemChanged;
                owner.Invalidate();
            }

            protected override void RemoveItem(int index)
            {
                // The handlers come off while this[index] is still the leaving item, before base
                // removes it.
                this[index].TitleEditRequested -= owner.OnTitleEditRequested;
                this[index].RemoveRequested -= OnRemoveRequested;
                this[index].Changed -= owner.OnItemChanged;
                base.RemoveItem(index);
                owner.OnItemCountChanged();
            }

            protected override void ClearItems()
            {
                foreach (DliItem item in this)
                {
                    item.TitleEditRequested -= owner.OnTitleEditRequested;
                    item.RemoveRequested -= OnRemoveRequested;
                    item.Changed -= owner.OnItemChanged;
                }
                base.ClearItems();
                owner.OnItemCountChanged();
            }

            /// <summary>DliItem.Remove(): the item leaves this list.</summary>
            private void OnRemoveRequested(object sender, EventArgs e)
            {
                // This goes through RemoveItem, so the handlers come off and the count change is
                // reported.
                Remove((DliItem)sender);
            }
        }

        private const int RowHeight = 56;
        private const int ButtonWidth = 62;
        private const int CheckSize = 14;

        private readonly DliItemCollection items;
        private readonly List<DliItem> selectedItems = new List<DliItem>();
        private readonly VScrollBar scrollBar = new VScrollBar();
        private readonly TextBox titleEditor = new TextBox();
        private DliItem editedItem;
        private int focusedIndex = -1;
        private int anchorIndex = -1;
        private ILogWriter log;

        public event EventHandler<RowActionEventArgs> RowAction;

        public Dl2View()
        {
            items = new DliItemCollection(this);
            DoubleBuffered = true;
            BackColor = Color.White;
            RefreshUpdateOnItemCountChanged = true;
            scrollBar.Dock = DockStyle.Right;
            scrollBar.Visible = false;
            scrollBar.ValueChanged += delegate { Invalidate(); };
            titleEditor.Visible = false;
            titleEditor.KeyDown += OnTitleEditorKeyDown;
            // Leaving the editor, for example by clicking elsewhere, accepts the edit. Only Escape
            // discards it.
            titleEditor.LostFocus += delegate { EndTitleEdit(true); };
            Controls.Add(scrollBar);
            Controls.Add(titleEditor);
        }

        public DliItemCollection Items
        {
            get { return items; }
        }

        /// <summary>The selected rows, in the order they were selected (a copy: callers may remove them while they go through it).</summary>
        public IList<DliItem> SelectedItems
        {
            get { return new List<DliItem>(selectedItems); }
        }

        public int FocusedIndex
        {
            get { return focusedIndex; }
        }

        /// <summary>When set, rows are not drawn (the view is being filled).</summary>
        public bool Blind { get; set; }

        /// <summary>Rows get a check box; clicking it raises CheckClicked.</summary>
        public bool CheckingMode { get; set; }

        /// <summary>Downloading and converting rows show their percentage after the status.</summary>
        public bool DisplayProgressInStatus { get; set; }

        /// <summary>Rows offer only Play, Folder and Remove (the history of finished downloads).</summary>
        public bool HistoryMode { get; set; }

        /// <summary>Drawn behind every row.</summary>
        public Image ItemBackgroundImage { get; set; }

        /// <summary>A change of the number of items refreshes the view at once.</summary>
        public bool RefreshUpdateOnItemCountChanged { get; set; }

        /// <summary>The scroll position, 0 (top) to 1 (bottom).</summary>
        public float Position
        {
            get
            {
                int range = MaxScroll();
                // When all rows fit, the range is 0, and the position is reported as the top
                // instead of dividing by zero.
                return range == 0 ? 0f : (float)scrollBar.Value / range;
            }
            set
            {
                UpdateScrollBar();
                // UpdateScrollBar runs first so Maximum fits the current items; a Value beyond the
                // old range would be rejected. For example, 0.5 with a max of 260 gives 130.
                scrollBar.Value = (int)(Math.Max(0f, Math.Min(1f, value)) * MaxScroll());
            }
        }

        public int ScrollerWidth
        {
            get { return scrollBar.Visible ? scrollBar.Width : 0; }
        }

        /// <summary>How many whole rows fit in the view.</summary>
        public int VisibleCount
        {
            // A partly shown row is not counted, so 300 px gives 5.
            get { return ClientSize.Height / RowHeight; }
        }

        public bool IsEditing
        {
            get { return editedItem != null; }
        }

        public void SetLogger(ILogWriter logger)
        {
            log = logger;
        }

        /// <summary>Shows these items instead of the current ones.</summary>
        public void SetItems(IList<DliItem> newItems)
        {
            // Per-item refreshes are held back while the list is filled and one Refresh(true)
            // follows. The caller's setting is restored, not forced on.
            bool refresh = RefreshUpdateOnItemCountChanged;
            RefreshUpdateOnItemCountChanged = false;
            items.Clear();
            foreach (DliItem item in newItems)
                items.Add(item);
            selectedItems.Clear();
            focusedIndex = -1;
            RefreshUpdateOnItemCountChanged = refresh;
            Refresh(true);
        }

        public void ShowItems(bool show)
        {
            Blind = !show;
            Invalidate();
        }

        /// <summary>Repaints; with relayout the scroll bar is fitted to the items and selections of removed items are dropped.</summary>
        public void Refresh(bool relayout)
        {
            if (relayout)
            {
                // Selections of items no longer in the list are dropped. On an empty list the
                // focus becomes -1 (Count - 1).
                selectedItems.RemoveAll(item => !items.Contains(item));
                if (focusedIndex >= items.Count)
                    focusedIndex = items.Count - 1;
                UpdateScrollBar();
            }
            Refresh();
        }

        /// <summary>Selects this item alone, focuses it and scrolls it into view.</summary>
        public void SelectItem(DliItem item)
        {
            selectedItems.Clear();
            int index = items.IndexOf(item);
            if (index >= 0)
            {
                selectedItems.Add(item);
                focusedIndex = anchorIndex = index;
                ScrollIntoView(index);
            }
            Invalidate();
        }

        /// <summary>Selects the row under a screen point (e.g. the cursor before a context menu opens), unless it is selected already.</summary>
        public void SelectItemAtPoint(Point screenPoint)
        {
            int index = RowAt(PointToClient(screenPoint).Y);
            if (index >= 0 && !selectedItems.Contains(items[index]))
                SelectItem(items[index]);
        }

        /// <summary>The screen point under the item's format text, where its menu opens.</summary>
        public Point GetRowSpecialPoint(DliItem item)
        {
            Rectangle row = RowBounds(items.IndexOf(item));
            // This point lies 8 px in and 4 px above the row's bottom, under the details line.
            return PointToScreen(new Point(row.Left + 8, row.Top + RowHeight - 4));
        }

        public void NotifyParentEvent(ParentEvent parentEvent)
        {
            // The window came back to the front: the rows may have changed while it was away.
            if (parentEvent == ParentEvent.Activated)
                Refresh(true);
        }

        public void OnCultureChanged(string cultureName)
        {
            if (log != null && log.IsDebugEnabled)
                log.Debug("Culture changed to " + cultureName);
            Invalidate();
        }

        internal void OnItemCountChanged()
        {
            if (RefreshUpdateOnItemCountChanged)
                Refresh(true);
        }

        /// <summary>An item changed: its row is drawn again.</summary>
        private void OnItemChanged(object sender, EventArgs e)
        {
            int index = items.IndexOf((DliItem)sender);
            if (index >= 0)
                Invalidate(RowBounds(index));
        }

        private void OnTitleEditRequested(object sender, EventArgs e)
        {
            DliItem item = (DliItem)sender;
            int index = items.IndexOf(item);
            if (index < 0)
                return;
            ScrollIntoView(index);
            Rectangle row = RowBounds(index);
            editedItem = item;
            // The editor is at least 40 px wide, even when the button area crowds the title.
            titleEditor.Bounds = new Rectangle(TextLeft(), row.Top + 4, Math.Max(40, ButtonsLeft(row) - TextLeft() - 4), 20);
            titleEditor.Text = item.Title;
            titleEditor.Visible = true;
            titleEditor.Focus();
            titleEditor.SelectAll();
        }

        private void OnTitleEditorKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
            {
                EndTitleEdit(e.KeyCode == Keys.Enter);
                // The key is kept from reaching the text box as a character.
                e.SuppressKeyPress = true;
            }
        }

        private void EndTitleEdit(bool accept)
        {
            DliItem item = editedItem;
            if (item == null)
                return;
            // editedItem is cleared before the editor is hidden, because hiding the focused box
            // can raise LostFocus and call this again. The null check makes that second call do
            // nothing.
            editedItem = null;
            titleEditor.Visible = false;
            // Blank or whitespace-only text keeps the old title, and then no TitleChanged is
            // raised.
            if (accept && titleEditor.Text.Trim().Length > 0 && titleEditor.Text != item.Title)
            {
                item.Title = titleEditor.Text.Trim();
                RaiseRowAction(ListItemActionType.TitleChanged, item, null);
            }
            Invalidate();
        }

        private void RaiseRowAction(ListItemActionType type, DliItem item, object param)
        {
            if (log != null && log.IsDebugEnabled)
                log.Debug("Row action " + type + " on " + item.Title);
            // The handler is copied first, so an unsubscribe between the test and the call cannot
            // leave it null.
            EventHandler<RowActionEventArgs> handler = RowAction;
            if (handler != null)
                handler(this, new RowActionEventArgs(type, item, param));
        }

        private int MaxScroll()
        {
            return Math.Max(0, items.Count * RowHeight - ClientSize.Height);
        }

        private void UpdateScrollBar()
        {
            int max = MaxScroll();
            // When all rows fit, the bar is hidden and ScrollerWidth becomes 0, so rows take the
            // full width.
            scrollBar.Visible = max > 0;
            scrollBar.Minimum = 0;
            scrollBar.SmallChange = RowHeight;
            scrollBar.LargeChange = Math.Max(RowHeight, ClientSize.Height);
            // A WinForms scroll bar's Value can reach only Maximum - LargeChange + 1, so adding
            // LargeChange - 1 makes the highest reachable Value exactly max. For example, 10 rows
            // (560 px) in a 300 px view give max 260, Maximum 559 and a highest Value of 260.
            scrollBar.Maximum = max + scrollBar.LargeChange - 1;
            // After rows are removed or the view grows, the old position can lie past the new end,
            // so it is pulled back to the last reachable one.
            if (scrollBar.Value > max)
                scrollBar.Value = max;
        }

        private void ScrollIntoView(int index)
        {
            UpdateScrollBar();
            int top = index * RowHeight;
            // The view scrolls as little as needed. A row above the view is aligned to the top,
            // and a row below is aligned to the bottom. For example, row 10 (top 560) in a 300 px
            // view gives 616 - 300 = 316.
            if (top < scrollBar.Value)
                scrollBar.Value = top;
            else if (top + RowHeight > scrollBar.Value + ClientSize.Height)
                scrollBar.Value = Math.Min(MaxScroll(), top + RowHeight - ClientSize.Height);
        }

        private int RowAt(int y)
        {
            // y is turned into content coordinates first. For example, y 30 at scroll 100 gives
            // 130 / 56 = row 2.
            int index = (y + scrollBar.Value) / RowHeight;
            // The y >= 0 test is needed because integer division truncates toward zero: y = -10 at
            // the top gives 0 and would hit row 0.
            return y >= 0 && index < items.Count ? index : -1;
        }

        private Rectangle RowBounds(int index)
        {
            return new Rectangle(0, index * RowHeight - scrollBar.Value, ClientSize.Width - ScrollerWidth, RowHeight);
        }

        private int TextLeft()
        {
            return CheckingMode ? CheckSize + 12 : 6;
        }

        private static Rectangle CheckBounds(Rectangle row)
        {
            return new Rectangle(row.Left + 6, row.Top + (RowHeight - CheckSize) / 2, CheckSize, CheckSize);
        }

        /// <summary>The buttons a row shows, right to left.</summary>
        private List<ListItemActionType> ButtonsOf(DliItem item)
        {
            // The order is right to left, so when Remove is shown it always takes the rightmost
            // slot.
            List<ListItemActionType> buttons = new List<ListItemActionType>();
            // The playlist window (CheckingMode) runs no Remove or Stop of an entry, and Start only on a paused one.
            if (!CheckingMode)
                buttons.Add(ListItemActionType.RemoveButtonClicked);
            if (HistoryMode || item.State == DliItem.ItemState.Completed)
            {
                buttons.Add(ListItemActionType.OutputFolderButtonClicked);
                // The main list plays no playlist row; its window plays the entries.
                if (HistoryMode || !item.IsMultiItem)
                    buttons.Add(ListItemActionType.PlayButtonClicked);
                return buttons;
            }
            switch (item.State)
            {
                case DliItem.ItemState.Downloading:
                case DliItem.ItemState.Converting:
                case DliItem.ItemState.Processing:
                    if (!CheckingMode)
                        buttons.Add(ListItemActionType.StopButtonClicked);
                    buttons.Add(ListItemActionType.PauseButtonClicked);
                    break;
                case DliItem.ItemState.Opening:
                    buttons.Add(ListItemActionType.CancelOpeningClick);
                    break;
                case DliItem.ItemState.Failed:
                    buttons.Add(ListItemActionType.LearnMoreButtonClicked);
                    break;
                case DliItem.ItemState.Ready:
                case DliItem.ItemState.Paused:
                case DliItem.ItemState.Cancelled:
                    if (!CheckingMode || item.State == DliItem.ItemState.Paused)
                        buttons.Add(ListItemActionType.StartButtonClicked);
                    break;
            }
            return buttons;
        }

        private static Rectangle ButtonBounds(Rectangle row, int slot)
        {
            // Slot 0 is the rightmost; each slot takes 66 px with its gap. For example, a 400 px
            // row puts slots 0, 1 and 2 at x 334, 268 and 202, with the 22 px height centred.
            return new Rectangle(row.Right - (slot + 1) * (ButtonWidth + 4), row.Top + (RowHeight - 22) / 2, ButtonWidth, 22);
        }

        private int ButtonsLeft(Rectangle row)
        {
            // Three slots are always reserved, the most ButtonsOf gives (Remove, Stop, Pause or
            // Remove, Folder, Play). This keeps the title width the same in every state. For
            // example, a 400 px row leaves text up to x 202.
            return row.Right - 3 * (ButtonWidth + 4);
        }

        private static string ButtonText(ListItemActionType type)
        {
            switch (type)
            {
                case ListItemActionType.StartButtonClicked: return "Start";
                case ListItemActionType.PauseButtonClicked: return "Pause";
                case ListItemActionType.StopButtonClicked: return "Stop";
                case ListItemActionType.PlayButtonClicked: return "Play";
                case ListItemActionType.OutputFolderButtonClicked: return "Folder";
                case ListItemActionType.LearnMoreButtonClicked: return "Help";
                case ListItemActionType.CancelOpeningClick: return "Cancel";
                default: return "Remove";
            }
        }

        private static bool InProgress(DliItem item)
        {
            return item.State == DliItem.ItemState.Downloading || item.State == DliItem.ItemState.Converting
                || item.State == DliItem.ItemState.Processing;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Blind)
                return;
            // Drawing starts at the first row the scroll position reaches and stops once a row
            // begins below the view.
            for (int index = scrollBar.Value / RowHeight; index < items.Count; index++)
            {
                Rectangle row = RowBounds(index);
                if (row.Top > ClientSize.Height)
                    break;
                DrawRow(e.Graphics, items[index], row, index);
            }
        }

        private void DrawRow(Graphics g, DliItem item, Rectangle row, int index)
        {
            if (ItemBackgroundImage != null)
                g.DrawImage(ItemBackgroundImage, row);
            if (selectedItems.Contains(item))
                using (Brush brush = new SolidBrush(Color.FromArgb(205, 225, 245)))
                    g.FillRectangle(brush, row);
            if (index == focusedIndex && Focused)
                ControlPaint.DrawFocusRectangle(g, row);
            if (CheckingMode)
                ControlPaint.DrawCheckBox(g, CheckBounds(row), item.Checked ? ButtonState.Checked : ButtonState.Normal);

            int left = TextLeft();
            Rectangle text = new Rectangle(left, row.Top + 4, Math.Max(0, ButtonsLeft(row) - left - 4), 18);
            if (item.Thumbnail != null)
            {
                g.DrawImage(item.Thumbnail, new Rectangle(left, row.Top + 4, 64, RowHeight - 8));
                text.X += 68;
                text.Width = Math.Max(0, text.Width - 68);
            }
            if (item != editedItem)
                using (Font bold = new Font(Font, FontStyle.Bold))
                    TextRenderer.DrawText(g, item.Title, bold, text, ForeColor, TextFormatFlags.EndEllipsis);

            string status = item.Status;
            if (DisplayProgressInStatus && InProgress(item))
                status += string.Format(" {0:0}%", item.Progress);
            text.Y += 18;
            TextRenderer.DrawText(g, status, Font, text, item.State == DliItem.ItemState.Failed ? Color.Firebrick : ForeColor,
                TextFormatFlags.EndEllipsis);
            text.Y += 16;
            // TimeSpan prints the seconds as h:mm:ss. For example, 125 becomes 00:02:05.
            string details = TimeSpan.FromSeconds(item.Duration) + "  " + item.SelectedFormat + "  " + item.EstimatedSize;
            if (InProgress(item))
            {
                Rectangle bar = new Rectangle(text.X, text.Y + 4, Math.Max(0, text.Width), 8);
                g.DrawRectangle(Pens.Gray, bar);
                // Progress is capped at 100 so the fill stays inside the bar. For example, a 200
                // px bar at 50 fills 99 px.
                g.FillRectangle(Brushes.YellowGreen, bar.X + 1, bar.Y + 1, (int)((bar.Width - 1) * Math.Min(100f, item.Progress) / 100f), bar.Height - 1);
            }
            else
                TextRenderer.DrawText(g, details, Font, text, Color.DimGray, TextFormatFlags.EndEllipsis);

            List<ListItemActionType> buttons = ButtonsOf(item);
            for (int slot = 0; slot < buttons.Count; slot++)
                ButtonRenderer.DrawButton(g, ButtonBounds(row, slot), ButtonText(buttons[slot]), Font, false,
                    System.Windows.Forms.VisualStyles.PushButtonState.Normal);
            g.DrawLine(Pens.Gainsboro, row.Left, row.Bottom - 1, row.Right, row.Bottom - 1);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Taking focus makes the arrow keys and the focus rectangle work after a click.
            Focus();
            int index = RowAt(e.Y);
            if (index < 0)
                return;
            DliItem item = items[index];
            Rectangle row = RowBounds(index);
            if (e.Button == MouseButtons.Left)
            {
                if (CheckingMode && CheckBounds(row).Contains(e.Location))
                {
                    // The new state is only requested here; the item's Checked is left for the
                    // handler to set.
                    RaiseRowAction(ListItemActionType.CheckClicked, item, !item.Checked);
                    Invalidate();
                    return;
                }
                List<ListItemActionType> buttons = ButtonsOf(item);
                for (int slot = 0; slot < buttons.Count; slot++)
                {
                    if (ButtonBounds(row, slot).Contains(e.Location))
                    {
                        RaiseRowAction(buttons[slot], item, null);
                        return;
                    }
                }
                // A click on the details line (38 px down: 4 + 18 + 16) of a Ready row that missed
                // the buttons asks for the format.
                if (!HistoryMode && item.State == DliItem.ItemState.Ready && e.Y >= row.Top + 38)
                {
                    RaiseRowAction(ListItemActionType.FormatButtonClicked, item, null);
                    return;
                }
            }
            // The anchor stays put, so repeated Shift-clicks stretch from the same row. It is
            // checked against Count because removals can leave it stale.
            if ((ModifierKeys & Keys.Shift) != 0 && anchorIndex >= 0 && anchorIndex < items.Count)
            {
                selectedItems.Clear();
                for (int i = Math.Min(anchorIndex, index); i <= Math.Max(anchorIndex, index); i++)
                    selectedItems.Add(items[i]);
            }
            else if ((ModifierKeys & Keys.Control) != 0)
            {
                if (!selectedItems.Remove(item))
                    selectedItems.Add(item);
                anchorIndex = index;
            }
            else if (e.Button == MouseButtons.Left || !selectedItems.Contains(item))
            {
                selectedItems.Clear();
                selectedItems.Add(item);
                anchorIndex = index;
            }
            focusedIndex = index;
            Invalidate();
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            int index = RowAt(e.Y);
            if (index >= 0 && e.Button == MouseButtons.Left)
                RaiseRowAction((ModifierKeys & Keys.Control) != 0 ? ListItemActionType.DoubleClickCtrl : ListItemActionType.DoubleClick,
                    items[index], null);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (scrollBar.Visible)
                scrollBar.Value = Math.Max(0, Math.Min(MaxScroll(), scrollBar.Value - e.Delta / 120 * RowHeight));
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Without this, Up and Down are taken for dialog navigation and never reach OnKeyDown.
            return keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            int step = e.KeyCode == Keys.Up ? -1 : e.KeyCode == Keys.Down ? 1 : 0;
            if (step != 0 && items.Count > 0)
                SelectItem(items[Math.Max(0, Math.Min(items.Count - 1, focusedIndex + step))]);
            else if (e.Control && e.KeyCode == Keys.A)
            {
                selectedItems.Clear();
                selectedItems.AddRange(items);
                Invalidate();
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateScrollBar();
            Invalidate();
        }
    }
}
