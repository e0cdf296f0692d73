/*
 * Declares a managed COM interop class for a creatable COM object, identified by its GUID, that a
 * .NET program can create with new and call through the IGarreVik and CVideoDownloader interfaces.
 * Every method is an extern stub with no managed body, so the runtime forwards each call to the
 * COM object. Strings cross as BSTRs, and results come back either as return values or through out
 * parameters. Event subscriptions go through IGarreVik_Events_Event, which connects to the source
 * interface named on the class. The DispIds fix each member's dispatch identity, so callers that
 * bind late by dispatch ID depend on them staying as shown.
 */
namespace AlnoZa.GarreVik
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// With ClassInterfaceType.None the runtime generates no class interface, so calls reach the
    /// object only through the listed interfaces. The ComSourceInterfaces string lists interface
    /// names separated by nulls and ends with a double null. FCanCreate marks the type as
    /// creatable, which is what lets new CVideoDownloaderClass() activate it through the GUID.
    /// </summary>
    [ComImport, ClassInterface(ClassInterfaceType.None), ComSourceInterfaces("AlnoZa.GarreVik.IGarreVik_Events\0\0"), Guid("221ED0C5-9A7A-40B3-AB65-A6421CE826A4"), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class CVideoDownloaderClass : IGarreVik, CVideoDownloader, IGarreVik_Events_Event
    {
        /// <summary>
        /// InternalCall with MethodCodeType.Runtime leaves the body to the runtime, which
        /// dispatches the call to the COM object. By default asPlaylist crosses as a COM
        /// VARIANT_BOOL. The TGeneralUrlInfo result is returned by value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)]
        public virtual extern TGeneralUrlInfo GetGeneralInfoAboutUrl([In, MarshalAs(UnmanagedType.BStr)] string bstrUrl, [In] bool asPlaylist);
        /// <summary>
        /// Open returns nothing, unlike OpenEx and OpenFast below, which return a uint. With no
        /// PreserveSig, a failing HRESULT from any of these calls surfaces in managed code as a
        /// thrown COMException rather than as a return value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        public virtual extern void Open([In, MarshalAs(UnmanagedType.BStr)] string sUrl);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)]
        public virtual extern uint OpenEx([In, MarshalAs(UnmanagedType.BStr)] string bstrUrl);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)]
        public virtual extern uint OpenFast([In, MarshalAs(UnmanagedType.BStr)] string bstrUrl);
        /// <summary>
        /// ulItem is unsigned, so a caller holding an int index must cast it explicitly. A negative
        /// int cast this way wraps to a large value; for example, -1 becomes 4294967295.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(5)]
        public virtual extern void Save([In, MarshalAs(UnmanagedType.BStr)] string sPATH, [In] uint ulItem);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(6)]
        public virtual extern void SaveByRules([In, MarshalAs(UnmanagedType.BStr)] string bstrPath);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(7)]
        public virtual extern void WaitForSaveEnd([In] int Timeout);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(8)]
        public virtual extern void Pause();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(9)]
        public virtual extern void Resume([In] bool Async);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(10)]
        public virtual extern void Stop();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(11)]
        public virtual extern void SetProxy([In, MarshalAs(UnmanagedType.BStr)] string Server, [In] int Port, [In, MarshalAs(UnmanagedType.BStr)] string Login, [In, MarshalAs(UnmanagedType.BStr)] string Password);
        /// <summary>
        /// SetProxyEx takes the same four arguments as SetProxy plus a TProxyType enum, which
        /// crosses as its underlying integer value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(12)]
        public virtual extern void SetProxyEx([In, MarshalAs(UnmanagedType.BStr)] string Server, [In] int Port, [In, MarshalAs(UnmanagedType.BStr)] string Login, [In, MarshalAs(UnmanagedType.BStr)] string Password, [In] TProxyType nProxyType);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(13)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetActualUrl();
        /// <summary>
        /// SpecialName with the get_ prefix marks this method and the ones after it as indexed
        /// property accessors of the COM interface. In this class they are declared as plain
        /// methods, so callers invoke them directly with a uint item index. Their DispIds run
        /// consecutively from 0x1f to 0x2b.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), SpecialName, DispId(0x1f)]
        public virtual extern uint get_Width([In] uint nItemIndex);
        [DispId(0x20), SpecialName, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern uint get_Height([In] uint nItemIndex);
        [SpecialName, DispId(0x21), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_URL([In] uint nItemIndex);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x22), SpecialName]
        public virtual extern WebMediaFormatType get_MediaFormat([In] uint nItemIndex);
        [SpecialName, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x23)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_UploadedByUser([In] uint nItemIndex);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x24), SpecialName]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_Artist([In] uint nItemIndex);
        [SpecialName, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x25)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_Category([In] uint nItemIndex);
        [SpecialName, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x26)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_Tags([In] uint nItemIndex);
        [DispId(0x27), SpecialName, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_Description([In] uint nItemIndex);
        /// <summary>
        /// The counts come back as 64-bit long values, while width and height above are uint.
        /// </summary>
        [DispId(40), SpecialName, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern long get_ViewCount([In] uint nItemIndex);
        [DispId(0x29), SpecialName, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern long get_UsersWhoLikeCount([In] uint nItemIndex);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x2a), SpecialName]
        public virtual extern long get_UsersWhoDontLikeCount([In] uint nItemIndex);
        /// <summary>
        /// TPastTime is returned by value as a single result. There is no out parameter here.
        /// </summary>
        [DispId(0x2b), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), SpecialName]
        public virtual extern TPastTime get_AddingToListDate([In] uint nItemIndex);
        /// <summary>
        /// The parameter has the same uint type that GetLastErrorCode and GetLastErrorCodeForFile
        /// return, so their results can be passed in without a cast.
        /// </summary>
        [DispId(50), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern TInternalErrorCode ToInternalErrorCode([In] uint nErrorCode);
        [DispId(120), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetNormalizedUrl();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x79)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string ParseUrlFromText([In, MarshalAs(UnmanagedType.BStr)] string bstrText);
        [DispId(0x7a), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool ValidateUrl([In, MarshalAs(UnmanagedType.BStr)] string sUrl);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7b)]
        public virtual extern bool ValidateHttpUrl([In, MarshalAs(UnmanagedType.BStr)] string sUrl);
        [DispId(0x7c), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool ValidateTextWithUrl([In, MarshalAs(UnmanagedType.BStr)] string bstrUrl);
        [DispId(0x7d), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern URLType ParseUrlType([In, MarshalAs(UnmanagedType.BStr)] string strUrl);
        /// <summary>
        /// The int return and the Subtype out value come back together. The runtime copies Subtype
        /// into the caller's variable when the call returns.
        /// </summary>
        [DispId(0x7e), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int GetUrlType([In, MarshalAs(UnmanagedType.BStr)] string strUrl, out uint Subtype);
        /// <summary>
        /// Unlike GetUrlType, this call also returns pActualUrl as an out BSTR, which the
        /// marshaller converts into a managed string and frees on return.
        /// </summary>
        [DispId(0x7f), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int detectUrlType([In, MarshalAs(UnmanagedType.BStr)] string strUrl, [MarshalAs(UnmanagedType.BStr)] out string pActualUrl, out uint Subtype);
        /// <summary>
        /// GetProperty and SetProperty take the property name as a string, so a misspelled name
        /// cannot be caught at compile time.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(220)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetProperty([In, MarshalAs(UnmanagedType.BStr)] string bstrName);
        [DispId(0xdd), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetProperty([In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In, MarshalAs(UnmanagedType.BStr)] string bstrValue);
        /// <summary>
        /// The code and the message are fetched by separate calls, and each crosses the COM
        /// boundary on its own.
        /// </summary>
        [DispId(320), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern uint GetLastErrorCode();
        [DispId(0x141), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetLastErrorMessage();
        /// <summary>
        /// The per-file variants mirror GetProperty, SetProperty and the last-error pair above,
        /// with a uint file index added as the first argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(420)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetPropertyForFile([In] uint nFileIndex, [In, MarshalAs(UnmanagedType.BStr)] string bstrName);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1a5)]
        public virtual extern void SetPropertyForFile([In] uint nFileIndex, [In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In, MarshalAs(UnmanagedType.BStr)] string bstrValue);
        [DispId(520), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern uint GetLastErrorCodeForFile([In] uint nFileIndex);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x209)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetLastErrorMessageForFile([In] uint nFileIndex);
        /// <summary>
        /// All three connection members use uint, so a setter argument taken from a signed source
        /// needs an explicit cast.
        /// </summary>
        [DispId(720), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern uint GetNumberOfConnections();
        [DispId(0x2d1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern uint GetMaxNumberOfConnections();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(722)]
        public virtual extern void SetNumberOfConnections([In] uint nNOC);
        /// <summary>
        /// TDownloadStatistics is returned by value as one marshalled structure.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(800)]
        public virtual extern TDownloadStatistics GetDownloadStatistics();
        /// <summary>
        /// The rule count and the rule index in GetDownloadRule are signed int, unlike the uint
        /// item indexes used elsewhere in this class.
        /// </summary>
        [DispId(900), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int GetDownloadRulesCount();
        /// <summary>
        /// The three outputs are written by the COM object and copied back to the caller's
        /// variables on return.
        /// </summary>
        [DispId(0x385), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void GetDownloadRule([In] int nItemIndex, out WebMediaFormatType peMediaFormat, out int pnFrameWidth, out int pnFrameHeight);
        /// <summary>
        /// Takes the same three values that GetDownloadRule returns, so a rule read out with
        /// GetDownloadRule can be passed back in unchanged.
        /// </summary>
        [DispId(0x386), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void AddDownloadRule([In] WebMediaFormatType eMediaFormat, [In] int nFrameWidth, [In] int nFrameHeight);
        /// <summary>
        /// Takes no arguments and returns nothing, so its only visible effect through this
        /// interface is what GetDownloadRulesCount and GetDownloadRule report afterwards.
        /// </summary>
        [DispId(0x387), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void ClearDownloadRules();
    }
}
