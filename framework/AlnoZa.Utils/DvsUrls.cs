namespace AlnoZa.Utils
{
    /// <summary>
    /// The addresses of the suite's web site. The site is served on this machine (localhost); "{0}" in a template is the
    /// language part (see LocaleUtils.FormatDvsStringWithCultureName).
    /// </summary>
    public static class DvsUrls
    {
        public const string kHttpPrefix = "http://";
        public const string CompanyRootUrl = kHttpPrefix + "localhost/";
        public const string CompanyWwwRoot = CompanyRootUrl;
        public const string CompanyWwwRootUrlLangTemplate = CompanyRootUrl + "{0}";
        public const string ForumsUrlPart = "forums/";
        public const string FaqErrDldPart = "faq/download-errors/";
        public const string FromDvsAppPart = "?from=app";
        public const string SupportUrl = CompanyRootUrl + "support/";
        public const string DonateUrl = CompanyRootUrl + "donate/";
        public const string StoreUrl = CompanyRootUrl + "{0}store/";
        /// <summary>The folder of the update files: the site's "update/", or the address the setting UpdateDirectoryUrl
        /// names (HKCU, the Free Studio key the suite's programs share), e.g. an update server on this machine.</summary>
        public static string UpdateDirectoryUrl
        {
            get { return Regedit.ReadString(false, Programs.GetRegKey(Programs.ID.FreeStudio), "UpdateDirectoryUrl", CompanyRootUrl + "update/"); }
        }
        public const string TwitterRedirectUrlTemplate = CompanyRootUrl + "{0}social/twitter/";
        public const string FacebookRedirectUrlTemplate = CompanyRootUrl + "{0}social/facebook/";
        public const string GooglePlusRedirectUrlTemplate = CompanyRootUrl + "{0}social/googleplus/";
        public const string AboutCuda = CompanyRootUrl + "gpu/nvidia/";
        public const string AboutAti = CompanyRootUrl + "gpu/amd/";
    }

    /// <summary>The same site under the suite's older brand.</summary>
    public static class BrareniaUrls
    {
        public const string CompanyRootUrl = DvsUrls.CompanyRootUrl;
        public const string CompanyWwwRoot = DvsUrls.CompanyWwwRoot;
        public const string CompanyWwwRootUrlLangTemplate = DvsUrls.CompanyWwwRootUrlLangTemplate;
        public const string FaqErrDldPart = DvsUrls.FaqErrDldPart;
    }
}
