using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace AlnoZa.Utils
{
    /// <summary>
    /// Windows messages between windows and processes: the second instance hands its command line to the first
    /// (WM_COPYDATA), the main window joins the clipboard-viewer chain. Outside Windows (Mono) there are no such
    /// messages: the calls find no window and return zero / false, and a timer stands in for the clipboard-viewer chain.
    /// </summary>
    public static class WinApi
    {
        public const int WM_COPYDATA = 0x4A;
        public const int WM_DRAWCLIPBOARD = 0x308;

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

        /// <summary>
        /// Joins the window to the clipboard-viewer chain; returns the next viewer (zero: none). Outside Windows there is no
        /// chain: a timer on the window's thread watches the clipboard text and sends the window WM_DRAWCLIPBOARD when it
        /// changes, as the chain would.
        /// </summary>
        public static IntPtr SetClipboardViewer(IntPtr hWnd)
        {
            if (IsWindows)
                return SetClipboardViewerNative(hWnd);
            string seen = Clipboard.GetText();
            bool reading = false;
            var timer = new Timer { Interval = 500 };
            timer.Tick += delegate
            {
                Control window = Control.FromHandle(hWnd);
                if (window == null || window.IsDisposed)
                {
                    timer.Dispose();
                    return;
                }
                // Reading the clipboard runs the message loop, which can tick again: one reading at a time.
                if (reading)
                    return;
                reading = true;
                try
                {
                    string text = Clipboard.GetText();
                    if (text == seen)
                        return;
                    seen = text;
                    object[] message = { Message.Create(hWnd, WM_DRAWCLIPBOARD, IntPtr.Zero, IntPtr.Zero) };
                    typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, message);
                }
                finally
                {
                    reading = false;
                }
            };
            timer.Start();
            return IntPtr.Zero;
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
