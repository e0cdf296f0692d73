using System; using AlnoZa.Utils;using AlnoZa.VideoUtils;using System.Xml; using System.Text;using System.IO; using System.Collections.Generic;using System.Globalization;using System.Reflection;using System.Collections;using System.ComponentModel;using System.Collections.Specialized;using System.Runtime.CompilerServices;using System.Diagnostics;using System.Text.RegularExpressions;using System.Windows.Forms;using TagAdapter.Comment; using TagAdapter.Elements;using TagAdapter;using AlnoZa.AppFx; using AlnoZa.Controls;using AlnoZa.Controls.Helpers;using AlnoZa.Controls.UserControls;using AlnoZa.DialogForms;using AlnoZa.Forms;using AlnoZa.Presets;using AlnoZa.Resources;using AlnoZa.SubscriptionMgr2.Job;using AlnoZa.SubscriptionMgr2.Tools;using AlnoZa.TroubleShooter.Functionality;using AlnoZa.Utils.SocialUtils;using YouTube2iPod.EmbeddedHandlers;using YouTube2iPod.Properties;using AlnoZa.AppFxApi;using AlnoZa.YouTubeResources;using AlnoZa.YouTubeResources.i18n;namespace RalveMex {
	public partial class Main : DvsMain {
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ProcessCompletedDownloads() {
			// Completion can be signalled from a download worker thread; re-post to the UI thread
			// so the view, dialogs and settings below are touched only there. BeginInvoke returns
			// at once, so this call does not wait for the work.
			if ((this.InvokeRequired)) {
				VoidDelegate dl = new VoidDelegate(ProcessCompletedDownloads);
				BeginInvoke(dl);
				return;
			}
			if ((Log.IsDebugEnabled)) {
				Log.Debug("[Main] Finish Queue");
			}
			Log.Debug("iTunesHelper.IsITtunesInstalled=" + iTunesHelper.IsITtunesInstalled.ToString());
			Log.Debug("CreateITunesPlaylist=" + GetProvider().GetBool(Defs.PN.CreateITunesPlaylist.ToString()));
			// Conversion may start while the download queue is finished, before the check below
			// that every item is done.
			if (GetDownloadQueue().IsFinished && CanStartConversion() && GetProvider().GetBool(PrefNames.ConversionAfterDownload.ToString()) && GetConversionQueue().IsQueuedTasks()) {
				GetConversionQueue().Start();
			}
			// Nothing below runs until every item has reached a final state, so an item still in
			// progress postpones sound, playlists, sleep and retries.
			if (!AreAllItemsFinished()) {
				return;
			}
			bool bCreateITunesPlaylist = iTunesHelper.IsITtunesInstalled && GetProvider().GetBool(Defs.PN.CreateITunesPlaylist.ToString());
			bool bNotify = true;
			// With the iTunes playlist option on, finished, failed and cancelled items are
			// collected into ProcessedItems, and the sound, completion form and M3U steps are
			// skipped.
			if (bCreateITunesPlaylist) {
				ShowItunesWarning();
				ProcessedItems.Clear();
				foreach (DliItem m in downloadView.Items) {
					if (m.State == DliItem.ItemState.Cancelled || m.State == DliItem.ItemState.Failed || m.State == DliItem.ItemState.Completed) {
						ProcessedItems.Add(m);
					}
				}
			} else {
				stopRequested = true;
				// buttonWasVisible is reset to false further down, so a second completion pass in
				// the same run does not notify again.
				if (buttonWasVisible) {
					PlayFinishSound(Functions.FinishSound.Success);
					if (GetProvider().GetBool(PrefNames.NonVisualAccessSupport.ToString())) {
						ShowDownloadCompleteForm();
					}
					if (GetProvider().GetBool(Defs.PN.CreateM3UPlaylist.ToString())) {
						SavePlaylist();
					}
				} else {
					bNotify = false;
				}
			}
			if (bNotify) {
				appExtender.DoAction(Defs.ACT.OnAllItemsComplete, this, GetCompletedFilePaths(), GetSelectedPreset(), null);
				string sOutputFolder = appExtender.Get(Defs.PN.OutputFolder) as string;
				if (!string.IsNullOrEmpty(sOutputFolder) && Directory.Exists(sOutputFolder)) {
					// Each item's output folder and both output file names are set to the folder
					// path itself. The cast assumes every item carries a DliItemInfo; a missing
					// one throws here.
					foreach (DliItem o in downloadView.Items) {
						DliItemInfo di = o.UserData as DliItemInfo;
						di.OutputFolder = sOutputFolder;
						di.OutputFileNameAfterConversion = sOutputFolder;
						di.OutputFileNameAfterDownloading = sOutputFolder;
					}
				}
				// Sleep and shutdown come after the extender has been told about the completed
				// files and folders.
				int nSleepResult = SysUtils.ActivateSystemSleep();
				Log.Debug(StringTable.Strings2.GetString(5144) + nSleepResult);
				HandleShutdownRequest();
				UpdateButtonsState();
			}
			buttonWasVisible = false;
			bool bHasCompleted = false;
			foreach (DliItem o in downloadView.Items) {
				if (o.State == DliItem.ItemState.Completed) {
					bHasCompleted = true;
				}
			}
			if (bHasCompleted) {
				GetBannerParamsAndShowBannerInThread(100);
			}
			if (GetProvider().GetBool(PrefNames.AutoRedownloadFailedVideos.ToString())) {
				// retryCount is decremented before it is tested. Starting from 3, failed items are
				// retried with the old value at 3, 2 and 1. When it reaches 0, the count resets to
				// 3 and no retry is made, so one queue gets at most three automatic retries.
				int nPreviousRetryCount = retryCount;
				retryCount = nPreviousRetryCount - 1;
				if (nPreviousRetryCount <= 0) {
					retryCount = 3;
				} else {
					RetryFailedDownloads(true);
				}
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowDownloadCompleteForm()
		{
			DownloadCompleteForm closedialog = new DownloadCompleteForm(this);
			closedialog.ShowModal(GetOutputFolder());
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleItemError(ulong error, DliItem item)
		{
			DliItemInfo diinf;
			if (DownloadHelpers.SharedTables.TryGetItemInfo(item, out diinf)) {
				diinf.InfoDetectedSuccessfully = false;
				bool bUseCookies = Regedit.ReadInt(false, Programs.GetRegKey(Programs.ID.Manager), Defs.CommonPN.UseCookies.ToString(), 1) != 0;
				// These error codes lead to a retry with cookies enabled, but only after the user
				// agrees. Code 3001 turns cookies on without asking.
				if (diinf.LastError == 3000u || diinf.LastError == 1001u) {
					if (!bUseCookies) {
						DialogResult r = DvsMessageBox.Show(this, YouTubeData.GetRalveMexIsUnableToDownload() + StringTable.Strings2.GetString(5208) + StringTable.Strings2.GetString(5216), DownloadMgrData.g_sCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
						if (r == DialogResult.Yes) {
							SetUseCookies(true);
							// The pause sits between the cookie setting being written and the URL
							// being queued again. CancelExtract then ends the failed attempt, and
							// the early return leaves the item unmarked as failed.
							System.Threading.Thread.Sleep(1500);
							QueueUrls(item.Url, true, false, false, false);
							CancelExtract(error);
							return;
						}
					}
				} else if (diinf.LastError == 3001u) {
					if (!bUseCookies) {
						SetUseCookies(true);
						System.Threading.Thread.Sleep(1500);
						QueueUrls(item.Url, true, false, false, false);
						CancelExtract(error);
						return;
					}
					// The captcha flow runs at most once per item. pollTimer takes the URL in its
					// Tag.
					if (!item.CaptchaDlgIsShown) {
						item.CaptchaDlgIsShown = true;
						if (IsCaptchaSupported()) {
							pollTimer.Tag = item.Url;
							pollTimer.Start();
							CancelExtract(error);
							ShowPleaseWaitForm();
						}
					}
				} else if (diinf.LastError == 103007u) {
					ReportUrlError(103007u, item.Url);
				}
				string s = GetErrorStringMessage(diinf.LastError);
				if (string.IsNullOrEmpty(s)) {
					s = YouTubeData.GetUnknownError();
				}
				if (item.IsMultiItem && item.Url.Contains(StringTable.Strings2.GetString(5222)) && diinf.UrlType != -5) {
					if (!bUseCookies) {
						SetUseCookies(true);
						System.Threading.Thread.Sleep(1500);
					}
					string url = item.Url;
					// The multi-item entry is removed and its URL queued again with different
					// flags. The error state is still applied to the removed item below.
					RemoveItem(item, false);
					QueueUrls(url, false, true, false, false);
				}
				diinf.LastErrorMessage = s;
			}
			UpdateItem(item);
			// diinf is null when the lookup failed, and then no error code is set, although the
			// item is still marked Failed.
			if (diinf != null) {
				item.SetError(diinf.LastError, YouTubeData.GetUnknownError());
			}
			item.State = DliItem.ItemState.Failed;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void StartWaitForSomeActions() {
			ShowPleaseWaitForm();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void FinishWaitForSomeActions()
		{
			if ((pleaseWaitForm != null)) {
				pleaseWaitForm.CloseForm();
			}
			System.Collections.Generic.List<string> lurlnormal = new System.Collections.Generic.List<string>();
			System.Collections.Generic.List<DliItem> ldli = new System.Collections.Generic.List<DliItem>();
			// After a proxy change, every failed item is removed and its URL queued again under
			// the new proxy. URLs are copied first so that removing items does not disturb the
			// loop.
			if ((m_bProxyIsChanged)) {
				foreach (DliItem oo in downloadView.Items) {
					if (oo.State == DliItem.ItemState.Failed) {
						lurlnormal.Add(oo.Url);
						ldli.Add(oo);
					}
				}
				RemoveItems(ldli);
				foreach (string s in lurlnormal) {
					QueueUrls(s, false, false, true, false);
				}
				m_bProxyIsChanged = false;
			}
			FinishIfProcessingHasBeenCanceled();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowPleaseWaitForm() {
			Log.Debug(StringTable.Strings2.GetString(5240));
			if ((pleaseWaitForm == null)) {
				pleaseWaitForm = new PleaseWaitForm(this);
			}
			if (!pleaseWaitForm.Visible) {
				contentPanel.Visible = false;
				premiumSubscription.Visible = false;
				// The form is centred over downloadView in screen coordinates. The title bar and
				// border height, Height minus ClientSize.Height, is added because downloadView.Top
				// is measured from the client area.
				int nTop = this.Top + downloadView.Top + (this.Height - this.ClientSize.Height) + (downloadView.Height - pleaseWaitForm.Height) / 2;
				int nLeft = this.Left + (downloadView.Width - pleaseWaitForm.Width) / 2;
				pleaseWaitForm.ShowModal(30000, new System.Drawing.Point(nLeft, nTop));
			}
		}
	}
}
