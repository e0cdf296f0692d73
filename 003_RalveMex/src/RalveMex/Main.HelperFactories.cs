/*
 * Lazily builds the form's media converter, the two download helpers and the playlist parser,
 * keeping each in a field and subscribing its event handlers once, the first time it is requested.
 * It also builds the web proxy from the stored proxy preferences. The converter's progress and
 * completion events come back into this form, are moved onto the UI thread, and are matched to a
 * list item by conversion token. Completion records timing, optionally fetches subtitles, deletes
 * the intermediate download unless originals are kept, and finishes the item or playlist.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows.Forms;

using App.Native;
using AlnoZa.AdsHelper;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Controls;
using AlnoZa.DialogForms;
using AlnoZa.TroubleShooter;
using AlnoZa.Utils;
using AlnoZa.VideoUtils;
using AlnoZa.RockIdHelper;
using AlnoZa.YouTubeResources;
using AdapterType = AlnoZa.AppFxApi.Defs.AdapterType;
using DeviceType = AlnoZa.AppFxApi.Defs.DeviceType;
using TestResult = AlnoZa.TroubleShooter.Defs.TestResult;
using TSDefs = AlnoZa.TroubleShooter.Defs;
using WebDefs = AlnoZa.Utils.WebDefs;
using AppFxApi = AlnoZa.AppFxApi;
using System.Runtime.CompilerServices;

namespace RalveMex
{
	public partial class Main : DvsMain
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private MediaConverter CreateConverter()
		{
			// Creation happens only while the field is null, so repeated calls return the same
			// instance and never subscribe the handlers twice.
			if (converter == null)
			{
				converter = new MediaConverter(Log);
				converter.progressEventHandler += OnConverterProgress;
				converter.conversionStartEventHandler += ConverterOnStart;
				converter.completedEventHandler += OnConverterCompleted;
				converter.errorEventHandler += HandleConvertError;
				converter.outputNameChanged += _converter_outputNameChanged;
				// convPriority is static and is read from preferences only when the converter is
				// first built, so later changes to that preference are not applied here.
				MediaConverter.convPriority = GetProvider().getInt(PreferenceKeys.ConversionPriority.ToString());

				converter.overrideExistingFiles = GetProvider().getBool(PreferenceKeys.OverrideExistingFiles.ToString());
			}

			return converter;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private VideoDownloadHelper CreateDetectHelper()
		{
			if (SecondaryHelper == null)
			{
				// The helper gets the selected preset's extension, or an empty string when no
				// preset is selected. This detection helper subscribes only to the detect,
				// playlist-detect and error events, not to progress or download events.
				SecondaryHelper = new VideoDownloadHelper(GetProvider(), GetSelectedPreset() != null ? GetSelectedPreset().Extension : "", Log);
				SecondaryHelper.detectCompletedEventHandler += OnDetectCompleted;
				SecondaryHelper.playlistDetectCompletedEventHandler += OnPlaylistCompleted;
				SecondaryHelper.errorEventHandler += HandleDownloadError;
			}
			return SecondaryHelper;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override WebProxy GetWebProxy()
		{
			string proxyAddress;
			int proxyPort;
			string proxyPassword, proxyUserName;
			NetUtils.ProxyConfiguration proxy;

			// The field is cleared first, so an empty address or an exception while building the
			// proxy leaves it null and null is returned.
			webProxy = null;
			proxyAddress = "";
			proxyPort = WebDefs.kDefaultProxyPort;
			proxyUserName = "";
			proxyPassword = "";

			// A missing UseProxy key defaults to 1, which is cast to the configuration enum. Any
			// value other than SystemProxy or ManualProxy leaves the address empty, so no proxy is
			// created.
			proxy = (NetUtils.ProxyConfiguration)GetProvider().get<int>(AppFxApi.Defs.CommonPN.UseProxy.ToString(), 1);
			if (proxy == NetUtils.ProxyConfiguration.SystemProxy)
			{
				proxyAddress = GetProvider().get<string>(AppFxApi.Defs.PN.SystemProxyAddress.ToString(), "");
				// Port strings that fail to parse fall back to 80.
				proxyPort = FormattingFunctions.StrToIntDef(GetProvider().getString(AppFxApi.Defs.PN.SystemProxyPort.ToString()), 80);
				proxyUserName = GetProvider().getString(AppFxApi.Defs.PN.SystemProxyUserName.ToString());
				proxyPassword = GetProvider().getString(AppFxApi.Defs.PN.SystemProxyPassword.ToString());
			}
			else if (proxy == NetUtils.ProxyConfiguration.ManualProxy)
			{
				proxyAddress = GetProvider().getString(AppFxApi.Defs.PN.ProxyAddress.ToString());
				proxyPort = FormattingFunctions.StrToIntDef(GetProvider().getString(AppFxApi.Defs.PN.ProxyPort.ToString()), 80);
				proxyUserName = GetProvider().getString(AppFxApi.Defs.PN.ProxyUserName.ToString());
				proxyPassword = GetProvider().getString(AppFxApi.Defs.PN.ProxyPassword.ToString());
			}

			try
			{
				if (!string.IsNullOrEmpty(proxyAddress))
				{
					webProxy = new WebProxy(NetUtils.MakeFullAdress(proxyAddress, proxyPort.ToString()));
					// Credentials are attached only when a user name is set; the password alone is
					// ignored.
					if (!string.IsNullOrEmpty(proxyUserName))
						webProxy.Credentials = new NetworkCredential(proxyUserName, proxyPassword);
				}
			}
			catch (System.Exception ex)
			{
				// The log records the configuration, address and port, but not the user name or
				// password.
				Log.Debug(String.Format("{0} = {1}, {2} = {3}, {4} = {5}", "Proxy configuration", proxy.ToString(), "address", proxyAddress, "port", proxyPort));
				Log.Debug(ex.ToString());
			}
			return webProxy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private VideoDownloadHelper CreateDownloadHelper()
		{
			if (PrimaryHelper == null)
			{
				// Unlike the detection helper, this one receives the full set of handlers,
				// including ProcessCompletedDownloads when everything completes.
				PrimaryHelper = new VideoDownloadHelper(GetProvider(), GetSelectedPreset() != null ? GetSelectedPreset().Extension : "", Log);
				PrimaryHelper.progressEventHandler += OnProgress;
				PrimaryHelper.detectCompletedEventHandler += OnDetectCompleted;
				PrimaryHelper.downloadCompletedEventHandler += OnDownloadCompleted;
				PrimaryHelper.playlistDownloadCompletedEventHandler += OnPlaylistItemDone;
				PrimaryHelper.errorEventHandler += HandleDownloadError;
				PrimaryHelper.calcDownloadSpeedEventHandler += OnCalcDownloadSpeed;
				PrimaryHelper.fullCompleteEventHandler += ProcessCompletedDownloads;
			}
			return PrimaryHelper;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private PlaylistParser GetPlaylistParser()
		{
			if (playlistParser == null)
			{
				playlistParser = new PlaylistParser(Log);
				playlistParser.completedEventHandler += OnParseCompleted;
			}
			return playlistParser;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnConverterProgress(ulong token, double progress)
		{
			MediaConverter.OnProgressEventHandler handler;

			DliItem itm, subItem;

			// The event can be raised off the UI thread, so the method calls itself again through
			// a synchronous Invoke on the form's thread and then returns.
			if (InvokeRequired)
			{
				handler = new MediaConverter.OnProgressEventHandler(OnConverterProgress);
				Invoke(handler, new object[] { token, progress });
				return;
			}

			if (CheckControlState(sessionButton))
				return;

			// Only values in (0, 100] are applied; for example, 0 or 100.5 is dropped.
			if (progress <= 0 || progress > 100)
				return;

			// For a multi-item, this yields both the parent and the sub-item whose conversion
			// reported progress.
			if (!TryFindByConversionId(token, out itm, out subItem))
				return;

			if (itm.IsMultiItem)
			{
				subItem.State = DliItem.ItemState.Converting;
				subItem.Progress = (float)progress;

				// The parent's progress comes from ConvertToFloat over the whole item, and a
				// negative result is clamped to 0.
				float realprogress = ConvertToFloat(itm, GetProvider().getBool(PreferenceKeys.ConversionNeeded.ToString()));

				itm.Progress = realprogress > 0 ? realprogress : 0;
				itm.Status = String.Format(NativeInterop.GetResourceString(11140), realprogress);
				itm.State = DliItem.ItemState.Processing;
			}
			else
			{
				itm.State = DliItem.ItemState.Converting;

				itm.Progress = (float)progress;

				UpdateProgress(false);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnConverterCompleted(ulong token)
		{
			MediaConverter.OnCompletedEventHandler handler;
			DliItem itm, subItem;
			DliItemInfo itm_ext, subItem_ext;
			TestResult testResult;

			if (InvokeRequired)
			{
				handler = new MediaConverter.OnCompletedEventHandler(OnConverterCompleted);
				Invoke(handler, new object[] { token });
				return;
			}

			if (!TryFindByConversionId(token, out itm, out subItem))
				return;

			// The as-casts give null when UserData holds another type.
			itm_ext = itm.UserData as DliItemInfo;

			if (itm.IsMultiItem)
			{
				subItem_ext = subItem.UserData as DliItemInfo;
				// Conversion time runs from the recorded start time until now.
				subItem_ext.ConversionTime = CalcTime(DateTime.Now, subItem_ext.StartConversionTime);
				WriteExtraDebugLog(subItem);

				if (GetProvider().getBool(PreferenceKeys.DownloadSubtitles.ToString()))
					FetchSubtitles(subItem);

				subItem.State = DliItem.ItemState.Completed;
				StampDownloadDate(subItem);

				// The intermediate downloaded file is deleted unless SaveOriginalFiles is set. A
				// failed delete is only logged and does not stop completion.
				if (!GetProvider().getBool(AppFxApi.Defs.PN.SaveOriginalFiles.ToString()))
				{
					try
					{
						FileFunc.fileDelete(subItem_ext.OutputFileNameAfterDownloading);
					}
					catch (System.Exception ex)
					{
						Log.Debug(String.Format("Can't delete temp file {0}. Exception: {1}", subItem_ext.OutputFileNameAfterDownloading, ex.ToString()));
					}
				}

				ProcessConversionArtwork(subItem);
				WriteTestLog(subItem, TestResult.ConversionSuccess, true);

				// The playlist finishes when the completing sub-item is the last one in
				// CheckedSubItems, judged by its position rather than by a count. With 3 checked
				// sub-items, only the one at index 2 calls FinishItem.
				int index = itm_ext.CheckedSubItems.IndexOf(subItem);
				if (index == itm_ext.CheckedSubItems.Count - 1)
					FinishItem(itm);
			}
			else
			{
				itm_ext.ConversionTime = CalcTime(DateTime.Now, itm_ext.StartConversionTime);
				WriteExtraDebugLog(itm);

				if (GetProvider().getBool(PreferenceKeys.DownloadSubtitles.ToString()))
					FetchSubtitles(itm);

				// finishedCount is increased here only for single items.
				finishedCount++;
				itm.State = DliItem.ItemState.Completed;
				StampDownloadDate(itm);
				ProcessConversionArtwork(itm);
				// For single items, FinishItem runs before the intermediate file is deleted, which
				// is the reverse of the multi-item order.
				FinishItem(itm);

				if (!GetProvider().getBool(AppFxApi.Defs.PN.SaveOriginalFiles.ToString()))
				{
					try
					{
						FileFunc.fileDelete(itm_ext.OutputFileNameAfterDownloading);
					}
					catch (System.Exception ex)
					{
						Log.Debug(String.Format("Can't delete temp file {0}. Exception: {1}", itm_ext.OutputFileNameAfterDownloading, ex.ToString()));
					}
				}
			}

			m_bShowOfferScreen = true;

			// This uses the same last-position test, so the summary test log and optional removal
			// happen once per single item or once per playlist.
			if (!itm.IsMultiItem || itm_ext.CheckedSubItems.IndexOf(subItem) == itm_ext.CheckedSubItems.Count - 1)
			{
				testResult = itm.IsMultiItem ? TestResult.PlaylistConversionSuccess : TestResult.ConversionSuccess;

				// If removing the item throws, the error is logged and the result is recorded as a
				// failure.
				if (CommandLineHelper.RemoveUrlAfterProcessing)
				{
					try
					{
						RemoveItems(new List<DliItem>() { itm });
						WriteTestLog(itm, testResult, true);
					}
					catch (System.Exception ex)
					{
						Log.Debug(String.Format("Can't remove url: {0}", ex.ToString()));
						WriteTestLog(itm, testResult, false);
					}
				}
				else
				{
					WriteTestLog(itm, testResult, true);
				}
			}

			// Every completion checks whether all items are finished and, if so, runs the
			// completed-downloads processing.
			if (AreAllItemsFinished())
				ProcessCompletedDownloads();
		}
	}
}
