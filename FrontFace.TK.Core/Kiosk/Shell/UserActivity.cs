/*
 * Reports how long the system has gone without keyboard or mouse input, using the tick count of
 * the last input event.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Kiosk.Shell
{
    public static class UserActivity
    {
        [DllImport("user32.dll", EntryPoint = "GetLastInputInfo", SetLastError = true)]
        private static extern bool GetLastInputInfo(ref LastInputInfo lastInputInfo);
        public static TimeSpan GetIdleTime()
        {
            // Size must be set before the call. The unchecked uint subtraction survives TickCount
            // wrapping: a current tick of 5 and a last input at 4294967291 give 10 ms.
            LastInputInfo lastInput = default(LastInputInfo); lastInput.Size = (uint)Marshal.SizeOf(lastInput); if (GetLastInputInfo(ref lastInput)) { return TimeSpan.FromMilliseconds(unchecked((uint)Environment.TickCount - lastInput.Time)); } throw new Win32Exception(Marshal.GetLastWin32Error());
        }
        private struct LastInputInfo { public uint Size; public uint Time; }
    }
}
