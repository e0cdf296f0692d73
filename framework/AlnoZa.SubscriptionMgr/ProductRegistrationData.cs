/*
 * Holds the inputs of one activation: the key, the product and subscription type ids, the licence
 * file path and the proxy settings. The constructor sets every value once. The private setters
 * leave them read-only to other code afterwards.
 */
namespace AlnoZa.SubscriptionMgr
{
    /// <summary>
    /// What one activation sends: the key, the product, where the licence file goes and the proxy to use.
    /// </summary>
    public class ProductRegistrationData
    {
        /// <summary>
        /// The arguments are stored in the order given, with no checks, so null strings or a zero
        /// port stay as they are.
        /// </summary>
        public ProductRegistrationData(string subscriptionKey, string productId, string subscriptionTypeId, string licenseFilePath,
            string proxyServer, int proxyPort, string proxyLogin, string proxyPassword)
        {
            SubscriptionKey = subscriptionKey;
            ProductId = productId;
            SubscriptionTypeId = subscriptionTypeId;
            LicenseFilePath = licenseFilePath;
            ProxyServer = proxyServer;
            ProxyPort = proxyPort;
            ProxyLogin = proxyLogin;
            ProxyPassword = proxyPassword;
        }

        /// <summary>
        /// The setters are private, so these values cannot be changed from outside the class once
        /// constructed.
        /// </summary>
        public string SubscriptionKey { get; private set; }
        public string ProductId { get; private set; }
        public string SubscriptionTypeId { get; private set; }
        public string LicenseFilePath { get; private set; }
        public string ProxyServer { get; private set; }
        public int ProxyPort { get; private set; }
        public string ProxyLogin { get; private set; }
        public string ProxyPassword { get; private set; }
    }
}
