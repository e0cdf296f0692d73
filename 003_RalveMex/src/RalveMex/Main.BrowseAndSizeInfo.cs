/*
 * Event handlers and helpers of the Main form that stop playlist parsing, start or reset automatic
 * downloading, queue a URL taken from the clipboard, and refresh an item's selected-format and
 * estimated-size text. ShowBannerIfReady sets the shared autoDownloadRequested flag before
 * processing items, and OnProgressReset clears it before clearing downloads. UpdateItemSizeInfo
 * looks up the listed item by id and passes its selected format, with the best audio stream's
 * size, to the VssHelpers formatters.
 */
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
	public partial class Main : DvsMain
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StopPlaylistParser(DliItem a_oItem)
		{
			// Only playlist items touch playlistParser; other kinds return at once.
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
						// Exceptions from Stop are caught and not rethrown, so the caller
						// continues.
						ex.ToString();
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowBannerIfReady(object a_oSender, EventArgs a_oArgEvt)
		{
			if (Log.IsDebugEnabled)
				Log.Debug(StringTable.Strings2.Get(12362));

			bool cancelRequested;
			// A pending cancel ends the handler before the flag is set or any items are processed.
			QueryCancelRequested(out cancelRequested);

			if (cancelRequested)
				return;

			autoDownloadRequested = true;

			GetBannerParamsAndShowBannerInThread(100);

			ProcessItems(null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnBrowseClick(object a_oSender, EventArgs a_oArgEvt)
		{
			// The click does nothing while adding is disabled or the clipboard holds no text.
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
			if (!TryFindItemById(a_oItemInfo.Id, out oItem))
				return;

			VssHelpers.StreamDef oBestAudio = a_oItemInfo.GetBestAudioStream();

			// With no audio stream, the size passed to the formatters stays 0.
			long nSizeToSet = 0;

			if (oBestAudio != null)
				nSizeToSet = (long)oBestAudio.Size;

			ulong nSize = (ulong)nSizeToSet;

			// Multi-items return here, so their format and size text stay unchanged.
			if (oItem.IsMultiItem)
				return;

			if (a_nSelectedId >= 0)
				a_oItemInfo.SelectedItemFileId = a_nSelectedId;

			oItem.SelectedFormat = VssHelpers.StreamDefToLongString(a_oItemInfo.GetSelectedFormat(), nSize);
			oItem.EstimatedSize = VssHelpers.GetStreamSizeStr(a_oItemInfo.GetSelectedFormat(), nSize);

			if (Log.IsDebugEnabled)
				Log.Debug(StringTable.Strings2.Get(12544));
		}
	}
}
