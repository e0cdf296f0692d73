namespace AlnoZa.AppFxApi
{
    /// <summary>
    /// Names shared by the programs of the suite.
    /// </summary>
    public static class Defs
    {
        /// <summary>Property (registry value) names.</summary>
        public enum PN
        {
            CurrentCulture,
            RecentlyActivated,
            ShowPrerequisiteForm,
            AccelerateEncoding, AddArtWork, AddArtwork, AddToFFCtxMenu, AddToIECtxMenu, AppId, AppTitle, AppTitleWithVersion,
            AskAboutItunesUnsupportedFiles, AskToPasteAddedUrls, AskToPastePlaylist, AudioOnlyOptimizedDetection,
            AutoCompleteTags, AutoDownload, AutoNumberTracks, AutoPasteUrl, AutoRedownloadFailedVideos, AutoStart, Cancel,
            CheckForUpdatesIndex, CheckUpdateResult, ClearHistoryIndex, CollectStatistics, CollectStatisticsExtMethod,
            ConversionAfterDownload, ConversionPriority, CreateFolderForPlaylist, CreateITunesPlaylist, CreateM3UPlaylist,
            DateFormat, DefaultComment, DesiredVideoQuality, DontShow3rdPartyWarning, DontShowSubscriptionExpiredMsg,
            DownloadMaxSpeed, DownloadSubtitles, EnableAcceleratedDownload, EnableExtraDebugLogs, EnableM3UOption, EnableSounds,
            EnumerateOutputFileNames, FIFOProcessing, ForbidAccelerateEncodingOption, ForbidITunesOption, FormSize, FullDetection,
            HistoryFormHeight, IncludeAuthorName, IncludeDownloadDate, IncludeOriginalFileName, IncludeResolutionStandard,
            IncludeUploadDate, IsActivated, LastCategoryIndex, LastClearHistoryTme, LastPresetIndex, LimitDownloadTo3threads,
            LimitTitleSize, LogLevel, Logger, MaxTitleLength, MaxVideoCountForPlaylist, MinimizeToSystemTray, NameFormatOrder,
            NamePostfix, NamePrefix, NeedAccount, NicoVideoLogin, NicoVideoPasswd, NonVisualAccessSupport, NotifyAboutRunningAvg,
            NumberOfConnections, NumberOfConnectionsThroughProxy, OutputFolder, OverrideExistingFiles, PasteAddedUrls,
            PasteVideoAsPlaylist, PreferMP4, ProgramTerminatedUnexpectedly, ProxyAddress, ProxyPassword, ProxyPort, ProxyUserName,
            ReplaceUmlauts, ReverseEnumeration, SaveCover, SaveDownloadList, SaveHistory, SaveOriginalFiles, SeparateEnumeration,
            SeparatorIndex, Show3DFormats, ShowPopularMenu, ShutDown, SimplifiedPlaylist, SkipDownloading,
            SlotsForContentDownload, SlotsForConversion, SlotsForInfoDownload, StartViewMode, SystemProxyAddress,
            SystemProxyPassword, SystemProxyPort, SystemProxyUserName, TagsEditingEnabled, TranscoderAvailability,
            TranscoderAvailableType, UseYTTitle, WriteCurrentYearToTags,
        }

        /// <summary>Property names the programs share with the browser helpers.</summary>
        public enum CommonPN
        {
            CookiePolicy,
            UseCookies,
            UseProxy,
        }

        /// <summary>What the main window tells its extender (IAppExtender.DoAction).</summary>
        public enum ACT
        {
            ModifyForm,
            OnShown,
            OnMainAction,
            OnPresetChanged,
            UpdateSize,
            OnAllItemsComplete,
        }

        public enum AdapterType
        {
        }

        public enum DeviceType
        {
        }

        /// <summary>Names of resource strings.</summary>
        public static class SR
        {
            public const string AllItemsConverted = "AllItemsConverted";
            public const string NothingToConvert = "NothingToConvert";
        }

        /// <summary>A resource text with its {0} placeholder filled.</summary>
        public static string FormatResString(string format, object arg)
        {
            return string.Format(format, arg);
        }
    }
}
