#region Usings

using System;
using System.IO;
using System.Windows.Forms;
using AlnoZa.AppFxApi;
using AlnoZa.DialogForms;
using AlnoZa.SubscriptionMgr2;
using AlnoZa.Utils;
using AlnoZa.VideoFileToIPOD_EXTERN;
using AlnoZa.dlhpr_extern;

#endregion

namespace RalveMex
{
    /// <summary>
    /// This is the form that holds the application options.
    /// </summary>
    public partial class OptionsForm : OptionsFormBase
    {
        #region Private Methods

        /// <summary>
        /// Starts the activation of the entered key in the background.
        /// </summary>
        /// <param name="sender">Not used.</param>
        /// <param name="e">Not used.</param>
        private void Activate(object sender, EventArgs e)
        {
            // Surrounding blanks are removed, and an empty key is not sent for activation.
            string key = inputFolderBox.Text.Trim();
            if (string.IsNullOrEmpty(key))
                return;

            // Only one activation runs at a time; a click while the worker is busy is ignored.
            if (activationWorker.IsBusy)
                return;

            // The key box and the button stay disabled until the background activation gives back
            // control.
            inputFolderBox.Enabled = false;
            activateButton.Enabled = false;

            string productId = StringTable.Strings2.Get(52514);
            string productVersion = StringTable.Strings2.Get(52522);
            // The machine id is the serial number of the disk that holds the system folder, so the
            // same key gives a different id on another machine.
            ulong diskSerial = SysUtils.GetDiskSerialNumber(Environment.GetFolderPath(Environment.SpecialFolder.System));
            string machineId = diskSerial.ToString();

            ActivationData activationData = new ActivationData(key, machineId, "", productId, productVersion, "", "");
            activationWorker.RunWorkerAsync(activationData);
        }

        /// <summary>
        /// Enables the connection limit only while the limit is switched on.
        /// </summary>
        /// <param name="sender">Not used.</param>
        /// <param name="e">Not used.</param>
        private void ToggleLimit(object sender, EventArgs e)
        {
            connectionLimitUpDown.Enabled = limitCheck.Checked;
        }

        private void ReloadSettings(object sender, EventArgs e)
        {
            UpdateControlValues();
        }

        /// <summary>
        /// Opens the page describing the graphics card acceleration available on this machine.
        /// </summary>
        /// <param name="sender">Not used.</param>
        /// <param name="e">Not used.</param>
        private void OpenGpuInfo(object sender, EventArgs e)
        {
            string url = DvsUrls.AboutCuda;

            // The page for the first card type is the default, and it is replaced only when the
            // stored transcoder type says the other one is present.
            EGpuTranscoder transcoder = (EGpuTranscoder)provider.Get<int>(Defs.PN.TranscoderAvailableType.ToString(), 0);
            if (transcoder == EGpuTranscoder.kGpu_ATI)
                url = DvsUrls.AboutAti;

            // A nonzero result from opening the browser counts as a failure and is logged together
            // with the address.
            if (NetUtils.OpenUrlInBrowser(url) != 0)
                Log.Error(StringTable.Strings2.Get(52530) + url + StringTable.Strings2.Get(52572));
        }

        /// <summary>
        /// Called when one of the links on the form has been clicked.
        /// </summary>
        /// <param name="sender">Not used.</param>
        /// <param name="e">The clicked link.</param>
        private void OnLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LinkType linkType = (LinkType)e.Link.LinkData;

            if (linkType == LinkType.Store)
            {
                if (NetUtils.OpenStoreUrl() != 0)
                    Log.Error(StringTable.Strings2.Get(52600));
            }
            else if (linkType == LinkType.InstallToolbar)
            {
                // The handler is called only when one has been attached.
                if (installToolbarCallback != null)
                    installToolbarCallback.Invoke();
            }
        }

        /// <summary>
        /// Gives all sub options the state of their parent option.
        /// </summary>
        /// <param name="sender">Not used.</param>
        /// <param name="e">Not used.</param>
        private void UpdateSubOptions(object sender, EventArgs e)
        {
            // Every sub option takes the parent's state, so checking or clearing the parent sets
            // all three at once.
            notifyCheck.Checked = parentCheck.Checked;
            autoUpdateCheck.Checked = parentCheck.Checked;
            shortcutCheck.Checked = parentCheck.Checked;
        }

        /// <summary>
        /// Checks the parent option as long as any of its sub options is checked.
        /// </summary>
        /// <param name="sender">Not used.</param>
        /// <param name="e">Not used.</param>
        private void UpdateParentCheck(object sender, EventArgs e)
        {
            // The parent stays checked while at least one sub option is checked, and is unchecked
            // only when all three are clear.
            parentCheck.Checked = notifyCheck.Checked || autoUpdateCheck.Checked || shortcutCheck.Checked;
        }

        /// <summary>
        /// Moves the selected items of the item list one place up.
        /// </summary>
        /// <param name="sender">Passed on.</param>
        /// <param name="e">Passed on.</param>
        private void DeleteSelectedItems(object sender, EventArgs e)
        {
            // The first selected index is the lowest one, so if it is already at the top nothing
            // moves; focus goes back to the list so the selection stays visible.
            if (itemList.SelectedIndices.Count != 0 && itemList.SelectedIndices[0] < 1)
            {
                itemList.Focus();
                return;
            }

            itemList.BeginUpdate();

            // Items are swapped upward in ascending index order, so an item never moves into a
            // slot a later selected item still has to pass through.
            foreach (int index in itemList.SelectedIndices)
            {
                // Both items are cloned before being written back, because a ListViewItem can
                // belong to only one list position at a time.
                ListViewItem item = itemList.Items[index].Clone() as ListViewItem;
                itemList.Items[index] = itemList.Items[index - 1].Clone() as ListViewItem;
                itemList.Items[index - 1] = item;
                itemList.Focus();

                // The moved item is deselected at its old place and selected at its new one, so
                // the selection follows the items as they move.
                itemList.Items[index].Selected = false;
                itemList.Items[index - 1].Focused = true;
                itemList.Items[index - 1].Selected = true;
                itemList.Items[index - 1].EnsureVisible();
            }

            itemList.EndUpdate();

            OnItemsReordered(sender, e);
        }

        /// <summary>
        /// Moves the selected items of the item list one place down.
        /// </summary>
        /// <param name="sender">Passed on.</param>
        /// <param name="e">Passed on.</param>
        private void MoveSelectedItem(object sender, EventArgs e)
        {
            int selectedCount = itemList.SelectedIndices.Count;

            // The last selected index is the highest one; if it is already at the bottom, nothing
            // moves.
            if (selectedCount != 0 && itemList.SelectedIndices[selectedCount - 1] > itemList.Items.Count - 2)
            {
                itemList.Focus();
                return;
            }

            itemList.BeginUpdate();

            // Items are swapped downward from the highest selected index to the lowest, so each
            // item moves into a slot no other selected item still needs.
            for (int i = selectedCount - 1; i >= 0; i--)
            {
                int index = itemList.SelectedIndices[i];

                // Both items are cloned before being swapped so that neither of them sits in two
                // list positions at once.
                ListViewItem item = itemList.Items[index].Clone() as ListViewItem;
                itemList.Items[index] = itemList.Items[index + 1].Clone() as ListViewItem;
                itemList.Items[index + 1] = item;
                itemList.Focus();

                itemList.Items[index].Selected = false;
                itemList.Items[index + 1].Focused = true;
                itemList.Items[index + 1].Selected = true;
                itemList.Items[index + 1].EnsureVisible();
            }

            itemList.EndUpdate();

            OnItemsReordered(sender, e);
        }

        /// <summary>
        /// Shows the output format of the chosen preset.
        /// </summary>
        /// <param name="sender">Not used.</param>
        /// <param name="e">Not used.</param>
        private void OnFormatChanged(object sender, EventArgs e)
        {
            // The conversion option is available only when the chosen preset is not the first
            // entry in the list.
            outputCheck.Enabled = formatCombo.SelectedIndex > 0;

            // The output format is worked out from the preset's file extension, so every preset
            // with the same extension shows the same format name.
            WebMediaFormatType formatType = MediaFormatHelper.GetFormatByExt(presets[formatCombo.SelectedIndex].Extension);
            string formatName = "";

            switch (formatType)
            {
                case WebMediaFormatType.MEDIA_FORMAT_TYPE_WEBM:
                    formatName = StringTable.Strings2.Get(52682);
                    break;
                case WebMediaFormatType.MEDIA_FORMAT_TYPE_3GP:
                    formatName = StringTable.Strings2.Get(52704);
                    break;
                case WebMediaFormatType.MEDIA_FORMAT_TYPE_FLV:
                    formatName = StringTable.Strings2.Get(52694);
                    break;
                case WebMediaFormatType.MEDIA_FORMAT_TYPE_MP4:
                    formatName = StringTable.Strings2.Get(52672);
                    break;
                // Any extension that does not map to one of the formats above gets a general name.
                default:
                    formatName = StringTable.Strings2.Get(52714);
                    break;
            }

            outputCheck.Text = string.Format(Properties.Resources.ConvertTo, formatName);
        }

        /// <summary>
        /// Called when an item from the item list has been checked.
        /// </summary>
        /// <param name="sender">Passed on.</param>
        /// <param name="e">The checked item.</param>
        private void OnItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // The index of the checked entry decides which related option follows its state, so
            // reordering these entries changes which option each one controls.
            switch (e.Item.Index)
            {
                // The first entry also enables or disables the two options that depend on it.
                case 0:
                    keepOpenCheck.Enabled = e.Item.Checked;
                    autoStartCheck.Enabled = e.Item.Checked;
                    videoItem.Checked = e.Item.Checked;
                    break;
                case 1:
                    audioItem.Checked = e.Item.Checked;
                    break;
                case 2:
                    extraItem.Checked = e.Item.Checked;
                    break;
                case 3:
                    otherItem.Checked = e.Item.Checked;
                    break;
                case 4:
                    fifthItem.Checked = e.Item.Checked;
                    break;
                case 5:
                    thirdPartyItem.Checked = e.Item.Checked;
                    break;
            }

            // This runs for every checked entry, including entries whose index is not handled
            // above.
            OnItemsReordered(sender, e);
        }

        private void ResetSettings(object sender, EventArgs e)
        {
            UpdateControlValues();
        }

        #endregion
    }
}
