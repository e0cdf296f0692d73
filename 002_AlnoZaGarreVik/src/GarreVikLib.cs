/*
 * Declares the managed side of a COM downloader component. IGarreVik is the interface callers
 * invoke, and IGarreVik_Events is the dispatch interface the component calls back on with Progress
 * and Complete, which the two delegates mirror. The structs and the error enum are data that
 * crosses the COM boundary, so their field order, packing and values must match the native
 * declarations. Methods either act on the component's current state or take an index that selects
 * one item or file.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AlnoZa.GarreVik{
    /// <summary>
    /// With no InterfaceType attribute, the runtime treats this ComImport interface as dual and
    /// binds early-bound calls to vtable slots in declaration order. Inserting, removing or
    /// reordering members therefore breaks those calls even if every DispId is kept. DispIds matter
    /// only to late-bound IDispatch callers. InternalCall on each method leaves the body to the
    /// runtime's COM call stub.
    /// </summary>
    [ComImport]
    [Guid("E2B6C6B9-FCBC-4DB9-94BB-1E55B3C341B0")]
    [TypeLibType(TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)]
    public interface IGarreVik {
        /// <summary>
        /// The struct comes back by value. Its BSTR fields are marshaled into managed strings, so
        /// callers get ordinary strings rather than native pointers. asPlaylist is a plain bool,
        /// which COM interop marshals as VARIANT_BOOL by default.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        TGeneralUrlInfo GetGeneralInfoAboutUrl([In][MarshalAs(UnmanagedType.BStr)] string bstrUrl, [In] bool asPlaylist);
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Open([In][MarshalAs(UnmanagedType.BStr)] string sUrl);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        uint OpenEx([In][MarshalAs(UnmanagedType.BStr)] string bstrUrl);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        uint OpenFast([In][MarshalAs(UnmanagedType.BStr)] string bstrUrl);
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save([In][MarshalAs(UnmanagedType.BStr)] string sPATH, [In] uint ulItem);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        void SaveByRules([In][MarshalAs(UnmanagedType.BStr)] string bstrPath);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        void WaitForSaveEnd([In] int Timeout);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        void Pause();
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Resume([In] bool Async);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        void Stop();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        void SetProxy([In][MarshalAs(UnmanagedType.BStr)] string Server, [In] int Port, [In][MarshalAs(UnmanagedType.BStr)] string Login, [In][MarshalAs(UnmanagedType.BStr)] string Password);
        /// <summary>
        /// Same as SetProxy plus an explicit proxy kind; TProxyType is declared elsewhere and
        /// crosses the boundary as its enum value.
        /// </summary>
        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetProxyEx([In][MarshalAs(UnmanagedType.BStr)] string Server, [In] int Port, [In][MarshalAs(UnmanagedType.BStr)] string Login, [In][MarshalAs(UnmanagedType.BStr)] string Password, [In] TProxyType nProxyType);
        [DispId(13)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetActualUrl();
        /// <summary>
        /// SpecialName get_ methods are indexed COM property getters. C# cannot express a property
        /// with a parameter here, so each appears as a method taking nItemIndex, and DispIds 31 to
        /// 43 run in sequence across them.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(31)]
        uint get_Width([In] uint nItemIndex);
        [DispId(32)]
        [SpecialName]
        [MethodImpl(MethodImplOptions.InternalCall)]
        uint get_Height([In] uint nItemIndex);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(33)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_URL([In] uint nItemIndex);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(34)]
        WebMediaFormatType get_MediaFormat([In] uint nItemIndex);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(35)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_UploadedByUser([In] uint nItemIndex);
        [DispId(36)]
        [SpecialName]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_Artist([In] uint nItemIndex);
        [DispId(37)]
        [SpecialName]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_Category([In] uint nItemIndex);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(38)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_Tags([In] uint nItemIndex);
        [DispId(39)]
        [SpecialName]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string get_Description([In] uint nItemIndex);
        /// <summary>
        /// Counts are 64-bit signed values, so large totals do not wrap as they would in a uint.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(40)]
        long get_ViewCount([In] uint nItemIndex);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(41)]
        long get_UsersWhoLikeCount([In] uint nItemIndex);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(42)]
        long get_UsersWhoDontLikeCount([In] uint nItemIndex);
        [DispId(43)]
        [SpecialName]
        [MethodImpl(MethodImplOptions.InternalCall)]
        TPastTime get_AddingToListDate([In] uint nItemIndex);
        /// <summary>
        /// Takes a raw uint such as GetLastErrorCode or GetLastErrorCodeForFile return. Casting to
        /// an enum in .NET keeps any numeric value, so a code with no named member still arrives,
        /// just without a name.
        /// </summary>
        [DispId(50)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        TInternalErrorCode ToInternalErrorCode([In] uint nErrorCode);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(120)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetNormalizedUrl();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(121)]
        string ParseUrlFromText([In][MarshalAs(UnmanagedType.BStr)] string bstrText);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(122)]
        bool ValidateUrl([In][MarshalAs(UnmanagedType.BStr)] string sUrl);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(123)]
        bool ValidateHttpUrl([In][MarshalAs(UnmanagedType.BStr)] string sUrl);
        [DispId(124)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool ValidateTextWithUrl([In][MarshalAs(UnmanagedType.BStr)] string bstrUrl);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(125)]
        URLType ParseUrlType([In][MarshalAs(UnmanagedType.BStr)] string strUrl);
        /// <summary>
        /// Returns the type as an int with a separate out subtype. detectUrlType below also hands
        /// back a resolved URL as an out BSTR, which the marshaler turns into a managed string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(126)]
        int GetUrlType([In][MarshalAs(UnmanagedType.BStr)] string strUrl, out uint Subtype);
        [DispId(127)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int detectUrlType([In][MarshalAs(UnmanagedType.BStr)] string strUrl, [MarshalAs(UnmanagedType.BStr)] out string pActualUrl, out uint Subtype);
        /// <summary>
        /// Name/value pairs are both strings, so any typed setting has to be formatted and parsed
        /// by the caller.
        /// </summary>
        [DispId(220)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        string GetProperty([In][MarshalAs(UnmanagedType.BStr)] string bstrName);
        [DispId(221)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetProperty([In][MarshalAs(UnmanagedType.BStr)] string bstrName, [In][MarshalAs(UnmanagedType.BStr)] string bstrValue);
        [DispId(320)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        uint GetLastErrorCode();
        [DispId(321)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetLastErrorMessage();
        /// <summary>
        /// The per-file variants mirror GetProperty, SetProperty and the last-error pair, with
        /// nFileIndex choosing which file's state is read or written.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(420)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetPropertyForFile([In] uint nFileIndex, [In][MarshalAs(UnmanagedType.BStr)] string bstrName);
        [DispId(421)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetPropertyForFile([In] uint nFileIndex, [In][MarshalAs(UnmanagedType.BStr)] string bstrName, [In][MarshalAs(UnmanagedType.BStr)] string bstrValue);
        [DispId(520)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        uint GetLastErrorCodeForFile([In] uint nFileIndex);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(521)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetLastErrorMessageForFile([In] uint nFileIndex);
        /// <summary>
        /// GetMaxNumberOfConnections reports the ceiling that SetNumberOfConnections is presumably
        /// measured against; no clamping is visible on this side.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(720)]
        uint GetNumberOfConnections();
        [DispId(721)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        uint GetMaxNumberOfConnections();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(722)]
        void SetNumberOfConnections([In] uint nNOC);
        [DispId(800)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        TDownloadStatistics GetDownloadStatistics();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(900)]
        int GetDownloadRulesCount();
        /// <summary>
        /// Callers read rules by index using the count from GetDownloadRulesCount. The three out
        /// values come back together, matching the three arguments AddDownloadRule takes.
        /// </summary>
        [DispId(901)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDownloadRule([In] int nItemIndex, out WebMediaFormatType peMediaFormat, out int pnFrameWidth, out int pnFrameHeight);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(902)]
        void AddDownloadRule([In] WebMediaFormatType eMediaFormat, [In] int nFrameWidth, [In] int nFrameHeight);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(903)]
        void ClearDownloadRules();
    }
    /// <summary>
    /// InterfaceIsIDispatch makes this a pure dispinterface: the component raises events through
    /// IDispatch::Invoke, matched by DispId 1 for Progress and 2 for Complete, so those numbers
    /// must not change.
    /// </summary>
    [ComImport]
    [Guid("E2B423F6-7302-476D-894C-639E6116F0F2")]
    [TypeLibType(TypeLibTypeFlags.FNonExtensible)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IGarreVik_Events {
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Progress([In] int ProgressValue);
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Complete();
    }
    /// <summary>
    /// The coclass interface: it shares the default interface's GUID, and CoClass lets
    /// `new CVideoDownloader()` create a CVideoDownloaderClass.
    /// </summary>
    [ComImport]
    [Guid("E2B6C6B9-FCBC-4DB9-94BB-1E55B3C341B0")]
    [CoClass(typeof(CVideoDownloaderClass))]
    public interface CVideoDownloader : IGarreVik, IGarreVik_Events_Event {
    }
    /// <summary>
    /// The managed face of the IGarreVik_Events source interface; hidden from COM.
    /// </summary>
    [ComVisible(false)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface IGarreVik_Events_Event {
    }
    /// <summary>
    /// Its signature matches Complete on the events interface exactly: no arguments, void return.
    /// </summary>
    [ComVisible(false)]
    public delegate void IGarreVik_Events_CompleteEventHandler();
    /// <summary>
    /// Sequential layout keeps the native field order. Nine ulong fields of 8 bytes each give 9 × 8
    /// = 72 bytes, and with Pack = 8 no padding is inserted, so adding or reordering fields changes
    /// the layout the native side writes into.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    [Guid("E6CC08CC-3D32-4552-9ABA-5091214BEA60")]
    public struct TDownloadStatistics {
        /// <summary>
        /// Each statistic is an unsigned 64-bit value; subtracting two of them in C# can wrap
        /// unless done in a checked context.
        /// </summary>
        public ulong nAverageSpeed;
        public ulong nSpeedDispersion;
        public ulong nDownloadedBytesCount;
        public ulong nElapsedTime;
        public ulong nErrorCount;
        public ulong nAverageSizeOfReceivedPacket;
        public ulong nReceivedPacketMaxSize;
        public ulong nRequestCount;
        public ulong nEmptyResponseCount;
    }
    /// <summary>
    /// Field order must match the native struct exactly. The BSTR strings occupy pointer-sized
    /// slots, so with Pack = 8 the runtime aligns them and the nested TItemDate to the native
    /// boundaries.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    [Guid("0015944C-8E6D-46EE-8DDF-D21A097D5F87")]
    public struct TGeneralUrlInfo {
        public URLType Type;
        /// <summary>
        /// Carries the same subtype value that GetUrlType and detectUrlType return through their
        /// out parameters.
        /// </summary>
        public uint Subtype;
        [MarshalAs(UnmanagedType.BStr)]
        public string strTitle;
        [MarshalAs(UnmanagedType.BStr)]
        public string strCoverPath;
        [MarshalAs(UnmanagedType.BStr)]
        public string strAboutAuthor;
        [MarshalAs(UnmanagedType.BStr)]
        public string strDescription;
        public TItemDate dateOfRegistration;
        public long nViewCount;
        /// <summary>
        /// Unsigned, so an empty result reads as zero rather than a negative sentinel.
        /// </summary>
        public uint nItemCount;
    }
    /// <summary>
    /// Values are grouped by thousands: 0 to 4 are general results, 1000s concern item availability
    /// and access, 2000s server and content transfer, 3000s user-side requirements, 4000s
    /// unsupported protocols or URL kinds, and 9000s the HTTP layer. Gaps in the numbering are left
    /// unnamed.
    /// </summary>
    [Guid("FCD51B1E-8CB0-4186-8DFC-A727D45E1097")]
    public enum TInternalErrorCode {
        K_SUCCESS = 0,
        K_UNKNOWN = 1,
        K_BUSY = 3,
        K_INVALID_PARAMETER = 4,
        K_GET_VIDEO_INFO = 1000,
        K_REGISTRATION_REQUIRED = 1001,
        K_REQUESTED_VIDEO_IS_NOT_AVAILABLE = 1002,
        K_EMPTY_URL = 1003,
        K_NOT_AVAILABLE_IN_YOUR_COUNTRY = 1004,
        K_INVALID_URL = 1005,
        K_LOGIN_REQUIRED = 1006,
        K_VIDEO_REMOVED_BY_USER = 1007,
        K_VIDEO_IS_PRIVATE = 1008,
        K_VIDEO_NO_LONGER_AVAILABLE = 1009,
        K_SERVER_REFUSED_REQUEST = 2001,
        K_CANNOT_DOWNLOAD_FILE_CONTENT = 2005,
        K_ENTER_VERIFICATION_CODE = 3000,
        K_AGE_RESTRICTED_CONTENT = 3001,
        K_PROTOCOL_NOT_SUPPORTED = 4000,
        K_RTMP_NOT_SUPPORTED = 4001,
        K_URL_TYPE_CURRENTLY_NOT_SUPPORTED = 4101,
        K_HTTP_CREATE_SESSION_FAILED = 9000,
        K_HTTP_CREATE_CONNECTION_FAILED = 9001,
        K_HTTP_CREATE_REQUEST_FAILED = 9002,
        K_HTTP_ADD_REQUEST_HEADERS_FAILED = 9003,
        K_HTTP_SET_PROXY_OPTIONS_FAILED = 9004,
        K_HTTP_SET_REDIRECT_POLICY_FAILED = 9006,
        K_HTTP_SEND_REQUEST_FAILED = 9007,
        K_HTTP_RECEIVE_RESPONSE_FAILED = 9008,
        K_HTTP_GET_REQUEST_STATUS_FAILED = 9009,
        K_HTTP_QUERY_REQUEST_HEADER_FAILED = 9010,
        K_HTTP_QUERY_DATA_AVAILABLE_FAILED = 9011,
        K_HTTP_READ_DATA_FAILED = 9012,
        K_HTTP_QUERY_AVAILABLE_DATA_NONFATAL_ERROR = 9013,
        K_HTTP_READ_DATA_NONFATAL_ERROR = 9014
    }
    /// <summary>
    /// Its signature matches Progress on the events interface, passing the int ProgressValue
    /// straight through.
    /// </summary>
    [ComVisible(false)]
    public delegate void IGarreVik_Events_ProgressEventHandler([In] int ProgressValue);
}
