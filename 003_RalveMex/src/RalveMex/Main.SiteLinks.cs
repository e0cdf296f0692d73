/*
 * Event handlers for the main form's site links, plus preset setup. Social, donate, home and
 * support links build or look up a URL and hand it to NetUtils.OpenUrlInBrowser. A nonzero status
 * from that call is only logged, with the URL formatted into a localized message. Site and forum
 * links queue their host string through QueueUrls instead of opening it. InitializePresetSelection
 * picks the preset index and saves it to the provider, then sends a size estimate to the extender.
 */
#region Using directives

using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using AlnoZa.Utils;
using AlnoZa.AppFx;
using static AlnoZa.AppFxApi.Defs;
using DownloadHelpers;

#endregion


namespace RalveMex
{
	public partial class Main : DvsMain
	{
		#region event handlers

		/// <summary>
		/// ClearDownloads calls this with the inverse of actionButton2's visibility, so the preset
		/// box is locked while that button is shown.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetComboBoxEnabled(bool enabled = true)
		{
			presetComboBox.Enabled = enabled;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnTwitterClick(object sender, EventArgs e)
		{
			// The social URLs come from a template formatted with the culture name, while
			// OnDonateClick uses DvsUrls.DonateUrl as it stands.
			string url = LocaleUtils.FormatDvsStringWithCultureName(DvsUrls.TwitterRedirectUrlTemplate, true, 0);
			if (NetUtils.OpenUrlInBrowser(url) != 0)
			{
				Log.Error(String.Format(StringTable.Strings2.Get(12784), url, StringTable.Strings2.Get(12826)));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnFacebookClick(object sender, EventArgs e)
		{
			string url = LocaleUtils.FormatDvsStringWithCultureName(DvsUrls.FacebookRedirectUrlTemplate, true, 0);
			if (NetUtils.OpenUrlInBrowser(url) != 0)
			{
				Log.Error(String.Format(StringTable.Strings2.Get(12854), url, StringTable.Strings2.Get(12896)));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnGooglePlusClick(object sender, EventArgs e)
		{
			string url = LocaleUtils.FormatDvsStringWithCultureName(DvsUrls.GooglePlusRedirectUrlTemplate, true, 0);
			if (NetUtils.OpenUrlInBrowser(url) != 0)
			{
				Log.Error(String.Format(StringTable.Strings2.Get(12924), url, StringTable.Strings2.Get(12966)));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnDonateClick(object sender, EventArgs e)
		{
			string url = DvsUrls.DonateUrl;
			if (NetUtils.OpenUrlInBrowser(url) != 0)
			{
				Log.Error(String.Format(StringTable.Strings2.Get(12994), url, StringTable.Strings2.Get(13036)));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnSiteLinkClick(object sender, EventArgs e)
		{
			// The same host string that OnHomePageClick opens in the browser is queued here. The
			// fourth QueueUrls argument is true, as in the main page and chart handlers.
			QueueUrls((string) SharedTables.PrimaryHost, false, false, true, false);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnForumLinkClick(object sender, EventArgs e)
		{
			// This is the queued counterpart of OnSupportPageClick, which opens SecondaryHost in
			// the browser.
			QueueUrls((string) SharedTables.SecondaryHost, false, false, true, false);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnHomePageClick(object sender, EventArgs e)
		{
			string url = (string) SharedTables.PrimaryHost;
			if (NetUtils.OpenUrlInBrowser(url) != 0)
			{
				Log.Error(String.Format(StringTable.Strings2.Get(13064), url, StringTable.Strings2.Get(13106)));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnSupportPageClick(object sender, EventArgs e)
		{
			string url = (string) SharedTables.SecondaryHost;
			if (NetUtils.OpenUrlInBrowser(url) != 0)
			{
				Log.Error(String.Format(StringTable.Strings2.Get(13134), url, StringTable.Strings2.Get(13176)));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializePresetSelection(object sender, EventArgs e)
		{
			// Runs only until isInitialized is set; later calls return at once.
			if (isInitialized)
				return;

			if (Log.IsDebugEnabled)
				Log.Debug(StringTable.Strings2.Get(13204));

			// With no selection (-1) the first preset is used.
			int prefered = presetComboBox.SelectedIndex > -1 ? presetComboBox.SelectedIndex : 0;

			// For this program, choosing a non-first preset while the quality points at the last
			// preset resets quality to the default and re-queues items.
			if (Programs.GetProgramID(Id) == Programs.ID.FreeYTVDownloader && prefered > 0)
			{
				// Example: with five presets, a stored quality of 4 is the last preset, so it is
				// replaced by DefaultPreset before the items are re-queued.
				if (GetProvider().GetInt(PN.DesiredVideoQuality.ToString()) == presets.Presets.Length - 1)
				{
					GetProvider().Set(PN.DesiredVideoQuality.ToString(), presets.DefaultPreset);
					QueueItemsForDownload();
				}
			}

			// The converter takes the selected preset before the index and the conversion flag are
			// written to the provider.
			ApplySelectedPresetToConverter();

			// The chosen index is stored and the conversion flag is recomputed, then the estimated
			// output size is pushed to the extender.
			GetProvider().Set(PN.LastPresetIndex.ToString(), prefered);
			GetProvider().Set(PrefNames.ConversionNeeded.ToString(), IsProgramSupported());

			// EstimateOutputSizeMb returns 0 when no preset is selected, so the extender then
			// receives 0.
			appExtender.DoAction(ACT.UpdateSize, this, EstimateOutputSizeMb(), null, null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddDefaultConversionItem(object sender, EventArgs e)
		{
			// The item is built from fixed tag strings with an empty path and no track set; the
			// object is not kept.
			ConversionInfo info = new ConversionInfo(new TagsInfo(StringTable.Strings2.Get(13280), "", 1, StringTable.Strings2.Get(13292), "", "", ""));
			info.Artist = StringTable.Strings2.Get(13306);

			new ConversionItem("", StringTable.Strings2.Get(13326), info, (TrackSet) null);
		}

		#endregion event handlers
	}
}
