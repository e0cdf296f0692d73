/*
 * Keeps the preset combo box and the download window's controls in step with the current download
 * list and settings. LoadSelectedPreset, SelectComboIndex and GetPresetsForCategory read the
 * preset collections and the provider setting to choose what the combo box shows.
 * UpdateButtonStates, UpdateStartEnabled and UpdateEmptyState scan downloadView.Items and switch
 * buttons, panels and labels, re-invoking themselves on the UI thread when called from another
 * thread. UpdateMenuItems sets menu items from item states, and CreateMediaTagsWriter lazily
 * builds and caches a tag writer.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Presets;
using AlnoZa.Resources;
using AlnoZa.Utils;
using AlnoZa.VideoUtils;
using System.Resources;

namespace RalveMex
{
    public partial class Main : DvsMain
    {
        /// <summary>
        /// Sets the first combo entry's preset from the stored desired-video-quality setting, which
        /// is used as an index into presets.Presets.
        /// </summary>
        private void LoadSelectedPreset()
        {
            Preset selectedPreset = null;
            // Nothing is changed unless the first entry is currently selected.
            if (presetComboBox.SelectedIndex != 0)
            {
                return;
            }

            // Only the two program IDs tested here apply the stored quality; every other program
            // returns early.
            if (AlnoZa.Utils.Programs.GetProgramID(Id) != AlnoZa.Utils.Programs.ID.FreeYTVDownloader &&
                AlnoZa.Utils.Programs.GetProgramID(Id) != AlnoZa.Utils.Programs.ID.FreeDailymotionDownload)
            {
                return;
            }

            int intPreset = GetProvider().GetInt(AlnoZa.AppFxApi.Defs.PN.DesiredVideoQuality.ToString());
            // An out-of-range setting, such as -1 or Presets.Length, leaves selectedPreset null,
            // so the first entry's value is then set to null.
            if (intPreset >= 0 && intPreset < presets.Presets.Length)
            {
                selectedPreset = presets.Presets[intPreset];
            }

            (presetComboBox.Items[0] as AlnoZa.Utils.ComboBoxItem<AlnoZa.Presets.Preset>).Value = selectedPreset;
        }

        /// <summary>
        /// Out-of-range indexes fall back to the first entry, so index 5 with three items selects
        /// 0. An empty combo box keeps its current selection.
        /// </summary>
        private void SelectComboIndex(int index)
        {
            if (DvsMain.Log.IsTraceEnabled)
            {
                DvsMain.Log.Trace("[SetPresetComboIndex]");
            }

            if (index > -1 && index < presetComboBox.Items.Count)
            {
                presetComboBox.SelectedIndex = index;
            }
            else if (presetComboBox.Items.Count > 0)
            {
                presetComboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Returns a new list of the presets whose Category equals the category name at index,
        /// empty if none match. An invalid index is treated as 0, so Categories must hold at least
        /// one entry.
        /// </summary>
        private IList<Preset> GetPresetsForCategory(int index)
        {
            if (DvsMain.Log.IsTraceEnabled)
            {
                DvsMain.Log.Trace("[SetPresetComboIndex]");
            }

            if (index < 0 || index >= categoryPresets.Categories.Count)
            {
                index = 0;
            }

            IList<Preset> presets = new List<Preset>();
            string category = categoryPresets.Categories[index];
            foreach (var preset in categoryPresets.Presets)
            {
                if (preset.Category == category)
                {
                    presets.Add(preset);
                }
            }

            return presets;
        }

        /// <summary>
        /// Chooses between the stop button (actionButton2) and the start button (actionButton3) by
        /// scanning every item. The work runs under syncLock2 on the UI thread.
        /// </summary>
        private void UpdateButtonStates()
        {
            if (InvokeRequired)
            {
                Invoke(new VoidNotifier(UpdateButtonStates));
                return;
            }

            lock (syncLock2)
            {
                // The stop button's visibility from before this update is passed to UpdateProgress
                // at the end.
                bool wasStopVisible = actionButton2.Visible;
                bool bCanStart = false;
                bool bRunning = false;
                bool bOpened = false;

                foreach (DliItem item in downloadView.Items)
                {
                    if (ValidateItemForConversion(item, false))
                    {
                        bCanStart = true;
                    }

                    if (item.IsRunning)
                    {
                        bRunning = true;
                    }

                    if (item.State == DliItem.ItemState.Opening)
                    {
                        bOpened = true;
                    }

                    // Once all three flags are true, further items cannot change the outcome.
                    if (bCanStart && bRunning && bOpened)
                    {
                        break;
                    }
                }

                // The && binds first, so this is bRunning || (bOpened && autoDownloadRequested).
                // An item that is only opening, with no auto-download request, still leaves the
                // start button showing.
                bool bShowStop = bRunning || bOpened && autoDownloadRequested;
                if (bShowStop)
                {
                    actionButton2.Visible = true;
                    actionButton3.Visible = false;
                }
                else
                {
                    actionButton3.Visible = true;
                    actionButton2.Visible = false;
                }

                // Start is enabled only if at least one item passes ValidateItemForConversion.
                actionButton3.Enabled = bCanStart;
                if (actionButton3.Visible)
                {
                    // Whenever the start button is shown, the auto-download request and the
                    // pending item list are both reset.
                    autoDownloadRequested = false;
                }

                if (actionButton3.Visible)
                {
                    pendingItems.Clear();
                }

                // The combo boxes are locked while the stop button is visible.
                SetComboBoxEnabled(!actionButton2.Visible);
                appExtender.DoAction(AlnoZa.AppFxApi.Defs.ACT.UpdateSize, this, EstimateOutputSizeMb(), null, null);
                UpdateProgress(wasStopVisible);
            }
        }

        /// <summary>
        /// Enables the start button if any item validates, or is opening and already has a
        /// non-empty title. It does nothing while the start button is hidden.
        /// </summary>
        private void UpdateStartEnabled()
        {
            if (InvokeRequired)
            {
                Invoke(new ParameterlessNotifier(UpdateStartEnabled));
                return;
            }

            if (DvsMain.Log != null && DvsMain.Log.IsTraceEnabled)
            {
                DvsMain.Log.Trace("UpdatePopupMenuItemsStates");
            }

            if (!actionButton3.Visible)
            {
                return;
            }

            foreach (DliItem item in downloadView.Items)
            {
                if (ValidateItemForConversion(item, false) ||
                    (item.State == DliItem.ItemState.Opening && !string.IsNullOrEmpty(item.Title)))
                {
                    actionButton3.Enabled = true;
                    return;
                }
            }

            actionButton3.Enabled = false;
        }

        /// <summary>
        /// The first pass, over all items, sets open, retry, pause and cancel. The second pass,
        /// over only the selected items, sets remove and resume. Downloading, Processing and
        /// Enqueued count as active.
        /// </summary>
        private void UpdateMenuItems()
        {
            if (DvsMain.Log.IsTraceEnabled)
            {
                DvsMain.Log.Trace("[SelectionChanged]");
            }

            bool bActive = false;
            bool bPaused = false;
            foreach (DliItem item in downloadView.Items)
            {
                if (item.State == DliItem.ItemState.Downloading ||
                    item.State == DliItem.ItemState.Processing ||
                    item.State == DliItem.ItemState.Enqueued)
                {
                    bActive = true;
                }
                else if (item.State == DliItem.ItemState.Paused)
                {
                    bPaused = true;
                }

                if (bActive && bPaused)
                {
                    break;
                }
            }

            openMenuItem.Enabled = bActive;
            retryMenuItem.Enabled = bActive;
            pauseMenuItem.Enabled = bActive;
            cancelMenuItem.Enabled = bPaused;

            // The flags are reset so that the second pass reflects the selection alone.
            bActive = false;
            bPaused = false;
            foreach (DliItem item in downloadView.SelectedItems)
            {
                if (item.State == DliItem.ItemState.Downloading ||
                    item.State == DliItem.ItemState.Processing ||
                    item.State == DliItem.ItemState.Enqueued)
                {
                    bActive = true;
                }
                else if (item.State == DliItem.ItemState.Paused)
                {
                    bPaused = true;
                }

                if (bActive && bPaused)
                {
                    break;
                }
            }

            removeMenuItem.Enabled = bActive;
            resumeMenuItem.Enabled = bPaused;
        }

        /// <summary>
        /// Shows or hides the panels and labels meant for an empty download list.
        /// </summary>
        private void UpdateEmptyState()
        {
            if (InvokeRequired)
            {
                Invoke(new VoidCallback(UpdateEmptyState));
                return;
            }

            if (DvsMain.Log != null)
            {
                DvsMain.Log.Trace("[UpdateTroubleMessageVisibility]");
            }

            if (downloadView.Items.Count != 0)
            {
                // This method only ever hides the subscription panel, once the list has items.
                premiumSubscription.Visible = false;
            }

            // This is evaluated after the subscription panel may have been hidden above, so that
            // step comes first.
            contentPanel.Visible = downloadView.Items.Count == 0 && IsFreeAppIndication(this) && !premiumSubscription.Visible;
            UpdateProgramUi();
            LayoutControls2();
            infoLabel.Visible = downloadView.Items.Count == 0 && IsFreeAppIndication(this);
        }

        /// <summary>
        /// The writer is created once and cached, and a constructor exception leaves it null. Init
        /// is called only right after construction succeeds, so a writer that fails to initialize
        /// stays cached, is never re-initialized, and null is returned on each call.
        /// </summary>
        private IMediaTagsWriter CreateMediaTagsWriter()
        {
            if (mediaTagsWriter == null)
            {
                try
                {
                    mediaTagsWriter = new AlnoZa.TagAdapter.MediaTagsWriter();
                }
                catch
                {
                }

                if (mediaTagsWriter != null)
                {
                    mediaTagsWriter.Init(mediaTagsInitKey);
                }
            }

            if (mediaTagsWriter == null)
            {
                return null;
            }

            return mediaTagsWriter.Initialized ? mediaTagsWriter : null;
        }
    }
}
