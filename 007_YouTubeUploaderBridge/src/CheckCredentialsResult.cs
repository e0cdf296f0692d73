/*
 * Holds the outcome of a credential check in public fields, which start as empty messages and
 * error code zero.
 */
using System;

namespace YouTubeUploaderBridge
{
    public class CheckCredentialsResult
    {
        public CheckCredentialsResult()
        {
            message = string.Empty;
            messageEx = string.Empty;
            errorCode = 0;
        }

        public String message;
        public String messageEx;
        public System.Int32 errorCode;
    }
}
