/*
 * Detects whether another copy of the same executable is already running and, if it finds one,
 * brings that copy's main window forward through a user32 call before returning true.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Helpers
{
    public static class SingleInstance
    {
        /// <summary>
        /// 是否已有实例运行
        /// </summary>
        public static bool IsRunning()
        {
            using (Process current = Process.GetCurrentProcess())
            {
                string processName = current.ProcessName;
                // A process counts as another instance only if it has the same process name, a
                // different id and the same main module path, so a program with the same name in
                // another folder is ignored.
                foreach (Process process in Process.GetProcessesByName(processName))
                {
                    using (process)
                    {
                        // 忽略当前进程
                        if (process.Id == current.Id)
                        {
                            continue;
                        }
                        // 判断是否为目标进程
                        if (process.MainModule.FileName == current.MainModule.FileName)
                        {
                            // The loop stops at the first matching process; MainWindowHandle is
                            // zero when that process has no main window.
                            SwitchToThisWindow(process.MainWindowHandle, true);
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        [DllImport("User32.dll", CharSet = CharSet.Unicode)]
        private static extern bool ShowWindowAsync(System.IntPtr hWnd, int cmdShow);
        [DllImport("User32.dll", CharSet = CharSet.Unicode)]
        private static extern bool SetForegroundWindow(System.IntPtr hWnd);
        [DllImport("User32.dll", CharSet = CharSet.Unicode)]
        private static extern bool IsIconic(System.IntPtr hWnd);
        [DllImport("User32.dll", CharSet = CharSet.Unicode)]
        private static extern bool SwitchToThisWindow(System.IntPtr hWnd, bool fAltTab);
    }
}
