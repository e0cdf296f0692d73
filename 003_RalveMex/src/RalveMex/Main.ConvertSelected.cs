/*
 * Handles the Convert command for the selected download items. OnConvertClick checks that every
 * selected item is completed, builds conversion infos and shows the settings form modally. If the
 * form is accepted, it applies the chosen state and starts a worker thread that runs
 * ConvertSelectedItems on a copy of the selection. The worker passes each non-null ConversionItem
 * to ConvertItem, expanding multi-items into their sub-items. Other handlers set the preset row
 * height, open feedback, apply an output folder and lay out the toolbar.
 */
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
			IList<DliItem> items = e as IList<DliItem>;

			foreach(DliItem item in items)
			{
				// A multi-item is converted only through its sub-items, and the continue skips any
				// ConvItem of the parent itself.
				if(item.IsMultiItem)
				{
					foreach(DliItem subItem in (item.UserData as DliItemInfo).SubItems)
					{
						ConversionItem convItem = (subItem.UserData as DliItemInfo).ConvItem;

						// Sub-items without a ConversionItem are skipped.
						if(null != convItem)
						{
							ConvertItem(convItem);
						}
					}

					continue;
				}

				ConversionItem ci = (item.UserData as DliItemInfo).ConvItem;

				if(null != ci)
				{
					ConvertItem(ci);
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

			// The first selected item not in the Completed state ends the check; an empty
			// selection leaves allCompleted true.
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

				// If ShowModal returns false, nothing is applied and no thread is started.
				if(form.ShowModal(this, conversionInfos, out stateData, initialState, true))
				{
					m_SettingsForm_FormClosed(conversionInfos, stateData);

					Thread t = new Thread(ConvertSelectedItems);
					// A copy of the SelectedItems collection is handed to the thread, since it
					// is read after this handler returns.
					t.Start(new List<DliItem>(downloadView.SelectedItems));
				}
			}
			else
			{
				MsgBoxHelpers.ShowError(ResourceManager.GetString(Defs.SR.AllItemsConverted),
					ResourceManager.GetString(Defs.SR.NothingToConvert), MessageBoxButtons.OK);
			}
		}


		void OnMeasurePresetItem(object e, MeasureItemEventArgs m)
		{
			m.ItemHeight = 21;
		}


		void OnFeedbackLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			OpenFeedback();
		}


		void SetOutputFolderForItems(IEnumerable<DliItem> items, string folder)
		{
			if(Log.IsDebugEnabled)
			{
				Log.Debug("setting output folder: " + folder);
			}

			IEnumerable targetItems = items;

			// A null list means every item in the download view gets the folder.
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


		void LayoutToolbar()
		{
			if(Log.IsDebugEnabled)
			{
				Log.Debug("laying out controls");
			}

			// With a DummyExtender the presets are loaded locally; otherwise the extender handles
			// the preset-changed action.
			if(appExtender is DummyExtender)
			{
				LoadActionPresets();
			}
			else
			{
				appExtender.DoAction(Defs.ACT.OnPresetChanged, this, categoryPresets, null, null);
			}

			actionButton2.Size = actionButton3.Size;

			// Controls are chained leftwards from the right edge: with a client width of 800 and a
			// 100-wide link, Left is 683, and each next control sits 17 or 6 pixels left of the
			// previous one.
			feedbackLink.Left = ClientSize.Width - feedbackLink.Width - 17;
			googlePlusButton.Left = feedbackLink.Left - googlePlusButton.Width - 17;
			removeButton.Left = googlePlusButton.Left - removeButton.Width - 6;
			clearButton.Left = removeButton.Left - clearButton.Width - 6;

			copyrightLink.Top = supportLinkLabel.Top;
		}


		#endregion

		#endregion
	}
}
