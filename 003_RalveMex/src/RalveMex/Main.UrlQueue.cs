/*
 * Turns pasted text into download list items. QueueUrls first writes the playlist video cap, the
 * last preset index and the 3D-format option into dlhpr. It then splits the text into URLs and,
 * for each one, checks its shape, optionally asks about duplicates, creates an item and lets
 * dlhpr.addJob_raw classify and normalize it. From the returned type and subtype, the item is
 * failed, handed to the detect helper as a single video, or normalized and handed to the playlist
 * parser; pages with embedded links are resolved and queued again recursively. All list changes
 * run under syncRoot2 with the view's item-count refresh suspended.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections; // IEnumerator
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Controls;
using AlnoZa.DialogForms;
using AlnoZa.Resources;
using AlnoZa.Utils;
using AlnoZa.VideoUtils;
using AlnoZa.YouTubeResources;

using TagAdapter;

#endregion

namespace RalveMex
{
	public partial class Main : DvsMain
	{
		/// <summary>
		/// Playlist video cap used instead of the stored preference whenever m_bActivated is false.
		/// </summary>
		private const int
			MAX_VIDEO_COUNT_FOR_PLAYLIST_DEFAULT = 20;

		/// <summary>
		/// URL type from addJob_raw for a page whose embedded links must be parsed into a playlist
		/// URL before queueing.
		/// </summary>
		private const int
			URLTYPE_PAGE_WITH_EMBEDDED_LINKS = 8192;

		/// <summary>
		/// URL type from addJob_raw that starts the cookie prompt loop further down.
		/// </summary>
		private const int
			URLTYPE_SIGN_IN_REQUIRED = -7;

		/// <summary>
		/// Returns true for three program IDs outright, for two others only when at least one
		/// preset exists, and false for any other ID.
		/// </summary>
		private bool IsProgramSupported()
		{
			int
				nPresetCount;

			nPresetCount = GetPresetCount(presetCollection.Presets);
			switch (Programs.GetProgramID(Id))
			{
				case Programs.ID.FreeYouTubeToiPhoneConverter:
				case Programs.ID.FreeYouTubeToiPodConverter:
				case Programs.ID.FreeYouTubeToMP3ConverterClassic:
					return true;
				case Programs.ID.FreeDailymotionDownload:
				case Programs.ID.FreeYTVDownloaderClassic:
					return nPresetCount > 0;
				default:
					return false;
			}
		}

		/// <summary>
		/// Shows the generic no-valid-URLs message with one OK button and returns the dialog
		/// result; the argument is not used in the text.
		/// </summary>
		private DialogResult ShowInfoMessage(string
			strBrokenUrl)
		{
			string
				strMessage;

			strMessage = GetNoValidUrlsMessage();
			return MessageBoxEx.Show(this, strMessage, GetConfirmText(),
				MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
		}

		/// <summary>
		/// bQuiet suppresses the final no-valid-URL message, bAsVideo forces single-video handling,
		/// bCheckDuplicate turns on ConfirmAddUrl, bPending also records new items in pendingItems,
		/// and bAppend adds at the end instead of inserting. Null or empty text returns before any
		/// setting is written.
		/// </summary>
		private void QueueUrls(string
			strText, bool
			bQuiet, bool
			bAsVideo = false, bool
			bCheckDuplicate = true, bool bPending = false, bool
			bAppend = false)
		{
			int
				nMaxVideos;

			bool
				bShow3DFormats;

			IList<string> listUrls;

			if (DvsMain.Log.IsDebugEnabled)
				DvsMain.Log.Debug("Parsing input url/urls");

			if (string.IsNullOrEmpty(strText))
				return;

			// The cap goes to dlhpr as a string before any URL is parsed, so every addJob_raw call
			// below sees it.
			nMaxVideos = GetProvider().getInt(Main.PreferenceKeys.MaxVideoCountForPlaylist.ToString());
			if (!m_bActivated)
				nMaxVideos = MAX_VIDEO_COUNT_FOR_PLAYLIST_DEFAULT;

			dlhpr.setProperty(dlhpr.s_pszConfig_videoCountLimitForPlaylists, nMaxVideos.ToString());

			// Runs once; it copies the last preset index into dlhpr under its instagramType key.
			do
			{

				//Append selected preset index
				string
					strKey;

				int
					nPreset;

				strKey = dlhpr.s_pszConfig_instagramType;
				nPreset = GetProvider().getInt(Defs.PN.LastPresetIndex.ToString());
				dlhpr.setProperty(strKey, nPreset.ToString());
			} while (false);

			bShow3DFormats = GetProvider().Get(Main.PreferenceKeys.Show3DFormats.ToString(), false);
			dlhpr.setProperty(dlhpr.s_pszConfig_optionsShow3DFormats, bShow3DFormats ? "1" : "0");

			listUrls = ParseUrlsFromText(strText);

			if (null == listUrls)
				return;

			lock (syncRoot2)
			{
				downloadView.RefreshUpdateOnItemCountChanged = false;
				DliItem lastJusAdded = null;
				bool isFirstIter = true;
				bool wasErrorThatShoudShortHand = false;
				for (int
					i = 0; i < listUrls.Count; ++i)
				{
					string
						strUrl;

					strUrl = listUrls[i];

					// A failing URL is reported cut to 70 characters plus "...", so a
					// 100-character URL shows its first 70; no item is created for it.
					if (!CheckNativeState(strUrl))
					{
						string
							strShortUrl = strUrl.Substring(0, Math.Min(strUrl.Length, 70));

						if (strShortUrl.Length != strUrl.Length)
							strShortUrl = strShortUrl + "...";

						ShowMessageBox(
							string.Format("{0}\n{1}\n{2}", strShortUrl, GetTooManyVideosMessage(), GetChooseVideosMessage()),
							GetInformationText(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}
					else if (!IsBatchUrl(strUrl))
					{
						// Only remembered here; it matters at the end, and only if no URL got
						// through.
						wasErrorThatShoudShortHand = true;
					}
					else if (!bCheckDuplicate || ConfirmAddUrl(strUrl))
					{
						// If item creation throws, the view is refreshed, the message shown and
						// the loop moves to the next URL.
						DliItem Job = null;
						try
						{
							Job = CreateItem(strUrl);

							if (!bAppend)
							{
								downloadView.Items.Insert(Job);
							}
							else
							{
								downloadView.Items.Add(Job);
							}

							if (bPending)
								pendingItems.Add(Job);
						}
						catch (Exception ex)
						{
							downloadView.Refresh();
							ShowMessage(ex.Message);
							continue;
						}


						uint
							bufSize = 4000;

						StringBuilder
							sbNormalized = new StringBuilder((int) bufSize);

						int
							nType = 0;

						uint
							Subtype = 0;

						DliItemInfo
							pItemInfo = Job.UserData as DliItemInfo;

						uint
							nId = 0;

						int
							err;

						// Fills sbNormalized (up to 4000 characters) with the normalized URL and
						// returns type, subtype and id through the ref arguments.
						err = dlhpr.addJob_raw(Job.Url, sbNormalized, bufSize, ref nType, ref Subtype, ref nId);

						if (err != 0)
						{
							DvsMain.Log.Info(
								"detect_url_type() fail, to urlType is " +
								nType + " , to subType is " + Subtype);

							// Only error 100014 gets one retry with the same arguments.
							const int errCnantFindContent = 100014;

							if (err == errCnantFindContent)
							{
								err = dlhpr.addJob_raw(Job.Url, sbNormalized, bufSize, ref nType, ref Subtype, ref nId);
								if (err != 0)
									DvsMain.Log.Error("silent addJob_raw when err is: " + err);
							}

							if (DvsMain.Log != null)
							{
								// A remaining error fails the item and ends the whole call, so
								// URLs later in the text are not queued; the item-count refresh is
								// turned back on first.
								if (err != 0)
								{
									DvsMain.Log.Error("addJob_raw fail with err=" + err);

									pItemInfo.LastError = (uint) err;
									pItemInfo.DownloadSpeed = 0.0d;
									SetNativeProperty(Job, pItemInfo.LastError, GetDownloadingErrorMessage());
									Job.State = DliItem.ItemState.Failed;

									downloadView.RefreshUpdateOnItemCountChanged = true;
									downloadView.Refresh(true);
									UpdateControlsState();
									return;
								}
							}
						}

						string
							strWithEmbeddedLinks = sbNormalized.ToString();


						sbNormalized = new StringBuilder((int) bufSize);
						if (nType == URLTYPE_PAGE_WITH_EMBEDDED_LINKS)
						{
							Cursor = Cursors.WaitCursor;
							// The item for the page is removed either way; an empty result counts
							// like a badly shaped URL.
							dlhpr.parsePageWithEmbeddedLinks(strWithEmbeddedLinks, sbNormalized, bufSize);
							Cursor = Cursors.Default;

							string
								strPlaylistUrl = sbNormalized.ToString();
							RemoveItem(Job, false);
							if (string.IsNullOrEmpty(strPlaylistUrl))
							{
								wasErrorThatShoudShortHand = true;
								continue;
							}

							// The page URL is swapped for the playlist URL it yields, which is
							// queued quietly and appended. The loop then goes on with the pasted
							// URLs after this one.
							QueueUrls(strPlaylistUrl, true, false, true, false, true);
							continue;
						}

						Job.Url = strWithEmbeddedLinks;
						lastJusAdded = Job;
						Cursor = Cursors.WaitCursor;

						// Repeats only while the type asks for sign-in, cookies are off in the
						// registry and the user answers Yes; SetUseCookies then writes 1, so the
						// next pass reads it back and leaves.
						while (true)
						{
							if (cookiesUpdated)
							{
								cookiesUpdated = false;
							}

							if (URLTYPE_SIGN_IN_REQUIRED != nType)
								break;

							bool
								bUseCookies;

							bUseCookies = Regedit.ReadInt(false, Programs.GetRegKey(Programs.ID.FreeStudio),
								Defs.CommonPN.UseCookies.ToString(), 1) != 0;
							if (bUseCookies)
								break;

							DialogResult
								dlgresSignInStatus;

							dlgresSignInStatus = ShowMessageBox(
								ComposeText(GetUseCookiesNotice(), "SIGN_IN_TEXT_1", "SIGN_IN_TEXT_2"),
								GetInformationText(), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);

							if (dlgresSignInStatus != DialogResult.Yes)
								break;
							SetUseCookies(true);
							Thread.Sleep(1500);
						}

						Cursor = Cursors.Default;
						pItemInfo.OriginalUrl = Job.Url;
						pItemInfo.UrlType = nType;
						pItemInfo.Id = nId;
						if (!string.IsNullOrEmpty(strWithEmbeddedLinks) &&
						    !string.Equals(strWithEmbeddedLinks, Job.Url))
						{
							Job.Url = strWithEmbeddedLinks;
							DvsMain.Log.Info("Job.Url is: " + Job.Url);
						}

						// Types -1 to -3 fail the item; an existing error message is kept,
						// otherwise ConvertNativeUInt supplies one, falling back to
						// GetNoVideoMessage.
						if (-3 == nType ||
						    -2 == nType ||
						    -1 == nType)
						{
							pItemInfo.LastError = VssErrCodes.GetVideoInfoFailed;
							if (string.IsNullOrEmpty(pItemInfo.LastErrorMessage))
							{
								string
									strErrorMessage = ConvertNativeUInt(pItemInfo.LastError);

								if (string.IsNullOrEmpty(strErrorMessage))
									strErrorMessage = GetNoVideoMessage();

								pItemInfo.LastErrorMessage = strErrorMessage;
							}

							SetNativeProperty(Job, pItemInfo.LastError, GetUrlNotSupportedMessage());
							Job.State = DliItem.ItemState.Failed;
						}
						else
						{
							bool
								bFormatsVideo;

							// bAsVideo forces video. Otherwise a supported type with subtype 1 may
							// prompt, then PasteVideoAsPlaylist decides (true gives playlist); any
							// other supported type is a playlist and an unsupported one a video.
							bFormatsVideo = bAsVideo;
							if (!bFormatsVideo)
							{
								bool
									bPlaylistUrl;

								bPlaylistUrl = IsUrlSupported((AlnoZa.dlhpr_extern.UrlType) pItemInfo.UrlType);
								if (bPlaylistUrl && 1 == Subtype)
								{
									bool
										bAsk;

									bAsk = GetProvider().getBool(Main.PreferenceKeys.AskToPastePlaylist.ToString());
									DvsMain.Log.Debug("ASK TO PASTE PATLLIST: " + bAsk);

									if (GetProvider().getBool(Main.PreferenceKeys.AskToPastePlaylist.ToString()))
										AskPasteAsPlaylist(Job.Url);

									bFormatsVideo = !GetProvider().getBool(Main.PreferenceKeys.PasteVideoAsPlaylist.ToString());
								}
								else
								{
									bFormatsVideo = !bPlaylistUrl;
								}
							}

							if (bFormatsVideo)
							{
								Job.Kind = DliItem.ItemKind.Video;
								CreateDetectHelper()
									.AddTask(Job, VideoDownloadHelper.Mode.Detect, 0);
							}
							else
							{
								bufSize = 4000;
								sbNormalized = new StringBuilder((int) bufSize);

								//Try normalizing, this time working on main thread
								int
									type = nType;

								int
									subtype = (int) Subtype;

								// normalizePlaylistUrl returns 0 on success and then replaces URL,
								// type and subtype; on failure the first subtype is kept.
								// OriginalUrlSubtype always stores the value from addJob_raw.
								if (
									0
									==
									dlhpr.normalizePlaylistUrl(nId, Job.Url, ref type, ref subtype, sbNormalized, bufSize)
								)
								{
									Job.Url = sbNormalized.ToString();
									pItemInfo.UrlType = type;
									pItemInfo.UrlSubtype = subtype;
								}
								else
								{
									pItemInfo.UrlSubtype = (int) Subtype;
								}

								pItemInfo.OriginalUrlSubtype = (int) Subtype;
								Job.Kind = DliItem.ItemKind.Playlist;
								Job.State = DliItem.ItemState.Opening;
								GetPlaylistParser().AddTask(pItemInfo.Id, Job.Url, pItemInfo.UrlType,
									subtype);
							}
						}

						// Cleared once any URL gets this far, failed types included, which later
						// suppresses the no-valid-URL message.
						isFirstIter = false;

						sbNormalized.Length = 0;
						sbNormalized.Capacity = 0;
						sbNormalized = null;

						// With a log present, controls are refreshed and the queue worker started
						// after each item; otherwise the window closes.
						if (DvsMain.Log != null)
						{
							UpdateControlsState();
							StartQueueWorker();
						}
						else
						{
							Close();
						}
					}
				}

				GC.Collect();
				// That early return skips scrolling to the top and selecting the last added item.
				if (isFirstIter)
				{
					if (wasErrorThatShoudShortHand && !bQuiet)
					{
						downloadView.RefreshUpdateOnItemCountChanged = true;
						ShowInfoMessage("");
						return;
					}
				}

				downloadView.RefreshUpdateOnItemCountChanged = true;
				downloadView.Position = 0.0f;
				downloadView.Refresh(true);


				if (lastJusAdded != null)
				{
					downloadView.SelectItem(lastJusAdded);
					downloadView.Refresh(true);
				}

				if (DvsMain.Log != null)
				{
					DvsMain.Log.Debug("End parsing urls");
				}
			}
		}

		private string GetUrlFileName(string
			strUrl)
		{
			return string.Format("{0}", strUrl.Substring(strUrl.LastIndexOf('/') + 1));
		}

		private bool IsBatchUrl(string
			strUrl)
		{
			int
				nNewLinePos;

			// Returns true only for at least 5 characters, with a scheme separator "://" at index 3
			// or later and text after it. For example, "ftp://a" has its separator at 3, and
			// 7 - 3 = 4, so it passes.
			if (strUrl.Length < 5)
				return false;
			nNewLinePos = strUrl.IndexOf("://");
			if (nNewLinePos < 3)
				return false;

			// The remaining length counts "://" itself, so 4 or more means at least one character
			// after it.
			return strUrl.Length - nNewLinePos >= 4;
		}

		/// <summary>
		/// Exact, case-sensitive match against every view item; matches already in downloadQueue
		/// are skipped. The first other match prompts, then PasteAddedUrls decides; no match
		/// returns true.
		/// </summary>
		private bool ConfirmAddUrl(string
			strUrl)
		{

			IEnumerator e2 = null;

			if (DvsMain.Log.IsDebugEnabled)
			{
				Log.Debug("Checking url on duplicate...");
			}

			e2 = downloadView.Items.GetEnumerator();

			try
			{
				while (e2.MoveNext())
				{
					var item = (DliItem) e2.Current;

					if (!string.Equals(strUrl, item.Url))
						continue;

					if (downloadQueue.Items.IndexOf(item) >= 0)
						continue;

					PromptPasteAddedUrls(strUrl, item.Title);
					return GetProvider().getBool(Main.PreferenceKeys.PasteAddedUrls.ToString());
				}
			}
			finally
			{
				// Disposes the enumerator the same way a foreach loop would.
				var disp = e2 as IDisposable;

				if (disp != null)
				{
					disp.Dispose();
				}
			}

			return true;

		}

		private void SetUseCookies(bool
			bAuthState)
		{
			Regedit.WriteValue(false, Programs.GetRegKey(Programs.ID.FreeStudio),
				Defs.CommonPN.UseCookies.ToString(), (bAuthState ? 1 : 0));
			// Lets the sign-in loop in QueueUrls see that the setting changed; the loop clears it
			// on each pass.
			cookiesUpdated = true;
		}

		/// <summary>
		/// Returns false with an empty list when splitting yields no parts; otherwise it returns
		/// true, with trimmed non-empty parts, possibly none.
		/// </summary>
		private bool TrySplitUrls(string
			strText, out IList<string> listUrls)
		{
			string[]
				arrParts;

			listUrls = new List<string>();
			arrParts = strText.Split(new string[] { "", "", "", "" }, StringSplitOptions.RemoveEmptyEntries);
			if (arrParts.Length <= 0)
				return false;

			foreach (string strPart in arrParts)
			{
				string
					strUrl = strPart.Trim();

				if (!string.IsNullOrEmpty(strUrl))
					listUrls.Add(strUrl);
			}

			return true;
		}
	}
}
