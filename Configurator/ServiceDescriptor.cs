using System;
using System.Runtime.InteropServices;

namespace App.Dialogs
{
    /// <summary>
    /// A shell file operation: Standard copies each of Sources to the Target at the same position,
    /// High deletes Sources (to the recycle bin).
    /// </summary>
    public class ServiceDescriptor
    {
        private const uint FO_COPY = 2;
        private const uint FO_DELETE = 3;

        public enum AccessLevel
        {
            Standard,
            High
        }

        public string[] Sources { get; set; }
        public string[] Targets { get; set; }
        public IntPtr Handle { get; set; }
        public AccessLevel Access { get; set; }

        /// <summary>
        /// Runs the operation; true when the shell did all of it.
        /// </summary>
        public bool TryPerform()
        {
            bool copy = Access == AccessLevel.Standard;
            IntPtr from = PathList(Sources);
            IntPtr to = copy ? PathList(Targets) : IntPtr.Zero;
            try
            {
                var operation = new ShellApi.FileOperationInfo
                {
                    Hwnd = Handle,
                    Function = copy ? FO_COPY : FO_DELETE,
                    From = from,
                    To = to,
                    Flags = (ushort)(ShellApi.FileOperationFlags.AllowUndo | (copy ? ShellApi.FileOperationFlags.MultiDestFiles : 0))
                };
                return ShellApi.PerformFileOperation(ref operation) == 0 && operation.AnyOperationsAborted == 0;
            }
            finally
            {
                Marshal.FreeHGlobal(from);
                if (to != IntPtr.Zero)
                    Marshal.FreeHGlobal(to);
            }
        }

        // The shell's path list: the paths separated by one null character, ended by two.
        private static IntPtr PathList(string[] paths)
        {
            return Marshal.StringToHGlobalUni(string.Join("\0", paths) + "\0\0");
        }
    }
}
