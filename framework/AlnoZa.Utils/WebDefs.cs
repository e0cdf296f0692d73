namespace AlnoZa.Utils
{
    public static class WebDefs
    {
        /// <summary>The port of a proxy whose port is not set.</summary>
        public const int kDefaultProxyPort = 8080;
    }
}
