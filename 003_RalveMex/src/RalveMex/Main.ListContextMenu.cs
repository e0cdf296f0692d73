/*
 * Computes the enabled, visible and text states of the download list's context menu from the
 * current selection and item states, and handles clicks on the dynamically built preset entries by
 * mapping the clicked entry's Tag to a preset index and applying it to the selected items. A
 * stream check tests a preset against an item's stream definitions by format and DR standard.
 * Other members load addresses from a text file into the queue, reload the list from the download
 * queue with per-count refreshes switched off, and clear the download history when the menu opens.
 */
using AlnoZa.AppFx;
using AlnoZa.Controls;
using AlnoZa.DialogForms;
using AlnoZa.Presets;
using AlnoZa.Resources;
using AlnoZa.RockIdHelper;
using AlnoZa.TroubleShooter;
using AlnoZa.Utils;
using AlnoZa.VideoUtils;
using AlnoZa.YouTubeResources;
using DownloadHelpers;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TagAdapter;
namespace RalveMex
{
    public partial class Main : DvsMain
    {
        /// <summary>
        /// This method is called whenever the context menu of <see cref="downloadView"/> has to be built.
        /// </summary>
        void UpdateContextMenuStates()
        {
            var selCount = downloadView.SelectedItems.Count;
            var singleSelectionState = false;           // True if the single selected item is completed

            menuStartDownload.Enabled = addButton.Enabled;
            menuOpenFolder.Enabled = AnyItemFinished();
            menuRemoveAll.Enabled = downloadQueue.Items.Count > 0;
            menuRemove.Enabled = selCount > 0;
            menuDelete.Enabled = selCount > 0;
            // Refresh is offered only when failed items exist and buttonWasVisible is false.
            menuRefresh.Enabled = HasFailedItems() && !buttonWasVisible;
            menuMoveDown.Enabled = selCount > 0;
            menuCopy.Enabled = selCount > 0;
            menuProperties.Enabled = selCount > 0;
            menuSaveAs.Enabled = selCount > 0;
            // The item entry can only be enabled while it is visible, so a hidden entry stays
            // disabled whatever the selection.
            itemMenuItem.Enabled = itemMenuItem.Visible && selCount > 0;

            // Format text and visibility are only decided for exactly one selected item; with zero
            // or several selected, singleSelectionState stays false.
            if (selCount == 1)
            {
                DliItemInfo singleItemInfo = downloadView.SelectedItems[0].UserData as DliItemInfo;
                if (singleItemInfo != null &&
                    !string.IsNullOrEmpty(Path.GetFileName(singleItemInfo.OutputFileNameAfterDownloading)))
                {
                    singleSelectionState = downloadView.SelectedItems[0].State == DliItem.ItemState.Completed;
                    // The output file name picks the wording: a video format gets
                    // VideoFormatMenuText, anything else AudioFormatMenuText.
                    if (VideoDefs.IsVideoFormat(singleItemInfo.OutputFileNameAfterDownloading))
                        menuFormat.Text = VideoFormatMenuText;
                    else
                        menuFormat.Text = AudioFormatMenuText;
                }
            }
            // Hidden unless the single selected item has item info, a non-empty output file name
            // and state Completed.
            menuFormat.Visible = singleSelectionState;

            menuStartAll.Enabled = AnySelectedReady();
            menuSelectAll.Enabled = downloadView.Items.Count > 0;
            menuPresets.Enabled = HasSelectableItems();
            // The preset submenu is rebuilt only when it can be used.
            if (menuPresets.Enabled)
                RebuildPresetMenu();
        }

        /// <summary>
        /// Returns true at the first item whose state is none of Completed, Cancelled or Failed; an
        /// empty list gives false.
        /// </summary>
        bool AnyItemFinished()
        {
            foreach (DliItem item in downloadView.Items)
            {
                if (item.State == DliItem.ItemState.Completed) continue;
                if (item.State == DliItem.ItemState.Cancelled) continue;
                if (item.State == DliItem.ItemState.Failed) continue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Any multi-item in the selection makes this false at once, even if other items qualify;
        /// otherwise it is true when at least one selected item is not in the download queue.
        /// Example: [A queued, B not queued] gives true, [B not queued, M multi] gives false.
        /// </summary>
        bool HasSelectableItems()
        {
            bool result = false;
            foreach (DliItem item in downloadView.SelectedItems)
            {
                if (item.IsMultiItem)
                    return false;
                if (!downloadQueue.Items.Contains(item))
                    result = true;
            }
            return result;
        }

        /// <summary>
        /// True as soon as one selected item is Opening, PreReady or Ready; an empty selection
        /// gives false.
        /// </summary>
        bool AnySelectedReady()
        {
            foreach (DliItem item in downloadView.SelectedItems)
            {
                if (item.State == DliItem.ItemState.Opening ||
                    item.State == DliItem.ItemState.PreReady ||
                    item.State == DliItem.ItemState.Ready)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a friendly description for a preset.
        /// </summary>
        static string BuildPresetText(object obj)
        {
            string name = ((Preset)obj).Name;

            // The lower-cased comparison makes the mp3 check case-insensitive. Example: Name "Hi",
            // Extension "MP3", Description "128k" yields "Hi (audio) 128k".
            if (((Preset)obj).Extension.ToLower() == "mp3")
            {
                name = name + " (audio)";
            }

            return string.Format("{0} {1}", name, ((Preset)obj).Description);
        }


        /// <summary>
        /// This is the handler for all dynamic menu items referring to presets.
        /// </summary>
        /// <param name="_sender">The ToolStripMenuItem activation</param>
        void OnPresetMenuClick(object _sender, EventArgs e)
        {
            // Find the preset the clicked toolstripmenuitem refers to

            Preset phelp = null;
            int selectedIndex;

            // A menu entry whose Tag is not a Preset ends the handler without applying anything.
            phelp = (_sender as ToolStripMenuItem).Tag as Preset;
            if (phelp == null)
                return;

            // IndexOf gives -1 when the preset is no longer in the list, and that value is passed
            // on as is.
            selectedIndex = presets.Presets.IndexOf(phelp);


            // Take action: assign new format

            ApplyPresetToItems(downloadView.SelectedItems, selectedIndex);
            return;
        }

        /// <summary>
        /// This function evaluates whether a preset (<paramref name="preset"/>) corresponds to
        /// one of the stream definitions of <paramref name="itemInfo"/>.
        /// </summary>
        bool HasMatchingStream(Preset preset,
                                                DliItemInfo itemInfo)
        {
            // Missing item info, missing stream definitions or an empty list never match.
            if (itemInfo == null || itemInfo.StreamDefs == null)
                return false;

            if (itemInfo.StreamDefs.Count == 0)
                return false;

            foreach (VssHelpers.StreamDef streamDef in itemInfo.StreamDefs)
            {
                // A stream matches only when both the format derived from the preset's extension
                // and the DR standard derived from its video height equal the stream's values.
                if ((MediaFormatHelper.GetFormatByExt(preset.Extension)
                    == streamDef.VideoFormat) &&
                    (VssHelpers.GetDRStandard((uint)preset.VideoHeight)
                    == streamDef.DRStandard))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads the file given by <paramref name="aMaybeFile"/> and queues the addresses it contains.
        /// </summary>
        void OpenOutputFile(string aMaybeFile,
                                                            bool aEnforceConfirmation = false)
        {
            Log.Debug("ITEM IS ON DELETION LIST" + ", item=" + aMaybeFile);

            // File.ReadAllText throws if the file cannot be read; the whole text goes to
            // PrepareUrlList before the emptiness check.
            string file = File.ReadAllText(aMaybeFile);
            PrepareUrlList(file);

            if (!string.IsNullOrEmpty(file))
            {
                // Nothing is queued when the file is empty.
                QueueUrls(file, false, false, true, false);
            }

            Log.Debug("DELETION LIST NOTHING TO DO");
        }

        void RefreshItemList()
        {
            if (Log.IsInfoEnabled)
                Log.Info("Deactivating auto-download");

            // The queue is loaded before the view is rebuilt from it.
            downloadQueue.Load();

            // Count-change refreshes are turned off while the items are reloaded and turned back
            // on afterwards, and one explicit Refresh(true) follows.
            downloadView.RefreshUpdateOnItemCountChanged = false;
            ReloadItems();
            downloadView.RefreshUpdateOnItemCountChanged = true;

            downloadView.Refresh(true);

            if (Log.IsInfoEnabled)
                Log.Info("Listview refresh suppresion");
        }


        /// <summary>
        /// Every time this handler runs, the download history is cleared.
        /// </summary>
        void OnMenuOpening(object sender, EventArgs e)
        {
            ClearDownloadHistory();
        }
    }
}
