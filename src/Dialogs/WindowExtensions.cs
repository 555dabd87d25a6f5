using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace AutoMate.Triggers.Stock.UI
{
    public static class WindowExtensions
    {
        private const int GWL_STYLE       = -16;
        private const int WS_MAXIMIZEBOX  = 0x00010000;
        private const int WS_MINIMIZEBOX  = 0x00020000;

        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// Removes the minimize and maximize buttons from the title bar. The window handle must
        /// exist (call from SourceInitialized or later); without one nothing happens.
        /// </summary>
        public static void HideMinimizeAndMaximizeButtons(this Window window)
        {
            IntPtr hwnd = new WindowInteropHelper(window).Handle;
            if (hwnd == IntPtr.Zero)
                return;

            int style = GetWindowLong(hwnd, GWL_STYLE);
            SetWindowLong(hwnd, GWL_STYLE, style & ~WS_MAXIMIZEBOX & ~WS_MINIMIZEBOX);
        }
    }
}
