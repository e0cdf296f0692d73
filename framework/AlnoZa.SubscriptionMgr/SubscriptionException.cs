using System;

namespace AlnoZa.SubscriptionMgr
{
    /// <summary>
    /// A subscription activation that failed, with the error code the licence server or the caller gave.
    /// </summary>
    public class SubscriptionException : Exception
    {
        public SubscriptionException(int errorCode, string message)
            : base(message)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; private set; }
    }
}
