namespace AlnoZa.dlhpr_extern
{
    /// <summary>The container of a stream a web page offers; AUDIO and VIDEO_ONLY are the halves of a split (DASH) stream.</summary>
    public enum WebMediaFormatType
    {
        MEDIA_FORMAT_TYPE_UNKNOWN = 0,
        MEDIA_FORMAT_TYPE_FLV,
        MEDIA_FORMAT_TYPE_MP4,
        MEDIA_FORMAT_TYPE_3GP,
        MEDIA_FORMAT_TYPE_WEBM,
        MEDIA_FORMAT_TYPE_AUDIO,
        MEDIA_FORMAT_TYPE_VIDEO_ONLY,
        MEDIA_FORMAT_TYPE_JPEG,
    }
}
