/*
 * Handles per-item failure and date updates, opening the output folder, saving preferences to the
 * registry, applying the selected preset, and showing or hiding the in-window banner. Methods that
 * may run off the UI thread re-dispatch themselves through InvokeOnControl before touching
 * controls. Item methods keep their data in the DliItemInfo stored in each item's UserData. The
 * banner is created hidden, shown by showBanner, and shrinks the download list by its own height
 * when ready; closing it gives that height back and lays the controls out again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AlnoZa.Utils;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Presets;
using AlnoZa.VideoUtils;
using System.IO;
using AlnoZa.YouTubeResources;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using AlnoZa.Controls;
using System.Threading;

using AlnoZa.RockIdHelper;
using AlnoZa.Resources;
using App.Native;
using DownloadHelpers;



namespace RalveMex
{
	public partial class Main : DvsMain
	{       
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void FailItem(DliItem e, string m)
		{
			// From a worker thread, the same call is passed to InvokeOnControl with the same
			// arguments, and this invocation returns without touching the item.
			if (this.InvokeRequired == true)
			{
				object[] args = new object[] { e, m };
				InvokeOnControl(this, new InvokeItemDelegate(FailItem), args);
				return;
			}
			//show failure
			SetNativeProperty(e, (e.UserData as DliItemInfo).LastError, !String.IsNullOrEmpty(m) ? m : GetNoVideoMessage());
			e.State = DliItem.ItemState.Failed;
		}		

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetDownloadDate(DliItem e, DateTime m)
		{            
			(e.UserData as DliItemInfo).DownloadDate = m;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void StampDownloadDate(DliItem e)
		{
			(e.UserData as DliItemInfo).DownloadDate = DateTime.Now;
			// The status shows the same timestamp stored above, formatted with a format string
			// from the resource table, so the status and the stored date match.
			e.Status = (e.UserData as DliItemInfo).DownloadDate.ToString(NativeInterop.GetResourceString(9408));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ApplyDownloadPreset(DliItem e)
		{			
            if(Log.IsDebugEnabled) { Log.Debug(NativeInterop.GetResourceString(9436)); }
			int desiredVideoHeight = GetProvider().getInt(Defs.PN.DesiredVideoQuality.ToString());
			// The desired height and the PreferMP4 flag come from the preference provider; the
			// utility chooses a preset from the loaded collection for this item.
			DownloadUtilities.setVideoAudioPresetForGivenDesiredVideoHeight(presetCollection.Presets, desiredVideoHeight, e, GetProvider().getBool(PreferenceKeys.PreferMP4.ToString()));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OpenOutputFolder()
		{
			if(Log.IsDebugEnabled) { Log.Debug(NativeInterop.GetResourceString(9506)); }
			// With exactly one selected row, the per-item folder handler runs instead, and the
			// configured output folder is not opened.
			if (downloadView.SelectedItems.Count == 1) { OnOpenFolderClick(null, null); return; }
			try{				
				// The access check runs before the existence check; if the folder still does not
				// exist, nothing opens, and any exception is swallowed, so the command never
				// reports failure.
				DvsMain.ValidateOrCorrectDirectoryAccess(GetProvider().getString(Defs.PN.OutputFolder.ToString()));
				if(Directory.Exists(GetProvider().getString(Defs.PN.OutputFolder.ToString()))){
					ProcessStartInfo psi = new ProcessStartInfo(GetProvider().getString(Defs.PN.OutputFolder.ToString()));
					ProcUtils.ShellOpen(psi);
				}
			}catch{
			}
		}
        
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void WriteProviderValues()
		{            
			// Missing registry values read as 1, and the provider defaults below are true, so when
			// neither side holds a value both read as true and nothing is written.
			bool storedUseCookies = Regedit.ReadInt(false, Programs.DVS_REG_ROOT + Programs.ID.FreeStudio.ToString(), Defs.CommonPN.UseCookies.ToString(), 1) > 0;
			bool storedParseDMPlaylists = Regedit.ReadInt(false, Programs.DVS_REG_ROOT + Programs.ID.FreeStudio.ToString(), PreferenceKeys.ParseDMPlaylists.ToString(), 1) > 0;
			bool useCookies = GetProvider().get<bool>(Defs.CommonPN.UseCookies.ToString(), true);
			// The registry is written only when the provider value differs from the stored one, as
			// 1 or 0.
			if (storedUseCookies != useCookies)
			{
				Regedit.WriteValue(false, Programs.GetRegKey(Programs.ID.FreeStudio), Defs.CommonPN.UseCookies.ToString(), useCookies ? 1 : 0);
			}
			bool parseDMPlaylists = GetProvider().get<bool>(PreferenceKeys.ParseDMPlaylists.ToString(), true);
			if (storedParseDMPlaylists != parseDMPlaylists)
			{
				Regedit.WriteValue(false, Programs.GetRegKey(Programs.ID.FreeStudio), PreferenceKeys.ParseDMPlaylists.ToString(), parseDMPlaylists ? 1 : 0);
			}
			// Proxy settings and the base-class values are written before the session flag is
			// cleared.
			WriteProxySettingsToRegistry();
			base.WriteProviderValues();
			Regedit.WriteValue(false, Programs.GetRegKey(Programs.ID.FreeStudio), Defs.PN.ProgramTerminatedUnexpectedly.ToString(), 0);//always clean last sesion info
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void InitializeBanner()
		{
            // The banner starts hidden and becomes visible only in showBanner.
            webBanner = new AlnoZa.Controls.WebBanner(Log);
            webBanner.Parent = this;

            webBanner.Visible = false;
            webBanner.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Regular);
            // Ready, close and navigation events drive the layout changes in the Banner region;
            // link clicks go to the buy handler.
            webBanner.onBannerReady += new EventHandler<EventArgs>(HandleBannerReady);
            webBanner.onLinkClicked += new EventHandler<LinkLabelLinkClickedEventArgs>(banner_onLinkClicked);
            webBanner.onPageLoaded += new AlnoZa.AppFxApi.VoidStringDelegate(banner_onPageLoaded);
            webBanner.onBlackLinkNavigation += new AlnoZa.AppFxApi.VoidDelegate(HandleBlackLinkNavigation);
            webBanner.onCloseBanner += new EventHandler<EventArgs>(HandleCloseBanner);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void HandleBlackLinkNavigation()
		{
			// Stopping and restarting the timer around the relayout makes its interval count again
			// from this navigation.
			bannerTimer.Stop();			
			UpdateBannerLayout(true, false);			
			bannerTimer.Start();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void banner_onPageLoaded(string url)
		{
			// A loaded page whose URL does not contain lastUrl2 is reported as an ads display
			// error.
			if (!url.Contains(lastUrl2))
			{
				ReportAdsShowError(NativeInterop.GetResourceString(9554));
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ShowPremiumOffer(bool withTracking = false)
		{
			string language = Thread.CurrentThread.CurrentUICulture.Name;
			// The UI culture name is converted to the dialog's language code; any result other
			// than 4 or 5 returns without opening a page.
			int result = dlforms.showPremiumOfferForm((uint)this.Handle.ToInt32(), LocaleUtils.csharpLangToQtLang(language));
			if (result != 4 && result != 5)
			{
				return;
			}
			// The localized store URL loses its scheme prefix, gets a substitution from the
			// resource table, and has kHttpPrefix put back in front.
			string url = DvsUrls.kHttpPrefix + LocaleUtils.FormatDvsStringWithCultureID(DvsUrls.StoreUrl, false, 0, false).Replace(DvsUrls.kHttpPrefix, "").Replace(NativeInterop.GetResourceString(9566), NativeInterop.GetResourceString(9574));
			if (withTracking)
			{
				url = url + NativeInterop.GetResourceString(9580);
			}
			try
			{
				ProcessStartInfo psi = new ProcessStartInfo(url);
				psi.WindowStyle = ProcessWindowStyle.Maximized;
				ProcUtils.ShellOpen(psi);
				// The analytics event is sent only after the shell open returned without throwing;
				// a failure skips it silently.
				if (withTracking)
				{
					sendDvsAnalyticsEvent(new List<string>() { NativeInterop.GetResourceString(9604), NativeInterop.GetResourceString(9622), NativeInterop.GetResourceString(9634) });
				}
			}
			catch (Exception)
			{
			}
		}

		#region Banner
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void HandleBannerReady(object sender, EventArgs e)
		{			
            // The banner sits just above bottomLabel, and the list loses the banner's height;
            // HandleCloseBanner adds the same height back, so each ready event is balanced by one
            // close.
            webBanner.Location = new Point(0, bottomLabel.Top - webBanner.Height);
			downloadView.Height -= webBanner.Height;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void HandleCloseBanner(object sender, EventArgs e)
		{
			if (this.InvokeRequired == true)
			{
				object[] args = new object[] { sender, e };
				InvokeOnControl(this, new EventHandler<EventArgs>(HandleCloseBanner), args);
				return;
			}

            // Before the form has been activated, closing only starts resizeTimer with Tag 0 and
            // leaves the banner timer and list height unchanged.
            if (!m_bActivated)
            {
                resizeTimer.Tag = 0;
                resizeTimer.Start();
                return;
            }

            bannerTimer.Stop();
            // Restores the height removed in HandleBannerReady before LayoutControls positions the
            // controls.
            downloadView.Height += webBanner.Height;
			LayoutControls();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void banner_onLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{			
			OnBuyClick(sender, null);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void showBanner(AlnoZa.Utils.AdsHelper.CommonAdsUrl lnk, int delayInMs = 100)
		{					
			if (this.InvokeRequired == true)
			{
				object[] args = new object[] { lnk, delayInMs };
				InvokeOnControl(this, new AdDelayCallback(showBanner), args);
				return;
			}
            // A missing or disposed banner, or a null link, makes the call do nothing.
            if (webBanner == null || webBanner.IsDisposed || lnk == null)
            {
                return;
            }

            // The buy template is filled with SUBSCRIPTION_PRICE, and the banner is shown before
            // it loads the link after the given delay; the refresh timer and layout follow.
            webBanner.LinkText = String.Format(GetBuyJustForTemplate(), SUBSCRIPTION_PRICE);
            webBanner.Parent = this;
            webBanner.Visible = true;
			webBanner.showBanner(lnk, delayInMs, 0);
			bannerTimer.Start();
			LayoutControls();
		}
        #endregion Banner

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private string GetDefaultOutputFolder2(string folder)
		{
			// Null or empty input is returned unchanged, with no suffix appended.
			if(String.IsNullOrEmpty(folder)){
				return folder;
			}
			if(!folder.EndsWith(NativeInterop.GetResourceString(9658))){
				folder = folder + NativeInterop.GetResourceString(9664);
			}
			if(GetSelectedPreset() == null){
				return folder;
			}
			if(GetSelectedPreset().Category.ToString().Contains(NativeInterop.GetResourceString(9670))){
				return folder;
			}
			// The comparison uses the folder after the suffix step, so it matches only if
			// GetMyVideoFolderPath returns the path in that same form; the music path is returned
			// as FileUtils gives it, without the suffix.
			if(GetSelectedPreset().IsAudioOnly() && String.Equals(FileUtils.GetMyVideoFolderPath(), folder)) {
				return FileUtils.GetMyMusicFolderPath();
			}
			return folder;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ApplyPresetSettings()
		{
			if(Log.IsTraceEnabled){ Log.Trace(NativeInterop.GetResourceString(9680)); }
			// Without a selected preset, nothing is sent to the converter.
			if(GetSelectedPreset() == null)
			{
				return;
			}
			// Audio is set before video, and each field calls GetSelectedPreset again rather than
			// reading a saved reference.
			MediaConverter.setAudioPreset(GetSelectedPreset().AudioFormat, GetSelectedPreset().AudioBitrate, GetSelectedPreset().AudioSampleRate, GetSelectedPreset().AudioChannels);
			MediaConverter.setVideoPreset(GetSelectedPreset().VideoCodec, GetSelectedPreset().Container, GetSelectedPreset().VideoFrameRate, GetSelectedPreset().VideoBitrate, GetSelectedPreset().VideoWidth, GetSelectedPreset().VideoHeight, true);
			if(Log.IsDebugEnabled){ 
				Log.Debug(String.Format(NativeInterop.GetResourceString(9728), GetSelectedPreset().AudioFormat, GetSelectedPreset().AudioBitrate, GetSelectedPreset().AudioSampleRate, GetSelectedPreset().AudioChannels)); 
			}
			if(Log.IsDebugEnabled){ 
				// The video log line omits the width and height that were passed to
				// setVideoPreset.
				Log.Debug(String.Format(NativeInterop.GetResourceString(9926), GetSelectedPreset().VideoCodec, GetSelectedPreset().Container, GetSelectedPreset().VideoFrameRate, GetSelectedPreset().VideoBitrate)); 
			}
			if(Log.IsTraceEnabled){ Log.Trace(NativeInterop.GetResourceString(10112)); }
		}
    }
}
