/*
 * Native Windows structures and monitor queries in user32 layout. A caller gets a monitor handle
 * from MonitorFromWindow, then passes it with a MONITORINFO to GetMonitorInfo, which fills the
 * monitor's full and work rectangles; both wrappers skip the native call outside Windows, giving
 * zero or false.
 */
using System;
using System.Runtime.InteropServices;

namespace AlnoZa.Utils
{
    /// <summary>
    /// Sequential layout keeps the fields in declared order, as the native structure expects.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int X;
        public int Y;

        public POINT(int x, int y)
        {
            X = x;
            Y = y;
        }
    }

    /// <summary>The sizes Windows asks a window for before it is maximized or resized (WM_GETMINMAXINFO).</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MINMAXINFO
    {
        public POINT ptReserved;
        public POINT ptMaxSize;
        public POINT ptMaxPosition;
        public POINT ptMinTrackSize;
        public POINT ptMaxTrackSize;
    }

    /// <summary>
    /// The monitors of the desktop. Outside Windows (Mono) no monitor handle is found (zero), and the callers leave
    /// the window's sizes as they are.
    /// </summary>
    public static class WinApiGraphics
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MONITORINFO
        {
            /// <summary>
            /// Must hold the structure's size before the native call; GetMonitorInfo sets it.
            /// </summary>
            public int cbSize;
            public RECT rcMonitor;
            public RECT rcWork;
            public uint dwFlags;
        }

        [DllImport("user32.dll", EntryPoint = "MonitorFromWindow")]
        private static extern IntPtr MonitorFromWindowNative(IntPtr hwnd, uint flags);

        [DllImport("user32.dll", EntryPoint = "GetMonitorInfo")]
        private static extern bool GetMonitorInfoNative(IntPtr monitor, ref MONITORINFO info);

        private static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        public static IntPtr MonitorFromWindow(IntPtr hwnd, uint flags)
        {
            return IsWindows ? MonitorFromWindowNative(hwnd, flags) : IntPtr.Zero;
        }

        public static bool GetMonitorInfo(IntPtr monitor, ref MONITORINFO info)
        {
            // Set on every call, even when the native call is skipped, so a caller need not fill
            // it.
            info.cbSize = Marshal.SizeOf(typeof(MONITORINFO));
            // A zero handle or a platform other than Windows returns false without calling user32,
            // leaving the rectangles as they were passed in.
            return IsWindows && monitor != IntPtr.Zero && GetMonitorInfoNative(monitor, ref info);
        }
    }
}
