using System;
using System.Drawing;

namespace AlnoZa.Utils
{
    /// <summary>
    /// A row of the download list: one video, or a playlist whose entries are in its DliItemInfo (UserData).
    /// </summary>
    public class DliItem
    {
        private bool isChecked;
        private object userData;
        private string title, status;
        private ItemState state;
        private float progress;

        public enum ItemState
        {
            PreReady,
            Preparing = PreReady,
            Opening,
            Ready,
            Enqueued,
            Queued = Enqueued,
            Downloading,
            Processing,
            WaitForConvert,
            Converting,
            NewReconvert,
            Paused,
            Cancelled,
            Completed,
            Failed,
        }

        /// <summary>Single, File and Download are the one-video kind under the names the callers use.</summary>
        public enum ItemKind
        {
            Video,
            Single = Video,
            File = Video,
            Download = Video,
            Playlist,
            /// <summary>A list of addresses read from a file, downloaded as one job.</summary>
            PlayListFile,
        }

        /// <summary>The key of an item's address in an exported list ("VideoURL=address").</summary>
        public const string VideoURL = "VideoURL";

        public DliItem(string url)
        {
            Url = url;
            State = ItemState.PreReady;
        }

        public DliItem(ItemKind kind)
            : this((string)null)
        {
            Kind = kind;
        }

        /// <summary>Raised by EditTitle: the list that shows the item opens its title editor.</summary>
        public event EventHandler TitleEditRequested;

        /// <summary>Raised by Remove: the list that shows the item takes it out.</summary>
        public event EventHandler RemoveRequested;

        /// <summary>Raised when what a list shows of the item (title, status, state, progress) changes.</summary>
        public event EventHandler Changed;

        public string Url { get; set; }
        public string Title { get { return title; } set { title = value; OnChanged(); } }
        public string Status { get { return status; } set { status = value; OnChanged(); } }
        public ItemState State { get { return state; } set { state = value; OnChanged(); } }
        public ItemKind Kind { get; set; }
        /// <summary>0..100.</summary>
        public float Progress { get { return progress; } set { progress = value; OnChanged(); } }
        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value)
                    return;
                isChecked = value;
                if (Parent != null)
                    Parent.OnSubItemCheckChanged();
            }
        }
        public bool IsFailedFatally { get; set; }
        /// <summary>Seconds.</summary>
        public int Duration { get; set; }
        public string SelectedFormat { get; set; }
        public string EstimatedSize { get; set; }
        public string ImagePath { get; set; }
        public Image Thumbnail { get; set; }
        public int VideoCount { get; set; }
        public int CheckedVideoCount { get; set; }
        public string User { get; set; }
        public string ThumbnailUrl { get; set; }
        /// <summary>The preview picture as downloaded, on disk.</summary>
        public string YTArtworkPath { get; set; }
        /// <summary>The "verify in the browser" prompt was shown for this item.</summary>
        public bool CaptchaDlgIsShown { get; set; }

        public bool IsChecked
        {
            get { return Checked; }
        }

        /// <summary>Downloading or converting.</summary>
        public bool IsRunning
        {
            get { return State == ItemState.Downloading || State == ItemState.Processing || State == ItemState.Converting; }
        }

        /// <summary>Running or waiting in the queue.</summary>
        public bool IsInProgress
        {
            get { return IsRunning || State == ItemState.Enqueued; }
        }

        /// <summary>In progress or paused.</summary>
        public bool IsActive
        {
            get { return IsInProgress || State == ItemState.Paused; }
        }

        public bool IsFinished
        {
            get { return State == ItemState.Completed || State == ItemState.Failed || State == ItemState.Cancelled; }
        }

        /// <summary>Not done yet and not failed for good.</summary>
        public bool IsDownloadAllowed
        {
            get { return State != ItemState.Completed && !IsFailedFatally; }
        }

        /// <summary>The item's DliItemInfo.</summary>
        public object UserData
        {
            get { return userData; }
            set
            {
                userData = value;
                DliItemInfo info = value as DliItemInfo;
                if (info != null)
                    info.Item = this;
            }
        }

        /// <summary>The playlist this entry was added to.</summary>
        internal DliItemInfo Parent { get; set; }

        public Image Image
        {
            get { return Thumbnail; }
            set { Thumbnail = value; }
        }

        public bool IsMultiItem
        {
            get { return Kind == ItemKind.Playlist; }
        }

        /// <summary>Fails the item with the error code (kept in its info): its status is the info's error message, or
        /// message when there is none.</summary>
        public void SetError(uint errorCode, string message)
        {
            DliItemInfo info = UserData as DliItemInfo;
            if (info != null)
                info.LastError = errorCode;
            Status = info != null && !string.IsNullOrEmpty(info.LastErrorMessage) ? info.LastErrorMessage : message;
            State = ItemState.Failed;
        }

        /// <summary>Takes the item out of the list that shows it.</summary>
        public void Remove()
        {
            EventHandler handler = RemoveRequested;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        private void OnChanged()
        {
            EventHandler handler = Changed;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public void EditTitle()
        {
            EventHandler handler = TitleEditRequested;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>A playlist's progress from its checked entries, each worth 1/CheckedVideoCount: a completed entry
        /// counts whole; with conversion, download fills the first half and conversion the second. -1 for a single
        /// video, an idle playlist or one with no entry list.</summary>
        public float GetOverallProgress(bool conversionNeeded)
        {
            return CalculateProgress(this, conversionNeeded);
        }

        public static float CalculateProgress(DliItem item, bool conversionNeeded)
        {
            DliItemInfo info = item.UserData as DliItemInfo;
            if (!item.IsMultiItem || info == null || info.CheckedSubItems == null || item.CheckedVideoCount == 0)
                return -1f;
            switch (item.State)
            {
                case ItemState.Downloading:
                case ItemState.Processing:
                case ItemState.Converting:
                case ItemState.Enqueued:
                case ItemState.Paused:
                    break;
                default:
                    return -1f;
            }
            float total = 0f;
            foreach (DliItem sub in info.CheckedSubItems)
            {
                float part = sub.State == ItemState.Completed ? 100f
                    : conversionNeeded ? 50f * ((sub.State == ItemState.Converting ? 1 : 0) + sub.Progress / 100f)
                    : Math.Max(0f, sub.Progress);
                total += part / item.CheckedVideoCount;
            }
            return total;
        }
    }
}
