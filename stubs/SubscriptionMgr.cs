// Stands in for the vendor's subscription manager, which activates a key on the vendor's licence server.
// That server can't be had here, so this stand-in refuses every activation: no key ever activates.
namespace AlnoZa.SubscriptionMgr
{
    public static class SubscriptionMgr
    {
        /// <summary>The error code of a refused activation.</summary>
        public const int ActivationRefused = 2;

        public static void ActivateSubscription(string subscriptionKey, string productId, string subscriptionTypeId, string licenseFilePath,
            string proxyServer, int proxyPort, string proxyLogin, string proxyPassword)
        {
            throw new SubscriptionException(ActivationRefused, "The licence server refused the activation key.");
        }
    }
}
