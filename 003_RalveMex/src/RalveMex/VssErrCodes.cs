/*
 * Defines the numeric error codes used across the program and maps codes reported by components
 * onto that set. ComponentErrorToInternalError returns whole ranges unchanged, bounded by static
 * base fields that the static constructor fills in. It sorts the remaining codes through a switch
 * that falls back to UnknownError. Both constructors call ReportErrorTelemetry first, which
 * initializes the cache manager.
 */
using System.Runtime.CompilerServices;

namespace RalveMex;

public abstract partial class VssErrCodes
{
    public const uint Success = 0;
    public const uint UnknownError = 1;
    public const uint ERROR_HTTP_BAD_REQUEST = 400;
    public const uint ERROR_HTTP_NOT_FOUND = 404;

    public const uint GetVideoInfoFailed = 1000;
    public const uint MustBeLoggedInToGetVideo = 1001;
    public const uint RequestedVideoIsNotAvailable = 1002;
    public const uint UnsupportedUrl = 1005;
    public const uint NotAvailableInYourCountry = 1006;
    public const uint VideoRemovedByUser = 1007;
    public const uint VideoIsPrivate = 1008;
    public const uint VideoNoLongerAvailable = 1009;

    public const uint AgeRestrictedContent = 3000;
    public const uint EnterVerificationCode = 3001;

    public const uint ProtocolNotSupported = 4000;
    public const uint RtmpNotSupported = 4001;

    //Errors:
    public const uint ERROR_INTERNET_TIMEOUT = 12002; //timeout
    public const uint ERROR_INTERNET_LOGIN_FAILURE = 12015;
    public const uint ERROR_INTERNET_CONNECTION_ABORTED = 12030;

    /// <summary>
    /// Range bounds read by ComponentErrorToInternalError. They are public and writable, so
    /// reassigning one changes which codes come back unchanged.
    /// </summary>
    public static uint HttpErrorCodeBase;
    public static uint BrareniaErrorCodeBase;
    public static uint WinInetErrorCodeBase;

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected VssErrCodes()
    {
        // Runs before InitializeInstance, so the cache manager is initialized before any
        // per-instance setup.
        ReportErrorTelemetry();
        InitializeInstance(this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static VssErrCodes()
    {
        ReportErrorTelemetry();
        HttpErrorCodeBase = 100;
        // The HTTP range ends just below the first video code, 1000. So 404 comes back unchanged,
        // while 1000 falls through to the switch.
        BrareniaErrorCodeBase = GetVideoInfoFailed;
        WinInetErrorCodeBase = 12000;
    }

    /// <summary>
    /// Turns an error code from a component into one of Vss error codes.
    /// </summary>
    /// <param name="errorCode">An error code as received from a component</param>
    /// <returns>An error code from Vss</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static uint ComponentErrorToInternalError(uint errorCode)
    {
        if (errorCode >= 103000 && errorCode <= 105000)
        {
            return errorCode;
        }
        else if (errorCode >= HttpErrorCodeBase && errorCode < BrareniaErrorCodeBase)
        {
            return errorCode;
        }
        else if (errorCode >= WinInetErrorCodeBase)
        {
            return errorCode;
        }
        else
        {
            // Only codes below 100 and codes from 1000 to 11999 reach this point. Only the listed
            // cases keep their own value, so 1005 maps to UnknownError while 4001 comes back as
            // 4001.
            uint err = errorCode;

            switch (err)
            {
                case Success:
                    return Success;
                case UnknownError:
                    return UnknownError;
                case ProtocolNotSupported:
                case RtmpNotSupported:
                    return err;
                case 1001:
                case 1002:
                case 1006:
                case 1007:
                case 1008:
                case 1009:
                    return err;
                case AgeRestrictedContent:
                    return EnterVerificationCode;
                case EnterVerificationCode:
                    return AgeRestrictedContent;
                case GetVideoInfoFailed:
                    return GetVideoInfoFailed;
                default:
                    return UnknownError;
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool IsFeatureEnabled()
    {
        // Returns a constant without consulting any state. IsFeatureDisabled likewise always
        // returns false.
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool IsFeatureDisabled()
    {
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void ReportErrorTelemetry()
    {
        CacheSupport.CacheManager.Initialize();
    }
}
