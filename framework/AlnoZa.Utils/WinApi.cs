using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace AlnoZa.Utils
{
    /// <summary>
    /// Windows messages between windows and processes: the second instance hands its command line to the first
    /// (WM_COPYDATA), the main window joins the clipboard-viewer chain. Outside Windows (Mono) there are no such
    /// messages: the calls find no window and return zero / false.
    /// </summary>
    public static class WinApi
    {
        public const int WM_COPYDATA = 0x4A;

        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        private static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessageNative(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessageNative(IntPtr hWnd, int msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern bool SetForegroundWindowNative(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "SetClipboardViewer")]
        private static extern IntPtr SetClipboardViewerNative(IntPtr hWndNewViewer);

        public static IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            return IsWindows && hWnd != IntPtr.Zero ? SendMessageNative(hWnd, msg, wParam, lParam) : IntPtr.Zero;
        }

        public static IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref COPYDATASTRUCT data)
        {
            return IsWindows && hWnd != IntPtr.Zero ? SendMessageNative(hWnd, msg, wParam, ref data) : IntPtr.Zero;
        }

        public static IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, ref COPYDATASTRUCT data)
        {
            return SendMessage(hWnd, msg, (IntPtr)wParam, ref data);
        }

        public static bool SetForegroundWindow(IntPtr hWnd)
        {
            return IsWindows && hWnd != IntPtr.Zero && SetForegroundWindowNative(hWnd);
        }

        /// <summary>Joins the window to the clipboard-viewer chain; returns the next viewer (zero: none).</summary>
        public static IntPtr SetClipboardViewer(IntPtr hWnd)
        {
            return IsWindows ? SetClipboardViewerNative(hWnd) : IntPtr.Zero;
        }

        public static IntPtr SetClipboardViewer(int hWnd)
        {
            return SetClipboardViewer((IntPtr)hWnd);
        }

        /// <summary>The mouse position on the screen.</summary>
        public static Point GetCursorPos()
        {
            return Cursor.Position;
        }
    }
}
