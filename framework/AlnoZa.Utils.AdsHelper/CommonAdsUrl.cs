namespace AlnoZa.Utils.AdsHelper
{
    /// <summary>
    /// One link the ad banner shows: the page it opens and its text. The ad server gives them (stubs/AdsHelper.cs); it lives
    /// here because the main window's base (DvsMain.showBanner) takes one.
    /// </summary>
    public class CommonAdsUrl
    {
        public CommonAdsUrl(string url, string text)
        {
            Url = url;
            Text = text;
        }

        public string Url { get; private set; }
        public string Text { get; private set; }
    }
}
