using System;
using System.Runtime.InteropServices;

namespace branolix.FrontFace.TK.UI.Metro
{
    public static class User32Interop
    {
        [DllImport("user32.dll", EntryPoint = "GetLastInputInfo", SetLastError = true)]
        static extern bool GetLastInputInfo(ref LastInputInfo lpi);

        [StructLayout(LayoutKind.Sequential)]
        struct LastInputInfo
        {
            public uint Size;
            public uint Time;
        }

        public static TimeSpan GetLastInput()
        {
            // Size must hold the struct's byte size before the call, or the call fails and the
            // exception below is thrown.
            var info = new LastInputInfo
            {
                Size = (uint)Marshal.SizeOf(typeof(LastInputInfo))
            };

            // Idle time is the current tick count minus the last-input tick, e.g. 90000 - 60000 ms
            // = 30 s. The unchecked uint subtraction stays correct when the tick count wraps.
            return GetLastInputInfo(ref info)
                ? TimeSpan.FromMilliseconds(unchecked((uint)Environment.TickCount - info.Time))
                : throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
        }
    }
}
