/*
 * Handles a download item that failed in the main window. It looks up the item's shared info and
 * reacts to certain error codes: it can turn cookies on and queue the URL again, start polling for
 * a captcha, or report the URL. Otherwise it records an error message and marks the item failed.
 * The captcha path hides the content panels and shows a modal wait form centred over the download
 * view.
 */
using System; using AlnoZa.Utils;using AlnoZa.VideoUtils;using System.Xml; using System.Text;using System.IO; using System.Collections.Generic;using System.Globalization;using System.Reflection;using System.Collections;using System.ComponentModel;using System.Collections.Specialized;using System.Runtime.CompilerServices;using System.Diagnostics;using System.Text.RegularExpressions;using System.Windows.Forms;using TagAdapter.Comment; using TagAdapter.Elements;using TagAdapter;using AlnoZa.AppFx; using AlnoZa.Controls;using AlnoZa.Controls.Helpers;using AlnoZa.Controls.UserControls;using AlnoZa.DialogForms;using AlnoZa.Forms;using AlnoZa.Presets;using AlnoZa.Resources;using AlnoZa.SubscriptionMgr2.Job;using AlnoZa.SubscriptionMgr2.Tools;using AlnoZa.TroubleShooter.Functionality;using AlnoZa.Utils.SocialUtils;using YouTube2iPod.EmbeddedHandlers;using YouTube2iPod.Properties;using AlnoZa.AppFxApi;using AlnoZa.YouTubeResources;using AlnoZa.YouTubeResources.i18n;namespace RalveMex {
	public partial class Main : DvsMain {
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleItemError(ulong error, DliItem item)
		{
			DliItemInfo diinf;
			if (DownloadHelpers.SharedTables.TryGetItemInfo(item, out diinf)) {
				diinf.InfoDetectedSuccessfully = false;
				// Any nonzero value stored in the registry counts as cookies being enabled.
				bool bUseCookies = Regedit.ReadInt(false, Programs.GetRegKey(Programs.ID.Manager), Defs.CommonPN.UseCookies.ToString(), 1) != 0;
				if (diinf.LastError == VssErrCodes.AgeRestrictedContent || diinf.LastError == VssErrCodes.MustBeLoggedInToGetVideo) {
					if (!bUseCookies) {
						DialogResult r = DvsMessageBox.Show(this, YouTubeData.GetRalveMexIsUnableToDownload() + StringTable.Strings2.GetString(5208) + StringTable.Strings2.GetString(5216), DownloadMgrData.g_sCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
						if (r == DialogResult.Yes) {
							SetUseCookies(true);
							System.Threading.Thread.Sleep(1500);
							QueueUrls(item.Url, true, false, false, false);
							CancelExtract(error);
							// Returning early here skips UpdateItem and never sets the Failed
							// state, because the URL has been queued again.
							return;
						}
					}
				} else if (diinf.LastError == VssErrCodes.EnterVerificationCode) {
					// When cookies are off, they are enabled and the URL is retried without asking
					// the user. The captcha path is reached only once cookies are already on.
					if (!bUseCookies) {
						SetUseCookies(true);
						System.Threading.Thread.Sleep(1500);
						QueueUrls(item.Url, true, false, false, false);
						CancelExtract(error);
						return;
					}
					// The flag makes sure the captcha flow starts at most once for each item.
					if (!item.CaptchaDlgIsShown) {
						item.CaptchaDlgIsShown = true;
						if (IsCaptchaSupported()) {
							// The timer's Tag holds the URL that the polling will work on.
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
				// Falls back to the generic unknown-error text when no message exists for this
				// code.
				if (string.IsNullOrEmpty(s)) {
					s = YouTubeData.GetUnknownError();
				}
				// This path does not return, so the removed item still has its error recorded
				// below.
				if (item.IsMultiItem && item.Url.Contains(StringTable.Strings2.GetString(5222)) && diinf.UrlType != -5) {
					if (!bUseCookies) {
						SetUseCookies(true);
						System.Threading.Thread.Sleep(1500);
					}
					string url = item.Url;
					RemoveItem(item, false);
					QueueUrls(url, false, true, false, false);
				}
				diinf.LastErrorMessage = s;
			}
			// This runs whether or not the info lookup succeeded. The error code is copied onto
			// the item only when info exists.
			UpdateItem(item);
			if (diinf != null) {
				item.SetError(diinf.LastError, YouTubeData.GetUnknownError());
			}
			item.State = DliItem.ItemState.Failed;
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
				// Example: Top 100, view top 50, Height 600 with client height 570 (30 of frame),
				// view height 400 and wait height 100 give 100+50+30+150 = 330.
				int nTop = this.Top + downloadView.Top + (this.Height - this.ClientSize.Height) + (downloadView.Height - pleaseWaitForm.Height) / 2;
				int nLeft = this.Left + (downloadView.Width - pleaseWaitForm.Width) / 2;
				pleaseWaitForm.ShowModal(30000, new System.Drawing.Point(nLeft, nTop));
			}
		}
	}
}
