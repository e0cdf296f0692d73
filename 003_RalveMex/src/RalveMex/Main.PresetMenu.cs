/*
 * Keeps the download list's context menu in step with the current selection, and lets the user
 * apply a preset to the selected downloads. UpdateMenuState reads selection size and item states
 * through small helper predicates to enable or hide entries. When the presets entry is enabled, it
 * calls RebuildPresetMenu to fill the submenu. Each preset entry carries its Preset in Tag, and a
 * click applies that preset to the selected items that are not active.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AlnoZa.Presets;
using AlnoZa.Utils;
using AlnoZa.AppFx;
using DownloadHelpers;
using App.Native;
namespace RalveMex
{
	public partial class Main : DvsMain
	{
		private void UpdateMenuState()
		{
			// One selection count drives most entries: anything above zero enables remove, retry,
			// move, play and pause.
			int count = this.downloadView.SelectedItems.Count;
			this.openFolderMenuItem.Enabled = this.browseButton.Enabled;
			this.clearCompletedMenuItem.Enabled = HasCompletedItems();
			this.removeItemMenuItem.Enabled = (count > 0);
			this.retryMenuItem.Enabled = (count > 0);
			// Start stays disabled while buttonWasVisible is true, even when failed items exist.
			this.startMenuItem3.Enabled = HasFailedItems() && !this.buttonWasVisible;
			this.moveUpMenuItem.Enabled = (count > 0);
			this.playMenuItem.Enabled = (count > 0);
			this.moveDownMenuItem.Enabled = (count > 0);
			this.pauseMenuItem2.Enabled = (count > 0);
			this.cancelMenuItem.Enabled = (this.cancelMenuItem.Visible && count > 0);
			// The play-downloaded entry shows only for exactly one selected item that has a
			// DliItemInfo, a non-empty output file name and the Completed state. Its text is set
			// from whether that output name is a video format.
			bool flag = false;
			if (count == 1)
			{
				DliItemInfo dliItemInfo = this.downloadView.SelectedItems[0].UserData as DliItemInfo;
				if (dliItemInfo != null && !string.IsNullOrEmpty((string)GetFileNameOnly(dliItemInfo.OutputFileNameAfterDownloading)))
				{
					flag = (this.downloadView.SelectedItems[0].State == DliItem.ItemState.Completed);
					if (VideoDefs.IsVideoFormat(dliItemInfo.OutputFileNameAfterDownloading))
					{
						this.downloadFormatMenuItem.Text = (string)GetPlayDownloadedVideoText();
					}
					else
					{
						this.downloadFormatMenuItem.Text = (string)GetPlayDownloadedAudioText();
					}
				}
			}
			this.downloadFormatMenuItem.Visible = flag;
			this.downloadAllMenuItem.Enabled = HasPendingSelectedItems();
			this.presetsMenuItem.Enabled = HasUntrackedSelection();
			// The submenu is rebuilt only when presets is enabled, and the rebuild can disable it
			// again if no preset is added.
			if (this.presetsMenuItem.Enabled)
			{
				this.RebuildPresetMenu();
			}
			this.deleteAllMenuItem.Enabled = HasReadySelectedItem();
		}
		private bool HasReadySelectedItem()
		{
			// Multi-items are skipped, so a selection holding only playlists yields false.
			foreach (DliItem current in this.downloadView.SelectedItems)
			{
				if (current.IsMultiItem)
				{
					continue;
				}
				if (current.State == DliItem.ItemState.Ready)
				{
					return true;
				}
			}
			return false;
		}
		private bool HasCompletedItems()
		{
			foreach (DliItem dliItem in this.downloadView.Items)
			{
				if (dliItem.State == DliItem.ItemState.Completed)
				{
					continue;
				}
				if (dliItem.State == DliItem.ItemState.Cancelled)
				{
					continue;
				}
				if (dliItem.State == DliItem.ItemState.Failed)
				{
					continue;
				}
				return true;
			}
			return false;
		}
		private bool HasUntrackedSelection()
		{
			bool result = false;
			// An item for which IsNativeFlagSet is true makes the whole result false at once, even
			// after an earlier untracked item was seen. An empty selection also gives false.
			foreach (DliItem current in this.downloadView.SelectedItems)
			{
				if (IsNativeFlagSet(current))
				{
					return false;
				}
				if (!this.downloadQueue.Items.Contains(current))
				{
					result = true;
				}
			}
			return result;
		}
		private bool HasPendingSelectedItems()
		{
			foreach (DliItem current in this.downloadView.SelectedItems)
			{
				// Opening, PreReady and Ready count as pending. Any other state, including
				// Completed or Failed, does not.
				if (current.State == DliItem.ItemState.Opening || current.State == DliItem.ItemState.PreReady || current.State == DliItem.ItemState.Ready)
				{
					return true;
				}
			}
			return false;
		}
		private void RebuildPresetMenu()
		{
			// The old entries are cleared first, so repeated menu openings never stack duplicates.
			this.presetsMenuItem.DropDownItems.Clear();
			List<Preset> list = new List<Preset>();
			foreach (Preset preset in this.presetCollection.Presets)
			{
				if (!IsPresetApplicable(preset))
				{
					continue;
				}
				// A preset equal to one already added is skipped, so each distinct preset appears
				// once.
				if (list.IndexOf(preset) >= 0)
				{
					continue;
				}
				list.Add(preset);
				string presetText = preset.Name;
				ToolStripMenuItem menuItem;
				this.CreatePresetMenuItem(presetText, out menuItem);
				menuItem.Tag = preset;
				menuItem.Click += new EventHandler(this.OnPresetMenuItemClick2);
				this.presetsMenuItem.DropDownItems.Add(menuItem);
			}
			if (this.presetsMenuItem.DropDownItems.Count == 0)
			{
				this.presetsMenuItem.Enabled = false;
			}
		}
		private static string BuildPresetDisplayName(object presetObject)
		{
			string presetText = ((Preset)presetObject).Name;
			// The resource strings are looked up by id. The suffix is appended only when the
			// lowercased extension contains the first one, and the result is formatted together
			// with the description.
			if (ContainsText(((Preset)presetObject).Extension.ToLower(), NativeInterop.GetResourceString(13332)))
			{
				presetText = presetText + NativeInterop.GetResourceString(13342);
			}
			return (string)FormatTextWithTwoArgs(NativeInterop.GetResourceString(13350), presetText, ((Preset)presetObject).Description);
		}
		private void OnPresetMenuItemClick2(object sender, EventArgs e)
		{
			Preset preset = (sender as ToolStripMenuItem).Tag as Preset;
			if (preset == null)
			{
				return;
			}
			// The index is taken by IndexOf, so with equal presets the first match is used. A
			// preset missing from the collection gives -1, and ApplyPresetToItems then does
			// nothing.
			int index = this.presetCollection.Presets.IndexOf(preset);
			this.ApplyPresetToItems(this.downloadView.SelectedItems, index);
		}
		private void ApplyPresetToItems(IList<DliItem> items, int presetIndex)
		{
			if (presetIndex < 0)
			{
				return;
			}
			DliItemInfo itemInfo;
			foreach (DliItem current in items)
			{
				// Items that IsItemActive reports as active keep their current settings.
				if (!DownloadUtilities.IsItemActive(current))
				{
					DownloadUtilities.ApplyPresetToItem(this.presetCollection.Presets, presetIndex, current, GetProvider().getBool(Main.PreferenceKeys.PreferMP4.ToString()));
					if (current.IsMultiItem && DownloadUtilities.TryGetItemInfo(current, out itemInfo))
					{
						// For multi-items, the preset index is also stored as the playlist's
						// default format, and the estimated size is recomputed.
						itemInfo.DefaultFormatForPlaylist = presetIndex;
						DownloadUtilities.UpdateEstimatedSize(current, false);
					}
				}
			}
		}
		private void CreatePresetMenuItem(string text, out ToolStripMenuItem menuItem)
		{
			menuItem = new ToolStripMenuItem();
			// The entry is not added yet when it is named, so numbering starts at Count + 1. The
			// first entry gets 1.
			menuItem.Name = (string)FormatText(Main.ItemNameFormat, this.presetsMenuItem.DropDownItems.Count + 1);
			menuItem.Size = new Size(164, 22);
			menuItem.Text = text;
		}
		private bool MatchesPresetStreams(Preset preset, DliItemInfo itemInfo)
		{
			if (itemInfo == null)
			{
				return false;
			}
			if (itemInfo.StreamDefs == null)
			{
				return false;
			}
			if (itemInfo.StreamDefs.Count == 0)
			{
				return false;
			}
			// A stream matches only when its format equals the one derived from the preset's
			// extension and its DR standard equals the one derived from the preset's height. The
			// first such stream returns true.
			foreach (VssHelpers.StreamDef streamDef in itemInfo.StreamDefs)
			{
				if (MediaFormatHelper.GetFormatByExt(preset.Extension) != streamDef.VideoFormat)
				{
					continue;
				}
				if (VssHelpers.GetDRStandard((uint)preset.VideoHeight) == streamDef.DRStandard)
				{
					return true;
				}
			}
			return false;
		}
		private void ProcessInputPath(string path, bool startNow = false, bool showDialog = false)
		{
			DvsMain.Log.Debug(NativeInterop.GetResourceString(13374) + path);
			string text = (string)ReadFileText(path);
			// Empty file text queues nothing, but both debug lines are still logged.
			if (!string.IsNullOrEmpty(text))
			{
				QueueUrls(text, startNow, showDialog, true, false, false);
			}
			DvsMain.Log.Debug(NativeInterop.GetResourceString(13410));
		}
		private void RefreshItemList(bool saveQueue = true)
		{
			if (DvsMain.Log.IsInfoEnabled)
			{
				DvsMain.Log.Info(NativeInterop.GetResourceString(13438));
			}
			StartQueue(this.downloadQueue);
			// Refresh-on-count-change is switched off around the optional save and restored before
			// one explicit Refresh(true).
			this.downloadView.RefreshUpdateOnItemCountChanged = false;
			if (saveQueue)
			{
				this.SaveDownloadQueue();
			}
			this.downloadView.RefreshUpdateOnItemCountChanged = true;
			this.downloadView.Refresh(true);
			if (DvsMain.Log.IsInfoEnabled)
			{
				DvsMain.Log.Info(NativeInterop.GetResourceString(13472));
			}
		}
	}
}
