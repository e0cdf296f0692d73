/*
 * Binds two cdecl exports of the native dlmgr.dll through P/Invoke: one sets the download thread
 * count, the other returns an error code per download ID.
 */
using System.Runtime.InteropServices;
namespace RalveMex
{
    public class DownloadManager
    {
        const string DlMgrDllName = "dlmgr.dll";

        [DllImport(DlMgrDllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public extern static void dlmgr_setDownloadThreadCount(uint count);
        [DllImport(DlMgrDllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public extern static int dlmgr_getErrorCode(ulong dlID);
    }
}
