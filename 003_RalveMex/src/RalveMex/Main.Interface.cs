/*
 * The Main window's user interface actions for the download list live here: saving conversion
 * settings for selected items on a background thread, opening or changing output folders, showing
 * statistics, drawing preset combo entries, computing the progress display, laying out header
 * controls and opening the website. Most handlers read downloadView.SelectedItems and take each
 * item's DliItemInfo from its UserData. In ok_Click_2 the order matters: conversion infos are
 * collected, edited in the modal tags form and assigned on the UI thread, and only then does
 * ConvertItemsWorker start on the same selected items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using static AlnoZa.AppFxApi.Defs;
using AlnoZa.Controls;
using AlnoZa.DialogForms;
using AlnoZa.Presets;
using AlnoZa.Resources;
using AlnoZa.Utils;
using AlnoZa.VideoUtils;
using System.Diagnostics;
using App.Native;
using DownloadHelpers;
namespace RalveMex
{
    /// <summary>
    /// This class contains the main window of the application.
    /// </summary>
    public partial class Main : DvsMain
    {
        /// <summary>
        /// Runs on the thread started by ok_Click_2 and receives the selected items collection as
        /// an object, casting it back to IList&lt;DliItem&gt;; every ConversionItem it finds that
        /// is not null goes to SaveConversionInfo, and items without one are skipped.
        /// </summary>
        void ConvertItemsWorker(Object e)
        {
            Log.Debug("AddItems2 starting heavy work");

            IList<DliItem> convertingImplicitly = e as IList<DliItem>;

            foreach (DliItem item in convertingImplicitly)
            {
                // For a multi-item only the sub-items' conversion items are saved; the parent's
                // own ConvItem is not used.
                if (item.IsMultiItem)
                {
                	DliItemInfo itemInfo = item.UserData as DliItemInfo;
                	
                    foreach (DliItem subItem in itemInfo.SubItems)
                    {
                        ConversionItem convItem = (subItem.UserData as DliItemInfo).ConvItem;
                        if (convItem != null)
                        {
                            SaveConversionInfo(convItem);
                        }
                    }
                }
                else
                {
                    ConversionItem convItem = (item.UserData as DliItemInfo).ConvItem as ConversionItem;
                    if (convItem != null)
                    {
                        SaveConversionInfo(convItem);
                    }
                }
            }
            Log.Debug("AddItems2 Exit");
        }

        /// <summary>
        /// Works only when every selected item is Completed; otherwise a message is shown and
        /// nothing changes. Cancelling the tags form (ShowModal returns false) also leaves
        /// everything untouched.
        /// </summary>
        private void ok_Click_2(object e, EventArgs m)
        {
            bool bChcked = false;

            if (Log.IsDebugEnabled)
                Log.Debug(NativeInterop.GetResourceString(15066));

            foreach (DliItem item in downloadView.SelectedItems)
            {
                if (item.State != DliItem.ItemState.Completed)
                {
                    // A single unfinished item is enough to block the action, so the scan stops at
                    // the first one.
                    bChcked = true;
                    break;
                }
            }
            if (bChcked)
            {
                MessageBox.Show(StringResources.String1131, StringResources.String1132, MessageBoxButtons.OK);
                return;
            }

            TagsFormStateData tagsFormStateData;
            IList<ConversionInfo> convInfoList = CollectConversionInfos(downloadView.SelectedItems, out tagsFormStateData);

            TagsFormStateData newStateData;
            if (!GetAdvancedTagsForm().ShowModal(this, convInfoList, out newStateData, tagsFormStateData, true))
            {
                return;
            }

            // This assignment finishes on the UI thread before the worker starts, so it is
            // complete before any SaveConversionInfo call.
            AssignConversionInfos(convInfoList, newStateData);

            // A new thread is started on every confirmed click and is not waited for, so the
            // handler returns at once.
            Thread convertingImplicitly = new Thread(new ParameterizedThreadStart(ConvertItemsWorker));
            convertingImplicitly.Start(downloadView.SelectedItems);
        }

        /// <summary>
        /// This method handles "Open Folder" button.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnOpenFolderClick(object sender, EventArgs e)
        {
            if (Log.IsDebugEnabled)
                Log.Debug("Do open folder for selected items: ");

            // Only the first selected item decides which folder is opened.
            if (downloadView.SelectedItems.Count > 0)
            {
                DliItem di = downloadView.SelectedItems[0];
                DliItemInfo dii;

                string resFile;
                bool bOpened;

                // Without item info the handler returns without opening anything, unlike the
                // no-selection case, which opens the configured folder.
                if (!DownloadUtilities.TryGetItemInfo(di, out dii))
                {
                    return;
                }

                // The converted file is preferred; the downloaded file is the fallback when the
                // converted one does not exist.
                resFile = dii.OutputFileNameAfterConversion;
                if (!File.Exists(resFile))
                {
                    resFile = dii.OutputFileNameAfterDownloading;
                }

                bOpened = File.Exists(resFile);

                if (bOpened)
                {
                    // A failure here is logged and bOpened is cleared, so the plain directory
                    // fallback below still runs.
                    try
                    {
                        FileUtils.OpenContainingFolder(resFile);
                    }
                    catch (Exception ex)
                    {
                        Log.Error("Unable to OpenContainingFolder with selected file: " + resFile + "\r\n" + "Exception: " + ex.ToString());
                        bOpened = false;
                    }
                }

                if (!bOpened)
                {
                    string folder;
                    // For example, if neither output file exists and the item's folder has been
                    // deleted, the folder from the provider's OutputFolder setting is opened
                    // instead.
                    if (Directory.Exists(dii.OutputFolder))
                    {
                        folder = dii.OutputFolder;
                    }
                    else
                    {
                        folder = GetProvider().getString(PN.OutputFolder.ToString());
                    }
                    FileUtils.OpenDirectory(folder);
                }
            }
            else
            {
                // With nothing selected, the configured output folder is opened.
                FileUtils.OpenDirectory(GetProvider().getString(PN.OutputFolder.ToString()));
            }
        }

        /// <summary>
        /// This method handles "Change Folder" link.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnBrowseFolderClick(object sender, EventArgs e)
        {
            FolderBrowserDialog fbd;

            if (Log.IsDebugEnabled)
                Log.Debug("Do change folder for selected items: ");

            fbd = new FolderBrowserDialog();

            // The dialog starts in the first selected item's folder only when that folder still
            // exists; otherwise it keeps its default path.
            if (downloadView.SelectedItems.Count > 0)
            {
                DliItemInfo dii;

                dii = downloadView.SelectedItems[0].UserData as DliItemInfo;
                if (dii != null && Directory.Exists(dii.OutputFolder))
                {
                    fbd.SelectedPath = dii.OutputFolder;
                }
            }

            if (fbd.ShowDialog() == DialogResult.OK)
            {
                // The chosen path goes to the selected items; an empty selection gives an empty
                // loop, because ApplyOutputFolder falls back to all items only for null.
                ApplyOutputFolder(downloadView.SelectedItems, fbd.SelectedPath);
            }
        }

        private void OnStatisticsClick(object sender, EventArgs e)
        {
            // The using block disposes the form after ShowForm returns.
            using (StatisticsForm dlg = new StatisticsForm(this))
            {
                dlg.ShowForm(GetDownloadStatistics());
            }
        }

        /// <summary>
        /// This method handles DrawItem events from the preset base combo box.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnDrawPresetItem(object sender, DrawItemEventArgs e)
        {
            string st;

            // Combo entries are offset by one into the preset list, so entry 0 draws Presets[1] as
            // "Category/Name", and Presets[0] is never drawn here.
            st = String.Format("{0}/{1}", presetCollection.Presets[e.Index + 1].Category, presetCollection.Presets[e.Index + 1].Name);
            // The background uses e.BackColor so selection highlighting shows, while the text is
            // always drawn in black.
            e.Graphics.FillRectangle(new SolidBrush(e.BackColor), e.Bounds);
            e.Graphics.DrawString(st, this.Font, new SolidBrush(Color.Black), e.Bounds);
            e.DrawFocusRectangle();
        }

        /// <summary>
        /// This method handles MeasureItem events from the preset base combo box.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void presetBase_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            // Every entry gets the same fixed height of 21 pixels.
            e.ItemHeight = 21;
        }

        /// <summary>
        /// This method handles the help link click.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnHelpLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OpenHelp();
        }

        /// <summary>
        /// This method updates progress data.
        /// </summary>
        private void UpdateProgress(Boolean bStopped = false)
        {
            float prc;
            Int32 nCompleted = 0;
            Int32 nTotal = 0;

            prc = GetOverallProgress();

            // The !(prc >= 0) test also catches NaN as well as negative values; in either case, or
            // when the action button is disabled, the progress display is reset to no progress.
            if (!actionButton.Enabled || !(prc >= 0))
            {
                changeProgressState(UIProgressState.NoProgress);
                return;
            }

            foreach (DliItem di2 in downloadView.Items)
            {
                // Items count when they are checked or waiting in pendingItems2. A multi-item adds
                // its checked sub-items, and a single item adds one; Failed counts as finished
                // just like Completed. Example: one completed single item plus a multi-item with
                // three checked sub-items, one of them failed, gives nTotal 4 and nCompleted 2.
                if (di2.IsChecked || pendingItems2.Contains(di2))
                {
                    if (di2.IsMultiItem)
                    {
                        DliItemInfo itemInfo = di2.UserData as DliItemInfo;
                        // A multi-item without a DliItemInfo adds nothing to either count.
                        if (itemInfo != null)
                        {
                            nTotal += itemInfo.CheckedSubItems.Count;
                            foreach (DliItem item2 in itemInfo.CheckedSubItems)
                            {
                                if (item2.State == DliItem.ItemState.Completed)
                                {
                                    nCompleted++;
                                }
                                else if (item2.State == DliItem.ItemState.Failed)
                                {
                                    nCompleted++;
                                }
                            }
                        }
                    }
                    else
                    {
                        nTotal++;
                        if (di2.State == DliItem.ItemState.Completed)
                        {
                            nCompleted++;
                        }
                        else if (di2.State == DliItem.ItemState.Failed)
                        {
                            nCompleted++;
                        }
                    }
                }
            }

            // Values above 100 skip the update, so the previous display stays as it was.
            if (prc <= 100)
            {
                displayProgress(prc, nCompleted, nTotal);
            }
        }

        /// <summary>
        /// Applies the output folder to the items.
        /// </summary>
        /// <param name="items"></param>
        /// <param name="e"></param>
        private void ApplyOutputFolder(IEnumerable<DliItem> items, String e)
        {
            if (Log.IsDebugEnabled)
                Log.Debug("Exporting started to " + e);

            // A null collection means every item in the download view.
            IEnumerable allItems = items;
            if (items == null)
            {
                allItems = downloadView.Items;
            }

            foreach (DliItem item in allItems)
            {
                // Each item is updated through SetItemOutputFolder, one at a time.
                SetItemOutputFolder(item, e);
            }

            if (Log.IsDebugEnabled)
                Log.Debug("Exporting ended");
        }

        private void InitializeInterface()
        {
            if (Log.IsDebugEnabled)
                Log.Debug("InitializeInterface start");

            // With the DummyExtender the action combo is refreshed directly; any other extender is
            // handed the OnPresetChanged action with the preset collection.
            if (appExtender is DummyExtender)
            {
                RefreshActionCombo();
            }
            else
            {
                appExtender.DoAction(ACT.OnPresetChanged, this, presetCollection, null, null);
            }

            // The action button takes the session button's position, so the two share the same
            // spot.
            actionButton.Location = sessionButton.Location;

            ResourceManager res = new ResourceManager("AppFrameworkResources.Resources",
                typeof(CommonData).Assembly);

            // Header controls are placed from right to left: rightLink 17 pixels from the client
            // edge, settingsButton 17 pixels left of it, then browseButton2 and openFolderButton 6
            // pixels apart. Example: with a client width of 800 and rightLink 100 wide,
            // rightLink.Left is 683.
            rightLink.Left = this.ClientSize.Width - rightLink.Width - 17;
            settingsButton.Left = rightLink.Left - settingsButton.Width - 17;
            browseButton2.Left = settingsButton.Left - browseButton2.Width - 6;
            openFolderButton.Left = browseButton2.Left - openFolderButton.Width - 6;
            // The primary link label is aligned vertically with the help link.
            primaryLinkLabel.Top = helpLink.Top;
        }

        private void PauseProgress()
        {
            changeProgressState(UIProgressState.Paused);
        }

        private void OnWebsiteLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string path;
            string url;

            // The URL is the company root, then a resource path, then the app suffix; a
            // culture-specific part is inserted only when the locale manager's current culture is
            // in the site's supported list, and that part is formatted with the current thread's
            // UI culture name.
            path = NativeInterop.GetResourceString(15710);

            if (LocaleUtils.CulturesSupportedOnSite.Contains(locMgr.CurrentCulture))
            {
                path = path + LocaleUtils.FormatDvsStringWithCultureID(NativeInterop.GetResourceString(15716), Thread.CurrentThread.CurrentUICulture.Name, false, 0, false);
            }

            url = DvsUrls.CompanyWwwRoot + path + DvsUrls.FromDvsAppPart;

            // A non-zero result is treated as failure and is only logged; the user sees no
            // message.
            if (NetUtils.OpenUrlInBrowser(url) != 0)
            {
                Log.Error(NativeInterop.GetResourceString(15728) + url + NativeInterop.GetResourceString(15770));
            }
        }
    }
}
