/*
 * Holds helper types nested in the Main form: a layout adjuster, a message notifier, an exit
 * handler, callback delegate types and the preference key enum. The layout adjuster moves two of
 * Main's controls by one pixel on high-DPI screens for two program IDs. It also returns indexed
 * layout values that shrink by 8 when visual themes are off. The exit handler reaches the form
 * through its notifier, so the notifier must be assigned before the exit flow runs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using App.Native;
using AlnoZa.AppFx;
using AlnoZa.RockIdHelper;
using AlnoZa.SubscriptionMgr2;
using AlnoZa.Utils;
using AlnoZa.Utils.AdsHelper;
using Strings = AlnoZa.YouTubeResources.Strings;

namespace RalveMex
{
    public partial class Main : DvsMain
    {
        private partial class DpiLayoutAdjuster : LayoutAdjusterBase
        {
            /// <summary>
            /// Moves the preset combo box one pixel above originalPosition and the browse button
            /// one pixel below alternatePosition; nothing moves unless both the DPI check and the
            /// program ID check pass.
            /// </summary>
            public override void AdjustOnDpiChange(string programName)
            {
                // The negated comparison also returns when dpiX is exactly 96, so 96 leaves the
                // layout alone while 120 continues.
                if (!(((LocalizableForm)host).dpiX > 96f))
                    return;

                Programs.ID programId = Programs.GetProgramID(programName);
                if (programId != Programs.ID.FreeYouTubeToMP3ConverterClassic &&
                    programId != Programs.ID.FreeYouTubeToDVDConverter)
                    return;

                // host is cast to LocalizableForm above and to Main here, so the adjuster only
                // works when attached to a Main instance; otherwise the cast throws.
                Main form = (Main)host;
                form.presetComboBox.Location = new Point(originalPosition.X, originalPosition.Y - 1);
                form.browseButton.Location = new Point(alternatePosition.X, alternatePosition.Y + 1);
            }

            /// <summary>
            /// Returns a layout value chosen by index, and -1 for any index other than 0, 1 or 2.
            /// </summary>
            public override object Get(int index)
            {
                switch (index)
                {
                    case 0:
                        return specificFlags[0];
                    // With themes off, the stored value is unboxed as int and reduced by 8, so 30
                    // becomes 22; this unboxing requires specificFlags[1] to hold an int.
                    case 1:
                        if (NativeMethods.IsThemeActive() != 0)
                            return specificFlags[1];
                        return (int)specificFlags[1] - 8;
                    // The host height is cached the first time a key is seen and reused
                    // afterwards, so later resizes don't change the result for that key. With
                    // themes off, 8 is subtracted, so a cached 600 returns 592.
                    case 2:
                        {
                            string key = Main.MaximizedModeMaxWidth.ToString();
                            if (!initialDimensionsWidth.ContainsKey(key))
                                initialDimensionsWidth[key] = ((Control)host).Height;
                            return initialDimensionsWidth[key] - (NativeMethods.IsThemeActive() != 0 ? 0 : 8);
                        }
                    default:
                        return -1;
                }
            }
        }

        /// <summary>
        /// Shows the update-applied message, owned by mainForm, only when the download view has at
        /// least one item and silent is false.
        /// </summary>
        private sealed class UpdateAppliedNotifier
        {
            public bool silent;
            public Main mainForm;

            public void ShowUpdateApplied()
            {
                if (mainForm.downloadView.Items.Count <= 0)
                    return;
                if (silent)
                    return;

                MessageBox.Show(mainForm, Strings.DynUpdateApplied, NativeInterop.GetResourceString(75836));
            }
        }

        /// <summary>
        /// Exits the application in every case, showing the error message box first unless retCode
        /// is 2.
        /// </summary>
        private sealed class ExitOnErrorHandler
        {
            public UpdateAppliedNotifier notifier;
            public int retCode;

            public void RunExitFlow()
            {
                if (retCode != 2)
                    MessageBox.Show(notifier.mainForm, NativeInterop.GetResourceString(75870), NativeInterop.GetResourceString(75992));
                Application.Exit();
            }
        }

        private delegate void InvokeItemDelegate(DliItem it, string sError);
        private delegate void TagWriteCallback(TagsInfo tagsInfo, int errId, DictHelper dict, bool silence);
        private delegate void SimpleCallback();

        /// <summary>
        /// Members take implicit values counting up from 0 in declaration order, so inserting or
        /// reordering a member shifts the number of every member after it.
        /// </summary>
        public enum PreferenceKeys
        {
            AddArtWork,
            AddToFFCtxMenu,
            AddToIECtxMenu,
            AskAboutItunesUnsupportedFiles,
            AskToPasteAddedUrls,
            AskToPastePlaylist,
            AudioOnlyOptimizedDetection,
            AutoDownload,
            AutoPasteUrl,
            AutoRedownloadFailedVideos,
            ConversionNeeded,
            ConversionTaskCount,
            ClearHistoryIndex,
            CreateFolderForPlaylist,
            ConversionAfterDownload,
            ConversionPriority,
            DateFormat,
            DontShow3rdPartyWarning,
            DownloadSubtitles,
            EnableAcceleratedDownload,
            EnableExtraDebugLogs,
            EnableTestLogs,
            EnumerateOutputFileNames,
            FIFOProcessing,
            FullDetection,
            HistoryFormHeight,
            HistoryFormLocation,
            IncludeAuthorName,
            IncludeResolutionStandard,
            MaxVideoCountForPlaylist,
            MinimizeToSystemTray,
            MoreYTPrograms,
            NameFormatOrder,
            NeedAccount,
            NicoVideoLogin,
            NicoVideoPasswd,
            NonVisualAccessSupport,
            NotifyAboutRunningAvg,
            NumberOfConnections,
            NumberOfConnectionsThroughProxy,
            OverrideExistingFiles,
            ParseDMPlaylists,
            PasteAddedUrls,
            PasteVideoAsPlaylist,
            PreferMP4,
            Reserved,
            ReverseEnumeration,
            ReplaceUmlauts,
            SaveDownloadList,
            SaveHistory,
            SaveCover,
            SeparateEnumeration,
            Show3DFormats,
            ShowPopularMenu,
            SkipDownloading,
            SlotsForContentDownload,
            SlotsForConversion,
            SlotsForInfoDownload,
            SimplifiedPlaylist,
            StartViewMode,
            LastClearHistoryTme,
            LimitDownloadTo3threads,
            LimitTitleSize,
            MaxTitleLength,
            UseYTTitle,
            CollectStatistics,
            CollectStatisticsExtMethod,
            DownloadMaxSpeed
        };

        private delegate void AdDelayCallback(CommonAdsUrl lnk, int delayInMs);
        private delegate void RefreshCallback();
        private delegate ActivationResult ActivationHandler(ActivationData data);
        private delegate void ActionCallback();
    }
}
