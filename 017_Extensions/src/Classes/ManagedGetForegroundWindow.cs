using System;

namespace Extensions.Classes
{
    public static class ManagedGetForegroundWindow
    {
        /// <summary>
        /// Идентификатор процесса активного окна
        /// Id of the process of active window
        /// </summary>
        /// <returns> </returns>
        public static uint GetForegroundProcessId()
        {
            // With no foreground window, 0 is returned; 0 is never a valid process id here.
            IntPtr hWnd = NativeMethods.GetForegroundWindow();
            if (hWnd == IntPtr.Zero)
                return 0;
            NativeMethods.GetWindowThreadProcessId(hWnd, out uint processID);
            return processID;
        }
    }
}
