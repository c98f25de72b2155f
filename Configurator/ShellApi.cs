/*
 * Declares P/Invoke bindings for Windows shell32 and shlwapi entry points, along with the structs
 * and enums passed to them. The only managed logic is PerformFileOperation. It asks GetPlatform
 * for the process width, copies the caller's FileOperationInfo into the matching native layout and
 * calls SHFileOperation. It then copies every field back so that values the shell wrote reach the
 * caller. The other externs are thin bindings, and native memory they return or read (id lists,
 * From/To buffers, COM pointers) stays with the caller. TruncateToShort keeps the low 16 bits of
 * an int.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace App.Dialogs
{
    public class ShellApi
    {
        #region method

        /// <summary>
        /// Both FileOperation overloads bind the same SHFileOperation export with Unicode
        /// marshalling and differ only in the struct layout they pass; PerformFileOperation chooses
        /// between them by pointer size.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "SHFileOperation", CharSet = CharSet.Unicode)]
        public extern static int FileOperation(ref FileOperationStructW fileOperation);
        [DllImport("shell32.dll", EntryPoint = "SHFileOperation", CharSet = CharSet.Unicode)]
        public extern static int FileOperation(ref FileOperationStructA fileOperation);

        /// <summary>
        /// Returns an HRESULT and hands back the shell allocator as a raw COM interface pointer,
        /// which nothing here wraps or releases.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "SHGetMalloc")]
        public static extern Int32 GetMalloc(out IntPtr malloc);

        /// <summary>
        /// folder takes a SpecialFolder value cast to Int32; the resulting id list comes back as a
        /// raw pointer into native memory that no managed code frees automatically.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "SHGetFolderLocation")]
        public static extern Int32 GetFolderLocation(IntPtr owner, Int32 folder, IntPtr token, UInt32 reserved, out IntPtr idList);

        /// <summary>
        /// The StringBuilder must already have enough capacity, because the marshaller gives native
        /// code a buffer sized from that capacity and copies the written text back after the call.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "SHGetPathFromIDList")]
        public static extern Int32 GetPathFromIdList(IntPtr idList, StringBuilder path);

        /// <summary>
        /// Same buffer rule as GetPathFromIdList; folder again takes a SpecialFolder value, and the
        /// Int32 is an HRESULT, zero on success.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "SHGetFolderPath")]
        public static extern Int32 GetFolderPath(IntPtr owner, Int32 folder, IntPtr token, UInt32 flags, StringBuilder path);
        
        /// <summary>
        /// The name is marshalled as a wide string regardless of the default charset; attributesIn
        /// selects which attribute bits the shell reports in attributesOut.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "SHParseDisplayName")]
        public static extern Int32 ParseDisplayName([MarshalAs(UnmanagedType.LPWStr)] string name, IntPtr bindContext, out IntPtr idList, UInt32 attributesIn, out UInt32 attributesOut);

        /// <summary>
        /// The desktop folder comes back as a raw COM interface pointer; the Int32 is an HRESULT.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "SHGetDesktopFolder")]
        public static extern Int32 GetDesktopFolder(out IntPtr desktopFolder);

        /// <summary>
        /// LPStruct marshals the Guid by reference, as a pointer to its 16 bytes; lastIdList is
        /// passed by ref so the shell can write the last item of idList into it.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "SHBindToParent")]
        public static extern int BindToParent(IntPtr idList, [MarshalAs(UnmanagedType.LPStruct)]Guid interfaceId, out IntPtr parent, ref IntPtr lastIdList);

        /// <summary>
        /// The out string is marshalled from a BSTR: the marshaller copies it into a managed string
        /// and frees the native BSTR, so the caller keeps no native memory from this call.
        /// </summary>
        [DllImport("shlwapi.dll", EntryPoint = "StrRetToBSTR")]
        public static extern int StrRetToBstr(ref StrRet strRet, IntPtr idList, [MarshalAs(UnmanagedType.BStr)] out string result);

        /// <summary>
        /// bufferSize tells the native side how many characters it may write, while the real buffer
        /// is sized from the StringBuilder capacity, so the call relies on bufferSize not exceeding
        /// that capacity.
        /// </summary>
        [DllImport("shlwapi.dll", EntryPoint = "StrRetToBuf")]
        public static extern int StrRetToBuf(ref StrRet strRet, IntPtr idList, StringBuilder buffer, uint bufferSize);

        /// <summary>
        /// The returned pointer is the chosen folder's id list, or zero when the dialog is
        /// cancelled, and it lives in native memory.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "SHBrowseForFolder")]
        public static extern IntPtr BrowseForFolder(ref BrowseInfo browseInfo);

        /// <summary>
        /// Every string here is marshalled as ANSI (LPStr), unlike ShellExecuteEx, whose
        /// ShellExecuteInfo carries wide strings; the returned IntPtr is a handle value, not a
        /// pointer to read.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "ShellExecute")]
        public static extern IntPtr ShellExecute(IntPtr hwnd, [MarshalAs(UnmanagedType.LPStr)] string operation, [MarshalAs(UnmanagedType.LPStr)] string file, [MarshalAs(UnmanagedType.LPStr)] string parameters, [MarshalAs(UnmanagedType.LPStr)] string directory, Int32 showCommand);

        /// <summary>
        /// The struct is passed by ref, so outputs the shell writes, such as InstApp, are visible
        /// in the caller's struct afterwards.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "ShellExecuteEx", CharSet = CharSet.Unicode)]
        public extern static int ShellExecuteEx(ref ShellExecuteInfo executeInfo);

        /// <summary>
        /// Releases the name-mapping handle a file operation can leave in NameMappings.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "SHFreeNameMappings")]
        public static extern Int32 FreeNameMappings(IntPtr nameMappings);

        /// <summary>
        /// Notifies the system of an event that an application has performed. An application should use this function if it
        /// performs an action that may affect the Shell.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "SHChangeNotify")]
        public static extern void ChangeNotify(uint eventId, uint flags, IntPtr item1, IntPtr item2);

        /// <summary>
        /// The AddToRecentDocs function adds a file name to the list of recently
        /// used documents or updates its position in the list. The Microsoft Windows Shell maintains the list
        /// and provides an easy way for the user to reopen a recently used document.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "SHAddToRecentDocs")]
        public static extern void AddToRecentDocs(uint flags, IntPtr item);

        /// <summary>
        /// The AddToRecentDocs function adds a file name to the list of recently
        /// used documents or updates its position in the list. The Microsoft Windows Shell maintains the list
        /// and provides an easy way for the user to reopen a recently used document.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "SHAddToRecentDocs")]
        public static extern void AddToRecentDocs(uint flags, [MarshalAs(UnmanagedType.LPWStr)] string item);

        /// <summary>
        /// modal is an Int32 used as a boolean; both string arguments are marshalled as wide
        /// strings.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "SHInvokePrinterCommand", CharSet = CharSet.Unicode)]
        public static extern Int32 InvokePrinterCommand(IntPtr hwnd, UInt32 action, [MarshalAs(UnmanagedType.LPWStr)] string printer, [MarshalAs(UnmanagedType.LPWStr)] string data, Int32 modal);

        /// <summary>
        /// Signature of the callback stored in BrowseInfo.Callback: the dialog's window handle, a
        /// message id, a message parameter and the CallbackData value.
        /// </summary>
        public delegate int BrowseCallback(IntPtr hwnd, uint uMsg, IntPtr lParam, IntPtr lpData);
        #endregion

        #region static method

        /// <summary>
        /// The return value is the native result code unchanged. An exception is thrown only for an
        /// unknown pointer size, and in that case no shell call is made.
        /// </summary>
        public static int PerformFileOperation(ref FileOperationInfo fileOperation)
        {
            PlatformKind platform = GetPlatform();
            int result = 0;

            switch (platform)
            {
                case PlatformKind.X86:
                    // 4-byte pointers use the Pack=2 layout; the copy-back after the call is what
                    // carries the shell's outputs, such as AnyOperationsAborted, to the caller.
                    FileOperationStructW fileOperationW = new FileOperationStructW(fileOperation);
                    result = FileOperation(ref fileOperationW);
                    fileOperation.CopyFrom(fileOperationW);
                    break;

                case PlatformKind.X64:
                    // 8-byte pointers use the Pack=8 layout, which is natural alignment for the
                    // 8-byte fields.
                    FileOperationStructA fileOperationA = new FileOperationStructA(fileOperation);
                    result = FileOperation(ref fileOperationA);
                    fileOperation.CopyFrom(fileOperationA);
                    break;

                default:
                    // Reached only when GetPlatform returns Unknown; the message text comes from
                    // the string pool.
                    throw new ArgumentException(PluginSupport.StringPool.ReadString(3271));
            }

            return result;
        }

        /// <summary>
        /// IntPtr.Size reflects how the process runs, not the OS, so a 32-bit process on 64-bit
        /// Windows still gets X86.
        /// </summary>
        private static PlatformKind GetPlatform()
        {
            switch (IntPtr.Size)
            {
                // if size of an IntPtr is 4, then its a 32 bit assembly
                case 4:
                    return PlatformKind.X86;
                // if size of an IntPtr is 8, then its a 64 bit assembly
                case 8:
                    return PlatformKind.X64;
                default:
                    // Any other size maps to Unknown, which makes PerformFileOperation throw.
                    return PlatformKind.Unknown;
            }
        }

        private enum PlatformKind
        {
            Unknown,
            X86,
            X64,
        }

        /// <summary>
        /// The mask leaves a value from 0 to 0xFFFF, and the cast reinterprets bit 15 as the sign.
        /// For example, 70000 (0x11170) becomes 4464 (0x1170), and 0xFFFF becomes -1.
        /// </summary>
        public static Int16 TruncateToShort(Int32 value)
        {
            value = value & 0xFFFF;

            return (Int16)value;
        }

        #endregion

        #region struct

        /// <summary>
        /// Managed carrier with the same fields as both native layouts; it has no StructLayout and
        /// is not passed to native code itself, only copied into and out of FileOperationStructW or
        /// FileOperationStructA.
        /// </summary>
        public struct FileOperationInfo
        {
            public IntPtr Hwnd;
            public uint Function;
            /// <summary>
            /// From and To are raw pointers to caller-allocated native buffers; only the pointer
            /// values are copied between structs, so the buffers must stay allocated until
            /// PerformFileOperation returns.
            /// </summary>
            public IntPtr From;
            public IntPtr To;
            /// <summary>
            /// Flags is 16 bits wide, so FileOperationFlags values above 0xFFFF do not fit: casting
            /// CombinedAll (0x70C50008) to UInt16 leaves 0x0008.
            /// </summary>
            public UInt16 Flags;
            public int AnyOperationsAborted;
            public IntPtr NameMappings;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string ProgressTitle;

            /// <summary>
            /// Both CopyFrom overloads and both struct constructors copy field by field, so a field
            /// added to one struct must be added to all four or its value is lost on the round
            /// trip.
            /// </summary>
            public void CopyFrom(FileOperationStructW source)
            {
                Hwnd = source.Hwnd;
                Function = source.Function;
                From = source.From;
                To = source.To;
                Flags = source.Flags;
                AnyOperationsAborted = source.AnyOperationsAborted;
                NameMappings = source.NameMappings;
                ProgressTitle = source.ProgressTitle;
            }

            public void CopyFrom(FileOperationStructA source)
            {
                Hwnd = source.Hwnd;
                Function = source.Function;
                From = source.From;
                To = source.To;
                Flags = source.Flags;
                AnyOperationsAborted = source.AnyOperationsAborted;
                NameMappings = source.NameMappings;
                ProgressTitle = source.ProgressTitle;
            }
        }

        /// <summary>
        /// With Pack=2 and 4-byte pointers the offsets are 0, 4, 8 and 12, then 16 for Flags and 18
        /// for AnyOperationsAborted, which gets no padding to 20. NameMappings follows at 22 and
        /// ProgressTitle at 26, 30 bytes in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 2)]
        public struct FileOperationStructW
        {
            public IntPtr Hwnd;
            public uint Function;
            public IntPtr From;
            public IntPtr To;
            public UInt16 Flags;
            public int AnyOperationsAborted;
            public IntPtr NameMappings;
            /// <summary>
            /// During the call ProgressTitle is passed as a pointer to a temporary wide-string
            /// copy, and a null string is passed as a null pointer.
            /// </summary>
            [MarshalAs(UnmanagedType.LPWStr)]
            public string ProgressTitle;
            public FileOperationStructW(FileOperationInfo source)
            {
                Hwnd = source.Hwnd;
                Function = source.Function;
                From = source.From;
                To = source.To;
                Flags = source.Flags;
                AnyOperationsAborted = source.AnyOperationsAborted;
                NameMappings = source.NameMappings;
                ProgressTitle = source.ProgressTitle;
            }
        }

        /// <summary>
        /// With Pack=8 and 8-byte pointers natural alignment applies: Hwnd 0, Function 8 followed
        /// by 4 padding bytes, From 16, To 24, Flags 32, AnyOperationsAborted 36, NameMappings 40
        /// and ProgressTitle 48, 56 bytes in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 8)]
        public struct FileOperationStructA
        {
            public IntPtr Hwnd;
            public uint Function;
            public IntPtr From;
            public IntPtr To;
            public UInt16 Flags;
            public int AnyOperationsAborted;
            public IntPtr NameMappings;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string ProgressTitle;
            public FileOperationStructA(FileOperationInfo source)
            {
                Hwnd = source.Hwnd;
                Function = source.Function;
                From = source.From;
                To = source.To;
                Flags = source.Flags;
                AnyOperationsAborted = source.AnyOperationsAborted;
                NameMappings = source.NameMappings;
                ProgressTitle = source.ProgressTitle;
            }
        }

        /// <summary>
        /// With no StructLayout given, the C# default sequential layout applies: two wide-string
        /// pointers, then the two integers.
        /// </summary>
        public struct TextColumnInfo
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            public string Title;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string Subtitle;
            public Int32 Width;
            public int Format;
        };

        /// <summary>
        /// The shell reads Size to identify the struct, so it holds the marshalled size of this
        /// struct; Mask selects which of the later fields are used or filled in.
        /// </summary>
        public struct ShellExecuteInfo
        {
            public uint Size;
            public uint Mask;
            public IntPtr Hwnd;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string Verb;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string File;
            [MarshalAs(UnmanagedType.LPWStr)] 
            public string Parameters;
            [MarshalAs(UnmanagedType.LPWStr)] 
            public string Directory;
            public int Show;
            public IntPtr InstApp;
            public IntPtr IdList;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string Class;
            public IntPtr KeyClass;
            public uint HotKey;
            public IntPtr Icon;
            public IntPtr Process;
        }

        /// <summary>
        /// The strings here are ANSI (LPStr), like the default charset of the BrowseForFolder
        /// import. Callback is marshalled as a native function pointer, so the delegate instance
        /// must stay referenced from managed code while the dialog can still call it, or the
        /// garbage collector may reclaim it.
        /// </summary>
        public struct BrowseInfo
        {
            public IntPtr Owner;
            public IntPtr RootIdList;
            [MarshalAs(UnmanagedType.LPStr)] 
            public string DisplayName;
            [MarshalAs(UnmanagedType.LPStr)] 
            public string Title;
            public uint Flags;
            [MarshalAs(UnmanagedType.FunctionPtr)] 
            public BrowseCallback Callback;
            /// <summary>
            /// Passed unchanged to every Callback invocation as lpData.
            /// </summary>
            public IntPtr CallbackData;
            public int ImageIndex;
        }

        public struct NotifyEntry
        {
            public uint EventFlags;
            public IntPtr Item;
        }

        /// <summary>
        /// Type, then the union in StrRetValue, which starts at the next pointer boundary (offset 4
        /// in a 32-bit process, 8 in a 64-bit one).
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct StrRet
        {
            public uint Type;
            public StrRetValue Value;
        }

        /// <summary>
        /// The fields overlap, so writing one overwrites the others. Only the one selected by Type
        /// holds a meaningful value, and Offset covers only the low 32 bits of the pointer-sized
        /// fields. InlineString is the 260-byte string that the shell may return in place.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public unsafe struct StrRetValue
        {
            [FieldOffset(0)]
            public IntPtr OleString;
            [FieldOffset(0)]
            public IntPtr StringPointer;
            [FieldOffset(0)]
            public UInt32 Offset;
            [FieldOffset(0)]
            public IntPtr Reference;
            /// <summary>
            /// A fixed buffer needs an unsafe context, which is why the struct is declared unsafe;
            /// its 260 bytes also set the size of the whole union.
            /// </summary>
            [FieldOffset(0)]
            public fixed byte InlineString[260];
        }

        #endregion

        #region enum

        /// <summary>
        /// Several names share a value (Bit31 and Bit31Alias, and the three Bit22 names), so
        /// ToString or Enum.GetName may return any one of them. DefaultCombined 0x177 is
        /// MultiDestFiles, ConfirmMouse, Silent, NoConfirmation, WantMappingHandle, AllowUndo and
        /// SimpleProgress together, leaving out RenameOnCollision (0x8).
        /// </summary>
        public enum FileOperationFlags : uint
        {
            MultiDestFiles = 0x000000001,
            ConfirmMouse = 0x000000002,
            Silent = 0x000000004,
            RenameOnCollision = 0x000000008,
            NoConfirmation = 0x000000010,
            WantMappingHandle = 0x000000020,
            AllowUndo = 0x000000040,
            SimpleProgress = 0x000000100,
            DefaultCombined = 0x000000177,
            NoConnectedElements = 0x000002000,
            Bit14 = 0x000004000,
            Bit15 = 0x000008000,
            Bit16 = 0x000010000,
            Bit17 = 0x000020000,
            Bit18 = 0x000040000,
            Bit19 = 0x000080000,
            /// <summary>
            /// 0xFC000 is Bit14 through Bit19 together: 0x4000 + 0x8000 + 0x10000 + 0x20000 +
            /// 0x40000 + 0x80000.
            /// </summary>
            CombinedLow = 0x0000FC000,
            Bit28 = 0x010000000,
            Bit29 = 0x020000000,
            Bit30 = 0x040000000,
            Bit31 = 0x080000000,
            Bit31Alias = 0x080000000,
            Bit24 = 0x001000000,
            Bit25 = 0x002000000,
            Bit26 = 0x004000000,
            Bit27 = 0x008000000,
            Bit20 = 0x000100000,
            Bit21 = 0x000200000,
            Bit22 = 0x000400000,
            Bit22Alias = 0x000400000,
            Bit22Second = 0x000400000,
            Bit23 = 0x000800000,
            /// <summary>
            /// 0x70C50008 is RenameOnCollision plus Bit16, Bit18, Bit22, Bit23, Bit28, Bit29 and
            /// Bit30.
            /// </summary>
            CombinedAll = 0x070C50008
        }

        public enum BrowseResultKind : int
        {
            Default,
            Current,
            Extended
        }

        /// <summary>
        /// Each member is a single bit from 0x20 to 0x800, so members combine with bitwise OR and
        /// need a cast to uint for BrowseInfo.Flags.
        /// </summary>
        public enum BrowseOptions
        {
            Option32 = 0x0020,
            Option64 = 0x0040,
            Option128 = 0x0080,
            Option256 = 0x0100,
            Option512 = 0x0200,
            Option1024 = 0x0400,
            Option2048 = 0x0800
        }

        /// <summary>
        /// Members take the implicit values 0 to 7 in declaration order.
        /// </summary>
        public enum IconListSize : int
        {
            Large,
            Small,
            ExtraLarge,
            SysSmall,
            Jumbo,
            Reserved5,
            Reserved6,
            Reserved7
        }

        /// <summary>
        /// Flag1 takes the implicit value 1 after None at 0; the other members are explicit single
        /// bits.
        /// </summary>
        public enum FolderItemFlags : int
        {
            None, Flag1, Flag4096 = 0x00001000,
            Flag16384 = 0x0004000, Flag32768 = 0x0008000
        }

        /// <summary>
        /// These masks split an HRESULT. For 0x80070002, SeverityBit is set, which marks a failure.
        /// FacilityMask leaves 0x80070000, which still includes the severity bit, and CodeMask
        /// leaves 0x0002.
        /// </summary>
        public enum HResultMask : uint
        {
            SeverityBit = 0x80000000,  FacilityBit = 0x10000000,
            FacilityMask = 0xFFFF0000, CodeMask = 0x0000FFFF
        }

        public enum DisplayMode : int
        {
            Normal = 0, Alternate = 1
        }

        /// <summary>
        /// The values are the folder numbers passed, after a cast to Int32, to GetFolderPath and
        /// GetFolderLocation; declaration order does not follow numeric order, which has no effect
        /// on lookups by value.
        /// </summary>
        public enum SpecialFolder : int
        {
            FlagLike32768 = 0x00008000,
            AdminTools = 48,
            AltStartup = 29,
            CommonStartup = 26,
            RecycleBin = 10,
            Connections = 59,
            CommonAdminTools = 47,
            LocalAppData = 30,
            Cookies = 35,
            CommonPrograms = 25,
            CommonTemplates = 46,
            CommonAltStartup = 31,
            CommonMusic = 53,
            CommonPictures = 54,
            Templates = 23,
            Fonts = 22,
            CommonStartMenu = 24,
            ProgramFilesCommon = 45,
            CommonVideo = 55,
            Controls = 3,
            InternetCache = 33,
            Desktop = 0,
            PrintHood = 16,
            MyComputer = 17,
            Favorites = 6,
            CommonAppData = 20,
            History = 34,
            Internet = 1,
            CommonFavorites = 32,
            AppData = 28,
            MyMusic = 12,
            MyVideo = 13,
            MyPictures = 39,
            DesktopDirectory = 14,
            Drives = 19,
            Network = 18,
            MyDocumentsAlias = 5,
            Printers = 4,
            CommonDesktopDirectory = 27,
            SystemX86 = 40,
            CdBurnArea = 62,
            ProgramFiles = 38,
            ProgramFilesX86 = 43,
            Programs = 2,
            Recent = 8,
            SendTo = 9,
            StartMenu = 11,
            Startup = 7,
            SystemDirectory = 37,
            Windows = 21,
            Profile = 36,
        }

        #endregion
    }
}
