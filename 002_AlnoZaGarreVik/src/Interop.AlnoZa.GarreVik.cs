/*
 * Declares the managed view of a COM playlist component, and the runtime implements every call on
 * it. Strings cross as BSTRs and enums cross as their int values. A caller obtains an
 * IVideoPlaylist through the VideoPlaylist coclass interface and opens a URL with Open or OpenEx.
 * Results and errors come back through the property, last-error and per-item getters. The object
 * reports back over the dispatch-only _IVideoPlaylistEvents source, whose Progress and Complete
 * members have matching delegates. The structs and enums describe the values exchanged. Each
 * DispId appears both here and on VideoPlaylistClass, and the two must match.
 */
namespace AlnoZa.GarreVik {
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    
    
    /// <summary>
    /// Dual, so the member order fixes the vtable slots; it follows VideoPlaylistClass. The
    /// files at hand do not carry this interface's IID: the GUID below is a placeholder and
    /// must be replaced by the registered type library's before the COM class is used.
    /// </summary>
    [Guid("5942F46B-7A6A-42D5-BD55-410B74659F2F")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [ComImport()]
    public interface IVideoPlaylist {

        /// <summary>
        /// IDispatch callers find members by these DispIds, not by name or order. Changing a DispId
        /// here without the matching change on VideoPlaylistClass makes late-bound and early-bound
        /// calls reach different slots.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Open([In, MarshalAs(UnmanagedType.BStr)] string sUrl);
        
        /// <summary>
        /// Unlike Open, this returns a uint. GetLastErrorCode returns the same type, and
        /// ToInternalErrorCode accepts it.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        uint OpenEx([In, MarshalAs(UnmanagedType.BStr)] string bstrUrl);
        
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Close();
        
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void WaitForOpenComplete();
        
        /// <summary>
        /// Port is passed by value as a 32-bit int, and each string becomes a newly allocated BSTR
        /// for the call. A null string marshals as a null BSTR, not an empty one.
        /// </summary>
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetProxy([In, MarshalAs(UnmanagedType.BStr)] string Server, [In] int Port, [In, MarshalAs(UnmanagedType.BStr)] string Login, [In, MarshalAs(UnmanagedType.BStr)] string Password);
        
        /// <summary>
        /// The extra argument crosses as the enum's int value; for example, PROXY_TYPE_SOCKS5 is
        /// sent as 7.
        /// </summary>
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetProxyEx([In, MarshalAs(UnmanagedType.BStr)] string Server, [In] int Port, [In, MarshalAs(UnmanagedType.BStr)] string Login, [In, MarshalAs(UnmanagedType.BStr)] string Password, [In] TProxyType nProxyType);
        
        [DispId(60)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        TInternalErrorCode ToInternalErrorCode([In] uint nErrorCode);
        
        /// <summary>
        /// SetProperty and GetProperty (DispId 221) exchange names and values only as strings. Any
        /// number or flag must be formatted into text by the caller and parsed back after
        /// GetProperty.
        /// </summary>
        [DispId(220)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetProperty([In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In, MarshalAs(UnmanagedType.BStr)] string bstrValue);
        
        [DispId(221)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        string GetProperty([In, MarshalAs(UnmanagedType.BStr)] string bstrName);
        
        [DispId(320)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        uint GetLastErrorCode();
        
        [DispId(321)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        string GetLastErrorMessage();
        
        /// <summary>
        /// These members address one playlist item by a uint index, so a negative index cannot be
        /// expressed. Each has an object-wide counterpart whose DispId is 200 lower (220/221,
        /// 320/321).
        /// </summary>
        [DispId(420)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetPropertyForPlaylistItem([In] uint nPlaylistItemIndex, [In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In, MarshalAs(UnmanagedType.BStr)] string bstrValue);
        
        [DispId(421)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        string GetPropertyForPlaylistItem([In] uint nPlaylistItemIndex, [In, MarshalAs(UnmanagedType.BStr)] string bstrName);
        
        /// <summary>
        /// This pairs with GetLastErrorMessageForPlaylistItem (DispId 521) to give an item's error
        /// as both a number and text, like the object-wide 320/321 pair.
        /// </summary>
        [DispId(520)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        uint GetLastErrorCodeForPlaylistItem([In] uint nPlaylistItemIndex);
        
        [DispId(521)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        string GetLastErrorMessageForPlaylistItem([In] uint nPlaylistItemIndex);
    }
    
    [Guid("0C6349BF-72DE-4BB0-8021-47E9F1AA7E48")]
    [StructLayout(LayoutKind.Sequential, Pack=2)]
    public struct TItemDate {
        
        /// <summary>
        /// Three shorts with Pack=2 lay out at offsets 0, 2 and 4, for a total size of 6 bytes with
        /// no padding.
        /// </summary>
        public short nYear;
        
        public short nMonth;
        
        public short nDay;
    }

    /// <summary>
    /// The enum field takes 4 bytes (int) and the uint takes 4 more, so with Pack=4 the struct is 8
    /// bytes with nValue at offset 4.
    /// </summary>
    [Guid("85418F6B-E27C-4658-A088-391EC4D94315")]
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    public struct TPastTime {
        
        /// <summary>
        /// For example, nType = TYPE_OF_TIME_UNIT_WEEK stores 3 here and nValue = 2 stores 2 beside
        /// it. The unit and the count travel as two separate numbers.
        /// </summary>
        public TTypeOfTimeUnit nType;
        
        public uint nValue;
    }
    
    /// <summary>
    /// The values run 0 through 7 with no gaps. PROXY_TYPE_UNKNOWN is 0, so it is also
    /// default(TProxyType) and the value of an unset field.
    /// </summary>
    [Guid("B40A4EAC-FF35-4AB7-AE8C-0A175DDC13EB")]
    public enum TProxyType {
        
        PROXY_TYPE_UNKNOWN = 0,
        
        PROXY_TYPE_HTTP = 1,
        
        PROXY_TYPE_HTTPS = 2,
        
        PROXY_TYPE_SSL = 3,
        
        PROXY_TYPE_FTP = 4,
        
        PROXY_TYPE_GOPHER = 5,
        
        PROXY_TYPE_SOCKS4 = 6,
        
        PROXY_TYPE_SOCKS5 = 7,
    }
    
    /// <summary>
    /// These values are used as TPastTime.nType. TYPE_OF_TIME_UNIT_UNKNOWN is 0, so a
    /// zero-initialised TPastTime carries it.
    /// </summary>
    [Guid("208232D0-2F6F-4A56-B66D-9E3914B4461D")]
    public enum TTypeOfTimeUnit {
        
        TYPE_OF_TIME_UNIT_UNKNOWN = 0,
        
        TYPE_OF_TIME_UNIT_YEAR = 1,
        
        TYPE_OF_TIME_UNIT_MONTH = 2,
        
        TYPE_OF_TIME_UNIT_WEEK = 3,
        
        TYPE_OF_TIME_UNIT_DAY = 4,
        
        TYPE_OF_TIME_UNIT_HOUR = 5,
    }
    
    /// <summary>
    /// The values are not contiguous: -6 has no member, and the positive values are spread widely.
    /// Casting an int without a member gives an unnamed URLType rather than throwing, so use
    /// Enum.IsDefined if a name is needed.
    /// </summary>
    [Guid("AC4012A3-31A0-4877-B0EC-BAD66E22D319")]
    public enum URLType {
        
        YT_URL_ERROR = -1,
        
        YT_URL_NOT_SUPPORTED = -2,
        
        YT_URL_UNKNOWN = -3,
        
        YT_URL_TOO_MANY_VIDEOS = -4,
        
        YT_URL_REQUIRES_PREPROCESSING = -5,
        
        YT_URL_COOKIES_REQUIRED = -7,
        
        YT_URL_VIDEO = 0,
        
        YT_URL_RESPONSE = 2,
        
        YT_URL_VIDEO_OR_PLIST = -268435456,
        
        YT_URL_PERSONAL_PLIST = 4,
        
        YT_URL_CHART = 5,
        
        YT_URL_EMBED_VIDEO = 50,
        
        YT_URL_RESOLVABLE_BY_RSS = 60,
        
        YT_URL_STACK_PLIST = 100,
        
        YT_URL_SIDELIST_PLIST = 101,
        
        YT_URL_CHANNEL_VIDEOS = 130,
        
        YT_URL_CHANNEL_AUTOGENERATED = 131,
        
        YT_URL_SW_CHANNEL_VIDEOS = 132,
        
        YT_URL_USER = 256,
        
        YT_URL_USER_VIDEOS = 257,
        
        YT_URL_USER_PLISTS = 258,
        
        YT_URL_USER_FAVORITES = 259,
        
        YT_URL_USER_GROUPS = 260,
        
        YT_URL_USER_FRIENDS = 261,
        
        YT_URL_USER_SUBSCRIBERS = 262,
        
        YT_URL_USER_SUBSCRIPTIONS = 263,
        
        YT_URL_USER_LIKED_VIDEOS = 264,
        
        YT_URL_USER_FEATURED = 265,
        
        YT_URL_USER_WATCH_LATER_LIST = 266,
        
        YT_URL_USER_FEED = 300,
        
        YT_URL_ARTIST_PLIST = 768,
        
        YT_URL_PRIVATE_PLIST = 784,
        
        YT_URL_USER_CHANNEL = 1024,
        
        VIMEO_URL_VIDEO = 515,
        
        VIMEO_URL_PLIST = 516,
        
        DM_URL_VIDEO = 517,
        
        DM_URL_PLIST = 518,
        
        MEGAVIDEO_URL_VIDEO = 7000,
        
        MEGAVIDEO_URL_PLIST = 7001,
        
        NICOVIDEO_URL_VIDEO = 7200,
        
        METACAFE_URL_VIDEO = 7300,
        
        IZLESENE_URL_VIDEO = 7400,
        
        GOOGLE_URL_VIDEO = 7100,
        
        POSSIBLY_EMBEDDED_VIDEO = 8192,
    }
    
    /// <summary>
    /// The coclass interface: it shares IVideoPlaylist's GUID, and CoClass lets
    /// `new VideoPlaylist()` create a VideoPlaylistClass.
    /// </summary>
    [Guid("5942F46B-7A6A-42D5-BD55-410B74659F2F")]
    [CoClass(typeof(VideoPlaylistClass))]
    [ComImport()]
    public interface VideoPlaylist : IVideoPlaylist, _IVideoPlaylistEvents_Event {
    }
    
    /// <summary>
    /// ClassInterfaceType.None stops the runtime from generating a class interface, so calls go
    /// only through the declared interfaces. ComSourceInterfaces names the event source by its full
    /// managed type name in a list ended by a double null. FCanCreate marks the class as creatable.
    /// </summary>
    [Guid("799FF7A5-2219-4894-B4DF-24FE88705222")]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComSourceInterfaces("AlnoZa.GarreVik._IVideoPlaylistEvents\0\0")]
    [ComImport()]
    public class VideoPlaylistClass : IVideoPlaylist, VideoPlaylist, _IVideoPlaylistEvents_Event {
        
        /// <summary>
        /// Each extern member repeats the interface member's DispId, parameter marshaling and
        /// return marshaling. Any change to IVideoPlaylist has to be mirrored here member by
        /// member.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Open([In, MarshalAs(UnmanagedType.BStr)] string sUrl);
        
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern uint OpenEx([In, MarshalAs(UnmanagedType.BStr)] string bstrUrl);
        
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Close();
        
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void WaitForOpenComplete();
        
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetProxy([In, MarshalAs(UnmanagedType.BStr)] string Server, [In] int Port, [In, MarshalAs(UnmanagedType.BStr)] string Login, [In, MarshalAs(UnmanagedType.BStr)] string Password);
        
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetProxyEx([In, MarshalAs(UnmanagedType.BStr)] string Server, [In] int Port, [In, MarshalAs(UnmanagedType.BStr)] string Login, [In, MarshalAs(UnmanagedType.BStr)] string Password, [In] TProxyType nProxyType);
        
        [DispId(60)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern TInternalErrorCode ToInternalErrorCode([In] uint nErrorCode);
        
        [DispId(220)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetProperty([In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In, MarshalAs(UnmanagedType.BStr)] string bstrValue);
        
        /// <summary>
        /// The return value's MarshalAs BStr means the BSTR the object returns is converted to a
        /// managed string.
        /// </summary>
        [DispId(221)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern string GetProperty([In, MarshalAs(UnmanagedType.BStr)] string bstrName);
        
        [DispId(320)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern uint GetLastErrorCode();
        
        [DispId(321)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern string GetLastErrorMessage();

        [DispId(420)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetPropertyForPlaylistItem([In] uint nPlaylistItemIndex, [In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In, MarshalAs(UnmanagedType.BStr)] string bstrValue);
        
        [DispId(421)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern string GetPropertyForPlaylistItem([In] uint nPlaylistItemIndex, [In, MarshalAs(UnmanagedType.BStr)] string bstrName);
        
        [DispId(520)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern uint GetLastErrorCodeForPlaylistItem([In] uint nPlaylistItemIndex);
        
        [DispId(521)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern string GetLastErrorMessageForPlaylistItem([In] uint nPlaylistItemIndex);
    }

    /// <summary>
    /// The values 8 and 9 have no member. MEDIA_FORMAT_TYPE_VIDEO_ONLY and MEDIA_FORMAT_TYPE_AUDIO
    /// sit apart at 10 and 11 from the numbered run 0 through 7.
    /// </summary>
    [Guid("92799616-0253-4652-9108-DFB74E3D6311")]
    public enum WebMediaFormatType {
        
        MEDIA_FORMAT_TYPE_UNKNOWN = 0,
        
        MEDIA_FORMAT_TYPE_MP4 = 1,
        
        MEDIA_FORMAT_TYPE_FLV = 2,
        
        MEDIA_FORMAT_TYPE_3GP = 3,
        
        MEDIA_FORMAT_TYPE_WEBM = 4,
        
        MEDIA_FORMAT_TYPE_MPEG = 5,
        
        MEDIA_FORMAT_TYPE_OGG = 6,
        
        MEDIA_FORMAT_TYPE_OCTET_STREAM = 7,
        
        MEDIA_FORMAT_TYPE_VIDEO_ONLY = 10,
        
        MEDIA_FORMAT_TYPE_AUDIO = 11,
    }

    /// <summary>
    /// This interface is IDispatch only, so there is no vtable order and each event is matched
    /// solely by its DispId. A sink has to answer DispId 1 with one int argument and DispId 2 with
    /// none.
    /// </summary>
    [Guid("6C941808-12ED-4FC5-9147-16D21D265BD1")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport()]
    public interface _IVideoPlaylistEvents {
        
        /// <summary>
        /// Value arrives as a 32-bit int passed by value.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Progress([In] int Value);
        
        /// <summary>
        /// This takes no arguments, so a handler learns of the event and nothing more.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Complete();
    }

    /// <summary>
    /// The managed face of the _IVideoPlaylistEvents source interface; hidden from COM.
    /// </summary>
    [ComVisible(false)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _IVideoPlaylistEvents_Event {
    }

    /// <summary>
    /// The signature matches Complete (DispId 2), with no parameters and a void return.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IVideoPlaylistEvents_CompleteEventHandler();

    /// <summary>
    /// The single int parameter matches Progress (DispId 1), so the event's Value is handed
    /// straight to the handler.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IVideoPlaylistEvents_ProgressEventHandler([In] int Value);
}
