// Stands in for the vendor's second subscription manager (AlnoZa.SubscriptionMgr2, with its Tools, Job and
// AlnoZa.Licensing.SubscriptionMgr parts), which activates a premium key on the vendor's licence server. That server can't
// be had here, so this stand-in refuses every activation: no key ever activates.
namespace AlnoZa.SubscriptionMgr2
{
    /// <summary>What one activation sends: the key, this machine's id and the product.</summary>
    public class ActivationData
    {
        public ActivationData(string activationKey, string hardwareId, string userName, string productId, string productVersion, string email, string comment)
        {
            sActivationKey = activationKey;
            sHardwareId = hardwareId;
            sUserName = userName;
            sProductId = productId;
            sProductVersion = productVersion;
            sEmail = email;
            sComment = comment;
        }

        public string sActivationKey, sHardwareId, sUserName, sProductId, sProductVersion, sEmail, sComment;
    }

    /// <summary>How one activation ended: error codes (0 when none), and the server's state (1 activated) and reason.</summary>
    public class ActivationResult
    {
        public int ErrorCode, ExtendedErrorCode, ResultCode, WebServerActivationState, WebServerActivationInfo, WebServerErrorCode;
    }

    public static class SubscriptionMgrDefs
    {
        /// <summary>Why the server did not activate a key.</summary>
        public enum SActivationInfo
        {
            WrongKey,
            HidLimit,
            Expired,
        }
    }

    /// <summary>A failure of the subscription manager: its system error and its own error code.</summary>
    public class SubscriptionMgrException : System.Exception
    {
        public SubscriptionMgrException(int systemError, int customError, string message)
            : base(message)
        {
            SystemError = systemError;
            CustomError = customError;
        }

        public int SystemError { get; private set; }
        public int CustomError { get; private set; }
    }

    public static class SubscriptionHelper
    {
        /// <summary>The licence server; a setting of this machine, since the vendor's can't be reached.</summary>
        public const string ActivationAddress = "http://localhost/activation";
        public const string NewSubscriptionFileName = "subscription.lic";

        public static string GetRegistrationResultString(int errorCode)
        {
            return errorCode == 0 ? "Registration is complete." : "Activation failed (error " + errorCode + ").";
        }
    }

    /// <summary>The activation result's message and caption, as OptionsForm shows them.</summary>
    public static class MessageAdapterLib
    {
        public static object GetMessage(int resultCode)
        {
            return SubscriptionHelper.GetRegistrationResultString(resultCode);
        }

        public static string GetCaption()
        {
            return "Premium membership";
        }
    }

    public class SubscriptionMgr
    {
        /// <summary>The error code of a refused activation.</summary>
        public const int ActivationRefused = 2;

        /// <summary>Sends the key to the licence server. The stand-in refuses it: a wrong key, with error ActivationRefused.</summary>
        public ActivationResult activateSubscriptionOnServer(string serverAddress, string activationKey, string userName, string hardwareId, string productId,
            string productVersion, string subscriptionFile, string proxyAddress, int proxyPort, string proxyUser, string proxyPassword)
        {
            return new ActivationResult
            {
                ErrorCode = ActivationRefused,
                ResultCode = ActivationRefused,
                WebServerActivationInfo = (int)SubscriptionMgrDefs.SActivationInfo.WrongKey,
            };
        }
    }
}

namespace AlnoZa.SubscriptionMgr2.Tools
{
    // 003 imports this namespace (a using directive) and calls nothing of it; this keeps the namespace in the assembly.
    internal static class NamespaceMarker
    {
    }
}

namespace AlnoZa.SubscriptionMgr2.Job
{
    // 003 imports this namespace (a using directive) and calls nothing of it; this keeps the namespace in the assembly.
    internal static class NamespaceMarker
    {
    }
}

namespace AlnoZa.Licensing.SubscriptionMgr
{
    // 003 imports this namespace (a using directive) and calls nothing of it; this keeps the namespace in the assembly.
    internal static class NamespaceMarker
    {
    }
}
