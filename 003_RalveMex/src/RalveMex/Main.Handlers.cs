/*
 * Holds the bodies of the menu, button and timer events that the designers wire. Most forward to a
 * method in another partial file with the same sender and arguments. List actions loop over the
 * view's selected items, and passing null instead of an item asks for the whole list. The Options
 * menu reads its check states from the settings provider each time it opens and writes each change
 * straight back, so the stored settings stay the source of truth. Update-bar clicks open menus at
 * the pointer or start the installer download, and the resize timer lays the window out when it
 * fires.
 */
using System;
using System.Windows.Forms;
using AlnoZa.Controls;
using AlnoZa.Utils;
using Defs = AlnoZa.AppFxApi.Defs;

namespace RalveMex
{
    /// <summary>
    /// Menu, button and timer handlers the designers (Main.Designer.cs, Main.MainLayout.cs) wire but no file
    /// holds. Where the other window version fills the same menu slot, the handler does what
    /// that slot does there.
    /// </summary>
    public partial class Main
    {
        #region List context menu and Downloads menu
        private void OnRetryClick(object sender, EventArgs e)
        {
            // Passes the same sender and arguments on, so the target cannot tell which menu item
            // fired.
            OnRedownloadSelectedClick(sender, e);
        }

        private void OnMoveUpClick(object sender, EventArgs e)
        {
            OnCopyTitlesClick(sender, e);
        }

        /// <summary>Stops every download and deletes its partial files.</summary>
        private void OnDeleteAllClick(object sender, EventArgs e)
        {
            // OnCancelClick passes each selected item; passing null here is how the whole list is
            // chosen.
            CleanUpItemFiles(null);
        }

        /// <summary>Removes the selected (or the focused) items.</summary>
        private void OnRemoveClick(object sender, EventArgs e)
        {
            OnItemSelectionChanged(sender, e);
        }

        private void OnPauseClick(object sender, EventArgs e)
        {
            // Shares the pause path with OnCancelSelectedClick, so both act on the same selection.
            OnCancelSelectedClick(sender, e);
        }

        /// <summary>Pauses the selected downloads.</summary>
        private void OnCancelSelectedClick(object sender, EventArgs e)
        {
            // Acts only on the selection; with nothing selected the loop does nothing.
            foreach (DliItem item in downloadView.SelectedItems)
                PauseDownloadingItem(item);
        }

        /// <summary>Resumes the selected downloads.</summary>
        private void OnResumeSelectedClick(object sender, EventArgs e)
        {
            foreach (DliItem item in downloadView.SelectedItems)
                ResumeItem2(item);
        }

        /// <summary>Stops the selected downloads and deletes their partial files.</summary>
        private void OnCancelClick(object sender, EventArgs e)
        {
            foreach (DliItem item in downloadView.SelectedItems)
                CleanUpItemFiles(item);
        }

        private void OnSelectAllClick(object sender, EventArgs e)
        {
            // Selects the items one by one, then repaints once after the loop instead of once per
            // item.
            foreach (DliItem item in downloadView.Items)
                downloadView.SelectItem(item);
            downloadView.Refresh();
        }

        private void OnContextMenuClosing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            NotifyActivated(sender, e);
        }

        private void OnDownloadsMenuDropDownOpening(object sender, EventArgs e)
        {
            UpdateMenuStates();
        }

        private void OnCopyClick(object sender, EventArgs e)
        {
            _CopyDownloadUrl(sender, e);
        }

        private void OnStartAllClick(object sender, EventArgs e)
        {
            ShowBannerIfReady(sender, e);
        }

        private void OnDownloadsMenuOpened(object sender, EventArgs e)
        {
            UpdateItemMenuStates(sender, e);
        }

        private void OnClearDownloadsClick(object sender, EventArgs e)
        {
            // Passes null here; CancelDownloading in Main.Helpers.cs passes a single item to the
            // same method.
            ClearDownloads(null);
        }
        #endregion

        #region File, Popular, Options and Help menus
        private void OnFileMenuDropDownOpening(object sender, EventArgs e)
        {
            // Re-evaluated each time the menu opens, so Export is enabled exactly when the list
            // has at least one item, and no other code has to keep this current.
            exportUrlListMenuItem.Enabled = downloadView.Items.Count > 0;
        }

        private void OnOpenOutputFolderClick(object sender, EventArgs e)
        {
            OpenOutputFolder();
        }

        private void OnStoreClick(object sender, EventArgs e)
        {
            // A nonzero result means the page did not open. It is only logged; the user sees
            // nothing.
            if (NetUtils.OpenStoreUrl() != 0)
                Log.Error("Failed to open product site");
        }

        private void OnPremiumOfferClick(object sender, EventArgs e)
        {
            ShowPremiumOffer();
        }

        private void OnExitClick(object sender, EventArgs e)
        {
            Close();
        }

        private void OnPopularMenuItem2Click(object sender, EventArgs e)
        {
            OnOpenMainPage(sender, e);
        }

        private void OnOptionsMenuDropDownOpening(object sender, EventArgs e)
        {
            // Read fresh on every opening, so values changed by other code show up in the menu.
            optionMenuItem1.Checked = GetProvider().getBool(PreferenceKeys.AutoDownload.ToString());
            optionMenuItem3.Checked = GetProvider().getBool(Defs.PN.ShutDown.ToString());
            optionMenuItem4.Checked = GetProvider().getBool(Defs.PN.AutoPasteUrl.ToString());
            optionMenuItem5.Checked = GetProvider().getBool(PreferenceKeys.MinimizeToSystemTray.ToString());
        }

        private void OnAutoDownloadOptionCheckedChanged(object sender, EventArgs e)
        {
            // Each check change is written straight to the provider under the same key the opening
            // handler reads.
            GetProvider().set(PreferenceKeys.AutoDownload.ToString(), optionMenuItem1.Checked);
        }

        private void OnShutdownOptionCheckedChanged(object sender, EventArgs e)
        {
            GetProvider().set(Defs.PN.ShutDown.ToString(), optionMenuItem3.Checked);
        }

        private void OnAutoPasteOptionCheckedChanged(object sender, EventArgs e)
        {
            GetProvider().set(Defs.PN.AutoPasteUrl.ToString(), optionMenuItem4.Checked);
        }

        private void OnMinimizeToTrayOptionCheckedChanged(object sender, EventArgs e)
        {
            // Besides storing the setting, this shows or hides the tray icon at once.
            minimizeToTray = optionMenuItem5.Checked;
            trayIcon.Visible = minimizeToTray;
            GetProvider().set(PreferenceKeys.MinimizeToSystemTray.ToString(), minimizeToTray);
        }

        private void OnPremiumMembershipClick(object sender, EventArgs e)
        {
            LaunchPremiumMembershipOffer();
        }

        private void OnAutoDownloadCheckedChanged(object sender, EventArgs e)
        {
            // Writes through the provider's Set with a PrefNames key, while the option items above
            // use set.
            GetProvider().Set(PrefNames.AutoDownload.ToString(), autoDownloadMenuItem.Checked);
        }

        private void OnShutdownCheckedChanged(object sender, EventArgs e)
        {
            // Writes the same key string as OnShutdownOptionCheckedChanged, but through Set
            // instead of set.
            GetProvider().Set(Defs.PN.ShutDown.ToString(), shutdownMenuItem.Checked);
        }
        #endregion

        #region Update bar and timers
        /// <summary>A click on the update bar offers its menu.</summary>
        private void OnBottomPanelClick(object sender, EventArgs e)
        {
            // Cursor.Position is in screen coordinates, which is what Show(Point) expects, so the
            // menu opens at the pointer.
            bottomContextMenu.Show(Cursor.Position);
        }

        /// <summary>Hides the update bar and stops a running update download.</summary>
        private void OnBottomMenuItemClick(object sender, EventArgs e)
        {
            OnPollTimerTick(sender, e);
        }

        private void OnUpdateLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OnInstallNowClick(sender, e);
        }

        /// <summary>Downloads the new version's installer, showing its progress in the bar.</summary>
        private void OnInstallNowClick(object sender, EventArgs e)
        {
            // Lays the bar out for progress (true) before the download starts.
            // ShowAppUpdateAvailable and downloadInstallHelper_errorEventHandler in
            // Main.Helpers.cs pass false.
            UpdateLayout(true);
            GetInstallHelper().Start(DvsUrls.UpdateDirectoryUrl);
        }

        private void OnProgressPanelClick(object sender, EventArgs e)
        {
            progressMenu.Show(Cursor.Position);
        }

        private void OnLoadingPictureClick(object sender, EventArgs e)
        {
            // A click on the loading picture does what a click on the progress panel does.
            OnProgressPanelClick(sender, e);
        }

        private void OnProgressMenuItemClick(object sender, EventArgs e)
        {
            updateButton_Click(sender, e);
        }

        /// <summary>Lays the window out once the resizing has settled.</summary>
        private void OnResizeTimerTick(object sender, EventArgs e)
        {
            // Stopping the timer first means each start of the timer produces one layout, not one
            // per interval.
            resizeTimer.Stop();
            LayoutControls();
        }
        #endregion
    }
}
