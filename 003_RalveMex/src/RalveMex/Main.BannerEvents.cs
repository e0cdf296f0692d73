/*
 * Glue for the main form's banner, download and preset events. Worker-thread callers of the
 * item-failure and banner methods are re-invoked on the UI thread first. Showing the banner
 * shrinks the download list by the banner's height, and closing it after activation gives that
 * height back. The preset helpers read the selected preset and saved preferences to pick a
 * download stream, set up the converter and choose an output folder.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;
using System.IO;
using System.Drawing;
using System.Security.Cryptography;
using Microsoft.Win32;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Controls;
using AlnoZa.DialogForms;
using AlnoZa.YouTubeResources;
using AlnoZa.TroubleShooter;
using AlnoZa.Presets;
using AlnoZa.Utils;
using AlnoZa.VideoUtils;
using AlnoZa.RockIdHelper;
using TagAdapter;

namespace RalveMex
{
    public partial class Main : DvsMain
    {
        private void FailDownloadItem(DliItem item, string message)
        {
            // Called from download threads, so it re-invokes itself on the UI thread and returns,
            // and the item is only touched there.
            if (InvokeRequired)
            {
                Invoke(new DliItemErrorHandler(FailDownloadItem), new object[] { item, message });
                return;
            }

            // The error code comes from the item's attached info, and a null or empty message
            // falls back to the default error text. The error is recorded before the state changes
            // to Failed.
            SetItemError(item, (item.UserData as DliItemInfo).LastError, string.IsNullOrEmpty(message) ? GetDefaultErrorText() : message);
            item.State = DliItem.ItemState.Failed;
        }

        private void ApplyPreferredPreset(DliItem item)
        {
            if (DvsMain.Log.IsDebugEnabled)
                DvsMain.Log.Debug(StringTable.Strings2.Get(7954));

            // The saved quality preference, the preset list and the MP4 preference all go to
            // SelectBestStream, which picks the stream for this item.
            int quality = GetProvider().GetInt(Defs.PN.DesiredVideoQuality.ToString());
            DownloadHelpers.SharedTables.SelectBestStream(presets.Presets, quality, item, GetProvider().GetBool(PrefNames.PreferMP4.ToString()));
        }

        private void OnPageLoaded(string url)
        {
            // Any loaded page other than ExpectedUrl is logged as a browser error on another
            // thread, and nothing else changes.
            if (url != ExpectedUrl)
                SendWebBrowserErrorLogInThread(StringTable.Strings2.Get(8072));
        }

        private void OnBannerReady(object sender, EventArgs e)
        {
            // The banner sits just above the header label, and the download list loses the
            // banner's height so the two do not overlap.
            webBanner.Location = new Point(0, headerLabel.Top - webBanner.Height);
            downloadView.Height -= webBanner.Height;
        }

        private void OnBannerClosed(object sender, EventArgs e)
        {
            // Once activated, closing the banner stops its timer, gives the height back to the
            // download list and lays the form out again. Otherwise the user is asked, and Yes
            // opens the store page.
            if (m_bIsActivated)
            {
                BannerTimer.Stop();
                downloadView.Height += webBanner.Height;
                LayoutControls2();
                return;
            }

            DialogResult result = MessageBox.Show(GetBannerCloseText(), GetBannerCloseCaption(), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
            if (result == DialogResult.Yes)
                NetUtils.OpenStoreUrl();
        }

        private void OnBannerLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OpenStorePage(sender, null);
        }

        protected override void ShowBanner(string url, int view, int delayInMs = 100)
        {
            if (InvokeRequired)
            {
                Invoke(new UrlOpenHandler(ShowBanner), new object[] { url, view, delayInMs });
                return;
            }

            // Nothing happens when no banner exists or it is already visible, so repeat calls
            // neither restart it nor shrink the layout again.
            if (webBanner == null || webBanner.Visible)
                return;

            // The integer view is cast straight to the banner's View enum.
            webBanner.BannerView = (WebBanner.View)view;
            webBanner.Url = url;
            webBanner.LinkText = string.Format(GetBannerLinkFormat(), SUBSCRIPTION_PRICE);
            webBanner.Parent = this;
            webBanner.ShowBanner(delayInMs, 0);
            BannerTimer.Start();
            LayoutControls2();
        }

        private string ResolveOutputFolder2(string folder)
        {
            if (string.IsNullOrEmpty(folder))
                return folder;

            // The suffix is appended first, so the video-folder comparison below sees the folder
            // with it.
            if (!folder.EndsWith(StringTable.Strings2.Get(8084)))
                folder = folder + StringTable.Strings2.Get(8090);

            Preset preset = GetSelectedPreset();
            if (preset == null)
                return folder;

            // The preset category is matched by its string form, and this category always keeps
            // the given folder.
            if (preset.Category.ToString() == StringTable.Strings2.Get(8096))
                return folder;

            if (!preset.IsAudioOnly())
                return folder;

            // An exact, case-sensitive match with the video folder path is swapped for the music
            // folder. Any other folder is kept.
            if (string.Equals(FileUtils.GetMyVideoFolderPath(), folder))
                return FileUtils.GetMyMusicFolderPath();

            return folder;
        }

        private void ApplySelectedPresetToConverter()
        {
            if (DvsMain.Log.IsTraceEnabled)
                DvsMain.Log.Trace(StringTable.Strings2.Get(8106));

            Preset preset = GetSelectedPreset();
            // With no preset selected, the converter keeps its current settings.
            if (preset == null)
                return;

            MediaConverter.setAudioPreset(preset.AudioFormat, preset.AudioBitrate, preset.AudioSampleRate, preset.AudioChannels);
            MediaConverter.setVideoPreset(preset.VideoCodec, preset.Container, preset.VideoFrameRate, preset.VideoBitrate, preset.VideoWidth, preset.VideoHeight, true);

            // Both debug lines log the preset values just passed to the converter.
            DvsMain.Log.Debug(string.Format(StringTable.Strings2.Get(8154), new object[] { preset.AudioFormat, preset.AudioBitrate, preset.AudioSampleRate, preset.AudioChannels }));
            DvsMain.Log.Debug(string.Format(StringTable.Strings2.Get(8352), new object[] { preset.VideoCodec, preset.Container, preset.VideoFrameRate, preset.VideoBitrate }));

            if (DvsMain.Log.IsTraceEnabled)
                DvsMain.Log.Trace(StringTable.Strings2.Get(8538));
        }

        private bool RequiresQualityChoice()
        {
            int selectedIndex = presetComboBox.SelectedIndex;
            Programs.ID programId = Programs.GetProgramID(Id);

            // Three program IDs always require a quality choice. Two more require it only when the
            // preset combo box is past its first entry: index 0 gives false, index 2 gives true.
            switch (programId)
            {
                case Programs.ID.FreeYouTubeToiPhoneConverter:
                case Programs.ID.FreeYouTubeToiPodConverter:
                case Programs.ID.FreeYouTubeToMP3Converter:
                    return true;
                case Programs.ID.FreeYTVDownloader:
                case Programs.ID.FreeDailymotionDownload:
                    return selectedIndex > 0;
                default:
                    return false;
            }
        }

        private DialogResult ShowMessage(string text)
        {
            // The caller's text and the extra detail are formatted into one informational message
            // box owned by this form.
            string message = string.Format(StringTable.Strings2.Get(8586), text, GetMessageDetail());
            return MessageBoxEx.Show((IWin32Window)this, message, GetMessageCaption(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
        }
    }
}
