namespace AlnoZa.Utils
{
    /// <summary>How an update check ended.</summary>
    public enum UpdateCheckResult
    {
        NoUpdates,
        NoUpdatesFound = NoUpdates,
        UpdateIsAvailable,
        NoConnection,
    }
}
