namespace AlnoZa.YouTubeResources
{
    /// <summary>
    /// Named texts of the YouTube programs.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Every property returns a fixed English literal, the name written out as words. Callers
        /// get the same text whatever the culture.
        /// </summary>
        public static string AccessVideoWithBrowser { get { return "Access video with browser"; } }
        public static string authorListViewItem { get { return "Author"; } }
        public static string ChooseSpecificVideosPlaylistsToDownload { get { return "Choose specific videos playlists to download"; } }
        public static string CloseBrowserQuestion { get { return "Close browser question"; } }
        public static string ConfigureOurSoftware { get { return "Configure our software"; } }
        public static string ConfigureProxyServer { get { return "Configure proxy server"; } }
        public static string ContactInternetProvider { get { return "Contact internet provider"; } }
        public static string ContactSupportTeam { get { return "Contact support team"; } }
        public static string ContactToSupport { get { return "Contact to support"; } }
        public static string ConversionError { get { return "Conversion error"; } }
        public static string Daily { get { return "Daily"; } }
        public static string DescribeProblem { get { return "Describe problem"; } }
        public static string Description { get { return "Description"; } }
        public static string DiscSpace { get { return "Disc space"; } }
        public static string downloadDateListViewItem { get { return "Download date"; } }
        public static string DownloadingError { get { return "Downloading error"; } }
        public static string DownloadInProgress { get { return "Download in progress"; } }
        public static string DownloadOnly { get { return "Download only"; } }
        public static string DynUpdateApplied { get { return "Dyn update applied"; } }
        public static string IfNetworkBehindProxy { get { return "If network behind proxy"; } }
        /// <summary>
        /// {0} is a string.Format placeholder taking one argument. Shown without Format, the braces
        /// appear as they stand.
        /// </summary>
        public static string idsConvertingForDevice { get { return "Converting for device {0}"; } }
        public static string InstallFlashPlayer { get { return "Install flash player"; } }
        public static string InternetConnectionError { get { return "Internet connection error"; } }
        /// <summary>
        /// One Format argument fills {0}.
        /// </summary>
        public static string LatestFrom { get { return "Latest from {0}"; } }
        /// <summary>
        /// One Format argument fills {0}, as in LatestFrom.
        /// </summary>
        public static string LatestFunnyFrom { get { return "Latest funny from {0}"; } }
        public static string LoginNicoVideoAccount { get { return "Login NicoVideo account"; } }
        public static string MakeSureYouCanSuccessfully { get { return "Make sure you can successfully"; } }
        public static string Monthly { get { return "Monthly"; } }
        public static string NetworkConnectionRefused { get { return "Network connection refused"; } }
        /// <summary>
        /// Two Format arguments, in order: the amount needed, then where. Giving Format fewer than
        /// two throws FormatException.
        /// </summary>
        public static string NotEnoughDiskSpace { get { return "Not enough disk space: {0} needed on {1}"; } }
        public static string NotEnoughSpaceForUrls { get { return "Not enough space for urls"; } }
        public static string NoteSome3rdPartyAcc { get { return "Note some 3rd party acc"; } }
        public static string NoValidUrlsInClipboard { get { return "No valid urls in clipboard"; } }
        public static string NoVideoSelected { get { return "No video selected"; } }
        public static string NoVideoToDownload { get { return "No video to download"; } }
        public static string numberingListViewItem { get { return "Numbering"; } }
        public static string origYouTubeTitleListViewItem { get { return "Orig YouTube title"; } }
        public static string PleaseLoginToYouTube { get { return "Please login to YouTube"; } }
        public static string PreferVideoFormat { get { return "Prefer video format"; } }
        public static string ReDownloadUrl { get { return "Re download url"; } }
        public static string RePasteLink { get { return "Re paste link"; } }
        public static string RequesetedVideoNotAvailable { get { return "Requeseted video not available"; } }
        public static string Resolution { get { return "Resolution"; } }
        public static string resolutionStandardListViewItem { get { return "Resolution standard"; } }
        public static string RestartBrowser { get { return "Restart browser"; } }
        public static string RestartProgram { get { return "Restart program"; } }
        public static string RTMPNotSupported { get { return "RTMP not supported"; } }
        public static string RTMPSupportedInPremium { get { return "RTMP supported in premium"; } }
        public static string SelectVideosToDownload { get { return "Select videos to download"; } }
        public static string SetDefaultFormat { get { return "Set default format"; } }
        public static string ShowAllFormatsForThisVideo { get { return "Show all formats for this video"; } }
        public static string SignInTouTubeAndPasteLinkAgain { get { return "Sign in tou tube and paste link again"; } }
        public static string SignInYouTube { get { return "Sign in YouTube"; } }
        public static string StopDownloadQuestion { get { return "Stop download question"; } }
        public static string StopProcessQuestion { get { return "Stop process question"; } }
        public static string TemporarilyDisableSoftware { get { return "Temporarily disable software"; } }
        public static string ThisVideoHasNoVideoStream { get { return "This video has no video stream"; } }
        public static string ThisVideoIsNoLongerAvailable { get { return "This video is no longer available"; } }
        public static string ThisVideoIsPrivate { get { return "This video is private"; } }
        public static string ThisVideoRequiresAgeVerificationDoItNow { get { return "This video requires age verification do it now"; } }
        public static string ToDownloadSingleLink { get { return "To download single link"; } }
        public static string TooManyVideos { get { return "Too many videos"; } }
        public static string ToUseProxy { get { return "To use proxy"; } }
        public static string TryProxyFromOtherCountries { get { return "Try proxy from other countries"; } }
        public static string TryYTDownloaderLite { get { return "Try YT downloader lite"; } }
        public static string UnsupportedFilesByiTunesExist { get { return "Unsupported files by iTunes exist"; } }
        public static string uploadDateListViewItem { get { return "Upload date"; } }
        public static string UrlIsProcessing { get { return "Url is processing"; } }
        public static string URLNotSupported { get { return "URL not supported"; } }
        public static string UseCookiesTooltip { get { return "Use cookies tooltip"; } }
        public static string UseCookiesWillBeEnabled { get { return "Use cookies will be enabled"; } }
        public static string VerificationCodeShallBeEnteredInTheBrowser { get { return "Verification code shall be entered in the browser"; } }
        public static string VerifyAgeAndRedownloadLink { get { return "Verify age and redownload link"; } }
        public static string VideoHasAgeRestrictions { get { return "Video has age restrictions"; } }
        public static string VideoHasBeenRemovedByUser { get { return "Video has been removed by user"; } }
        public static string VideoMaybePartOfPlaylist { get { return "Video maybe part of playlist"; } }
        public static string VideoNotAvailableInCountry { get { return "Video not available in country"; } }
        public static string VideoRequiresVerification { get { return "Video requires verification"; } }
        public static string Weekly { get { return "Weekly"; } }
        /// <summary>
        /// {0} takes the day count. A number passed to Format is written in the current culture.
        /// </summary>
        public static string YourSubscriptionIsValidForDays { get { return "Your subscription is valid for {0} days"; } }
        public static string YouTubeLoginIsRequired { get { return "YouTube login is required"; } }
    }
}
