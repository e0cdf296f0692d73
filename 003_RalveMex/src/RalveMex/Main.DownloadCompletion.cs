/*
 * Finishes a media download on the UI thread. It finds the finished item, which is either a single
 * item or one sub-item of a multi-item. It records the download time, then either queues the file
 * for conversion with a computed output path or marks the item completed directly, fetching
 * subtitles and artwork. It updates finishedCount and m_bShowOfferScreen and writes test-log and
 * statistics reports. FetchSubtitles turns each caption URL into an SRT file next to the output,
 * and the two converter callbacks write back into the DliItemInfo passed to them as an object.
 */
using System;
using System.IO;
using System.Net;
using System.Media;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using AlnoZa.Utils;
using TestResult = AlnoZa.TroubleShooter.Defs.TestResult;
using System.Collections.Generic;
using RtmpDownloader;
using AlnoZa.SubscriptionMgr2;
using AlnoZa.AppFxApi;
using AlnoZa.AppFxApi.Interface2;
using AlnoZa.AppFx;
using AlnoZa.RockIdHelper;
using AlnoZa.AdsHelper;
using Newtonsoft.Json.Linq;

namespace RalveMex
{
	public partial class Main : DvsMain
	{
		#region VideoDownloadHelper

		/// <summary>
		/// Runs when VideoDownloadHelper reports completion; the byte counts only serve
		/// TryFindSubItem in locating which item finished.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DownloadingCompleted(ulong nTotalBytes, ulong nProcessedBytes)
		{
			DliItem OriginalDliItem, CurDliItem;
			DliItemInfo OriginalDliItemInfo, CurDliItemInfo, StatsDliItemInfo;
			string strOutputFileNameAfterConversion, strTempDownloadFileName;
			TestResult test;

			// A call from a worker thread re-invokes this method through InvokeOnControl with the
			// same arguments and returns, so everything below runs on the control's thread.
			if(InvokeRequired)
			{
				VideoDownloadHelper.OnCompletedEventHandler OnCompleted = new VideoDownloadHelper.OnCompletedEventHandler(DownloadingCompleted);

				InvokeOnControl(this, OnCompleted, new object[] { nTotalBytes, nProcessedBytes });
				return;
			}

			// Resolves the top-level item and, for a multi-item, the finished sub-item; if none is
			// found, nothing happens.
			if(!TryFindSubItem(nTotalBytes, nProcessedBytes, out OriginalDliItem, out CurDliItem))
				return;

			OriginalDliItemInfo = OriginalDliItem.UserData as DliItemInfo;

			if(OriginalDliItem.IsMultiItem && CurDliItem != null)
			{
				CurDliItemInfo = CurDliItem.UserData as DliItemInfo;

				// Elapsed ticks since StartDownloadTime; speed is zeroed because the item is no
				// longer transferring.
				CurDliItemInfo.DownloadTime = Utils.GetCurrentUtcTicks() - CurDliItemInfo.StartDownloadTime;
				CurDliItemInfo.DownloadSpeed = 0d;

				// For multi-items the counter rises before any branch, while single items only
				// count in their completion paths below.
				finishedCount++;

				if(StatsReady)
					ReportMediaItemDownloadedFlag(CurDliItem.Duration > LongDurationThreshold);

				// If skip-downloading is enabled and the converted file already exists, the
				// sub-item is completed as is; the early return also skips the test log and
				// statistics below.
				if(GetProvider().getBool(PreferenceKeys.SkipDownloading.ToString()) && File.Exists(CurDliItemInfo.OutputFileNameAfterConversion))
				{
					CurDliItem.State = DliItem.ItemState.Completed;
					StampDownloadDate(CurDliItem);
					m_bShowOfferScreen = true;
					return;
				}

				// When IsProgramSupported is true, completion is left to the converter; otherwise
				// the else branch completes the sub-item here.
				if(IsProgramSupported())
				{
					// The file name uses the preset extension, or an empty one without a preset,
					// plus the parent's IndexToAddToFileName; the folder is the item's
					// OutputFolder or else the global OutputFolder preference.
					strOutputFileNameAfterConversion = DownloadHelpers.DownloadUtilities.BuildFileName(GetProvider(), CurDliItem,
						(GetSelectedPreset() != null) ? GetSelectedPreset().Extension : "", OriginalDliItemInfo.IndexToAddToFileName, true);

					strTempDownloadFileName =
						(String.IsNullOrEmpty(OriginalDliItemInfo.OutputFolder) ? GetProvider().getString(Defs.PN.OutputFolder.ToString()) : OriginalDliItemInfo.OutputFolder);
					strOutputFileNameAfterConversion = Path.Combine(strTempDownloadFileName, strOutputFileNameAfterConversion);

					// Unless overwriting is allowed, an existing target gets an index appended,
					// and the result is passed through MakeCorrectPathLenght before being stored.
					if(!GetProvider().getBool(PreferenceKeys.OverrideExistingFiles.ToString()) && File.Exists(strOutputFileNameAfterConversion))
						strOutputFileNameAfterConversion = FileUtils.AppendIndexToFileName(strOutputFileNameAfterConversion);

					CurDliItemInfo.OutputFileNameAfterConversion = FileUtils.MakeCorrectPathLenght(strOutputFileNameAfterConversion);

					// The fourth argument is true only when a preset is selected and its
					// AudioFormat equals -2; the last argument is the inverse of the
					// ConversionAfterDownload preference.
					CreateConverter().addTask(CurDliItemInfo.OutputFileNameAfterDownloading, CurDliItemInfo.OutputFileNameAfterConversion, CurDliItemInfo,
						((GetSelectedPreset() != null) ? (GetSelectedPreset().AudioFormat == -2) : false),
						!GetProvider().getBool(PreferenceKeys.ConversionAfterDownload.ToString()));
				}
				else
				{
					WriteExtraDebugLog(CurDliItem);

					if(GetProvider().getBool(PreferenceKeys.DownloadSubtitles.ToString()))
						FetchSubtitles(CurDliItem);

					// State is set to Completed before the date stamp and artwork processing.
					CurDliItem.State = DliItem.ItemState.Completed;
					StampDownloadDate(CurDliItem);
					ProcessConversionArtwork(CurDliItem);

					m_bShowOfferScreen = true;

					WriteTestLog(CurDliItem, TestResult.DownloadingSuccess, true);
				}
			}
			else if(!OriginalDliItem.IsMultiItem)
			{
				OriginalDliItemInfo.DownloadTime = Utils.GetCurrentUtcTicks() - OriginalDliItemInfo.StartDownloadTime;
				OriginalDliItemInfo.DownloadSpeed = 0d;

				if(StatsReady)
					ReportMediaItemDownloadedFlag(OriginalDliItem.Duration > LongDurationThreshold);

				if(GetProvider().getBool(PreferenceKeys.SkipDownloading.ToString()) && File.Exists(OriginalDliItemInfo.OutputFileNameAfterConversion))
				{
					m_bShowOfferScreen = true;
					finishedCount++;

					OriginalDliItem.State = DliItem.ItemState.Completed;
					StampDownloadDate(OriginalDliItem);
					// Puts the completed item back into the queue view and restarts the queue
					// worker.
					AddNewCheckedItemToDl2View(OriginalDliItem);
					return;
				}

				// Items with UrlType 7600 or 7601 skip conversion even when it is supported, and
				// are completed in the else branch.
				if(IsProgramSupported() && OriginalDliItemInfo.UrlType != 7601 && OriginalDliItemInfo.UrlType != 7600)
				{
					strOutputFileNameAfterConversion = DownloadHelpers.DownloadUtilities.BuildFileName(GetProvider(), OriginalDliItem,
						(GetSelectedPreset() != null) ? GetSelectedPreset().Extension : "", -1, true);

					strTempDownloadFileName =
						(String.IsNullOrEmpty(OriginalDliItemInfo.OutputFolder) ? GetProvider().getString(Defs.PN.OutputFolder.ToString()) : OriginalDliItemInfo.OutputFolder);
					strOutputFileNameAfterConversion = Path.Combine(strTempDownloadFileName, strOutputFileNameAfterConversion);

					if(!GetProvider().getBool(PreferenceKeys.OverrideExistingFiles.ToString()) && File.Exists(strOutputFileNameAfterConversion))
						strOutputFileNameAfterConversion = FileUtils.AppendIndexToFileName(strOutputFileNameAfterConversion);

					OriginalDliItemInfo.OutputFileNameAfterConversion = FileUtils.MakeCorrectPathLenght(strOutputFileNameAfterConversion);

					CreateConverter().addTask(OriginalDliItemInfo.OutputFileNameAfterDownloading, OriginalDliItemInfo.OutputFileNameAfterConversion, OriginalDliItemInfo,
						((GetSelectedPreset() != null) ? (GetSelectedPreset().AudioFormat == -2) : false),
						!GetProvider().getBool(PreferenceKeys.ConversionAfterDownload.ToString()));
				}
				else
				{
					WriteExtraDebugLog(OriginalDliItem);

					if(GetProvider().getBool(PreferenceKeys.DownloadSubtitles.ToString()))
						FetchSubtitles(OriginalDliItem);

					m_bShowOfferScreen = true;
					finishedCount++;

					OriginalDliItem.State = DliItem.ItemState.Completed;
					StampDownloadDate(OriginalDliItem);
					ProcessConversionArtwork(OriginalDliItem);
					AddNewCheckedItemToDl2View(OriginalDliItem);
				}
			}

			// Without program support, the test result is written once per top-level item; for a
			// multi-item, this happens only when the finished sub-item is the last entry in
			// SubItems by position.
			if(!IsProgramSupported())
			{
				if(!OriginalDliItem.IsMultiItem || OriginalDliItemInfo.SubItems.IndexOf(CurDliItem) == OriginalDliItemInfo.SubItems.Count - 1)
				{
					test = OriginalDliItem.IsMultiItem ? TestResult.PlaylistCompleted : TestResult.DownloadCompleted;

					// When items must be removed after processing, a throwing RemoveItems turns
					// the logged result into a failure.
					if(CommandLineHelper.RemoveUrlAfterProcessing)
					{
						try
						{
							RemoveItems(new List<DliItem>() { OriginalDliItem });
							WriteTestLog(OriginalDliItem, test, true);
						}
						catch(Exception)
						{
							WriteTestLog(OriginalDliItem, test, false);
						}
					}
					else
						WriteTestLog(OriginalDliItem, test, true);
				}
			}

			// Multi-items report per sub-item, with size and URL when AdsReady is set and with
			// size only otherwise; single items report type and URL.
			if(!StatsReady)
				return;

			if(OriginalDliItem.IsMultiItem)
			{
				StatsDliItemInfo = CurDliItem.UserData as DliItemInfo;

				if(AdsReady)
					ReportMediaItemDownloadedWithSize(StatsDliItemInfo.UrlType, (long)StatsDliItemInfo.TotalSize, StatsDliItemInfo.OriginalUrl);
				else
					statistics_onMediaItemDownloaded(StatsDliItemInfo.UrlType, (long)StatsDliItemInfo.TotalSize);
			}
			else
				ReportMediaItemDownloadedWithUrl(OriginalDliItemInfo.UrlType, OriginalDliItemInfo.OriginalUrl);
		}

		/// <summary>
		/// Returns true when any checked sub-item is in a state other than Completed, Failed or
		/// Cancelled; it returns false for missing info or a null or empty list.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool IsThereAnyUncompletedItem(DliItem CurDliItem)
		{
			DliItemInfo DliInfo;

			DliInfo = CurDliItem.UserData as DliItemInfo;
			if(DliInfo == null)
				return false;

			if(DliInfo.CheckedSubItems == null)
				return false;
			else if(DliInfo.CheckedSubItems.Count == 0)
				return false;

			foreach(DliItem Item in DliInfo.CheckedSubItems)
			{
				if(Item.State == DliItem.ItemState.Completed)
					continue;
				else if(Item.State == DliItem.ItemState.Failed)
					continue;
				else if(Item.State == DliItem.ItemState.Cancelled)
					continue;
				else
					return true;
			}

			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddNewCheckedItemToDl2View(DliItem Item)
		{
			UpdateItemStatus(Item);
			AddItemToQueue(Item);
			UpdateDownloadButtons();

			if(playlistForm != null)
				playlistForm.DisableControls((Item.UserData as DliItemInfo).Id);

			// Items already completed are also added to queuedItems.
			if(Item.State == DliItem.ItemState.Completed)
				queuedItems.Add(Item);

			downloadView.Refresh(true);

			UpdateControls();
			StartQueueWorker();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FetchSubtitles(DliItem CurDliItem)
		{
			WebClient wc;
			string[] arrSubtitles;
			string strUrl;
			string strLang;
			string strTmpDLFileName, strTrgFileName;
			int i, nStart, nEnd;
			DliItemInfo CurDliItemInfo;

			CurDliItemInfo = CurDliItem.UserData as DliItemInfo;

			// No caption URLs means nothing to fetch.
			if(CurDliItemInfo.CcUrls == null)
				return;
			if(CurDliItemInfo.CcUrls.Length == 0)
				return;

			// Captions land beside the converted file if it exists, otherwise beside the
			// downloaded file, with the extension replaced by resource string 10808; every URL
			// reuses this same temporary path.
			strTmpDLFileName = File.Exists(CurDliItemInfo.OutputFileNameAfterConversion) ?
				CurDliItemInfo.OutputFileNameAfterConversion : CurDliItemInfo.OutputFileNameAfterDownloading;
			strTmpDLFileName = Path.ChangeExtension(strTmpDLFileName, App.Native.NativeInterop.GetResourceString(10808));

			arrSubtitles = CurDliItemInfo.CcUrls;

			for(i = 0; i < arrSubtitles.Length; i++)
			{
				strUrl = arrSubtitles[i];

				wc = new WebClient();
				if(GetWebProxy() != null)
					wc.Proxy = GetWebProxy();
				// Download errors are not caught here and end the loop, propagating to the caller.
				wc.DownloadFile(strUrl, strTmpDLFileName);

				strLang = "";

				try
				{
					// For "...lang=en&fmt=x", nStart is the index just past "lang=" and nEnd is
					// the next "&", giving "en"; with no "&" after it, nEnd is -1, Substring
					// throws, and strLang stays empty.
					nStart = strUrl.IndexOf("lang=") + 5;

					nEnd = strUrl.IndexOf("&", nStart);

					strLang = strUrl.Substring(nStart, nEnd - nStart);
				}
				catch(Exception _e)
				{
					Log.Debug("Subtitle url error extraction. URL:" + strUrl + App.Native.NativeInterop.GetResourceString(10942) + _e.ToString());
				}

				if(strLang != "")
					strLang = App.Native.NativeInterop.GetResourceString(10948) + strLang;

				// The target is the temporary base name plus the prefixed language and resource
				// suffix 10954, in the same folder; an existing name gets an index.
				strTrgFileName = Path.GetFileNameWithoutExtension(strTmpDLFileName) + strLang;
				strTrgFileName = strTrgFileName + App.Native.NativeInterop.GetResourceString(10954);
				strTrgFileName = Path.Combine(Path.GetDirectoryName(strTmpDLFileName), strTrgFileName);

				if(File.Exists(strTrgFileName))
					strTrgFileName = FileUtils.AppendIndexToFileName(strTrgFileName);

				Google2SRTConverter.SaveToSrt(strTmpDLFileName, strTrgFileName);

				// The temporary caption file is removed after conversion; a failed delete is only
				// logged.
				try
				{
					File.Delete(strTmpDLFileName);
				}
				catch(Exception _e)
				{
					Log.Debug(App.Native.NativeInterop.GetResourceString(10966) + _e.ToString());
				}
			}
		}

		/// <summary>
		/// The object is cast to DliItemInfo and the name is stored without a null check.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetOutputFileNameAfterConversion(object item, string sFileName)
		{
			var dliInfo = item as DliItemInfo;

			dliInfo.OutputFileNameAfterConversion = sFileName;
		}

		/// <summary>
		/// Stamps a DliItemInfo with nTime as ConversionId and the current UTC ticks as
		/// StartConversionTime; other objects are ignored.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnConversionCompleted(ulong nTime, object item)
		{
			DliItemInfo item2;

			item2 = item as DliItemInfo;

			if(item2 != null)
			{
				item2.ConversionId = nTime;
				item2.StartConversionTime = Utils.GetCurrentUtcTicks();
			}
		}

		#endregion
	}
}
