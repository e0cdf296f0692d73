/*
 * Declares the data types of a DVD creation component: two callback delegates for progress and
 * status reports, structs holding the settings of one video stream and one audio stream, and a
 * struct pairing audio and video bitrates with a duration.
 */
using System.Runtime.CompilerServices;
using Microsoft.Win32.SafeHandles;

namespace AlnoZa.DVSDVDCreator
{
    #region Using Directives
    using System.Runtime.ConstrainedExecution;
    using Microsoft.Win32.SafeHandles;
    #endregion
    public delegate int OnProgressCallback(double dProgress);
    public delegate int OnStatusCallback(int nStatus, int nError);
    
	/// <summary>
	/// Being a struct with public fields, a default instance has every field at zero.
	/// </summary>
	public struct TDVSVideoStreamOptions
	{
		public int nId;
		public int nIndex;
		
		public int nWidth;
		public int nHeight;
		public int nBitRate;
		
		public double dFrameRate;
		
		public int nPixelFormat;
		
		public int nNativeFormatType;
		public int nFormatType;
        public int nContainerType;
        public int nVideoCodecType;
	};
	
	public struct TDVSAudioStreamOptions
	{
		public int nId;
		public int nIndex;
		
		public int nBitRate;
		public int nSampleRate;
		public int nChannels;
		public int nSampleFormat;
		
		public int nNativeFormatType;
		public int nFormatType;
	};

    public struct TEstimationItem
    {
        public int nAudioBitrate;
        public int nVideoBitrate;
        public double dDuration;
    };
}
