/*
 * Holds fixed texts by name. Each getter returns a constant literal, and none of them goes through
 * Localizer or a resource lookup, so the text never changes with culture. Most texts are the name
 * spelled out as words, as Localizer.GetString would give them. The two entries holding {0} and a
 * few others, such as Of and DontAskAgain_EnableInOptions, differ from that.
 */
namespace AlnoZa.Resources
{
    /// <summary>
    /// Named texts the programs share.
    /// </summary>
    public static class CommonData
    {
        /// <summary>
        /// Each access returns the same literal; there is no state and nothing to initialise.
        /// </summary>
        public static string Activate { get { return "Activate"; } }
        public static string EnterActivationKey { get { return "Enter activation key"; } }
        /// <summary>
        /// The capitals of DVD are kept, as with Localizer's rule that a run of capitals followed
        /// by another capital word is one word: DVD, Video, Creation.
        /// </summary>
        public static string DVDVideoCreation { get { return "DVD video creation"; } }
        public static string ConversionCompleteSuccessful { get { return "Conversion complete successful"; } }
        public static string ConversionError { get { return "Conversion error"; } }
        /// <summary>
        /// This is a format string with one placeholder.
        /// string.Format(AccelerateVideoEncodingWithFmtString, "X") gives "Accelerate video
        /// encoding with X".
        /// </summary>
        public static string AccelerateVideoEncodingWithFmtString { get { return "Accelerate video encoding with {0}"; } }
        public static string AdFreeVersionsAreForPremium { get { return "Ad free versions are for premium"; } }
        public static string Advanced { get { return "Advanced"; } }
        /// <summary>
        /// The name splits as A, New, Version, ... so the text starts with a single-letter word.
        /// </summary>
        public static string ANewVersionIsAvailable { get { return "A new version is available"; } }
        public static string BeAbleSetTagsAfterDownloadComplete { get { return "Be able set tags after download complete"; } }
        public static string BestQuality { get { return "Best quality"; } }
        /// <summary>
        /// A format string: the value passed for {0} follows "Buy just for ".
        /// </summary>
        public static string BuyJustFor_template { get { return "Buy just for {0}"; } }
        public static string CantFindTags { get { return "Cant find tags"; } }
        public static string Confirm { get { return "Confirm"; } }
        public static string ConnectionError { get { return "Connection error"; } }
        public static string CopyLinkPasteHere { get { return "Copy link paste here"; } }
        public static string DirectoryNotWritable { get { return "Directory not writable"; } }
        /// <summary>
        /// The apostrophe and parentheses make this text differ from what Localizer would build
        /// from the name.
        /// </summary>
        public static string DontAskAgain_EnableInOptions { get { return "Don't ask again (enable in options)"; } }
        public static string DownloadItNow { get { return "Download it now"; } }
        public static string Error { get { return "Error"; } }
        public static string Information { get { return "Information"; } }
        public static string InternetExplorerHasToBeClosed { get { return "Internet explorer has to be closed"; } }
        public static string LatestFunnyVideos { get { return "Latest funny videos"; } }
        public static string LatestVideos { get { return "Latest videos"; } }
        public static string LearnMore { get { return "Learn more"; } }
        public static string LicenseHasExpired { get { return "License has expired"; } }
        public static string LoginRequired { get { return "Login required"; } }
        public static string ManualProxy { get { return "Manual proxy"; } }
        public static string NoProxy { get { return "No proxy"; } }
        public static string NotEnoughSpace { get { return "Not enough space"; } }
        /// <summary>
        /// This text stays lowercase, whereas Localizer.GetString("Of") gives "Of".
        /// </summary>
        public static string Of { get { return "of"; } }
        public static string PlayDownloadedAudioFile { get { return "Play downloaded audio file"; } }
        public static string PlayDownloadedVideo { get { return "Play downloaded video"; } }
        public static string Playlist { get { return "Playlist"; } }
        public static string PremiumMembership { get { return "Premium membership"; } }
        public static string RegistrationIsComplete { get { return "Registration is complete"; } }
        public static string RegLimitExceeded { get { return "Reg limit exceeded"; } }
        public static string Standard { get { return "Standard"; } }
        public static string StatusVideoPrivate { get { return "Status video private"; } }
        public static string StatusVideoRemoved { get { return "Status video removed"; } }
        public static string StatusVideoUnavailable { get { return "Status video unavailable"; } }
        public static string SystemError { get { return "System error"; } }
        public static string SystemProxy { get { return "System proxy"; } }
        public static string ThereIsNewVersion { get { return "There is new version"; } }
        public static string UpdateCheckFailed { get { return "Update check failed"; } }
        public static string VersionIsUpToDate { get { return "Version is up to date"; } }
        /// <summary>
        /// The singular and plural are separate entries (see Videos); choosing between them by
        /// count is up to the caller.
        /// </summary>
        public static string Video { get { return "Video"; } }
        public static string VideoAlreadyInList { get { return "Video already in list"; } }
        public static string Videos { get { return "Videos"; } }
        public static string Warning { get { return "Warning"; } }
        public static string WrongActivationKey { get { return "Wrong activation key"; } }
    }
}
