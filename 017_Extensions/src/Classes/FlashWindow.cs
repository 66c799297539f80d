/*
 * Flashes the current process's main window through the Win32 FlashWindowEx call, after filling a
 * FLASHWINFO structure with its own size, the window handle, flags, flash count and timeout.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Extensions.Classes
{
    public static class FlashWindow
    {
        private const uint FlashwAll = 3; // flash the taskbar button and window caption

        /// <summary>
        /// cbSize is filled from the marshalled struct size because Win32 reads that field to check
        /// the structure it receives.
        /// </summary>
        private static NativeMethods.FLASHWINFO Create_FLASHWINFO(IntPtr handle, uint flags, uint count, uint timeout)
        {
            NativeMethods.FLASHWINFO fi = new NativeMethods.FLASHWINFO
            {
                cbSize = Convert.ToUInt32(Marshal.SizeOf(typeof(NativeMethods.FLASHWINFO))),
                hwnd = handle,
                dwFlags = flags,
                uCount = count,
                dwTimeout = timeout
            };
            return fi;
        }

        /// <summary>
        /// Начать мигание
        /// Flash Window
        /// </summary>
        /// <param name="count"> Количество раз мигнуть</param>
        /// <returns> </returns>
        public static bool Flash(uint count)
        {
            // MainWindowHandle is IntPtr.Zero when the process has no main window.
            IntPtr fromHandle = Process.GetCurrentProcess().MainWindowHandle;
            NativeMethods.FLASHWINFO fInfo = Create_FLASHWINFO(fromHandle, FlashwAll, count, 0);
            return NativeMethods.FlashWindowEx(ref fInfo);
        }
    }
}
