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

            this.MaximizedModeMaxWidth = (int)this.valueStore.Get(1);

            Rectangle screen_rect = Screen.PrimaryScreen.Bounds;
            // Centres a window of the current width horizontally on the primary screen; e.g. a
            // 1920-wide screen and an 800-wide form give 560.
            this.MaximizedModeLeft = screen_rect.Width / 2 - this.Width / 2;

            // Stored before the subscription panel and layout change the form, so it reflects the
            // unmaximized height at start-up.
            this.DefaultHeight = this.GetUnMaximizedHeight();

            // The subscription panel is attached to the download view and hidden until needed;
            // closing it restores the content panel through OnCloseSubscription.
            this.premiumSubscription = new PremiumSubscription();
            AttachToView(this.premiumSubscription, this.downloadView);
            this.premiumSubscription.ShowBackground = true;
            this.premiumSubscription.CloseSubscription += new VoidDelegate(this.OnCloseSubscription);
            this.premiumSubscription.Visible = false;

            // A first layout pass runs here, and LayoutControls runs again after texts change,
            // since localized strings can change control sizes.
            this.LayoutControls2();

            this.Text = this.controller.PropMan[DvsMain.App_Title_PN];

            this.supportLinkLabel.Visible = false;
            this.feedbackLink.Visible = false;
            this.statusLabel.Visible = false;

            this.downloadView.SetLogger(Logger.GetLogger(typeof(Dl2View).FullName));

            // Registers this window in the clipboard viewer chain; the returned handle is the next
            // viewer and must be kept so clipboard messages can be passed on and the chain
            // restored.
            this.nextClipboardViewer = WinApi.SetClipboardViewer(this.Handle);

            this.clearButton.ImageNorm = (Image)ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1024));
            this.pasteButton.ImageNorm = (Image)ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1044));
            this.removeButton.ImageNorm = (Image)ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1060));
            this.actionButton.ImageNorm = (Image)ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1078));
            this.loadingPictureBox.Image = (Image)ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1100));

            // These program IDs have no popular-videos entry, so that item is taken out of the
            // sites menu.
            if (this.legacyDvsProgId == Programs.ID.FreeDailymotionDownload
                || this.legacyDvsProgId == Programs.ID.FreeNicoVideoDownload
                || this.legacyDvsProgId == Programs.ID.FreeInstagramDownload)
            {
                this.sitesMenuItem.DropDownItems.Remove(this.popularMenuItem);
            }

            // The preset menus are built before localized texts and layout so the later steps
            // apply to the filled menus.
            this.RebuildPresetMenu();
            this.BuildPresetsMenu();
            this.BuildMoreProgramsMenu();
            this.ApplyLocalizedTexts();
            this.LayoutControls();
            this.SetComboBoxEnabled(true);

            if (Log.IsDebugEnabled)
                Log.Debug(StringTable.Strings2.Get(1114));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnCloseSubscription()
        {
            // Hiding the subscription panel and showing the content panel must come before the UI
            // update and relayout so they measure the visible controls.
            this.premiumSubscription.Visible = false;
            this.contentPanel.Visible = true;

            this.UpdateProgramUi();
            this.LayoutControls2();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ApplyLocalizedTexts()
        {
            ApplyResource(this.localizedItem1, ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1140)));
            ApplyResource(this.localizedItem2, ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1164)));
            ApplyResource(this.localizedItem3, ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1194)));
            ApplyResource(this.localizedItem4, ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1226)));
            ApplyResource(this.localizedItem5, ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1258)));
            ApplyResource(this.localizedItem6, ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1286)));
            ApplyResource(this.localizedItem7, ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1318)));
            ApplyResource(this.localizedItem8, ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1356)));
            ApplyResource(this.localizedItem9, ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1396)));
            ApplyResource(this.localizedItem10, ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1420)));
            ApplyResource(this.localizedItem11, ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1464)));
            ApplyResource(this.localizedItem12, ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1490)));
            ApplyResource(this.localizedItem13, ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1518)));
            ApplyResource(this.localizedItem14, ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1560)));
            ApplyResource(this.localizedItem15, ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1600)));
            ApplyResource(this.localizedItem16, ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1644)));
            ApplyResource(this.localizedItem17, ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1686)));
            ApplyResource(this.localizedItem18, ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1720)));
            ApplyResource(this.localizedItem19, ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1744)));
            ApplyResource(this.localizedItem20, ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1786)));
            ApplyResource(this.localizedItem21, ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1826)));
            ApplyResource(this.localizedItem22, ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1862)));
            ApplyResource(this.localizedItem23, ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1886)));
            ApplyResource(this.localizedItem24, ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1912)));
            ApplyResource(this.localizedItem25, ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1948)));
            ApplyResource(this.localizedItem26, ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(1988)));
            ApplyResource(this.localizedItem27, ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(2022)));
            ApplyResource(this.localizedItem28, ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(2058)));
            ApplyResource(this.localizedItem29, ResourceWrapper.GetResourceObject(StringTable.Strings2.Get(2098)));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void BuildMoreProgramsMenu()
        {
            string key = StringTable.Strings2.Get(2148) + PrefNames.MoreYTPrograms.ToString();

            // With no such key in the properties the menu keeps only its designer items.
            if (!this.propman.ContainsKey(key))
                return;

            // Empty entries from doubled or trailing semicolons are dropped.
            IList<string> cmd = this.propman[key].Split(new String[] { ";" }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string s in cmd)
            {
                // Entries that are not a known program ID or whose executable is not on disk are
                // skipped, so the menu lists only installed programs.
                if (Programs.GetProgramID(s) == Programs.ID.Unknown)
                    continue;
                if (!File.Exists(Programs.GetAppPath(s)))
                    continue;

                // A separator is added only when the first listed entry passes both checks; if
                // that entry is skipped, no separator is added.
                if (cmd.IndexOf(s) == 0)
                    this.moreProgramsMenuItem.DropDownItems.Add(new ToolStripSeparator());

                ToolStripMenuItem tsmi = new ToolStripMenuItem(Programs.GetHumanName(s));
                tsmi.Tag = Programs.GetAppPath(s);
                tsmi.Click += new EventHandler(OnProgramMenuClick);
                this.moreProgramsMenuItem.DropDownItems.Add(tsmi);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnProgramMenuClick(object sender, EventArgs e)
        {
            ToolStripMenuItem tsmi = sender as ToolStripMenuItem;

            if (tsmi == null)
                return;

            // The path is checked again at click time because the program may have been removed
            // after the menu was built.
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

            // The current selection is read before Items.Clear(), which resets SelectedIndex to
            // -1; it is kept so a rebuild keeps the user's choice when the new list is long
            // enough.
            int index = this.presetComboBox.SelectedIndex;

            this.presetComboBox.Items.Clear();

            // For these program IDs the first entry is a default item whose Preset is null, so
            // index 0 means the default caption rather than a real preset.
            if (Programs.GetProgramID(this.Id) == Programs.ID.FreeYTVDownloader
                || Programs.GetProgramID(this.Id) == Programs.ID.FreeDailymotionDownload
                || Programs.GetProgramID(this.Id) == Programs.ID.FreeInstagramDownload)
            {
                string s = GetDefaultPresetCaption();
                this.presetComboBox.Items.Add(new ComboBoxItem<Preset>(null, s));
            }

            this.SetActionComboItems(this.categoryPresets.Presets);

            // Only when nothing was selected (first fill) is the stored LastPresetIndex used; the
            // fallback passed in is the combo's current index, which is -1 after the clear.
            if (index == -1)
                index = this.GetProvider().Get<int>(Defs.PN.LastPresetIndex.ToString(), this.presetComboBox.SelectedIndex);

            // Clamp the index to the refilled list: empty list gives -1, out of range or unset
            // gives 0. Example: a stored 7 with 5 items becomes 0, not 4.
            if (this.presetComboBox.Items.Count <= 0)
                index = -1;
            else if (index == -1 || index > this.presetComboBox.Items.Count - 1)
                index = 0;

            this.presetComboBox.SelectedIndex = index;

            // Runs even when the index is -1, so the selected-preset logic must cope with having
            // no preset.
            this.ApplySelectedPreset();
        }
        #endregion//Private members
    }
}
