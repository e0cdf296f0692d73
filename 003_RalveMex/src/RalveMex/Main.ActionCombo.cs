/*
 * Keeps the main form's preset combo box, download buttons, menu items and empty-list panels in
 * step with the program type, the preset collection and the states of the download items.
 * RefreshActionCombo rebuilds the combo: it adds an optional download-only entry, then one entry
 * per preset through SetActionComboItems, restores a selection, and lets SelectDefaultPreset bind
 * the download-only entry to a preset. UpdateDownloadButtons scans the items while holding a lock
 * on savedState and shows either actionButton or sessionButton. Methods that may run off the UI
 * thread re-enter themselves through Invoke first.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Resources;

using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Utils;
using AlnoZa.DialogForms;
using AlnoZa.VideoUtils;
using AlnoZa.Presets;
using AlnoZa.Resources;
using AlnoZa.Controls;

using App.Native;

namespace RalveMex
{
    public partial class Main : DvsMain
    {
        #region Methods

        #region main logic

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void RefreshActionCombo()
        {
            if (DvsMain.Log.IsTraceEnabled)
                DvsMain.Log.Trace(NativeInterop.GetResourceString(3118));

            // For this program the combo is filled entirely by LoadPresetList, and nothing below
            // runs.
            if (Programs.GetProgramID(Id) == Programs.ID.FreeInstagramDownload)
            {
                LoadPresetList();
                return;
            }

            // The index is read before Clear because clearing a WinForms combo resets
            // SelectedIndex to -1.
            int selIndex = presetComboBox.SelectedIndex;
            presetComboBox.Items.Clear();

            if (Programs.GetProgramID(Id) == Programs.ID.FreeYTVDownloaderClassic
                || Programs.GetProgramID(Id) == Programs.ID.FreeDailymotionDownload
                || Programs.GetProgramID(Id) == Programs.ID.FreeInstagramDownload
                || Programs.GetProgramID(Id) == Programs.ID.FreeCoubDownload)
            {
                // This entry carries a null preset and sits at index 0, so preset entries start at
                // index 1 for these programs.
                string noPresetMsg = (string)GetDownloadOnlyText();
                presetComboBox.Items.Add(new ComboBoxItem<Preset>(null, noPresetMsg));
            }

            SetActionComboItems(presetCollection.Presets);

            // Still -1 means nothing was selected before the rebuild, so the stored
            // LastPresetIndex is used; its fallback is SelectedIndex, which is still -1 after
            // Clear.
            if (selIndex == -1)
                selIndex = GetProvider().get<int>(Defs.PN.LastPresetIndex.ToString(), presetComboBox.SelectedIndex);

            // Clamps the index: with 5 items a stored 7 becomes 0, and an empty combo gives -1.
            if (presetComboBox.Items.Count <= 0)
                selIndex = -1;
            else if (selIndex == -1 || selIndex > presetComboBox.Items.Count - 1)
                selIndex = 0;

            // UpdatePresetSelection is attached again at this point, so this assignment can raise
            // it.
            presetComboBox.SelectedIndex = selIndex;
            SelectDefaultPreset();
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void SelectDefaultPreset()
        {
            Preset selectedPreset = null;

            // Acts only when the first entry is selected, which for the two programs below is the
            // download-only entry.
            if (presetComboBox.SelectedIndex != 0)
                return;

            if (Programs.GetProgramID(Id) != Programs.ID.FreeYTVDownloaderClassic
                && Programs.GetProgramID(Id) != Programs.ID.FreeDailymotionDownload)
                return;

            // The stored quality is used as an index into Presets: with 4 presets, 2 picks
            // Presets[2], while 4 or -1 leaves the value null.
            int qualityIndex = GetProvider().getInt(Defs.PN.DesiredVideoQuality.ToString());
            if (qualityIndex >= 0 && qualityIndex < presetCollection.Presets.Count)
                selectedPreset = presetCollection.Presets[qualityIndex];

            (presetComboBox.Items[0] as ComboBoxItem<Preset>).Value = selectedPreset;
        }

        #endregion

        #region ACTION combo box

        /// <summary>
        /// Appends entries without clearing, so the caller decides whether the list starts empty.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void SetActionComboItems(IList<Preset> presets)
        {
            if (DvsMain.Log.IsTraceEnabled)
                DvsMain.Log.Trace(NativeInterop.GetResourceString(3238));
            // Detached so that adding entries cannot fire UpdatePresetSelection; it is attached
            // again after the loop.
            presetComboBox.SelectedIndexChanged -= new EventHandler(UpdatePresetSelection);

            ResourceManager rm = new ResourceManager(NativeInterop.GetResourceString(3292), typeof(CommonData).Assembly);

            foreach (Preset p in presets)
            {
                string shortStringRequested = string.Format(NativeInterop.GetResourceString(3362), NativeInterop.GetResourceString(3392), p.Category, p.Name);
                // The word in the resource key depends on whether the preset name contains a given
                // substring.
                string wordInsert = p.Name.Contains(NativeInterop.GetResourceString(3416)) ? NativeInterop.GetResourceString(3468) : NativeInterop.GetResourceString(3436);
                string extStringRequested = string.Format(NativeInterop.GetResourceString(3502), p.Category, wordInsert);
                // A null or empty lookup result falls back to the formatted short label.
                string desiredStr = rm.GetString(extStringRequested);
                presetComboBox.Items.Add(new ComboBoxItem<Preset>(p, string.IsNullOrEmpty(desiredStr) ? shortStringRequested : desiredStr));
            }

            presetComboBox.SelectedIndexChanged += new EventHandler(UpdatePresetSelection);

            if (DvsMain.Log.IsTraceEnabled)
                DvsMain.Log.Trace(NativeInterop.GetResourceString(3538));
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void UpdateDownloadButtons()
        {
            // Re-enters on the UI thread, and the calling thread waits for it to finish.
            if (InvokeRequired)
            {
                Invoke(new RefreshCallback(UpdateDownloadButtons));
                return;
            }

            lock (savedState)
            {
                bool actionWasVisible = actionButton.Visible;
                bool canStart = false;
                bool running = false;
                bool opening = false;

                // Each flag is true if any item matches, and the scan stops once all three are
                // set.
                foreach (DliItem item in downloadView.Items)
                {
                    if (CanStartItem(item, false))
                        canStart = true;
                    if (IsNativeFlagSet(item))
                        running = true;
                    if (item.State == DliItem.ItemState.Opening)
                        opening = true;

                    if (canStart && running && opening)
                        break;
                }

                // Because && binds tighter than ||, this is running, or opening while isBusy is
                // set.
                bool showAction = running || opening && isBusy;
                // Exactly one of actionButton and sessionButton is visible afterwards.
                if (showAction)
                {
                    actionButton.Visible = true;
                    sessionButton.Visible = false;
                }
                else
                {
                    sessionButton.Visible = true;
                    actionButton.Visible = false;
                }

                // Enabled is set even while sessionButton is hidden.
                sessionButton.Enabled = canStart;

                // Showing sessionButton means nothing is running, so the busy flag and pending items
                // are dropped.
                if (sessionButton.Visible)
                    isBusy = false;
                if (sessionButton.Visible)
                    pendingItems2.Clear();

                // The preset combo is usable only while actionButton is hidden.
                SetPresetComboEnabled(!actionButton.Visible);
                appExtender.DoAction(Defs.ACT.UpdateSize, this, EstimateOutputSize(), null, null);
                // Receives the actionButton visibility from before this update.
                UpdateProgress(actionWasVisible);
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void UpdateStartButtonState()
        {
            if (InvokeRequired)
            {
                Invoke(new ActionCallback(UpdateStartButtonState));
                return;
            }

            if (DvsMain.Log != null && DvsMain.Log.IsTraceEnabled)
                DvsMain.Log.Trace(NativeInterop.GetResourceString(3590));

            // Enabled is left as is while sessionButton is hidden.
            if (!sessionButton.Visible)
                return;

            foreach (DliItem item in downloadView.Items)
            {
                if (CanStartItem(item, false)
                    || (item.State == DliItem.ItemState.Opening && !string.IsNullOrEmpty(item.Title)))
                {
                    sessionButton.Enabled = true;
                    return;
                }
            }

            sessionButton.Enabled = false;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void UpdateMenuStates()
        {
            // Unlike the methods above, this does not check InvokeRequired, so it must be called
            // on the UI thread.
            if (DvsMain.Log.IsTraceEnabled)
                DvsMain.Log.Trace(NativeInterop.GetResourceString(3646));

            bool active = false;
            bool paused = false;

            foreach (DliItem item in downloadView.Items)
            {
                // Downloading, Processing and Enqueued all count as active, and only Paused counts
                // as paused.
                if (item.State == DliItem.ItemState.Downloading
                    || item.State == DliItem.ItemState.Processing
                    || item.State == DliItem.ItemState.Enqueued)
                    active = true;
                else if (item.State == DliItem.ItemState.Paused)
                    paused = true;

                if (active && paused)
                    break;
            }

            // These four menu items depend on the states of all items in the list.
            startMenuItem.Enabled = active;
            retryMenuItem2.Enabled = active;
            stopMenuItem.Enabled = paused;
            selectAllMenuItem.Enabled = paused;

            // The flags are reset so the second pass reflects only the selected items.
            active = false;
            paused = false;

            foreach (DliItem item in downloadView.SelectedItems)
            {
                if (item.State == DliItem.ItemState.Downloading
                    || item.State == DliItem.ItemState.Processing
                    || item.State == DliItem.ItemState.Enqueued)
                    active = true;
                else if (item.State == DliItem.ItemState.Paused)
                    paused = true;

                if (active && paused)
                    break;
            }

            // Both items are enabled when any selected item is active.
            removeMenuItem.Enabled = active;
            pauseMenuItem.Enabled = active;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void UpdateEmptyListView()
        {
            if (InvokeRequired)
            {
                Invoke(new SimpleCallback(UpdateEmptyListView));
                return;
            }

            if (DvsMain.Log != null)
                DvsMain.Log.Trace(NativeInterop.GetResourceString(3728));

            // The startup control is only hidden here and never shown again.
            if (downloadView.Items.Count != 0)
                startupControl.Visible = false;

            // A null webBanner counts as hidden.
            contentPanel.Visible = downloadView.Items.Count == 0 && IsHandleCreated && !startupControl.Visible
                && (webBanner == null || !webBanner.Visible);
            // Runs between the two visibility updates, so the content panel is already set when
            // layout happens.
            RefreshProgramUi();
            LayoutControls();
            // The label needs a created handle as well as an empty list.
            emptyListLabel.Visible = downloadView.Items.Count == 0 && IsHandleCreated;
        }

        #endregion

        #endregion
    }
}
