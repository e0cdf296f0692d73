using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

using AlnoZa.AppFx;
using AlnoZa.Controls;
using AlnoZa.Utils;

using DownloadHelpers;

using dlhpr_extern = AlnoZa.dlhpr_extern;

namespace RalveMex
{
	public partial class Main : BrareniaMain
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnRowAction(object a_oSender, Dl2View.RowActionEventArgs a_oArgEvt)
		{
			if (Log.IsTraceEnabled)
				Log.Trace(string.Concat(StringTable.Strings2.Get(12110), a_oArgEvt.ActionType.ToString()));

			// Every action arrives here with the clicked row; the listed selection and click
			// actions need no handling, and any action type not listed falls through to the
			// default and is ignored.
			switch (a_oArgEvt.ActionType)
			{
				case ListItemActionType.Click:
				case ListItemActionType.MouseRightButtonClicked:
				case ListItemActionType.ComboIndexChanged:
				case ListItemActionType.SelectedStateChanged:
				case ListItemActionType.CheckClicked:
					break;

				case ListItemActionType.DoubleClick:
					// A failed row opens its error details first, so double-clicking it never
					// opens a folder or a multi-item view.
					if (a_oArgEvt.Item.State == DliItem.ItemState.Failed)
					{
						ShowDownloadErrorDialog(a_oArgEvt.Item);
						return;
					}

					// A multi-item row still in the Opening state falls through instead of opening
					// its item list.
					if (a_oArgEvt.Item.IsMultiItem && a_oArgEvt.Item.State != DliItem.ItemState.Opening)
					{
						OpenMultiItem(a_oArgEvt.Item);
						return;
					}

					if (a_oArgEvt.Item.State == DliItem.ItemState.Completed)
						OnOpenFolderClick(a_oSender, null);

					break;

				case ListItemActionType.DoubleClickCtrl:
					{
						string url = a_oArgEvt.Item.Url;

						if (string.IsNullOrEmpty(url))
							return;

						// A non-zero result from opening the browser is only logged; the row
						// itself is left unchanged.
						if (0 != NetUtils.OpenUrlInBrowser(url))
						{
							Log.Error(string.Concat(StringTable.Strings2.Get(12156), url, StringTable.Strings2.Get(12198)));
						}
					}
					break;

				case ListItemActionType.TitleChanged:
					// A multi-item row keeps its own output folder, so a title change prepares
					// that folder again under the current output folder.
					if (a_oArgEvt.Item.IsMultiItem)
						PrepareItemOutputFolder(a_oArgEvt.Item, GetOutputFolder());

					break;

				case ListItemActionType.RemoveButtonClicked:
					if (a_oArgEvt.Item == null)
						return;

					// The view is refreshed after removal so button states and the form layout
					// match the shortened list.
					RemoveItem(a_oArgEvt.Item, false);
					UpdateControlsState();
					FormVisualInit();

					break;

				case ListItemActionType.StartButtonClicked:
					// For the FreeYouTubeToDVDConverter program id with actionButton2 disabled,
					// starting goes through ShowBannerIfReady, which can be cancelled and then
					// processes all items instead of only this row.
					if (Programs.GetProgramID(Id) != Programs.ID.FreeYouTubeToDVDConverter || actionButton2.Enabled)
					{
						GetBannerParamsAndShowBannerInThread(100);
						ProcessItems(a_oArgEvt.Item);
					}
					else
					{
						ShowBannerIfReady(a_oSender, null);
					}
					break;

				case ListItemActionType.PauseButtonClicked:
					CancelDownloading(a_oArgEvt.Item);
					break;

				case ListItemActionType.StopButtonClicked:
					ClearDownloads(a_oArgEvt.Item);
					break;

				case ListItemActionType.FormatButtonClicked:
					{
						if (a_oArgEvt.Item.IsMultiItem)
						{
							OpenMultiItem(a_oArgEvt.Item);
							break;
						}

						DliItemInfo info;
						// The format menu is offered only when there are at least two streams and
						// at least one has a known video format; otherwise the view is only
						// notified of activation.
						if (SharedTables.TryGetItemInfo(a_oArgEvt.Item, out info) &&
							null != info.StreamDefs && info.StreamDefs.Count > 1)
						{
							// Seeding with the first stream and then testing every stream again,
							// that first one included, leaves allUnknown true only when no stream
							// has a known format.
							bool allUnknown = info.StreamDefs[0].VideoFormat == dlhpr_extern.WebMediaFormatType.MEDIA_FORMAT_TYPE_UNKNOWN;

							foreach (VssHelpers.StreamDef oStreamDef in info.StreamDefs)
								allUnknown &= oStreamDef.VideoFormat == dlhpr_extern.WebMediaFormatType.MEDIA_FORMAT_TYPE_UNKNOWN;

							if (!allUnknown)
							{
								ShowRowContextMenu(a_oArgEvt.Item);
								break;
							}
						}

						downloadView.NotifyParentEvent(Dl2View.ParentEvent.Activated);
					}
					break;

				case ListItemActionType.LearnMoreButtonClicked:
					ShowDownloadErrorDialog(a_oArgEvt.Item);
					break;

				case ListItemActionType.OutputFolderButtonClicked:
					OpenSpecifyFolderDialog();

					break;

				case ListItemActionType.PlayButtonClicked:
					{
						if (a_oArgEvt.Item.IsMultiItem)
							return;

						string sFile = (a_oArgEvt.Item.UserData as DliItemInfo).OutputFileNameAfterConversion;

						// The converted file is preferred; the downloaded file is played when
						// conversion produced nothing on disk.
						if (!File.Exists(sFile))
							sFile = (a_oArgEvt.Item.UserData as DliItemInfo).OutputFileNameAfterDownloading;

						Process.Start(sFile);
					}
					break;

				case ListItemActionType.CancelOpeningClick:
					{
						DialogResult result = MessageBoxEx.Show(this, StringTable.Strings2.Get(12226), VssHelpers.GetBrandingStr(), MessageBoxButtons.YesNo);
						if (result != DialogResult.Yes)
						{
							break;
						}

						StopPlaylistParser(a_oArgEvt.Item);
					}
					break;
				default:
					break;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StopPlaylistParser(DliItem a_oItem)
		{
			if (a_oItem.Kind == DliItem.ItemKind.Playlist)
			{
				if (playlistParser != null)
				{
					try
					{
						playlistParser.Stop();
					}
					catch (Exception ex)
					{
						// A failure while stopping the parser is swallowed so cancelling an
						// opening row never throws into the UI.
						ex.ToString();
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BuildStreamMenu(DliItemInfo a_oItemInfo)
		{
			// The menu is rebuilt from scratch on each call, and its Tag carries the item info
			// that OnStreamMenuItemClick reads back.
			contextMenu.Items.Clear();

			contextMenu.Tag = a_oItemInfo;

			VssHelpers.StreamDef oSelected = a_oItemInfo.GetSelectedFormat();
			VssHelpers.StreamDef oBestAudio = a_oItemInfo.GetBestAudioStream();

			long nSizeToSet = 0;

			// The best audio stream's size is passed to every entry, so each label and estimate
			// includes the audio track; with no audio stream it adds 0.
			if (oBestAudio != null)
				nSizeToSet = (long)oBestAudio.Size;

			ulong nSize = (ulong)nSizeToSet;

			foreach (VssHelpers.StreamDef oStreamDef in a_oItemInfo.StreamDefs)
			{
				ToolStripMenuItem item = new ToolStripMenuItem(
					VssHelpers.StreamDefToLongString(oStreamDef, nSize));

				item.Click += OnStreamMenuItemClick;
				item.Tag = oStreamDef;

				// Only the entry equal to the currently selected format is checked.
				if (oSelected.Equals(oStreamDef))
				{
					item.Checked = true;
				}

				contextMenu.Items.Add(item);
			}

			contextMenu.Items.Add(new ToolStripSeparator());
			contextMenu.Items.Add(Gecc1Hh2Xj);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnStreamMenuItemClick(object a_oSender, EventArgs a_oArgEvt)
		{
			DliItemInfo oDli = contextMenu.Tag as DliItemInfo;

			if (oDli == null)
				return;

			if (!(a_oSender is ToolStripMenuItem))
				return;

			if ((a_oSender as ToolStripMenuItem).Tag == null)
				return;

			ulong nSelectedID = ((a_oSender as ToolStripMenuItem).Tag as VssHelpers.StreamDef).Id;

			UpdateItemSizeInfo(oDli, nSelectedID);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowBannerIfReady(object a_oSender, EventArgs a_oArgEvt)
		{
			if (Log.IsDebugEnabled)
				Log.Debug(StringTable.Strings2.Get(12362));

			bool cancelRequested;
			QueryCancelRequested(out cancelRequested);

			if (cancelRequested)
				return;

			// This flag stays set until OnProgressReset clears it.
			autoDownloadRequested = true;

			GetBannerParamsAndShowBannerInThread(100);

			ProcessItems(null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnBrowseClick(object a_oSender, EventArgs a_oArgEvt)
		{
			if (!addButton.Enabled)
				return;

			if (!Clipboard.ContainsText())
				return;

			string url = Clipboard.GetText();

			UpdateLastDetectedUrl(url);

			QueueUrls(url, false, false, true, false);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnProgressReset(object a_oSender, EventArgs a_oArgEvt)
		{
			if (Log.IsDebugEnabled)
				Log.Debug(StringTable.Strings2.Get(12418));

			autoDownloadRequested = false;

			ChangeProgressState(UIProgressState.NoProgress);

			ClearDownloads(null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateItemSizeInfo(DliItemInfo a_oItemInfo, ulong a_nSelectedId)
		{
			if (Log.IsDebugEnabled)
				Log.Debug(StringTable.Strings2.Get(12466));

			DliItem oItem;
			// An info whose row is no longer in the list is ignored.
			if (!TryFindItemById(a_oItemInfo.Id, out oItem))
				return;

			VssHelpers.StreamDef oBestAudio = a_oItemInfo.GetBestAudioStream();

			long nSizeToSet = 0;

			if (oBestAudio != null)
				nSizeToSet = (long)oBestAudio.Size;

			ulong nSize = (ulong)nSizeToSet;

			if (oItem.IsMultiItem)
				return;

			// A ulong is never negative, so this test always passes and the selection is always
			// stored.
			if (a_nSelectedId >= 0)
				a_oItemInfo.SelectedItemFileId = a_nSelectedId;

			oItem.SelectedFormat = VssHelpers.StreamDefToLongString(a_oItemInfo.GetSelectedFormat(), nSize);
			oItem.EstimatedSize = VssHelpers.GetStreamSizeStr(a_oItemInfo.GetSelectedFormat(), nSize);

			if (Log.IsDebugEnabled)
				Log.Debug(StringTable.Strings2.Get(12544));
		}
	}
}
