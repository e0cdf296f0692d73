/*
 * Handles the main window's events and the statistics reporting that goes with them. Form load
 * starts a background update check, link clicks and drops feed URLs and paths into the app, and
 * resizes re-lay out the web banner above the bottom label. Ready flags are shared across threads
 * under the syncRoot lock. Each Report method first checks IsStatManagerReady, so
 * InitializeStatManager and setting StatsReady must come first or reports are dropped silently.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;
using App.Native;
using DownloadHelpers;
using AlnoZa.AppFx;
using AlnoZa.Controls;
using AlnoZa.DialogForms;
using AlnoZa.SlibPinv;
using AlnoZa.Utils;
using AlnoZa.Utils.AdsHelper;

namespace RalveMex
{
	/// <summary>
	/// The main form window of the project.
	/// </summary>
	public partial class Main : DvsMain
	{
		#region Events

		private void OnFormLoad2(object sender, EventArgs e)
		{
			// A check still running from an earlier load is left alone rather than started twice.
			// This assumes workerThread already holds a Thread object.
			if (workerThread.IsAlive)
			{
				return;
			}
			workerThread = new Thread(new ParameterizedThreadStart(CheckForUpdate));
			// Passing true as the thread argument tells CheckForUpdate that this run comes from
			// startup.
			workerThread.Start(true);
		}

		private void OnLinkLabelClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			string websiteUrl;
			// One program ID opens its own target and returns at once. Every other ID falls
			// through to the shared website string below.
			switch (Programs.GetProgramID(Id))
			{
				case Programs.ID.FreeDailymotionDownload:
					if (NetUtils.OpenUrlInBrowser(DownloadUtilities.ArchiveFileExtension) != 0)
					{
						Log.Error(NativeInterop.GetResourceString(25976) + DownloadUtilities.ArchiveFileExtension + NativeInterop.GetResourceString(26018));
					}
					return;
				default:
					websiteUrl = NativeInterop.GetResourceString(26046);
					break;
			}
			// A non-zero result from OpenUrlInBrowser is treated as failure and only logged, so
			// the click never throws to the user.
			if (NetUtils.OpenUrlInBrowser(websiteUrl) != 0)
			{
				Log.Error(NativeInterop.GetResourceString(26130) + websiteUrl + NativeInterop.GetResourceString(26172));
			}
		}
		
		private IList<MediaFormatHelper.PopularListItem> GetPopularItems()
		{
			IList<MediaFormatHelper.PopularListItem> list = new List<MediaFormatHelper.PopularListItem>();
			// Separators and items without a Tag are skipped. Each remaining Tag is cast with
			// 'as'.
			foreach (ToolStripItem item in popularMenuItem.DropDownItems)
			{
				if (!(item is ToolStripSeparator) && (item.Tag != null)) 
				{
					list.Add(item.Tag as MediaFormatHelper.PopularListItem);
				}
			}
			return list;
		}
		
		private void RefreshPopularList()
		{
			// The list form may be closed or disposed, so it is refreshed only while it is still
			// usable.
			if (IsControlUsable(popularListForm))
			{
				popularListForm.UpdatePopularList(BuildPopularList());
			}
		}
		
		#region Drag and Drop

		private void HandleDragDrop(object sender, DragEventArgs e)
		{
			// A file drop takes priority. Each dropped path goes through ProcessInputPath one at a
			// time. When no file list is present, the dragged data is taken as text and queued as
			// URLs.
			string[] s = (string[]) e.Data.GetData(DataFormats.FileDrop);
			if (s != null)
			{
				foreach (string t in s)
				{
					ProcessInputPath(t, true, false);
				}
			}
			else
			{
				string t = (string) e.Data.GetData(DataFormats.Text);
				QueueUrls(t, false, false, true, false, false);
			}
		}

		#endregion

		#region StartupControl
		private void OnStartupMouseMove(object sender, MouseEventArgs e)
		{
			// Mouse moves can arrive before the startup control exists or after it is disposed.
			// Both cases are ignored.
			if (startupControl == null || !IsControlUsable(startupControl))
			{
				return;
			}
			startupControl.OnMouseMove();
		}
		#endregion
		#endregion

		#region Private methods
		private void UpdateBannerLayout(bool retryAfter = false, bool fullRetry = false)
		{
			int originalWebbannerHeight;
			CommonAdsUrl url;
			string sRetrCod;
			int retrieveResult;

			if (webBanner == null || !IsControlUsable(webBanner))
			{
				return;
			}
			Log.Debug(NativeInterop.GetResourceString(26200));
			// The banner and the download view share one vertical strip. Their combined height is
			// saved so the view can take back whatever the banner does not use. For example, 400 +
			// 90 = 490, and a new 60 px banner leaves the view 430.
			originalWebbannerHeight = downloadView.Height + webBanner.Height;

			// Consecutive retries are counted. Any call that is not a retry resets the count.
			if (retryAfter)
			{
				retryCount++;
			}
			else
			{
				retryCount = 0;
			}
			sRetrCod = "";

			// Once the count passes 3, for example on the fourth retry in a row, the white-list
			// link is used and the count starts over.
			if (retryAfter && retryCount > 3)
			{
				url = (CommonAdsUrl)GetRandomWhiteListLink();
				retryCount = 0;
				retrieveResult = webBanner.UpdateBanner(url, out sRetrCod, false);
			}
			else
			{
				object link;
				if (fullRetry)
				{
					link = GetRandomDvsLink();
				}
				else
				{
					link = GetRandomBannerLink();
				}
				url = (CommonAdsUrl)link;
				// With no link available, the same failure path is used as a failed download, with
				// a resource message in place of a retrieval code.
				if (url == null)
				{
					retrieveResult = -1;
					sRetrCod = NativeInterop.GetResourceString(26242);
				}
				else
				{
					retrieveResult = webBanner.UpdateBanner(url, out sRetrCod, true);
				}
			}

			if (retrieveResult != 0)
			{
				Log.Error(NativeInterop.GetResourceString(26280) + sRetrCod);
				// A failed normal attempt is followed by one recursive attempt using a link from
				// GetRandomDvsLink. That call passes fullRetry = true, so it cannot recurse again.
				// It also re-runs the retry counting with the same retryAfter value.
				if (!fullRetry)
				{
					UpdateBannerLayout(retryAfter, true);
				}
			}

			// The banner is pinned just above the bottom label at its new height, and the download
			// view shrinks or grows to fill the rest.
			webBanner.Location = new Point(0, bottomLabel.Top - webBanner.Height);
			downloadView.Height = originalWebbannerHeight - webBanner.Height;
		}

		private void OnResizeLayout(object sender, EventArgs e)
		{
			// Every resize starts a fresh, non-retry banner update, so the retry count goes back
			// to zero.
			UpdateBannerLayout(false, false);
		}
		#endregion
		#region Window
		private void OnFormShown2(object sender, EventArgs e)
		{
			OnFormShownCore(sender, e);
		}
		private void OnMouseClickRestore(object sender, MouseEventArgs e)
		{
			// Only a left click restores the window. Show comes before the state change so a
			// hidden window is made visible before it is un-minimized.
			if (e.Button == MouseButtons.Left)
			{
				Show();
				WindowState = FormWindowState.Normal;
			}
		}
		#endregion
		#region Stat
		/// <summary>
		/// Read and written under syncRoot because the flag is set and read from more than one
		/// thread.
		/// </summary>
		private bool StatsReady
		{
			get
			{
				lock (syncRoot)
				{
					return statsReady;
				}
			}
			set
			{
				lock (syncRoot)
				{
					statsReady = value;
				}
			}
		}

		private bool AdsReady
		{
			get
			{
				lock (syncRoot)
				{
					return adsReady;
				}
			}
			set
			{
				lock (syncRoot)
				{
					adsReady = value;
				}
			}
		}

		/// <returns>True - success, False - fail</returns>
		private bool IsStatManagerReady()
		{
			// Both conditions must hold: the manager must have finished initializing, and
			// StatsReady must have been set separately.
			if (statManager != null && statManager.isInitialized())
			{
				if (StatsReady)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Initialize if there were never create/initialize.
		/// </summary>
		/// <returns>True - success, False - fail</returns>
		private bool InitializeStatManager()
		{
			bool result = false;
			try
			{
				// Safe to call repeatedly. The manager is created only once and initialized only
				// if it has not been already.
				if (statManager == null)
				{
					statManager = new StatMgr();
				}
				if (!statManager.isInitialized())
				{
					statManager.initialize();
				}
				// Reached only if construction and initialize() both completed without throwing.
				// Any exception is logged and false is returned instead.
				result = true;
			}
			catch (StatMgrException ex)
			{
				if (Log.IsErrorEnabled)
				{
					Log.Error(NativeInterop.GetResourceString(26348) + ex.SystemError.ToString() + NativeInterop.GetResourceString(26454) + ex.CustomError.ToString() + NativeInterop.GetResourceString(26460) + ex.ToString());
				}
			}
			catch (Exception ex)
			{
				if (Log.IsErrorEnabled)
				{
					Log.Error(NativeInterop.GetResourceString(26468) + ex.ToString());
				}
			}
			return result;
		}

		private void ReportAdsShowError(string error)
		{
			// Each Report method follows the same pattern: do nothing when statistics are not
			// ready, and log and swallow any exception so reporting never interrupts the UI.
			if (!IsStatManagerReady())
			{
				return;
			}
			try
			{
				statManager.onAdsShowError(error);
			}
			catch (StatMgrException ex)
			{
				if (Log.IsErrorEnabled)
				{
					Log.Error(NativeInterop.GetResourceString(26560) + ex.SystemError.ToString() + NativeInterop.GetResourceString(26666) + ex.CustomError.ToString() + NativeInterop.GetResourceString(26672) + ex.ToString());
				}
			}
			catch (Exception ex)
			{
				if (Log.IsErrorEnabled)
				{
					Log.Error(NativeInterop.GetResourceString(26680) + ex.ToString());
				}
			}
		}

		private void ReportSignatureError(IList<string> sSignErrData)
		{
			if (!IsStatManagerReady())
			{
				return;
			}
			try
			{
				// The manager expects exactly three parts. Any other count, including zero, is
				// joined into one string with a resource separator and sent as the third argument
				// with the first two left empty.
				if (sSignErrData.Count != 3)
				{
					Log.Debug(NativeInterop.GetResourceString(26772));
					string joined = "";
					foreach (string item in sSignErrData)
					{
						joined = joined + item + (sSignErrData.IndexOf(item) != sSignErrData.Count - 1 ? NativeInterop.GetResourceString(26870) : "");
					}
					statManager.onSignatureError("", "", joined);
				}
				else
				{
					statManager.onSignatureError(sSignErrData[0], sSignErrData[1], sSignErrData[2]);
				}
			}
			catch (StatMgrException ex)
			{
				if (Log.IsErrorEnabled)
				{
					Log.Error(NativeInterop.GetResourceString(26876) + ex.SystemError.ToString() + NativeInterop.GetResourceString(26990) + ex.CustomError.ToString() + NativeInterop.GetResourceString(26996) + ex.ToString());
				}
			}
			catch (Exception ex)
			{
				if (Log.IsErrorEnabled)
				{
					Log.Error(NativeInterop.GetResourceString(27004) + ex.ToString());
				}
			}
		}

		private void ReportMediaItemRequiresAuth()
		{
			if (!IsStatManagerReady())
			{
				return;
			}
			try
			{
				statManager.onMediaItemRequiresAuthAdded();
			}
			catch (StatMgrException ex)
			{
				if (Log.IsErrorEnabled)
				{
					Log.Error(NativeInterop.GetResourceString(27104) + ex.SystemError.ToString() + NativeInterop.GetResourceString(27240) + ex.CustomError.ToString() + NativeInterop.GetResourceString(27246) + ex.ToString());
				}
			}
			catch (Exception ex)
			{
				if (Log.IsErrorEnabled)
				{
					Log.Error(NativeInterop.GetResourceString(27254) + ex.ToString());
				}
			}
		}

		private void ReportMediaItemAdded(int itemType)
		{
			if (!IsStatManagerReady())
			{
				return;
			}
			try
			{
				statManager.onMediaItemAdded(itemType);
			}
			catch (StatMgrException ex)
			{
				if (Log.IsErrorEnabled)
				{
					Log.Error(NativeInterop.GetResourceString(27376) + ex.SystemError.ToString() + NativeInterop.GetResourceString(27504) + ex.CustomError.ToString() + NativeInterop.GetResourceString(27510) + ex.ToString());
				}
			}
			catch (Exception ex)
			{
				if (Log.IsErrorEnabled)
				{
					Log.Error(NativeInterop.GetResourceString(27518) + ex.ToString());
				}
			}
		}

		private void ReportMediaItemAddedDetailed(int itemType, long size)
		{
			if (!IsStatManagerReady())
			{
				return;
			}
			try
			{
				// This overload also passes the item size, unlike ReportMediaItemAdded, which
				// sends only the type.
				statManager.onMediaItemAdded(itemType, size);
			}
			catch (StatMgrException ex)
			{
				if (Log.IsErrorEnabled)
				{
					Log.Error(NativeInterop.GetResourceString(27632) + ex.SystemError.ToString() + NativeInterop.GetResourceString(27790) + ex.CustomError.ToString() + NativeInterop.GetResourceString(27796) + ex.ToString());
				}
			}
			catch (Exception ex)
			{
				if (Log.IsErrorEnabled)
				{
					Log.Error(NativeInterop.GetResourceString(27804) + ex.ToString());
				}
			}
		}
		#endregion Stat
	}
}
