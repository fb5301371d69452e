/*
 * Window set-up helpers that return the window so calls can be chained, plus a native call for the
 * cursor position.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;

namespace Common
{
    public static class WindowExtensions
    {
        public static Window ReduceHeightToFitWorkingArea(this Window window)
        {
            // Min keeps a smaller MaxHeight that is already set; the default infinite one becomes
            // the work area height.
            window.MaxHeight = Math.Min(window.MaxHeight, SystemParameters.WorkArea.Height);
            return window;
        }

        // The action runs once the closing has been processed, so the window is no longer held.
        public static Window ToForceGCOnClosed(this Window window, Action onClosed)
        {
            window.Closed += (s, e) => window.Dispatcher.BeginInvoke(onClosed, DispatcherPriority.ApplicationIdle);
            return window;
        }

        // The window opens centred on the mouse position taken now, kept inside the working area.
        public static Window SetOpenInCenterMouse(this Window window)
        {
            // Read at call time in device pixels, before the window is shown.
            GetCursorPos(out var cursor);
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.Loaded += (s, e) =>
            {
                var source = PresentationSource.FromVisual(window);
                // Converted to device-independent units so the position matches window coordinates
                // on scaled displays; without a presentation source the raw pixels are used.
                var mouse = source?.CompositionTarget?.TransformFromDevice.Transform(new Point(cursor.X, cursor.Y))
                            ?? new Point(cursor.X, cursor.Y);
                var area = SystemParameters.WorkArea;
                // Done in Loaded because ActualWidth is known only after layout. The right edge is
                // applied first, so a window wider than the area aligns left. Example: area 0 to
                // 1920, width 400, mouse at 1800 gives 1600, which is cut to 1520.
                window.Left = Math.Max(area.Left, Math.Min(mouse.X - window.ActualWidth / 2, area.Right - window.ActualWidth));
                window.Top = Math.Max(area.Top, Math.Min(mouse.Y - window.ActualHeight / 2, area.Bottom - window.ActualHeight));
            };
            return window;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct CursorPoint
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(out CursorPoint point);
    }
}
