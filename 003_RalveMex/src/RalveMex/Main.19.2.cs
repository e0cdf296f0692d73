using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Threading;
using AlnoZa.Utils;
using AlnoZa.VideoUtils;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Controls;
using AlnoZa.Presets;
using AlnoZa.DialogForms;
using AlnoZa.Resources;
using AlnoZa.YouTubeResources;
using AlnoZa.TroubleShooter;
using AlnoZa.SlibPinv;
using DownloadHelpers;

namespace RalveMex
{
	public partial class Main : DvsMain
	{
		#region Implementation

		#region Event handlers

		[System.Runtime.CompilerServices.MethodImpl(
			System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void ConvertSelectedItems(object e)
		{
			// Runs on a worker thread started by OnConvertClick; the argument is the selection
			// list passed as an object, so the cast yields null for anything else and the loop
			// then throws.
			IList<DliItem> items = e as IList<DliItem>;

			foreach(DliItem item in items)
			{
				// A multi item converts each of its sub items instead of itself; sub items without
				// a conversion item are skipped.
				if(item.IsMultiItem)
				{
					foreach(DliItem subItem in (item.UserData as DliItemInfo).SubItems)
					{
						ConversionItem convItem = (subItem.UserData as DliItemInfo).ConvItem;

						if(null != convItem)
						{
							Convert(convItem);
						}
					}

					continue;
				}

				ConversionItem ci = (item.UserData as DliItemInfo).ConvItem;

				if(null != ci)
				{
					Convert(ci);
				}
			}
		}


		[System.Runtime.CompilerServices.MethodImpl(
			System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void OnConvertClick(object e, EventArgs m)
		{
			bool allCompleted = true;

			if(Log.IsDebugEnabled)
			{
				Log.Debug("entering 'conversionSettingsDialog.ShowModal'");
			}

			// Conversion is offered only when every selected item has finished downloading; one
			// unfinished item blocks the whole batch. An empty selection counts as all completed.
			foreach(DliItem item in downloadView.SelectedItems)
			{
				if(item.State != DliItem.ItemState.Completed)
				{
					allCompleted = false;
					break;
				}
			}

			if(allCompleted)
			{
				TagsFormStateData initialState;
				IList<ConversionInfo> conversionInfos = BuildConversionInfos(downloadView.SelectedItems,
					out initialState);

				TagsFormStateData stateData;
				ConversionSettingsForm form = GetConversionSettingsForm();

				if(form.ShowModal(this, conversionInfos, out stateData, initialState, true))
				{
					// Settings from the dialog are applied before the worker starts, so the
					// conversion items already carry them when ConvertSelectedItems reads them.
					m_SettingsForm_FormClosed(conversionInfos, stateData);

					Thread t = new Thread(ConvertSelectedItems);
					// The live SelectedItems collection is handed to the thread, not a copy, so it
					// is read after this handler returns.
					t.Start(downloadView.SelectedItems);
				}
			}
			else
			{
				MsgBoxHelpers.ShowError(ResourceManager.GetString(Defs.SR.AllItemsConverted),
					ResourceManager.GetString(Defs.SR.NothingToConvert), MessageBoxButtons.OK);
			}
		}


		[System.Runtime.CompilerServices.MethodImpl(
			System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void OnOpenFolderClick(object e, EventArgs m)
		{
			DliItemInfo itemInfo = null;

			if(Log.IsDebugEnabled)
			{
				Log.Debug("entering 'OpenOutputFolder'");
			}

			if(0 == downloadView.SelectedItems.Count)
			{
				FileUtils.OpenDirectory(GetProvider().GetString(Defs.PN.OutputFolder.ToString()));
				return;
			}

			DliItem currItem = downloadView.SelectedItems[0];

			// Returns silently when the first selected item has no entry in the shared table.
			if(false == SharedTables.TryGetItemInfo(currItem, out itemInfo))
				return;

			// Prefers the converted file, falls back to the downloaded file, then to the item
			// folder, and finally to the configured default output folder.
			string fileName = itemInfo.OutputFileNameAfterConversion;

			if(false == File.Exists(fileName))
				fileName = itemInfo.OutputFileNameAfterDownloading;

			bool success = File.Exists(fileName);

			if(success)
			{
				try
				{
					FileUtils.OpenContainingFolder(fileName);
				}
				catch(Exception ex)
				{
					Log.Error(ResourceManager.GetString(Defs.SR.OtpInvalidPath) + fileName +
						"'. " + ex.Message);
					// A failure to open the folder is logged and treated like a missing file, so
					// the folder fallback below still runs.
					success = false;
				}
			}

			if(success)
				return;

			if (Directory.Exists(itemInfo.OutputFolder))
			{
				fileName = itemInfo.OutputFolder;
			}
			else
			{
				fileName = GetProvider().GetString(Defs.PN.OutputFolder.ToString());
			}
			
			FileUtils.OpenDirectory(fileName);
		}


		[System.Runtime.CompilerServices.MethodImpl(
			System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void OnBrowseFolderClick(object e, EventArgs m)
		{
			DliItemInfo itemInfo = null;

			if(Log.IsDebugEnabled)
			{
				Log.Debug("entering 'dlgBrowseForFolder.ShowDialog'");
			}

			FolderBrowserDialog dlgBrowseForFolder = new FolderBrowserDialog();

			// Only the first selected item seeds the dialog's starting path, and only if its
			// folder still exists.
			if(0 < downloadView.SelectedItems.Count)
			{
				itemInfo = downloadView.SelectedItems[0].UserData as DliItemInfo;

				if(null != itemInfo && Directory.Exists(itemInfo.OutputFolder))
				{
					dlgBrowseForFolder.SelectedPath = itemInfo.OutputFolder;
				}
			}

			if(DialogResult.OK == dlgBrowseForFolder.ShowDialog())
			{
				// The chosen folder is applied to every selected item, not only the first.
				SetOutputFolderForItems(downloadView.SelectedItems,
					dlgBrowseForFolder.SelectedPath);
			}
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnStatisticsClick(object e, EventArgs m)
		{
			using (StatisticsForm statsDlg = new StatisticsForm(this))
				statsDlg.ShowForm(ComputeDownloadStatistics());
		}


		void OnDrawPresetItem(object e, DrawItemEventArgs m)
		{
			string preset;

			m.DrawBackground();
			m.DrawFocusRectangle();

			// The list index is offset by one, so the entry at index 0 of Presets is never drawn
			// and the preset list must hold one more entry than the control.
			preset = DvsTasks.FormatString("{0} ({1}/{2})",
				ResourceManager.GetString(Defs.SR.PresetByDeviceAndAudioType),
				categoryPresets.Presets[m.Index + 1].Category,
				categoryPresets.Presets[m.Index + 1].Name);

			m.Graphics.DrawString(preset, Font, new
				SolidBrush(ColorsTable.DvsText), new RectangleF(m.Bounds.X, m.Bounds.Y,
				m.Bounds.Width, m.Bounds.Height));
		}


		void OnMeasurePresetItem(object e, MeasureItemEventArgs m)
		{
			m.ItemHeight = 21;
		}


		void OnFeedbackLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			OpenFeedback();
		}


		void UpdateProgress(bool forceUpdate = false)
		{
			float progress = GetOverallProgress();

			// A negative or NaN progress value, or a disabled action button, clears the progress
			// display.
			if(false == actionButton2.Enabled || !(progress >= 0f))
			{
				ChangeProgressState(UIProgressState.NoProgress);
				return;
			}

			int totalCount = 0;
			int doneCount = 0;

			foreach(DliItem item in downloadView.Items)
			{
				// Counts items that are checked or still pending; failed items count as done, so 3
				// of 4 finished with one failed shows 4 of 4.
				if(false == item.Checked && false == pendingItems.Contains(item))
					continue;

				if(item.IsMultiItem)
				{
					DliItemInfo itemInfo = item.UserData as DliItemInfo;

					if(null == itemInfo)
						continue;

					// A multi item contributes its checked sub items, not itself, to both counts.
					totalCount += itemInfo.CheckedSubItems.Count;

					foreach(DliItem subItem in itemInfo.CheckedSubItems)
					{
						if(subItem.State == DliItem.ItemState.Completed ||
							subItem.State == DliItem.ItemState.Failed)
							doneCount++;
					}
				}
				else
				{
					totalCount++;

					if(item.State == DliItem.ItemState.Completed ||
						item.State == DliItem.ItemState.Failed)
						doneCount++;
				}
			}

			// Values above 100 leave the previous display unchanged.
			if(progress <= 100f)
				DisplayProgress(progress, doneCount, totalCount);
		}


		void SetOutputFolderForItems(IEnumerable<DliItem> items, string folder)
		{
			if(Log.IsDebugEnabled)
			{
				Log.Debug("setting output folder: " + folder);
			}

			IEnumerable targetItems = items;

			// A null list means every item in the view.
			if(null == items)
				targetItems = downloadView.Items;

			foreach(DliItem item in targetItems)
			{
				PrepareItemOutputFolder(item, folder);
			}

			if(Log.IsDebugEnabled)
			{
				Log.Debug("output folder set");
			}
		}


		void LayoutControls()
		{
			if(Log.IsDebugEnabled)
			{
				Log.Debug("laying out controls");
			}

			if(appExtender is DummyExtender)
			{
				LoadActionPresets();
			}
			else
			{
				appExtender.DoAction(Defs.ACT.OnPresetChanged, this, categoryPresets, null, null);
			}

			// The right-hand buttons are placed from right to left, each relative to its
			// neighbour, so this order must be kept; gaps are 17 pixels next to the links and 6
			// between buttons.
			actionButton2.Size = actionButton3.Size;

			feedbackLink.Left = ClientSize.Width - feedbackLink.Width - 17;
			WWc0ipexR9.Left = feedbackLink.Left - WWc0ipexR9.Width - 17;
			removeButton.Left = WWc0ipexR9.Left - removeButton.Width - 6;
			clearButton.Left = removeButton.Left - clearButton.Width - 6;

			copyrightLink.Top = supportLinkLabel.Top;
		}


		void PauseProgress()
		{
			ChangeProgressState(UIProgressState.Paused);
		}


		void OnWebsiteLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			string lt = string.Empty;
			string currentCulture = locMgr.CurrentCulture.ToString();

			// Cultures the site does not support fall back to the untranslated links page.
			if (LocaleUtils.CulturesSupportedOnSite.Contains(currentCulture))
			{
				lt = LocaleUtils.FormatDvsStringWithCultureID("html/links{0}.htm",
					currentCulture, false, 0, false);
			}
			else
			{
				lt = "html/links.htm";
			}

			string link = DvsUrls.CompanyWwwRoot + lt + DvsUrls.FromDvsAppPart;

			// A nonzero result means the browser could not be opened; it is logged and nothing is
			// shown to the user.
			if (NetUtils.OpenUrlInBrowser(link) != 0)
			{
				Log.Error(ResourceManager.GetString(Defs.SR.OtpCannotOpenPage) + link + "'.");
			}
		}
		#endregion

		#endregion
	}
}
