/*
 * Serves the RalveMex program's texts in two ways. The first is a lazily created resource manager
 * over the assembly's "RalveMex.Resources" resources. The second is plain static text: a few
 * list-entry texts here, and English messages in StringResources. The nested CommonData class
 * looks up nothing itself; it forwards each text to AlnoZa.Resources.CommonData, so code whose
 * alias Resources names this class still reaches those shared texts.
 */
using System.Resources;

namespace RalveMex
{
    /// <summary>
    /// Window resources (button images and menu texts, looked up by name in Resources.resx) and the
    /// preset list's fixed entries.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Stays null until ResourceManager is first read; after that it holds the one manager that
        /// later reads return.
        /// </summary>
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // The manager is built on first read only, so nothing touches the assembly's
                // resources until a lookup is actually needed.
                if (resourceMan == null)
                {
                    // The base name must match the root name of the resources embedded in this
                    // assembly. A lookup through the manager throws
                    // MissingManifestResourceException when no resources exist under that name.
                    resourceMan = new ResourceManager("RalveMex.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// The preset list's fixed entries are given as literal text rather than through the
        /// resource manager, so no culture setting changes them.
        /// </summary>
        internal static string AllProfilesItemText = "All profiles";
        internal static string ManageProfilesItemText = "Manage profiles";
        internal static string AllCategoriesItemText = "All categories";

        /// <summary>
        /// The shared texts, under the name Main.ErrorDialogAndRowMenu.cs reaches them by (its alias
        /// Resources = AlnoZa.Resources meets this class first).
        /// </summary>
        internal static class CommonData
        {
            /// <summary>
            /// Each property reads through to the shared class on every access and keeps no copy,
            /// so it always returns what that class gives at that moment.
            /// </summary>
            internal static string Error { get { return AlnoZa.Resources.CommonData.Error; } }
            internal static string LatestFunnyVideos { get { return AlnoZa.Resources.CommonData.LatestFunnyVideos; } }
            internal static string LatestVideos { get { return AlnoZa.Resources.CommonData.LatestVideos; } }
            internal static string LearnMore { get { return AlnoZa.Resources.CommonData.LearnMore; } }
            internal static string LoginRequired { get { return AlnoZa.Resources.CommonData.LoginRequired; } }
            internal static string StatusVideoPrivate { get { return AlnoZa.Resources.CommonData.StatusVideoPrivate; } }
            internal static string StatusVideoRemoved { get { return AlnoZa.Resources.CommonData.StatusVideoRemoved; } }
            internal static string StatusVideoUnavailable { get { return AlnoZa.Resources.CommonData.StatusVideoUnavailable; } }
        }
    }

    /// <summary>
    /// Named message texts.
    /// </summary>
    internal static class StringResources
    {
        /// <summary>
        /// Messages are plain English field values set when the type is first used. No resource or
        /// culture lookup is involved, so these texts are the same in every language setting.
        /// </summary>
        internal static string CantAccessOutputFolder = "Can't access output folder";
        internal static string CantDetectVideo = "Can't detect video";
        internal static string ChangeOutputFolder = "Change output folder";
        /// <summary>
        /// Comma, Dash, Dot, Space, Underline and None hold words such as "Comma" as text, not the
        /// punctuation characters themselves.
        /// </summary>
        internal static string Comma = "Comma";
        internal static string ConfigureProxyServer = "Configure proxy server";
        internal static string ConversionError = "Conversion error";
        internal static string Dash = "Dash";
        internal static string Dot = "Dot";
        internal static string DownloadingError = "Downloading error";
        internal static string InternetConnectionError = "Internet connection error";
        internal static string NetworkConnectionRefused = "Network connection refused";
        internal static string None = "None";
        internal static string NoVideoToDownload = "No video to download";
        internal static string PleaseLoginToYouTube = "Please log in to YouTube";
        internal static string RequesetedVideoNotAvailable = "Requested video not available";
        internal static string RTMPNotSupported = "RTMP not supported";
        internal static string SendThisLinkToSupport = "Send this link to support";
        internal static string ServiceNumber = "Service number";
        /// <summary>
        /// The Fr and Ru entries are separate fixed fields beside the base ones. Nothing here picks
        /// among them by culture; a caller has to choose the field.
        /// </summary>
        internal static string ServiceNumberFr = "Service number (fr)";
        internal static string ServiceNumberRu = "Service number (ru)";
        internal static string ServiceNumberInfo = "Service number info";
        internal static string ServiceNumberInfoFr = "Service number info (fr)";
        internal static string ServiceNumberInfoRu = "Service number info (ru)";
        internal static string SignInTouTubeAndPasteLinkAgain = "Sign in to YouTube and paste the link again";
        internal static string Space = "Space";
        internal static string String1131 = "String 1131";
        internal static string String1132 = "String 1132";
        internal static string ThisVideoIsPrivate = "This video is private";
        internal static string TryProxyFromOtherCountries = "Try a proxy from other countries";
        internal static string Underline = "Underline";
        internal static string URLNotSupported = "URL not supported";
        internal static string VerificationCodeShallBeEnteredInTheBrowser = "Verification code shall be entered in the browser";
        internal static string VerifyAgeAndRedownloadLink = "Verify age and redownload link";
        internal static string VideoHasAgeRestrictions = "Video has age restrictions";
        internal static string VideoHasBeenRemovedByUser = "Video has been removed by user";
        internal static string VideoNotAvailableInCountry = "Video not available in country";
        internal static string VideoRequiresVerification = "Video requires verification";
        internal static string YouTubeLoginIsRequired = "YouTube login is required";
    }
}
