using System;
using System.Collections.Generic;
using AlnoZa.dlhpr_extern;

namespace AlnoZa.Utils
{
    /// <summary>
    /// What is known of a DliItem's video or playlist (its UserData): the streams offered and the one chosen, the files
    /// written, times, errors, and for a playlist its entries and the checked ones.
    /// </summary>
    public class DliItemInfo
    {
        private List<DliItem> subItems;

        public DliItemInfo()
        {
            DownloadDate = DateTime.Now;
        }

        public DliItemInfo(uint id, List<DliItem> subItems)
            : this()
        {
            Id = id;
            if (subItems != null)
                foreach (DliItem item in subItems)
                    AddSubItem(item);
        }

        /// <summary>The item whose UserData this is.</summary>
        public DliItem Item { get; internal set; }

        /// <summary>The engine's job number.</summary>
        public uint Id { get; set; }
        /// <summary>The Id of the playlist an entry belongs to.</summary>
        public uint ParentId { get; set; }
        public int UrlType { get; set; }
        public int UrlSubtype { get; set; }
        public string OriginalUrl { get; set; }
        public int OriginalUrlSubtype { get; set; }
        public bool InfoDetectedSuccessfully { get; set; }
        public bool FullDownloadMode { get; set; }
        public bool BelongsToPlaylist { get; set; }
        public bool ItemsReadyToDownload { get; set; }
        public int DefaultFormatForPlaylist { get; set; }
        /// <summary>1-based place in the playlist.</summary>
        public int VideoIndex { get; set; }
        public int IndexToAddToFileName { get; set; }
        public MediaFormatHelper.SortType LastSortType { get; set; }
        public string Cookies { get; set; }
        public string[] CcUrls { get; set; }
        public DateTime UploadDate { get; set; }
        public string UploadDateStr { get; set; }
        public string YTArtworkPath { get; set; }

        public List<VssHelpers.StreamDef> StreamDefs { get; set; }
        public List<YoutubeRelatedTypes.VideoFileInfo> ItemFiles { get; set; }
        public ulong SelectedItemFileId { get; set; }
        public uint DownloadVideoId { get; set; }
        public uint DownloadAudioId { get; set; }
        /// <summary>Bytes per second.</summary>
        public double DownloadSpeed { get; set; }

        public string OutputFolder { get; set; }
        public string OutputFileNameAfterDownloading { get; set; }
        public string OutputFileNameAfterConversion { get; set; }
        public string OutputFullFileName { get; set; }
        public ConversionItem ConvItem { get; set; }
        public ulong ConversionId { get; set; }

        public DateTime DownloadDate { get; set; }
        /// <summary>The history shows the date above this entry (the first of its day).</summary>
        public bool DownloadDateShouldBePainted { get; set; }
        public DateTime StartDownloadTime { get; set; }
        public TimeSpan DownloadTime { get; set; }
        public DateTime StartConversionTime { get; set; }
        public DateTime StartConvertingTime { get; set; }
        public TimeSpan ConversionTime { get; set; }

        public uint LastError { get; set; }
        public string LastErrorMessage { get; set; }

        /// <summary>A playlist's entries; null for a single video.</summary>
        public List<DliItem> SubItems
        {
            get { return subItems; }
        }

        /// <summary>The checked entries, in the order of SubItems (kept up to date when an entry's check changes).</summary>
        public List<DliItem> CheckedSubItems { get; private set; }

        public void AddSubItem(DliItem item)
        {
            if (subItems == null)
            {
                subItems = new List<DliItem>();
                CheckedSubItems = new List<DliItem>();
            }
            subItems.Add(item);
            item.Parent = this;
            if (item.Checked)
                CheckedSubItems.Add(item);
        }

        internal void OnSubItemCheckChanged()
        {
            CheckedSubItems.Clear();
            CheckedSubItems.AddRange(subItems.FindAll(item => item.Checked));
        }

        /// <summary>Every checked entry of a playlist is detected (a single video: ItemsReadyToDownload).</summary>
        public bool CheckedItemsReadyToDownload
        {
            get
            {
                if (CheckedSubItems == null)
                    return ItemsReadyToDownload;
                foreach (DliItem item in CheckedSubItems)
                {
                    DliItemInfo info = item.UserData as DliItemInfo;
                    if (info == null || !info.InfoDetectedSuccessfully)
                        return false;
                }
                return true;
            }
        }

        /// <summary>The stream chosen for download (SelectedItemFileId); null when none is.</summary>
        public VssHelpers.StreamDef GetSelectedFormat()
        {
            return VssHelpers.GetStreamDefById(StreamDefs, SelectedItemFileId);
        }

        /// <summary>The audio streams offered, largest first.</summary>
        public List<VssHelpers.StreamDef> GetAudioStreams()
        {
            List<VssHelpers.StreamDef> audio = StreamDefs == null ? new List<VssHelpers.StreamDef>()
                : StreamDefs.FindAll(stream => stream.VideoFormat == WebMediaFormatType.MEDIA_FORMAT_TYPE_AUDIO);
            audio.Sort((a, b) => b.Size.CompareTo(a.Size));
            return audio;
        }

        /// <summary>The largest audio stream; null when there is none.</summary>
        public VssHelpers.StreamDef GetBestAudioStream()
        {
            List<VssHelpers.StreamDef> audio = GetAudioStreams();
            return audio.Count > 0 ? audio[0] : null;
        }

        /// <summary>Bytes of the chosen stream, with the best audio stream when the chosen one is video only.</summary>
        public ulong TotalSize
        {
            get
            {
                VssHelpers.StreamDef selected = GetSelectedFormat();
                if (selected == null)
                    return 0;
                VssHelpers.StreamDef audio = GetBestAudioStream();
                return selected.Size + (selected.VideoFormat == WebMediaFormatType.MEDIA_FORMAT_TYPE_VIDEO_ONLY && audio != null ? audio.Size : 0);
            }
        }

        /// <summary>Seconds: the item's own duration, or its entries' together for a playlist.</summary>
        public double TotalDuration
        {
            get
            {
                if (subItems == null)
                    return Item == null ? 0 : Item.Duration;
                double total = 0;
                foreach (DliItem item in subItems)
                    total += item.Duration;
                return total;
            }
        }

        /// <summary>Seconds of the checked entries.</summary>
        public double SelectedVideosDuration
        {
            get
            {
                double total = 0;
                if (CheckedSubItems != null)
                    foreach (DliItem item in CheckedSubItems)
                        total += item.Duration;
                return total;
            }
        }

        /// <summary>Bytes of the checked entries' chosen streams; a single video's own.</summary>
        public ulong SelectedVideosSize
        {
            get
            {
                if (CheckedSubItems == null)
                    return TotalSize;
                ulong total = 0;
                foreach (DliItem item in CheckedSubItems)
                {
                    DliItemInfo info = item.UserData as DliItemInfo;
                    if (info != null)
                        total += info.TotalSize;
                }
                return total;
            }
        }

        /// <summary>The info of a DliItem; false when it is no DliItem or has none.</summary>
        public static bool TryParse(object item, out DliItemInfo info)
        {
            DliItem dliItem = item as DliItem;
            info = dliItem == null ? null : dliItem.UserData as DliItemInfo;
            return info != null;
        }
    }
}
