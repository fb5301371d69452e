/*
 * Finds poker table windows and measures them with user32 calls. FindTable enumerates top-level
 * windows and filters them by class name and a caller's title test. FindTablePacific first tries
 * FindTable and then searches the visible children of visible top-level windows, reading their
 * text with WM_GETTEXT. GetClientArea turns a window's client rectangle into screen position and
 * size in WPF units. The class keeps no state: each enumeration callback writes to a local
 * captured by its lambda.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;

namespace ZenreVex.Hud
{
    // Finds the poker clients' table windows and measures them through user32.
    public static class WinApiHelper
    {
        /// <summary>
        /// Standard GetDeviceCaps indices for the screen's horizontal and vertical dots per inch.
        /// </summary>
        private const int LogPixelsX = 88;
        private const int LogPixelsY = 90;
        /// <summary>
        /// WM_GETTEXT and SMTO_ABORTIFHUNG as defined by Win32.
        /// </summary>
        private const uint WmGetText = 0x000D;
        private const uint SmtoAbortIfHung = 0x0002;

        /// <summary>
        /// Returning true continues the enumeration and false stops it.
        /// </summary>
        private delegate bool EnumWindowsProc(IntPtr hwnd, IntPtr lParam);

        // The first top-level window of the class (any class when null) whose title matches;
        // zero when there is none.
        public static IntPtr FindTable(Func<string, bool> titleMatch, string className)
        {
            var found = IntPtr.Zero;
            EnumWindows((hwnd, lParam) =>
            {
                // When several windows match, the one enumerated first wins, because the callback
                // stops the enumeration once found is set.
                if (IsOfClass(hwnd, className) && titleMatch(GetTitle(hwnd)))
                    found = hwnd;
                return found == IntPtr.Zero;
            }, IntPtr.Zero);
            return found;
        }

        // Like FindTable, but a Pacific table may also be a child window inside the client's
        // frame, so the visible child windows of every visible top-level window are searched
        // too. A child window of another process keeps no caption that GetWindowText could read,
        // so their titles are asked from the window itself (WM_GETTEXT).
        public static IntPtr FindTablePacific(Func<string, bool> titleMatch, string className)
        {
            var found = FindTable(titleMatch, className);
            if (found != IntPtr.Zero)
                return found;

            EnumWindows((topHwnd, topParam) =>
            {
                // An invisible top-level window is skipped together with all of its children.
                if (!IsWindowVisible(topHwnd))
                    return true;
                EnumChildWindows(topHwnd, (hwnd, lParam) =>
                {
                    if (IsWindowVisible(hwnd) && IsOfClass(hwnd, className) && titleMatch(GetTextByMessage(hwnd)))
                        found = hwnd;
                    // The inner callback stops at its first match; the outer callback then sees
                    // found set and stops as well.
                    return found == IntPtr.Zero;
                }, IntPtr.Zero);
                return found == IntPtr.Zero;
            }, IntPtr.Zero);
            return found;
        }

        // The client area in screen coordinates, in WPF units (1/96 inch); null when the window
        // is gone or minimised.
        public static Rect? GetClientArea(IntPtr hwnd)
        {
            // A gone or minimised window yields null before any native rectangle is read.
            if (!IsWindow(hwnd) || IsIconic(hwnd))
                return null;

            var topLeft = new NativePoint();
            // GetClientRect gives client coordinates whose origin is 0,0, so ClientToScreen of a
            // zeroed point gives the client origin on screen in pixels.
            if (!GetClientRect(hwnd, out var client) || !ClientToScreen(hwnd, ref topLeft))
                return null;

            var screen = GetDC(IntPtr.Zero);
            // Pixels are scaled by 96 over the screen's DPI. For example, at 144 DPI the factor is
            // 96/144 ≈ 0.667, so a client area 1500 pixels wide becomes 1000 units.
            double toUnitsX = 96.0 / GetDeviceCaps(screen, LogPixelsX);
            double toUnitsY = 96.0 / GetDeviceCaps(screen, LogPixelsY);
            // The screen device context is released as soon as both DPI values are read.
            ReleaseDC(IntPtr.Zero, screen);

            return new Rect(topLeft.X * toUnitsX, topLeft.Y * toUnitsY,
                (client.Right - client.Left) * toUnitsX, (client.Bottom - client.Top) * toUnitsY);
        }

        public static bool IsWindow(IntPtr hwnd)
        {
            // A zero handle is rejected without calling into user32.
            return hwnd != IntPtr.Zero && NativeIsWindow(hwnd);
        }

        private static bool IsOfClass(IntPtr hwnd, string className)
        {
            if (className == null)
                return true;

            // Class names that do not fit in the 256-character buffer are cut short, so they never
            // equal className.
            var name = new StringBuilder(256);
            GetClassName(hwnd, name, name.Capacity);
            return name.ToString() == className;
        }

        private static string GetTitle(IntPtr hwnd)
        {
            // One extra character leaves room for the terminating null that GetWindowText writes.
            var title = new StringBuilder(GetWindowTextLength(hwnd) + 1);
            GetWindowText(hwnd, title, title.Capacity);
            return title.ToString();
        }

        // A hung window gives no answer within 100 ms and counts as untitled.
        public static string GetTextByMessage(IntPtr hwnd)
        {
            var text = new StringBuilder(512);
            // wParam limits the reply to 512 characters including the terminating null, so longer
            // texts come back cut to 511 characters. The call's return value is not checked.
            SendMessageTimeout(hwnd, WmGetText, (IntPtr)text.Capacity, text, SmtoAbortIfHung, 100, out _);
            return text.ToString();
        }

        /// <summary>
        /// Sequential layout matches the Win32 RECT that GetClientRect fills.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct NativeRect
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        /// <summary>
        /// Sequential layout matches the Win32 POINT that ClientToScreen reads and updates.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct NativePoint
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        private static extern bool EnumWindows(EnumWindowsProc callback, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool EnumChildWindows(IntPtr parent, EnumWindowsProc callback, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowText(IntPtr hwnd, StringBuilder text, int maxCount);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowTextLength(IntPtr hwnd);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetClassName(IntPtr hwnd, StringBuilder className, int maxCount);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessageTimeout(IntPtr hwnd, uint msg, IntPtr wParam, StringBuilder lParam,
            uint flags, uint timeout, out IntPtr result);

        /// <summary>
        /// The entry point is renamed so that the public IsWindow wrapper can keep the name and add
        /// its zero-handle check.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "IsWindow")]
        private static extern bool NativeIsWindow(IntPtr hwnd);

        [DllImport("user32.dll")]
        private static extern bool IsIconic(IntPtr hwnd);

        [DllImport("user32.dll")]
        private static extern bool IsWindowVisible(IntPtr hwnd);

        [DllImport("user32.dll")]
        private static extern bool GetClientRect(IntPtr hwnd, out NativeRect rect);

        [DllImport("user32.dll")]
        private static extern bool ClientToScreen(IntPtr hwnd, ref NativePoint point);

        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hwnd);

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hwnd, IntPtr dc);

        [DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(IntPtr dc, int index);
    }
}
