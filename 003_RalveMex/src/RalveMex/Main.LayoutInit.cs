/*
 * Builds the main window's initial state: centers and sizes it, creates a hidden subscription
 * panel over the download view, joins the clipboard viewer chain, loads button images and fills
 * the menus. Texts are applied before the toolbar is laid out. Closing the subscription panel
 * brings back the content panel and reruns the layout. The preset combo box is refilled so that
 * the previous or stored selection survives, with the index clamped before the preset is applied.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Controls;
using AlnoZa.Presets;
using AlnoZa.Resources;
using AlnoZa.Utils;

namespace RalveMex
{
    public partial class Main : DvsMain
    {
        #region Private members

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void BuildLayout()
        {
            if (Log.IsDebugEnabled)
                Log.Debug("Main.StartApp()");

            MaximizedModeMaxWidth = (int)this.valueStore.Get(1);

            Rectangle screen_rect = Screen.PrimaryScreen.Bounds;
            // Centers the form horizontally on the primary screen with integer division: a
            // 1920-wide screen and an 800-wide form give 960 - 400 = 560.
            MaximizedModeLeft = screen_rect.Width / 2 - this.Width / 2;

            this.DefaultHeight = this.GetUnMaximizedHeight();

            // The subscription panel is created, attached and wired here but stays hidden until
            // shown elsewhere; OnCloseSubscription hides it again.
            this.premiumSubscription = new PremiumSubscription();
            AttachToView(this.premiumSubscription, this.downloadView);
            this.premiumSubscription.ShowBackground = true;
            this.premiumSubscription.CloseSubscription += new VoidDelegate(this.OnCloseSubscription);
            this.premiumSubscription.Visible = false;

            // A first layout pass runs here, and LayoutToolbar runs after texts change,
            // since localized strings can change control sizes.
            this.LayoutControls2();

            this.Text = this.controller.PropMan[DvsMain.App_Title_PN];

            this.supportLinkLabel.Visible = false;
            this.feedbackLink.Visible = false;
            this.statusLabel.Visible = false;

            this.downloadView.SetLogger(Logger.GetLogger(typeof(Dl2View).FullName));

            // Reading Handle creates the window handle if needed; the handle SetClipboardViewer
            // returns is the next viewer in the chain and is kept in nextClipboardViewer.
            this.nextClipboardViewer = WinApi.SetClipboardViewer(this.Handle);

            this.clearButton.ImageNorm = (Image)ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1024));
            this.pasteButton.ImageNorm = (Image)ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1044));
            this.removeButton.ImageNorm = (Image)ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1060));
            this.actionButton.ImageNorm = (Image)ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1078));
            this.loadingPictureBox.Image = (Image)ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1100));

            // For these three program IDs the popular-sites item is taken out of the sites menu.
            if (this.legacyDvsProgId == Programs.ID.FreeDailymotionDownload
                || this.legacyDvsProgId == Programs.ID.FreeNicoVideoDownload
                || this.legacyDvsProgId == Programs.ID.FreeInstagramDownload)
            {
                this.sitesMenuItem.DropDownItems.Remove(this.popularMenuItem);
            }

            this.RebuildPresetMenu();
            this.BuildPresetsMenu();
            this.BuildMoreProgramsMenu();
            this.ApplyLocalizedTexts();
            this.LayoutToolbar();
            this.SetComboBoxEnabled(true);

            if (Log.IsDebugEnabled)
                Log.Debug(StringTable.Strings2.Get(1114));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnCloseSubscription()
        {
            // Swaps the panels back, so contentPanel is visible again before the program UI is
            // refreshed and the layout is rerun.
            this.premiumSubscription.Visible = false;
            this.contentPanel.Visible = true;

            this.UpdateProgramUi();
            this.LayoutControls2();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnProgramMenuClick(object sender, EventArgs e)
        {
            ToolStripMenuItem tsmi = sender as ToolStripMenuItem;

            if (tsmi == null)
                return;

            // Tag must hold a file path; a non-string Tag becomes null through the as cast, and
            // File.Exists returns false for null, so the click is ignored.
            if (!File.Exists(tsmi.Tag as string))
                return;

            Process.Start(tsmi.Tag as string);
        }

        /// <summary>
        /// Get list of presets and convert it to ComboBoxItem's
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LoadActionPresets()
        {
            if (Log.IsTraceEnabled)
                Log.Trace(StringTable.Strings2.Get(2166));

            // The selection is saved first because clearing the items resets SelectedIndex to -1.
            int index = this.presetComboBox.SelectedIndex;

            this.presetComboBox.Items.Clear();

            // For these program IDs a default entry with a null preset comes first, so every
            // category preset sits one index higher.
            if (Programs.GetProgramID(this.Id) == Programs.ID.FreeYTVDownloader
                || Programs.GetProgramID(this.Id) == Programs.ID.FreeDailymotionDownload
                || Programs.GetProgramID(this.Id) == Programs.ID.FreeInstagramDownload)
            {
                string s = GetDefaultPresetCaption();
                this.presetComboBox.Items.Add(new ComboBoxItem<Preset>(null, s));
            }

            this.SetActionComboItems(this.categoryPresets.Presets);

            // With no earlier selection, the stored LastPresetIndex is used, and the combo's
            // current index is the fallback.
            if (index == -1)
                index = this.GetProvider().Get<int>(Defs.PN.LastPresetIndex.ToString(), this.presetComboBox.SelectedIndex);

            // Clamps the index: an empty list gives -1, and -1 or an index past the end gives 0.
            // With 3 items, a stored 5 becomes 0 and a stored 2 stays 2.
            if (this.presetComboBox.Items.Count <= 0)
                index = -1;
            else if (index == -1 || index > this.presetComboBox.Items.Count - 1)
                index = 0;

            this.presetComboBox.SelectedIndex = index;

            // The preset is applied only after the final index is set.
            this.ApplySelectedPreset();
        }
        #endregion//Private members
    }
}
