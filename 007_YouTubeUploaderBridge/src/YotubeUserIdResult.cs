/*
 * Carries a user id string and an error code in public fields, which start empty and zero.
 */
using System;

namespace YouTubeUploaderBridge
{
    public class YotubeUserIdResult
    {
        public YotubeUserIdResult()
        {
            yotubeUserId = string.Empty;
            errorCode = 0;
        }

        public String yotubeUserId;
        public System.Int32 errorCode;
    }
}
