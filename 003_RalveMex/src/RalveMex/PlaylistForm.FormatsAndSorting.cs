/*
 * Handles format selection, video quality choice and sorting for the sub-items of the current
 * playlist. Menu clicks reach handlers that read the item stored in the context menu's Tag or the
 * selected list row. They then apply a stream definition to the matching sub-item, or raise the
 * show-all-formats event to subscribers. Sorting uses one lazily created comparer whose type and
 * order are kept between calls, so choosing the same type again flips the direction. Sorting runs
 * under sortLock and reorders both the displayed list and the playlist's own collections. Preset
 * compatibility is found by checking each preset's extension and height against the stream
 * definitions of the sub-items.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;

using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Controls;
using AlnoZa.Utils;
using AlnoZa.Presets;
using AlnoZa.TroubleShooter;
using AlnoZa.SubscriptionMgr2;
using AlnoZa.YouTubeResources;
using AlnoZa.VideoUtils;
using AlnoZa.Resources;

using App.Native;
using Sorting;

namespace RalveMex {
    public partial class PlaylistForm : LocalizableForm, IPlaylist {

        /// <summary>
        /// A click on the already-checked quality is ignored, and so is any click when nothing
        /// listens to qualityChanged. Otherwise the clicked entry's position in the drop-down is
        /// stored as the desired quality before listeners are notified; for example, clicking the
        /// third entry stores 2.
        /// </summary>
        private void OnQualityItemClicked(object sender, ToolStripItemClickedEventArgs e) {
            if ((e.ClickedItem as ToolStripMenuItem).Checked) {
                return;
            }

            if (this.qualityChanged == null) {
                return;
            }

            propsProvider.set(Defs.PN.DesiredVideoQuality.ToString(), qualityMenuItem.DropDownItems.IndexOf(e.ClickedItem));
            this.qualityChanged();
        }

        /// <summary>
        /// The new item is also kept in downloadMenuItem, so later code can reach the same instance
        /// through the field.
        /// </summary>
        private ToolStripMenuItem CreateDownloadMenuItem() {
            downloadMenuItem = new ToolStripMenuItem(L("Show all formats"));
            downloadMenuItem.Click += new EventHandler(OnDownloadMenuClick);

            return downloadMenuItem;
        }

        //IPlaylist realization
        public event TaskActionClickDelegate showAllFormatsClick {
            // Adds the handler with a compare-and-swap loop. The combined delegate is written only
            // if the field still holds the value that was read; otherwise the loop retries with
            // the newer value, so concurrent subscriptions are not lost.
            add {
                TaskActionClickDelegate taskActionClickDelegate;
                TaskActionClickDelegate taskActionClickDelegate2 = this.showAllFormatsHandler;
                do {
                    taskActionClickDelegate = taskActionClickDelegate2;
                    taskActionClickDelegate2 = System.Threading.Interlocked.CompareExchange<TaskActionClickDelegate>(ref this.showAllFormatsHandler, (TaskActionClickDelegate)global::System.Delegate.Combine(taskActionClickDelegate, value), taskActionClickDelegate);

                } while ((object)taskActionClickDelegate2 != (object)taskActionClickDelegate);
            }
            // Uses the same retry loop as add, but with Delegate.Remove, so unsubscribing does not
            // overwrite a concurrent change.
            remove {
                TaskActionClickDelegate taskActionClickDelegate;
                TaskActionClickDelegate taskActionClickDelegate2 = this.showAllFormatsHandler;
                do {
                    taskActionClickDelegate = taskActionClickDelegate2;
                    taskActionClickDelegate2 = System.Threading.Interlocked.CompareExchange<TaskActionClickDelegate>(ref this.showAllFormatsHandler, (TaskActionClickDelegate)global::System.Delegate.Remove(taskActionClickDelegate, value), taskActionClickDelegate);

                } while ((object)taskActionClickDelegate2 != (object)taskActionClickDelegate);
            }
        }

        /// <summary>
        /// At least one row must be selected when this runs, because SelectedItems[0] is read
        /// directly to get the Id passed with the current playlist item.
        /// </summary>
        private void OnDownloadMenuClick(object sender, EventArgs e) {
            if (showAllFormatsHandler != null) {
                showAllFormatsHandler(currentItem, (downloadListView.SelectedItems[0].UserData as DliItemInfo).Id);
            }
        }

        /// <summary>
        /// The context menu's Tag carries the item the menu was opened for; without one, nothing
        /// happens.
        /// </summary>
        private void OnFormatItemClick(object sender, EventArgs e) {
            DliItemInfo d = contextMenu.Tag as DliItemInfo;
            if (d == null) {
                return;
            }

            ulong mediaFormatId;

            // Only a menu item whose Tag holds a stream definition supplies a format id; other
            // senders and untagged items are ignored.
            if (sender is ToolStripMenuItem) {
                if ((sender as ToolStripMenuItem).Tag == null) {
                    return;
                }

                mediaFormatId = ((sender as ToolStripMenuItem).Tag as VssHelpers.StreamDef).Id;
            }
            else {
                return;
            }

            ApplySelectedFormat(d, mediaFormatId);
        }

        /// <summary>
        /// Returns false when no sub-item has the Id, or when the found sub-item is downloading,
        /// converting or paused, so a format change leaves work in progress alone. formatId is not
        /// consulted.
        /// </summary>
        private bool CanUpdateItem(DliItemInfo diitem, ulong formatId, out DliItem subItem) {
            if (!TryFindSubItem(diitem.Id, out subItem)) {
                return false;
            }

            // Downloading item
            if (subItem.State == DliItem.ItemState.Downloading) {
                return false;
            }

            // Converting item
            if (subItem.State == DliItem.ItemState.Converting) {
                return false;
            }

            // Paused item
            if (subItem.State == DliItem.ItemState.Paused) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The format is applied only when the item may be updated, but the playlist duration and
        /// video info are refreshed in every case.
        /// </summary>
        private void ApplySelectedFormat(DliItemInfo diitem, ulong formatId) {
            DliItem subItem;

            if (CanUpdateItem(diitem, formatId, out subItem)) {
                // A zero id keeps the previously selected file, yet the format text and size
                // estimate are still rebuilt from the item's current selection.
                if (formatId > 0ul) {
                    diitem.SelectedItemFileId = formatId;
                }

                subItem.SelectedFormat = VssHelpers.StreamDefToLongString(diitem.GetSelectedFormat(), 0ul);
                subItem.EstimatedSize = VssHelpers.GetStreamSizeStr(diitem.GetSelectedFormat(), 0ul);
            }

            currentItem.Duration = (int)playlistInfo.SelectedVideosDuration;
            UpdateVideosInfo();
        }

        /// <summary>
        /// Linear search by Id in which the first match wins; subItem stays null when nothing
        /// matches.
        /// </summary>
        private bool TryFindSubItem(ulong id, out DliItem subItem) {
            subItem = null;

            foreach (DliItem item in playlistInfo.SubItems) {
                if ((item.UserData as DliItemInfo).Id == id) {
                    subItem = item;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The first preset is added before the loop, so the count is at least one and the method
        /// returns true. Other presets are added only when compatible and not already present.
        /// </summary>
        private bool HasCompatiblePresets() {
            selectedPresets.Add(allPresets[0]);

            foreach (Preset preset in allPresets) {
                if (IsCompatiblePreset(preset)) {
                    if (selectedPresets.IndexOf(preset) < 0) {
                        selectedPresets.Add(preset);
                    }
                }
            }
            return selectedPresets.Count != 0;
        }

        /// <summary>
        /// A preset is compatible when any stream of any sub-item matches both the format derived
        /// from its extension and the standard derived from its height. Sub-items without info or
        /// stream definitions are skipped.
        /// </summary>
        private bool IsCompatiblePreset(Preset preset) {
            foreach (DliItem subItem in playlistInfo.SubItems) {
                DliItemInfo info = subItem.UserData as DliItemInfo;
                if (info != null && info.StreamDefs != null) {
                    foreach (VssHelpers.StreamDef mediaFormat in info.StreamDefs) {
                        if (MediaFormatHelper.GetFormatByExt(preset.Extension) == mediaFormat.VideoFormat &&
                            VssHelpers.GetDRStandard((uint)preset.VideoHeight) == mediaFormat.DRStandard) {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Keeps a single comparer, so its sort type and order carry over from one sort to the
        /// next.
        /// </summary>
        private DliItemComparer GetSortComparer() {
            if (sortComparer == null) {
                sortComparer = new DliItemComparer();
            }

            return sortComparer;
        }

        /// <summary>
        /// Checks the menu entry whose position equals the sort type's numeric value, then records
        /// the choice on the current item.
        /// </summary>
        private void SortItems(MediaFormatHelper.SortType sortBy) {
            foreach (ToolStripMenuItem item in menuItemOpenSource.DropDownItems) {
                item.Checked = menuItemOpenSource.DropDownItems.IndexOf(item) == (int)sortBy;
            }

            (currentItem.UserData as DliItemInfo).LastSortType = sortBy;

            lock (sortLock) {
                // Picking the same non-default type again toggles the order, so two picks give
                // ascending then descending. A new type, or the default one, always starts
                // ascending.
                if (GetSortComparer().SortType == sortBy && sortBy != default(MediaFormatHelper.SortType)) {
                    GetSortComparer().SortOrder = GetSortComparer().SortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
                }
                else {
                    GetSortComparer().SortType = sortBy;
                    GetSortComparer().SortOrder = SortOrder.Ascending;
                }

                logWriter.Debug(NativeInterop.GetResourceString(44526) + sortBy.ToString() + NativeInterop.GetResourceString(44570) + GetSortComparer().SortOrder.ToString());

                // A copy is sorted and shown through FillItemsList, then the playlist's own lists
                // are sorted in place with the same comparer, so display and data share one order.
                List<DliItem> items = CopySubItems();
                items.Sort(GetSortComparer());
                FillItemsList(items);

                playlistInfo.SubItems.Sort(GetSortComparer());
                playlistInfo.CheckedSubItems.Sort(GetSortComparer());
            }
        }

        /// <summary>
        /// Only checked sub-items are numbered, consecutively from zero in the current list order;
        /// checked, unchecked, checked gives 0 and 1.
        /// </summary>
        private void AssignFileIndexes() {
            int i = 0;
            foreach (DliItem subItem in playlistInfo.SubItems) {
                if (subItem.Checked) {
                    (subItem.UserData as DliItemInfo).IndexToAddToFileName = i++;
                }
            }
        }

        /// <summary>
        /// Makes a new list holding the same DliItem references, so sorting it leaves
        /// playlistInfo.SubItems untouched.
        /// </summary>
        private List<DliItem> CopySubItems() {
            List<DliItem> checkedSubItems = new List<DliItem>();
            foreach (DliItem subItem in playlistInfo.SubItems) {
                checkedSubItems.Add(subItem);
            }

            return checkedSubItems;
        }

        /// <summary>
        /// Before the menu shows, the sort entry is re-checked from the current item's last sort
        /// type. Both start commands are enabled only when the playlist reports items ready to
        /// download.
        /// </summary>
        private void OnMenuOpening(object sender, EventArgs e) {
            foreach (ToolStripMenuItem item in menuItemOpenSource.DropDownItems) {
                item.Checked = menuItemOpenSource.DropDownItems.IndexOf(item) == (int)(currentItem.UserData as DliItemInfo).LastSortType;
            }

            startMenuItem.Enabled = playlistInfo.ItemsReadyToDownload;
            startContextMenuItem.Enabled = playlistInfo.ItemsReadyToDownload;
        }
        
    }
}
