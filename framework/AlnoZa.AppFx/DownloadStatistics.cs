namespace AlnoZa.AppFx
{
    /// <summary>How many videos and playlists of the download list wait idle and how many are queued.</summary>
    public class DownloadStatistics
    {
        public DownloadStatistics(int videos, int queuedVideos, int playlists, int queuedPlaylists)
        {
            Videos = videos;
            QueuedVideos = queuedVideos;
            Playlists = playlists;
            QueuedPlaylists = queuedPlaylists;
        }

        public int Videos { get; private set; }
        public int QueuedVideos { get; private set; }
        public int Playlists { get; private set; }
        public int QueuedPlaylists { get; private set; }
    }
}
