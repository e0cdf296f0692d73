namespace AlnoZa.YouTubeResources.i18n
{
    /// <summary>
    /// Texts of the YouTube download messages.
    /// </summary>
    public static class YouTubeData
    {
        public static string GetRalveMexIsUnableToDownload() { return "RalveMex is unable to download"; }
        public static string GetUnknownError() { return "Unknown error"; }
    }

    /// <summary>
    /// Texts of the download manager.
    /// </summary>
    public static class DownloadMgrData
    {
        public static string g_sCaption = "Download manager";
    }
}
