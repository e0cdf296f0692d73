namespace AlnoZa.SubscriptionMgr
{
    /// <summary>
    /// How one activation ended: success, or the error code and message of the failure.
    /// </summary>
    public class ProductRegistrationStatus
    {
        public ProductRegistrationStatus(bool isRegistrationSuccess, int errorCode, string message)
        {
            IsRegistrationSuccess = isRegistrationSuccess;
            ErrorCode = errorCode;
            Message = message;
        }

        public bool IsRegistrationSuccess { get; private set; }
        public int ErrorCode { get; private set; }
        public string Message { get; private set; }
    }
}
