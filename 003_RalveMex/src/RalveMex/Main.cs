/*
 * Sets up the settings for the main form, which derives from DvsMain. WriteDefaultProperties
 * registers a default for each storable setting with the helper from GetPropsSaver, and writes
 * some flags straight to the provider from GetProvider. Several of those flags are read from
 * propman under keys made of a resource string prefix plus the setting name. LoadSettings reads
 * slot counts, the connection count, a detection flag and the stored settings mode from propman
 * into members. The defaults for content download slots and connections come from defaultSlotCount
 * and ConnectionCount, which LoadSettings sets, so they reflect propman only if LoadSettings has
 * run first.
 */
using System;
using System.Windows.Forms;
using AlnoZa;
using AlnoZa.Controls;
using AlnoZa.Utils;
using AlnoZa.VideoUtils;
using AlnoZa.Presets;
using AlnoZa.TroubleShooter;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using PN = AlnoZa.AppFxApi.Defs.PN;
using static RalveMex.Resources;
using App.Native;

namespace RalveMex
{
  public partial class Main : DvsMain
  {
    #region Private members
    /// <summary>
    /// Registers each storable setting with its default through the saver helper. Values written
    /// with GetProvider().@set go to the provider directly and are not registered through the
    /// helper.
    /// </summary>
    private void WriteDefaultProperties ()
    {
      // The title comes from propman under the DvsMain title key and is set on the provider rather
      // than registered as a storable value.
      GetProvider().@set(Defs.PN.AppTitle.ToString(), propman[DvsMain.App_Title_PN.ToString()]);
      IPropsSaveToHelper pHelper = GetPropsSaver ();
      pHelper.addStorableValue(Defs.PN.DontShowSubscriptionExpiredMsg.ToString(), false);
      pHelper.addStorableValue(Defs.PN.AutoPasteUrl.ToString(), false);
      pHelper.addStorableValue(PN.AutoDownload.ToString(), false);
      pHelper.addStorableValue(Defs.PN.AutoStart.ToString(), false);
      pHelper.addStorableValue(Defs.PN.OutputFolder.ToString(), "");
      pHelper.addStorableValue(Defs.PN.ShutDown.ToString(), false);
      pHelper.addStorableValue(PN.ConversionAfterDownload.ToString(), false);
      pHelper.addStorableValue(Defs.PN.CheckForUpdatesIndex.ToString(), 0);
      pHelper.addStorableValue(PN.StartViewMode.ToString(), 0);
      pHelper.addStorableValue(PN.ConversionPriority.ToString(), 1);
      pHelper.addStorableValue(PN.NameFormatOrder.ToString(), "");
      pHelper.addStorableValue(PN.PreferMP4.ToString(), true);
      pHelper.addStorableValue(PN.MaxVideoCountForPlaylist.ToString(), DEFAULT_MAX_VIDEO_COUNT_FOR_PLAYLIST);
      pHelper.addStorableValue(PN.FullDetection.ToString(), false);
      pHelper.addStorableValue(PN.MaxTitleLength.ToString(), DEFAULT_MAX_TITLE_SIZE);
      pHelper.addStorableValue(PN.LimitTitleSize.ToString(), false);
      pHelper.addStorableValue(PN.FIFOProcessing.ToString(), false);
      pHelper.addStorableValue(PN.DownloadMaxSpeed.ToString(), 0);
      pHelper.addStorableValue(Defs.PN.SaveOriginalFiles.ToString(), false);
      pHelper.addStorableValue(PN.OverrideExistingFiles.ToString(), false);
      pHelper.addStorableValue(PN.AddArtWork.ToString(), true);
      pHelper.addStorableValue(PN.NonVisualAccessSupport.ToString(), false);
      pHelper.addStorableValue(Defs.PN.EnableSounds.ToString(), true);
      pHelper.addStorableValue(PN.AddToIECtxMenu.ToString(), true);
      pHelper.addStorableValue(PN.AddToFFCtxMenu.ToString(), true);
      pHelper.addStorableValue(PN.SaveCover.ToString(), false);
      pHelper.addStorableValue(PN.SaveDownloadList.ToString(), false);
      pHelper.addStorableValue(PN.SaveHistory.ToString(), true);
      pHelper.addStorableValue(PN.ClearHistoryIndex.ToString(), 1);
      // The default for the last history clear time is the current time in ticks, so a fresh
      // default counts from the moment these defaults are written.
      pHelper.addStorableValue(PN.LastClearHistoryTme.ToString(), DateTime.Now.Ticks);
      pHelper.addStorableValue(PN.Show3DFormats.ToString(), false);
      pHelper.addStorableValue(PN.NotifyAboutRunningAvg.ToString(), true);
      pHelper.addStorableValue(PN.SimplifiedPlaylist.ToString(), false);
      pHelper.addStorableValue(PN.EnableAcceleratedDownload.ToString(), true);
      // defaultSlotCount is 1 unless LoadSettings ran while m_bActivated was true and read a
      // stored count.
      pHelper.addStorableValue(PN.SlotsForContentDownload.ToString(), defaultSlotCount);
      pHelper.addStorableValue(PN.LimitDownloadTo3threads.ToString(), true);
      // ConnectionCount is DEFAULT_NR_OF_CONNECTIONS unless LoadSettings ran while activated and
      // read it from propman.
      pHelper.addStorableValue(PN.NumberOfConnections.ToString(), ConnectionCount);
      pHelper.addStorableValue(PN.NumberOfConnectionsThroughProxy.ToString(), DEFAULT_NR_OF_CONNECTIONS_THROUGH_PROXY);
      pHelper.addStorableValue(PN.CreateFolderForPlaylist.ToString(), true);
      pHelper.addStorableValue(PN.DownloadSubtitles.ToString(), false);
      pHelper.addStorableValue(PN.EnableExtraDebugLogs.ToString(), 0);
      pHelper.addStorableValue(PN.AskToPastePlaylist.ToString(), true);
      pHelper.addStorableValue(PN.AskToPasteAddedUrls.ToString(), true);
      pHelper.addStorableValue(PN.PasteAddedUrls.ToString(), false);
      pHelper.addStorableValue(PN.PasteVideoAsPlaylist.ToString(), false);
      pHelper.addStorableValue(PN.SkipDownloading.ToString(), false);
      pHelper.addStorableValue(PN.DontShow3rdPartyWarning.ToString(), false);
      pHelper.addStorableValue(PN.ShowPopularMenu.ToString(), true);
      pHelper.addStorableValue(PN.MinimizeToSystemTray.ToString(), false);
      pHelper.addStorableValue(Defs.PN.AutoNumberTracks.ToString(), true);
      pHelper.addStorableValue(Defs.PN.AutoCompleteTags.ToString(), false);
      pHelper.addStorableValue(Defs.PN.WriteCurrentYearToTags.ToString(), false);
      pHelper.addStorableValue(Defs.PN.DefaultComment.ToString(), DvsUrls.CompanyWwwRoot);
      pHelper.addStorableValue(Defs.PN.AddArtwork.ToString(), true);
      pHelper.addStorableValue(PN.UseYTTitle.ToString(), true);
      pHelper.addStorableValue(PN.AskAboutItunesUnsupportedFiles.ToString(), true);
      pHelper.addStorableValue(PN.AutoRedownloadFailedVideos.ToString(), true);

      // Each flag below follows the same rule: it becomes true only when propman has the prefixed
      // key and IsTrueValue accepts its value. A missing key or any other value leaves it false.
      bool bForbidITunesOption = false;
      string sValue = NativeInterop.GetResourceString(1770) + Defs.PN.ForbidITunesOption.ToString();
      if (propman.ContainsKey(sValue) && FormattingFunctions.IsTrueValue(propman[sValue]))
      {
        bForbidITunesOption = true;
      }
      GetProvider().@set(Defs.PN.ForbidITunesOption.ToString(), bForbidITunesOption);

      bool bNeedAccount = false;
      sValue = NativeInterop.GetResourceString(1782) + PN.NeedAccount.ToString();
      if (propman.ContainsKey(sValue) && FormattingFunctions.IsTrueValue(propman[sValue]))
      {
        bNeedAccount = true;
      }
      GetProvider().@set(PN.NeedAccount.ToString(), bNeedAccount);
      // The iTunes playlist default is the inverse of the forbid flag. If the flag is true, the
      // default is false, and if it is false, the default is true.
      pHelper.addStorableValue(Defs.PN.CreateITunesPlaylist.ToString(), !bForbidITunesOption);

      bool bEnableM3UOption = false;
      sValue = NativeInterop.GetResourceString(1794) + Defs.PN.EnableM3UOption.ToString();
      if (propman.ContainsKey(sValue) && FormattingFunctions.IsTrueValue(propman[sValue]))
      {
        bEnableM3UOption = true;
      }
      GetProvider().@set(Defs.PN.EnableM3UOption.ToString(), bEnableM3UOption);
      // The M3U playlist default is false whatever bEnableM3UOption holds. The enable flag only
      // goes to the provider.
      pHelper.addStorableValue(Defs.PN.CreateM3UPlaylist.ToString(), false);

      bool bTagsEditingEnabled = false;
      sValue = NativeInterop.GetResourceString(1806) + Defs.PN.TagsEditingEnabled.ToString();
      if (propman.ContainsKey(sValue) && FormattingFunctions.IsTrueValue(propman[sValue]))
      {
        bTagsEditingEnabled = true;
      }
      GetProvider().@set(Defs.PN.TagsEditingEnabled.ToString(), bTagsEditingEnabled);

      pHelper.addStorableValue(PN.NicoVideoLogin.ToString(), "");
      pHelper.addStorableValue(PN.NicoVideoPasswd.ToString(), "");
      pHelper.addStorableValue(Defs.CommonPN.CookiePolicy.ToString(), 0);

      // IndexOf gives -1 when the default category is not in Categories. The next line turns that
      // into 0, so the stored index is never negative.
      int nCategoryIndex = presetCollection.Categories.IndexOf(presetCollection.DefaultCategory);
      pHelper.addStorableValue(Defs.PN.LastCategoryIndex.ToString(), nCategoryIndex < 0 ? 0 : nCategoryIndex);
      pHelper.addStorableValue(Defs.PN.LastPresetIndex.ToString(), presetCollection.DefaultPreset);
      pHelper.addStorableValue(Defs.PN.DesiredVideoQuality.ToString(), presetCollection.DefaultPreset);

      // A desired quality already on the provider that is negative, for example -1, is replaced by
      // presetCollection.DefaultPreset. A value of 0 or more is kept.
      if (GetProvider().containsKey (Defs.PN.DesiredVideoQuality.ToString()))
      {
        int nDesiredVideoQuality = GetProvider().@get<int>(Defs.PN.DesiredVideoQuality.ToString());
        if(nDesiredVideoQuality < 0)
        {
          GetProvider().@set(Defs.PN.DesiredVideoQuality.ToString(), presetCollection.DefaultPreset);
        }
      }

      pHelper.addStorableValue(Defs.PN.IncludeDownloadDate.ToString(), false);
      pHelper.addStorableValue(Defs.PN.IncludeUploadDate.ToString(), false);
      pHelper.addStorableValue(PN.IncludeAuthorName.ToString(), false);
      pHelper.addStorableValue(PN.IncludeResolutionStandard.ToString(), false);
      pHelper.addStorableValue(PN.EnumerateOutputFileNames.ToString(), false);
      pHelper.addStorableValue(PN.SeparateEnumeration.ToString(), false);
      pHelper.addStorableValue (PN.DateFormat.ToString(), DEFAULT_DATE_FORMAT);
      pHelper.addStorableValue(PN.ReverseEnumeration.ToString(), false);
      pHelper.addStorableValue(PN.ReplaceUmlauts.ToString(), false);
      pHelper.addStorableValue(Defs.PN.IncludeOriginalFileName.ToString(), true);
      pHelper.addStorableValue(Defs.PN.NamePrefix.ToString(), "");
      pHelper.addStorableValue(Defs.PN.NamePostfix.ToString(), "");
      pHelper.addStorableValue(Defs.PN.SeparatorIndex.ToString(), 0);
      // The form size default is a resource string prefix joined to the form's current Size text,
      // taken at the time this method runs.
      pHelper.addStorableValue(Defs.PN.FormSize.ToString(), NativeInterop.GetResourceString(1818) + Size.ToString());
      pHelper.addStorableValue(PN.HistoryFormHeight.ToString(), -1);
      // Both statistics defaults take whatever AdsReady and StatsReady hold when this method runs.
      pHelper.addStorableValue(PN.CollectStatisticsExtMethod.ToString(), AdsReady);
      pHelper.addStorableValue(PN.CollectStatistics.ToString(), StatsReady);
    }

    /// <summary>
    /// Reads numeric and mode settings from propman into members. WriteDefaultProperties uses two
    /// of them, defaultSlotCount and ConnectionCount.
    /// </summary>
    private void LoadSettings ()
    {
      // If the key is missing or holds a non-string, "as string" yields null and Convert.ToInt32
      // returns 0. A string that is not numeric makes Convert.ToInt32 throw FormatException.
      InfoDownloadSlots = Convert.ToInt32(propman.GetObject(NativeInterop.GetResourceString(1826) + PN.SlotsForInfoDownload.ToString()) as string);
      ConversionSlots = Convert.ToInt32(propman.GetObject(NativeInterop.GetResourceString(1848) + PN.SlotsForConversion.ToString()) as string);

      // A stored content slot count is used only when m_bActivated is true. Otherwise the count is
      // fixed at 1, whatever propman holds.
      if (m_bActivated)
      {
        defaultSlotCount = Convert.ToInt32(propman.GetObject(NativeInterop.GetResourceString(1870) + PN.SlotsForContentDownload.ToString()) as string);
      }
      else
      {
        defaultSlotCount = 1;
      }

      // The flag is reset to false first, so it stays false when propman lacks the key.
      GetProvider().@set(PN.AudioOnlyOptimizedDetection.ToString(), false);
      string sKey = NativeInterop.GetResourceString(1892) + PN.AudioOnlyOptimizedDetection.ToString();
      if (propman.ContainsKey(sKey))
      {
        string sValue = propman.GetObject(sKey) as string;
        GetProvider().@set(PN.AudioOnlyOptimizedDetection.ToString(), FormattingFunctions.IsTrueValue(sValue));
      }

      // As with the slots, the stored connection count applies only when m_bActivated is true.
      // Otherwise DEFAULT_NR_OF_CONNECTIONS is used.
      if (m_bActivated)
      {
        ConnectionCount = Convert.ToInt32(propman.GetObject(NativeInterop.GetResourceString(1914) + PN.NumberOfConnections.ToString()) as string);
      }
      else
      {
        ConnectionCount = DEFAULT_NR_OF_CONNECTIONS;
      }

      // The stored integer is cast to SettingsMode. A missing key gives 0 through the null
      // conversion, so StoredSettings becomes the enum value 0.
      StoredSettings = (SettingsMode)Convert.ToInt32(propman.GetObject(NativeInterop.GetResourceString(1936)) as string);
    }

    #endregion
  }
}
