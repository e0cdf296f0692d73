// Stands in for the ad service client (AdsHelper): it fetched the banner's ad parameters and its lists of links (banner,
// white-list and the vendor's own) from the vendor's ad server. That server can't be had here: there are no ads, so each
// pick gives null, which the banner takes as "nothing to show".
using AlnoZa.Utils.AdsHelper;

namespace AlnoZa.AppFx
{
    public static class AdsHelper
    {
        /// <summary>Asks the ad server for its parameters and links (run on a thread); there is no server, so nothing comes.</summary>
        public static void getAdsParams()
        {
        }

        public static CommonAdsUrl getRandomBannerLink() { return null; }
        public static CommonAdsUrl getRandomLinkFromWhiteList() { return null; }
        public static CommonAdsUrl getRandomDvsLink() { return null; }
    }
}

namespace AlnoZa.AdsHelper
{
    // 003 imports this namespace (a using directive) and calls nothing of it; this keeps the namespace in the assembly.
    internal static class NamespaceMarker
    {
    }
}
