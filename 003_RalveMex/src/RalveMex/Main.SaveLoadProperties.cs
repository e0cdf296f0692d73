/*
 * Registers the application's stored preferences with their defaults, and copies a few
 * licence-style feature flags from propman into the settings provider. It also reads slot counts,
 * connection counts and the processing mode back from propman, refreshes the window state, and
 * resolves the preset chosen in the combo box. SaveProperties writes contentDownloadSlots and
 * connectionCount, which LoadProperties sets, so the values it records depend on whether
 * LoadProperties ran first. propman is read through keys built from a string-table prefix plus a
 * preference name, while GetProvider() holds the values the rest of the form reads.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Newtonsoft.Json.Linq;

using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.DialogForms;
using AlnoZa.Presets;
using AlnoZa.Resources;
using AlnoZa.RockIdHelper;
using AlnoZa.SubscriptionMgr2;
using AlnoZa.Utils;
using AlnoZa.VideoUtils;

using DefsPN = AlnoZa.AppFxApi.Defs.PN;

namespace RalveMex
{
	public partial class Main : DvsMain
	{
		private void SaveProperties()
		{
			// Copies the title found under App_Title_PN in propman into the provider, so both
			// stores carry the same title.
			GetProvider().Set(DefsPN.AppTitle.ToString(), propman[DvsMain.App_Title_PN.ToString()]);

			IPropsSaveToHelper propsSaver = GetPropsSaver();
			// Each call pairs a preference name with the value given here; names come from both
			// DefsPN and PrefNames.
			propsSaver.AddStorableValue(DefsPN.DontShowSubscriptionExpiredMsg.ToString(), false);
			propsSaver.AddStorableValue(DefsPN.AutoPasteUrl.ToString(), false);
			propsSaver.AddStorableValue(PrefNames.AutoDownload.ToString(), false);
			propsSaver.AddStorableValue(DefsPN.AutoStart.ToString(), false);
			propsSaver.AddStorableValue(DefsPN.OutputFolder.ToString(), FileUtils.GetMyVideoFolderPath());
			propsSaver.AddStorableValue(DefsPN.ShutDown.ToString(), false);
			propsSaver.AddStorableValue(PrefNames.ConversionAfterDownload.ToString(), false);
			propsSaver.AddStorableValue(PrefNames.NameFormatOrder.ToString(), "");
			propsSaver.AddStorableValue(PrefNames.PreferMP4.ToString(), true);
			propsSaver.AddStorableValue(PrefNames.MaxVideoCountForPlaylist.ToString(), DEFAULT_MAX_VIDEO_COUNT_FOR_PLAYLIST);
			propsSaver.AddStorableValue(PrefNames.FullDetection.ToString(), false);
			propsSaver.AddStorableValue(PrefNames.MaxTitleLength.ToString(), DEFAULT_MAX_TITLE_SIZE);
			propsSaver.AddStorableValue(PrefNames.LimitTitleSize.ToString(), false);
			propsSaver.AddStorableValue(PrefNames.FIFOProcessing.ToString(), false);
			propsSaver.AddStorableValue(DefsPN.SaveOriginalFiles.ToString(), false);
			propsSaver.AddStorableValue(PrefNames.OverrideExistingFiles.ToString(), false);
			propsSaver.AddStorableValue(PrefNames.AddArtWork.ToString(), true);
			propsSaver.AddStorableValue(PrefNames.NonVisualAccessSupport.ToString(), false);
			propsSaver.AddStorableValue(DefsPN.EnableSounds.ToString(), true);
			propsSaver.AddStorableValue(PrefNames.AddToIECtxMenu.ToString(), true);
			propsSaver.AddStorableValue(PrefNames.AddToFFCtxMenu.ToString(), true);
			propsSaver.AddStorableValue(PrefNames.AddToChromeCtxMenu.ToString(), true);
			propsSaver.AddStorableValue(PrefNames.SaveDownloadList.ToString(), false);
			propsSaver.AddStorableValue(PrefNames.SaveHistory.ToString(), true);
			propsSaver.AddStorableValue(PrefNames.ClearHistoryIndex.ToString(), 1);
			// The last-clear time is stored as DateTime ticks taken at the moment this method
			// runs.
			propsSaver.AddStorableValue(PrefNames.LastClearHistoryTme.ToString(), DateTime.Now.Ticks);
			propsSaver.AddStorableValue(PrefNames.Show3DFormats.ToString(), false);
			propsSaver.AddStorableValue(PrefNames.NotifyAboutRunningAvg.ToString(), true);
			propsSaver.AddStorableValue(PrefNames.SimplifiedPlaylist.ToString(), false);
			propsSaver.AddStorableValue(PrefNames.EnableAcceleratedDownload.ToString(), true);
			// contentDownloadSlots is 1 when the product is not activated, because LoadProperties
			// sets it that way.
			propsSaver.AddStorableValue(PrefNames.SlotsForContentDownload.ToString(), contentDownloadSlots);
			propsSaver.AddStorableValue(PrefNames.LimitDownloadTo3threads.ToString(), true);
			propsSaver.AddStorableValue(PrefNames.NumberOfConnections.ToString(), connectionCount);
			propsSaver.AddStorableValue(PrefNames.NumberOfConnectionsThroughProxy.ToString(), DEFAULT_NR_OF_CONNECTIONS_THROUGH_PROXY);
			propsSaver.AddStorableValue(PrefNames.CreateFolderForPlaylist.ToString(), true);
			propsSaver.AddStorableValue(PrefNames.UseAlternativeAlgorithm.ToString(), false);
			propsSaver.AddStorableValue(PrefNames.DownloadSubtitles.ToString(), false);
			propsSaver.AddStorableValue(PrefNames.EnableExtraDebugLogs.ToString(), false);
			propsSaver.AddStorableValue(PrefNames.AskToPastePlaylist.ToString(), true);
			propsSaver.AddStorableValue(PrefNames.AskToPasteAddedUrls.ToString(), true);
			propsSaver.AddStorableValue(PrefNames.PasteAddedUrls.ToString(), false);
			propsSaver.AddStorableValue(PrefNames.PasteVideoAsPlaylist.ToString(), false);
			propsSaver.AddStorableValue(PrefNames.SkipDownloading.ToString(), false);
			propsSaver.AddStorableValue(PrefNames.DontShow3rdPartyWarning.ToString(), false);
			propsSaver.AddStorableValue(PrefNames.ShowPopularMenu.ToString(), true);
			propsSaver.AddStorableValue(PrefNames.MinimizeToSystemTray.ToString(), false);
			propsSaver.AddStorableValue(DefsPN.AutoNumberTracks.ToString(), true);
			propsSaver.AddStorableValue(DefsPN.AutoCompleteTags.ToString(), false);
			propsSaver.AddStorableValue(DefsPN.WriteCurrentYearToTags.ToString(), false);
			propsSaver.AddStorableValue(DefsPN.DefaultComment.ToString(), BrareniaUrls.CompanyWwwRoot);
			propsSaver.AddStorableValue(DefsPN.AddArtwork.ToString(), true);
			propsSaver.AddStorableValue(PrefNames.UseYTTitle.ToString(), true);
			propsSaver.AddStorableValue(PrefNames.AskAboutItunesUnsupportedFiles.ToString(), true);
			propsSaver.AddStorableValue(PrefNames.AutoRedownloadFailedVideos.ToString(), true);

			// The four flag blocks below share one pattern: a flag is true only when the prefixed
			// key exists in propman and its value counts as true. A missing key or any other value
			// leaves it false, and the result is written to the provider.
			bool bForbiItunes = false;
			string key = StringTable.Strings2.Get(784) + DefsPN.ForbidITunesOption.ToString();
			if (propman.ContainsKey(key) && FormattingFunctions.IsTrueValue(propman[key]))
				bForbiItunes = true;

			GetProvider().Set(DefsPN.ForbidITunesOption.ToString(), bForbiItunes);

			bool bNeedAccount = false;
			key = StringTable.Strings2.Get(796) + PrefNames.NeedAccount.ToString();
			if (propman.ContainsKey(key) && FormattingFunctions.IsTrueValue(propman[key]))
				bNeedAccount = true;

			GetProvider().Set(PrefNames.NeedAccount.ToString(), bNeedAccount);

			// The iTunes playlist value is the inverse of the forbid flag: a forbidden option
			// stores false, otherwise true.
			propsSaver.AddStorableValue(DefsPN.CreateITunesPlaylist.ToString(), !bForbiItunes);

			bool bEnableM3U = false;
			key = StringTable.Strings2.Get(808) + DefsPN.EnableM3UOption.ToString();
			if (propman.ContainsKey(key) && FormattingFunctions.IsTrueValue(propman[key]))
				bEnableM3U = true;

			GetProvider().Set(DefsPN.EnableM3UOption.ToString(), bEnableM3U);
			// The M3U playlist value is false whatever bEnableM3U turned out to be.
			propsSaver.AddStorableValue(DefsPN.CreateM3UPlaylist.ToString(), false);

			bool bTagsEditing = false;
			key = StringTable.Strings2.Get(820) + DefsPN.TagsEditingEnabled.ToString();
			if (propman.ContainsKey(key) && FormattingFunctions.IsTrueValue(propman[key]))
				bTagsEditing = true;

			GetProvider().Set(DefsPN.TagsEditingEnabled.ToString(), bTagsEditing);

			propsSaver.AddStorableValue(PrefNames.NicoVideoLogin.ToString(), "");
			propsSaver.AddStorableValue(PrefNames.NicoVideoPasswd.ToString(), "");

			// IndexOf gives -1 when the default category is not in the list; the next line stores
			// 0 in that case, so a missing category records index 0.
			int nLastCategoryIndex = categoryPresets.Categories.IndexOf(categoryPresets.DefaultCategory);
			propsSaver.AddStorableValue(DefsPN.LastCategoryIndex.ToString(), (nLastCategoryIndex < 0) ? 0 : nLastCategoryIndex);
			propsSaver.AddStorableValue(DefsPN.LastPresetIndex.ToString(), categoryPresets.DefaultPreset);
			propsSaver.AddStorableValue(DefsPN.DesiredVideoQuality.ToString(), presets.DefaultPreset);

			// PreviousSettings functionality
			if (GetProvider().ContainsKey(DefsPN.DesiredVideoQuality.ToString()))
			{
				int nVideoQuality = GetProvider().Get<int>(DefsPN.DesiredVideoQuality.ToString());
				if (nVideoQuality < 0)
					GetProvider().Set(DefsPN.DesiredVideoQuality.ToString(), presets.DefaultPreset);
			}

			propsSaver.AddStorableValue(DefsPN.IncludeDownloadDate.ToString(), false);
			propsSaver.AddStorableValue(DefsPN.IncludeUploadDate.ToString(), false);
			propsSaver.AddStorableValue(PrefNames.IncludeAuthorName.ToString(), false);
			propsSaver.AddStorableValue(PrefNames.IncludeResolutionStandard.ToString(), false);
			propsSaver.AddStorableValue(PrefNames.EnumerateOutputFileNames.ToString(), false);
			propsSaver.AddStorableValue(PrefNames.SeparateEnumeration.ToString(), false);
			propsSaver.AddStorableValue(PrefNames.DateFormat.ToString(), DEFAULT_DATE_FORMAT);
			propsSaver.AddStorableValue(PrefNames.ReverseEnumeration.ToString(), false);
			propsSaver.AddStorableValue(PrefNames.ReplaceUmlauts.ToString(), false);
			propsSaver.AddStorableValue(DefsPN.IncludeOriginalFileName.ToString(), true);
			propsSaver.AddStorableValue(DefsPN.NamePrefix.ToString(), "");
			propsSaver.AddStorableValue(DefsPN.NamePostfix.ToString(), "");
			propsSaver.AddStorableValue(DefsPN.SeparatorIndex.ToString(), 0);
			// The size is stored as a string-table prefix followed by Size.ToString(), which gives
			// text such as {Width=800, Height=600}.
			propsSaver.AddStorableValue(DefsPN.FormSize.ToString(), StringTable.Strings2.Get(832) + this.Size.ToString());
			propsSaver.AddStorableValue(PrefNames.HistoryFormHeight.ToString(), -1);
			propsSaver.AddStorableValue(PrefNames.CollectStatisticsExtMethod.ToString(), IsClosing);
			propsSaver.AddStorableValue(PrefNames.CollectStatistics.ToString(), IsPaused);
		}

		private void LoadProperties()
		{
			string key;
			string strValue;

			// With "as string", a non-string object becomes null and Convert.ToInt32 turns null
			// into 0. The casts on the following lines instead throw InvalidCastException for
			// non-string values. Text that is not a number throws FormatException in either case.
			infoDownloadSlots = Convert.ToInt32(propman.GetObject(StringTable.Strings2.Get(840) + PrefNames.SlotsForInfoDownload.ToString()) as string);

			conversionSlots = Convert.ToInt32((string)propman.GetObject(StringTable.Strings2.Get(862) + PrefNames.SlotsForConversion.ToString()));

			// Only an activated product reads the stored content slot count; otherwise it is fixed
			// at 1.
			if (m_bIsActivated)
				contentDownloadSlots = Convert.ToInt32((string)propman.GetObject(StringTable.Strings2.Get(884) + PrefNames.SlotsForContentDownload.ToString()));
			else contentDownloadSlots = 1;

			// Reset before the lookup, so a missing key leaves detection off rather than keeping
			// an earlier value.
			audioOnlyOptimizedDetection = false;

			key = StringTable.Strings2.Get(906) + PrefNames.AudioOnlyOptimizedDetection.ToString();
			if ( propman.ContainsKey(key) )
			{
				strValue = propman.GetObject(key) as string;
				audioOnlyOptimizedDetection = FormattingFunctions.IsTrueValue(strValue);
			}

			// Without activation the stored connection count is ignored and
			// DEFAULT_NR_OF_CONNECTIONS is used.
			if (m_bIsActivated)
				connectionCount = Convert.ToInt32((string)propman.GetObject(StringTable.Strings2.Get(928) + PrefNames.NumberOfConnections.ToString()));
			else connectionCount = DEFAULT_NR_OF_CONNECTIONS;

			// The stored integer is cast straight to ProcessingMode.
			processingMode = (ProcessingMode) Convert.ToInt32((string)propman.GetObject(StringTable.Strings2.Get(950)));
		}

		private void ApplyWindowState(bool maximized)
		{
			// The width limit comes from valueStore entry 1 and is cast to int, so a value of
			// another type throws here.
			MaximizedModeMaxWidth = (int)valueStore.Get(1);

			// The current state is saved, the window passes through Minimized, and the saved state
			// is set again. The window ends in the state it started in, after going through two
			// state changes.
			FormWindowState wsFormState = WindowState;
			WindowState = FormWindowState.Minimized;
			WindowState = wsFormState;
		}

		/// <summary>
		/// The combo box may hold either of two item shapes, and this method returns the Preset
		/// from whichever one is selected.
		/// </summary>
		private Preset GetSelectedPreset()
		{
			// Returns null when nothing is selected.
			if (presetComboBox.SelectedItem == null)
				return null;
			Preset pre;
			try
			{
				// "as" gives null when the item has the other shape, so reading .Value throws and
				// control moves to the second attempt.
				pre = (this.presetComboBox.SelectedItem as ComboBoxItem<Preset>).Value;
			}
			catch
			{
				try
				{
					// The second shape wraps the preset in a list item, and "as Preset" yields
					// null if its Object is not a Preset.
					pre =
						(this.presetComboBox.SelectedItem as ComboBoxItem<CustomListItem<CustomListItemRow>>)
							.Value.Object as Preset;
				}
				catch
				{
					// Null is returned when the item matches neither shape.
					pre = null;
				}
			}
			return pre;
		}
	}
}
