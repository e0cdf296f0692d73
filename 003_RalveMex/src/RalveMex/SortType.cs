namespace RalveMex
{
    /// <summary>
    ///     Sort order.
    /// </summary>
    public enum SortType
    {
        /// <summary>
        ///     ById
        /// </summary>
        ById,
        /// <summary>
        ///     ByTitle
        /// </summary>
        ByTitle,
        /// <summary>
        ///     ByDuration
        /// </summary>
        ByDuration,
        /// <summary>
        ///     BySize
        /// </summary>
        BySize,
        /// <summary>
        ///     ByUploadDate
        /// </summary>
        ByUploadDate,
        /// <summary>
        ///     ByDownloadDate
        /// </summary>
        ByDownloadDate
    }
}
