/*
 * Handles the results of playlist analysis for the main download window and the prompts that go
 * with adding URLs. ProcessPlaylistResult switches to the UI thread and finds the item by its
 * handle. It reads the '$' header lines for title, user and thumbnail, then either turns the item
 * into a ready playlist with child items or marks it failed with an error message. ExtractUrls
 * sends page text through a URL parser into a bounded buffer, splits the result, and trims or
 * reverses the list depending on a search string and a preference. The remaining methods build new
 * items, fire a queued URL from a timer, and store the user's dialog answers in the preference
 * provider.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Resources;
using AlnoZa.Utils;
using AlnoZa.VideoUtils;
using DownloadHelpers;

namespace RalveMex
{
	public partial class Main : DvsMain
	{
		/// <summary>
		/// Completion callback for PlaylistParser. On a worker thread it re-runs itself through
		/// Invoke, which blocks until the UI thread finishes, and then returns.
		/// </summary>
		private void ProcessPlaylistResult(uint handle, int error, string info, string playlist)
		{
			if (InvokeRequired)
			{
				PlaylistParser.OnCompletedEventHandler QPCE = new PlaylistParser.OnCompletedEventHandler(ProcessPlaylistResult);
				Invoke(QPCE, new object[] { handle, error, info, playlist });
				return;
			}

			// The same single separator splits both the info block and the playlist block.
			List<string> lst1 = new List<string>();
			lst1.Add(StringTable.Strings2.Get(9926));

			List<string> itemsToAdd = new List<string>();
			if (!string.IsNullOrEmpty(info))
			{
				itemsToAdd = new List<string>(info.Split(lst1.ToArray(), StringSplitOptions.RemoveEmptyEntries));
			}

			string title = null;
			string user = null;
			string thumbUrl = null;
			List<string> playlistUrls = new List<string>();

			DliItem curItem;
			// A result whose handle matches no item is dropped.
			TryFindItemById(handle, out curItem);
			if (curItem == null)
			{
				return;
			}

			DliItemInfo itemInfo = curItem.UserData as DliItemInfo;

			// An item without playlist entries is analyzed again as a single video
			if (string.IsNullOrEmpty(playlist) && itemInfo.UrlSubtype == 1)
			{
				// The item is removed and its original URL is queued again. Returning here skips
				// header parsing and any state change.
				RemoveItem(curItem, false);
				QueueUrls(itemInfo.OriginalUrl, false, true, true, false);
				return;
			}

			int i;
			int pos;
			for (i = 0; i < itemsToAdd.Count; i++)
			{
				string line = itemsToAdd[i];
				// Header lines come first. The first line without '$' stops parsing, so any later
				// '$' lines are ignored. RemoveEmptyEntries guarantees every line has a first
				// character.
				if (line[0] != '$')
				{
					break;
				}

				// Title
				if (line.StartsWith(StringTable.Strings2.Get(9932)))
				{
					pos = line.IndexOf(StringTable.Strings2.Get(9948));
					if (pos != -1)
					{
						// The value is the text after position pos. For pos 6 in a 10-character
						// line, that is the last 3 characters.
						title = line.Substring(pos + 1);
					}
					// A later title line overwrites an earlier one.
					continue;
				}

				// User
				if (line.StartsWith(StringTable.Strings2.Get(9954)))
				{
					pos = line.IndexOf(StringTable.Strings2.Get(9968));
					if (pos != -1)
					{
						user = line.Substring(pos + 1);
					}
					continue;
				}

				// Thumbnail url
				if (line.StartsWith(StringTable.Strings2.Get(9974)))
				{
					pos = line.IndexOf(StringTable.Strings2.Get(9990));
					if (pos != -1)
					{
						thumbUrl = line.Substring(pos + 1);
					}

					// thumbUrl is still null if no thumbnail line held the separator, so
					// the prefix check is skipped then.
					if (thumbUrl != null && thumbUrl.StartsWith(StringTable.Strings2.Get(9996)))
					{
						thumbUrl = StringTable.Strings2.Get(10004) + thumbUrl;
					}
					continue;
				}
			}

			// An empty title keeps the current one, while the thumbnail and user are always
			// overwritten, even with null.
			if (!string.IsNullOrEmpty(title))
			{
				curItem.Title = title;
			}
			curItem.ThumbnailUrl = thumbUrl;
			curItem.User = user;

			// This wait uses a zero timeout, so it only polls. If exit was requested, the item is
			// left without a refresh or state change.
			if (appExitRequestedEvent.WaitOne(0))
			{
				return;
			}

			RefreshItem(curItem);

			if (playlist.Length > 0)
			{
				playlistUrls = new List<string>(playlist.Split(lst1.ToArray(), StringSplitOptions.RemoveEmptyEntries));
			}

			// Success depends only on the number of playlist entries. The error code is used only
			// on the failure path.
			if (playlistUrls.Count > 0)
			{
				curItem.Kind = DliItem.ItemKind.Playlist;
				curItem.Title = title;
				curItem.User = user;
				itemInfo.InfoDetectedSuccessfully = true;
				// The format string gets the playlist text, the entry count and the product name.
				curItem.SelectedFormat = string.Format(StringTable.Strings2.Get(10040), GetPlaylistText(), playlistUrls.Count, Application.ProductName);
				AddPlaylistItems(curItem, playlistUrls, curItem.Thumbnail);
				curItem.State = DliItem.ItemState.Ready;
				UpdateItemList();
				UpdateButtons();
				GetBannerParamsAndShowBannerInThread(3000);

				// Downloading starts when either the preference or the autoDownloadRequested flag
				// is set.
				if (GetProvider().GetBool(PrefNames.AutoDownload.ToString()) || autoDownloadRequested)
				{
					AssignFileNameIndex(curItem);
					ProcessItems(curItem);
				}

				if (!(appExtender is DummyExtender))
				{
					appExtender.DoAction(Defs.ACT.UpdateSize, this, EstimateOutputSizeMb(), null, null);
				}
			}
			else
			{
				curItem.State = DliItem.ItemState.Failed;
				// Casting to uint wraps negative codes, so -1 becomes 4294967295 before the
				// mapping.
				itemInfo.LastError = VssErrCodes.ComponentErrorToInternalError((uint)error);
				// A message that is already set is kept. Otherwise the code's message is looked
				// up, falling back to the unknown-error text.
				if (string.IsNullOrEmpty(itemInfo.LastErrorMessage))
				{
					string errorMessage = GetErrorMessage(itemInfo.LastError);
					if (string.IsNullOrEmpty(errorMessage))
					{
						errorMessage = GetUnknownErrorText();
					}
					itemInfo.LastErrorMessage = errorMessage;
				}
				ShowItemError(curItem, itemInfo.LastError, GetUnknownErrorText());
			}

			// Reporting happens only while paused and only for items not already in addedItems.
			if (!IsPaused)
			{
				return;
			}

			if (addedItems.Contains(curItem))
			{
				return;
			}

			if (IsClosing)
			{
				ReportMediaItemAddedWithName(itemInfo.UrlType, itemInfo.OriginalUrl);
			}
			else
			{
				ReportMediaItemAdded(itemInfo.UrlType);
			}
		}

		/// <summary>
		/// Returns null for empty input, and otherwise a list that may be empty.
		/// </summary>
		private IList<String> ExtractUrls(string fullHtmlText)
		{
			if (String.IsNullOrEmpty(fullHtmlText))
			{
				return null;
			}
			if (Log.IsDebugEnabled)
			{
				Log.Debug(StringTable.Strings2.Get(10068) + fullHtmlText);
			}
			string m_sStrToSearchForVideo = StringTable.Strings2.Get(10106);
			string playlistMarker = m_sStrToSearchForVideo + StringTable.Strings2.Get(10148);
			int playlistMarkerPos = fullHtmlText.IndexOf(playlistMarker);
			// If at most 3 characters follow the marker, the input is replaced. For example, with
			// length 50, a 20-character marker at position 28 leaves 2 characters, so
			// SharedTables.SecondaryHost is used.
			if (playlistMarkerPos != -1 && fullHtmlText.Length - playlistMarker.Length - playlistMarkerPos <= 3)
			{
				fullHtmlText = SharedTables.SecondaryHost;
			}
			string m_str = "";
			// The parser is given the same limit that sizes the builder.
			UInt32 uLinksMaxLength = 22000;
			this.Cursor = Cursors.WaitCursor;
			StringBuilder strLinksBuilder = new StringBuilder((Int32)uLinksMaxLength);
			AlnoZa.Utils.dlhpr.parseUrlsFromText(fullHtmlText, strLinksBuilder, uLinksMaxLength);
			m_str = strLinksBuilder.ToString();
			// Setting both to zero releases the parser's buffer.
			strLinksBuilder.Length = 0;
			strLinksBuilder.Capacity = 0;
			this.Cursor = Cursors.Default;
			List<string> videoUrlsList = new List<string>();
			if (!String.IsNullOrEmpty(m_str))
			{
				List<string> lst2 = new List<string>() { StringTable.Strings2.Get(10154) };
				videoUrlsList = new List<string>(m_str.Split(lst2.ToArray(), StringSplitOptions.RemoveEmptyEntries));
			}
			Log.Debug(StringTable.Strings2.Get(10160) + fullHtmlText.Length.ToString());
			// This search runs on the text as it may have been replaced above.
			int firstPlaylistLinkPos = fullHtmlText.IndexOf(m_sStrToSearchForVideo);
			// When the search string ends the text, the list is capped at 10. For example, 15 URLs
			// become the first 10.
			if (firstPlaylistLinkPos >= 0 && fullHtmlText.Length <= firstPlaylistLinkPos + m_sStrToSearchForVideo.Length + 3 && videoUrlsList.Count > 10)
			{
				videoUrlsList.RemoveRange(10, videoUrlsList.Count - 10);
			}
			// With the ParseDMPlaylists preference off, only the first URL is kept.
			if (firstPlaylistLinkPos >= 0 && !GetProvider().GetBool(PrefNames.ParseDMPlaylists.ToString()) && videoUrlsList.Count > 1)
			{
				videoUrlsList.RemoveRange(1, videoUrlsList.Count - 1);
			}
			// The reversal follows the trimming, so 10 kept URLs come back with the 10th first.
			if (firstPlaylistLinkPos >= 0 && videoUrlsList.Count > 1)
			{
				videoUrlsList.Reverse();
			}
			return videoUrlsList;
		}

		/// <summary>
		/// Builds an item with fresh info in UserData and state Opening. It is not added to any
		/// list here.
		/// </summary>
		private DliItem CreateDownloadItem(string url)
		{
			if (Log.IsDebugEnabled)
			{
				Log.Debug(StringTable.Strings2.Get(10234));
			}

			DliItem curItem = new DliItem(url);

			DliItemInfo newItemInfo = new DliItemInfo();
			curItem.UserData = newItemInfo;

			curItem.State = DliItem.ItemState.Opening;

			return curItem;
		}

		/// <summary>
		/// The timer stops itself, so each start fires once. The URL comes from pollTimer.Tag, not
		/// from sender.
		/// </summary>
		void OnQueueUrlTimerTick(object sender, EventArgs e)
		{
			string str;

			(sender as Timer).Stop();
			pleaseWaitForm.CloseForm();

			str = pollTimer.Tag as string;
			if (!string.IsNullOrEmpty(str))
			{
				QueueUrls(str, true, false, false, false);
			}
		}

		void RestoreWindow()
		{
			// The window leaves the minimized state before Activate, so the dialog appears over a
			// visible window.
			if (WindowState == FormWindowState.Minimized)
			{
				WindowState = FormWindowState.Normal;
			}
			Activate();
		}

		bool AskPasteVideoAsPlaylist(string strUrl)
		{
			bool dontShowCheckedInAppForm;
			DialogResult dialogResult;
			{
				CheckedMessageBox msgBox = new CheckedMessageBox(this);
				dontShowCheckedInAppForm = false;
				RestoreWindow();
				dialogResult = msgBox.Show(Str("kvcycvizcj"), Str("kbtaxawpft"), Str("xehmejcdud"), ref dontShowCheckedInAppForm);
			}

			// Yes is stored as the paste preference, and the checkbox is stored inverted as the
			// ask preference.
			GetProvider().Set(PrefNames.PasteVideoAsPlaylist.ToString(), dialogResult == DialogResult.Yes);
			GetProvider().Set(PrefNames.AskToPastePlaylist.ToString(), !dontShowCheckedInAppForm);

			// The result is read back from the provider rather than taken from the dialog result.
			return GetProvider().GetBool(PrefNames.PasteVideoAsPlaylist.ToString());
		}

		void AskPasteAddedUrls(string strAddedLinksList, string strNewVersionChangeLogUrl)
		{
			bool dontShowCheckedInAppForm;
			string fullStr;
			DialogResult dialogResult;

			// With asking disabled, PasteAddedUrls keeps its previous value.
			if (!GetProvider().GetBool(PrefNames.AskToPasteAddedUrls.ToString()))
			{
				return;
			}

			CheckedMessageBox msgBox = new CheckedMessageBox(this);
			dontShowCheckedInAppForm = false;
			fullStr = "";

			// The two formats differ only in whether the change log URL is placed before the links
			// list.
			if (string.IsNullOrEmpty(strNewVersionChangeLogUrl))
			{
				fullStr = string.Format(StringTable.Strings2.Get(10274), Application.ProductName, strAddedLinksList,
					SaveButtonText, SkipAskRelatedSetting);
			}
			else
			{
				fullStr = string.Format(StringTable.Strings2.Get(10312), Application.ProductName, strNewVersionChangeLogUrl, strAddedLinksList,
					SaveButtonText, SkipAskRelatedSetting);
			}

			RestoreWindow();
			dialogResult = msgBox.Show(Str("kvcycvizcj"), fullStr, Str("xehmejcdud"), ref dontShowCheckedInAppForm);

			GetProvider().Set(PrefNames.PasteAddedUrls.ToString(), dialogResult == DialogResult.Yes);
			GetProvider().Set(PrefNames.AskToPasteAddedUrls.ToString(), !dontShowCheckedInAppForm);
		}
	}
}
