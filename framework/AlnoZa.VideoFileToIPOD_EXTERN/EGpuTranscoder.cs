namespace AlnoZa.VideoFileToIPOD_EXTERN
{
    /// <summary>
    /// The GPU transcoders of the video converter; kGpu_None (0) when there is none.
    /// </summary>
    public enum EGpuTranscoder
    {
        kGpu_None = 0,
        kGpu_CUDA = 1,
        kGpu_ATI = 2,
    }
}
