/*
 * Keeps a borderless WPF window, when maximized, within the work area of its monitor so the
 * taskbar stays visible. Once the native handle exists, WindowProc is hooked into the window's
 * messages. On WM_GETMINMAXINFO it reads the nearest monitor's bounds and work area, then rewrites
 * the maximized size and position in the structure that lParam points to.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace Helpers
{
    /// <summary>
    /// 无边框窗口最大化时不超出屏幕工作区(不遮挡任务栏)
    /// </summary>
    public static class FullScreenManager
    {
        private const int WM_GETMINMAXINFO = 0x0024;
        private const int MONITOR_DEFAULTTONEAREST = 0x00000002;

        /// <summary>
        /// Call this before the native handle is created, as MainWindow does from OnInitialized. If
        /// SourceInitialized has already fired, the handler never runs and no hook is added.
        /// </summary>
        public static void RepairWpfWindowFullScreenBehavior(Window window)
        {
            window.SourceInitialized += (sender, e) =>
            {
                var handle = new WindowInteropHelper(window).Handle;
                HwndSource.FromHwnd(handle)?.AddHook(WindowProc);
            };
        }

        private static IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_GETMINMAXINFO)
            {
                var monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);
                var monitorInfo = new MONITORINFO { cbSize = Marshal.SizeOf(typeof(MONITORINFO)) };
                if (monitor != IntPtr.Zero && GetMonitorInfo(monitor, ref monitorInfo))
                {
                    var mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));
                    RECT work = monitorInfo.rcWork;
                    RECT area = monitorInfo.rcMonitor;
                    // The position is relative to the monitor's own top-left corner. Example: a
                    // 1920x1080 monitor at the origin with a 40-pixel taskbar on the left has work
                    // area (40,0,1920,1080), which gives position (40,0) and size 1880x1080.
                    mmi.ptMaxPosition.X = work.Left - area.Left;
                    mmi.ptMaxPosition.Y = work.Top - area.Top;
                    mmi.ptMaxSize.X = work.Right - work.Left;
                    mmi.ptMaxSize.Y = work.Bottom - work.Top;
                    Marshal.StructureToPtr(mmi, lParam, true);
                }
            }
            return IntPtr.Zero;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromWindow(IntPtr hwnd, int flags);

        [DllImport("user32.dll")]
        private static extern bool GetMonitorInfo(IntPtr hMonitor, ref MONITORINFO lpmi);

        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MINMAXINFO
        {
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MONITORINFO
        {
            public int cbSize;
            public RECT rcMonitor;
            public RECT rcWork;
            public int dwFlags;
        }
    }
}
