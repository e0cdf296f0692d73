namespace DownloadQueueStorage
{
    /// <summary>
    /// The name under which the second window version reads the stored links.
    /// </summary>
    internal partial class QueueStore
    {
        /// <summary>The stored links, one a line.</summary>
        public string GetResult()
        {
            return string.Join("\n", GetUrls());
        }
    }
}
