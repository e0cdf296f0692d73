#region Using directives

using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using AlnoZa.Utils;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi.Defs;
using DownloadHelpers;

#endregion


namespace RalveMex
{
	public partial class Main : DvsMain
	{
		#region event handlers

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ApplySettings(object sender, EventArgs e)
		{
			if (Log.IsDebugEnabled)
				Log.Debug(StringTable.Strings2.jnyy4PdsTv(12622));

			// The old auto-paste, quality and browser menu values are captured here so that, after
			// OK, only settings that actually changed trigger clipboard queueing, re-queueing or
			// menu edits.
			bool autoPasteUrl = GetProvider().GetBool(PN.AutoPasteUrl.ToString());
			int desiredQuality = GetProvider().GetInt(PN.DesiredVideoQuality.ToString());
			GetProvider().GetString(PN.OutputFolder.ToString());
			bool addToIE = GetProvider().GetBool(PrefNames.AddToIECtxMenu.ToString());
			bool addToFF = GetProvider().GetBool(PrefNames.AddToFFCtxMenu.ToString());
			bool addToChrome = GetProvider().GetBool(PrefNames.AddToChromeCtxMenu.ToString());

			// Cookie use is read from the manager's registry key, defaulting to 1 (on) when the
			// value is absent, and copied into the provider so the dialog opens with the shared
			// setting.
			bool useCookies = Regedit.ReadInt(false, Programs.DVS_REG_ROOT + Programs.ID.Manager.ToString(), CommonPN.UseCookies.ToString(), 1) > 0;
			GetProvider().Set(CommonPN.UseCookies.ToString(), useCookies);

			new PropsBuffer(GetProvider());

			// Without accelerated download only one content slot is allowed, so the stored slot
			// count is forced to 1 before the dialog sees it.
			if (!GetProvider().Get<bool>(PrefNames.EnableAcceleratedDownload.ToString(), false))
				GetProvider().Set(PrefNames.SlotsForContentDownload.ToString(), 1);

			// The slot count is capped at maxSlots; with maxSlots of 4, a stored 6 becomes 4.
			int value = GetProvider().Get<int>(PrefNames.SlotsForContentDownload.ToString(), contentDownloadSlots);
			GetProvider().Set(PrefNames.SlotsForContentDownload.ToString(), Math.Min(value, maxSlots));

			// The connection count is capped at MAX_NR_OF_CONNECTIONS_WITH_ACCELERATION in the
			// same way.
			value = GetProvider().GetInt(PrefNames.NumberOfConnections.ToString());
			GetProvider().Set(PrefNames.NumberOfConnections.ToString(), Math.Min(value, MAX_NR_OF_CONNECTIONS_WITH_ACCELERATION));

			GetProvider().Set(PN.CheckUpdateResult.ToString(), updateChecker.Result);
			// Log level is read from the logger registry key and defaults to 5 when absent.
			GetProvider().Set(PN.LogLevel.ToString(), Regedit.ReadInt(false, Programs.DVS_REG_ROOT + PN.Logger.ToString(), PN.LogLevel.ToString(), 5));
			GetProvider().Set(PN.AppTitleWithVersion.ToString(), GetAppTitleWithVersion());

			DialogResult result = gQtb3gGkf().ShowModal(GetProvider());
			if (result == DialogResult.OK)
			{
				// When AVG is detected and the user chose the limit, the connection count is
				// overridden before it is passed to the download manager.
				if (Functions.checkForAVG() && GetProvider().GetBool(PrefNames.LimitDownloadTo3threads.ToString()))
					GetProvider().Set(PrefNames.NumberOfConnections.ToString(), NR_OF_CONNECTIONS_IF_AVG_RUNNING);

				// Slots fall back to contentDownloadSlots rather than the dialog value, and to 1
				// when acceleration is off.
				int slots = contentDownloadSlots;
				int connections = GetProvider().Get<int>(PrefNames.NumberOfConnections.ToString(), connectionCount);
				dlmgr.dlmgr_setDownloadThreadCount((uint) connections);

				if (!GetProvider().Get<bool>(PrefNames.EnableAcceleratedDownload.ToString(), false))
					slots = 1;

				GetProvider().Set(PrefNames.SlotsForContentDownload.ToString(), slots);

				WriteProviderValues();

				popularMenuItem.Visible = GetProvider().GetBool(PrefNames.ShowPopularMenu.ToString());

				string outputFolder = GetProvider().GetString(PN.OutputFolder.ToString());
				SetOutputFolderForItems(null, outputFolder);

				// The clipboard is queued only when auto-paste has just been switched on, so text
				// already present is picked up without waiting for a clipboard change.
				if (!autoPasteUrl && GetProvider().GetBool(PN.AutoPasteUrl.ToString()) && Clipboard.ContainsText())
					QueueUrls(Clipboard.GetText(), true, false, true, false);

				// A changed quality invalidates queued items, so they are queued for download
				// again.
				if (desiredQuality != GetProvider().GetInt(PN.DesiredVideoQuality.ToString()))
				{
					WqRYrSFBa();
					QueueItemsForDownload();
				}

				// Each browser context menu is added or removed only when its setting flipped,
				// avoiding needless registration on every OK.
				bool enabled = GetProvider().GetBool(PrefNames.AddToIECtxMenu.ToString());
				if (addToIE != enabled)
					BrowserHelper.AddOrRemoveToBrowserCtxMenu(BrowserType.IEBrowser, appAsmName, enabled);

				enabled = GetProvider().GetBool(PrefNames.AddToFFCtxMenu.ToString());
				if (addToFF != enabled)
					BrowserHelper.AddOrRemoveToBrowserCtxMenu(BrowserType.FirefoxBrowser, appAsmName, enabled);

				enabled = GetProvider().GetBool(PrefNames.AddToChromeCtxMenu.ToString());
				if (addToChrome != enabled)
					BrowserHelper.AddOrRemoveToBrowserCtxMenu(BrowserType.ChromeBrowser, appAsmName, enabled);

				cookiePromptPending = true;
				isBusy = GetProvider().GetBool(PrefNames.MinimizeToSystemTray.ToString());

				CheckProxy(true);

				// If exit was requested during the dialog or proxy check, the remaining steps are
				// skipped.
				if (appExitRequestedEvent.WaitOne(0))
					return;

				// The property is set to an empty string when the alternative algorithm is off.
				dlhpr.setProperty(StringTable.Strings2.jnyy4PdsTv(12666), GetProvider().GetBool(PrefNames.UseAlternativeAlgorithm.ToString()) ? StringTable.Strings2.jnyy4PdsTv(12734) : "");
				UpdateProxySettings();

				gAIKp3jhk();
				o57N1vDA5Q();
				ApplyClearHistoryInterval();

				// The tray icon follows the same setting that isBusy was set from above.
				trayIcon.Visible = GetProvider().GetBool(PrefNames.MinimizeToSystemTray.ToString());
				SetComboBoxEnabled(true);
			}

			if (Log.IsDebugEnabled)
				Log.Debug(StringTable.Strings2.jnyy4PdsTv(12740));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetComboBoxEnabled(bool enabled = true)
		{
			presetComboBox.Enabled = enabled;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnTwitterClick(object sender, EventArgs e)
		{
			string url = LocaleUtils.FormatDvsStringWithCultureName(DvsUrls.TwitterRedirectUrlTemplate, true, 0);
			if (NetUtils.OpenUrlInBrowser(url) != 0)
			{
				Log.Error(String.Format(StringTable.Strings2.jnyy4PdsTv(12784), url, StringTable.Strings2.jnyy4PdsTv(12826)));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnFacebookClick(object sender, EventArgs e)
		{
			string url = LocaleUtils.FormatDvsStringWithCultureName(DvsUrls.FacebookRedirectUrlTemplate, true, 0);
			if (NetUtils.OpenUrlInBrowser(url) != 0)
			{
				Log.Error(String.Format(StringTable.Strings2.jnyy4PdsTv(12854), url, StringTable.Strings2.jnyy4PdsTv(12896)));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnGooglePlusClick(object sender, EventArgs e)
		{
			string url = LocaleUtils.FormatDvsStringWithCultureName(DvsUrls.GooglePlusRedirectUrlTemplate, true, 0);
			if (NetUtils.OpenUrlInBrowser(url) != 0)
			{
				Log.Error(String.Format(StringTable.Strings2.jnyy4PdsTv(12924), url, StringTable.Strings2.jnyy4PdsTv(12966)));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnDonateClick(object sender, EventArgs e)
		{
			string url = DvsUrls.DonateUrl;
			if (NetUtils.OpenUrlInBrowser(url) != 0)
			{
				Log.Error(String.Format(StringTable.Strings2.jnyy4PdsTv(12994), url, StringTable.Strings2.jnyy4PdsTv(13036)));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnSiteLinkClick(object sender, EventArgs e)
		{
			QueueUrls((string) SharedTables.PrimaryHost, false, false, true, false);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnForumLinkClick(object sender, EventArgs e)
		{
			QueueUrls((string) SharedTables.SecondaryHost, false, false, true, false);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnHomePageClick(object sender, EventArgs e)
		{
			string url = (string) SharedTables.PrimaryHost;
			if (NetUtils.OpenUrlInBrowser(url) != 0)
			{
				Log.Error(String.Format(StringTable.Strings2.jnyy4PdsTv(13064), url, StringTable.Strings2.jnyy4PdsTv(13106)));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnSupportPageClick(object sender, EventArgs e)
		{
			string url = (string) SharedTables.SecondaryHost;
			if (NetUtils.OpenUrlInBrowser(url) != 0)
			{
				Log.Error(String.Format(StringTable.Strings2.jnyy4PdsTv(13134), url, StringTable.Strings2.jnyy4PdsTv(13176)));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializePresetSelection(object sender, EventArgs e)
		{
			// Runs only until isInitialized is set; later calls return at once.
			if (isInitialized)
				return;

			if (Log.IsDebugEnabled)
				Log.Debug(StringTable.Strings2.jnyy4PdsTv(13204));

			// With no selection (-1) the first preset is used.
			int prefered = presetComboBox.SelectedIndex > -1 ? presetComboBox.SelectedIndex : 0;

			// For this program, choosing a non-first preset while the quality points at the last
			// preset resets quality to the default and re-queues items.
			if (Programs.GetProgramID(Id) == Programs.ID.FreeYTVDownloader && prefered > 0)
			{
				if (GetProvider().GetInt(PN.DesiredVideoQuality.ToString()) == presets.Presets.Length - 1)
				{
					GetProvider().Set(PN.DesiredVideoQuality.ToString(), presets.DefaultPreset);
					QueueItemsForDownload();
				}
			}

			ws3grxeObj();

			// The chosen index is stored and the conversion flag is recomputed, then the estimated
			// output size is pushed to the extender.
			GetProvider().Set(PN.LastPresetIndex.ToString(), prefered);
			GetProvider().Set(PrefNames.ConversionNeeded.ToString(), dARgdHXCDT());

			appExtender.DoAction(ACT.UpdateSize, this, EstimateOutputSizeMb(), null, null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddDefaultConversionItem(object sender, EventArgs e)
		{
			// The item is built from fixed tag strings with an empty path and no track set; the
			// object is not kept.
			ConversionInfo info = new ConversionInfo(new TagsInfo(StringTable.Strings2.jnyy4PdsTv(13280), "", 1, StringTable.Strings2.jnyy4PdsTv(13292), "", "", ""));
			info.Artist = StringTable.Strings2.jnyy4PdsTv(13306);

			new ConversionItem("", StringTable.Strings2.jnyy4PdsTv(13326), info, (TrackSet) null);
		}

		#endregion event handlers
	}
}
