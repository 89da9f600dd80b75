using System;
using System.Runtime.InteropServices;

namespace TalleNor.Misc.WIN32
{
    /// <summary>
    /// Structures passed to and filled by the Win32 calls
    /// </summary>
    internal class WIN32Types
    {
        /// <summary>
        /// A point in screen or client coordinates.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct POINT
        {
            public int x;
            public int y;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        /// <summary>
        /// What a low-level mouse hook receives through lParam; pt is in screen coordinates.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct MSLLHOOKSTRUCT
        {
            public POINT pt;
            public uint mouseData;
            public uint flags;
            public uint time;
            public IntPtr dwExtraInfo;
        }

        /// <summary>
        /// cbSize must hold the structure size before the call; dwTime is the tick count of the
        /// last input.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct LASTINPUTINFO
        {
            public int cbSize;
            public uint dwTime;
        }

        /// <summary>
        /// cbSize must hold the structure size before the call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct WINDOWINFO
        {
            public uint cbSize;
            public RECT rcWindow;
            public RECT rcClient;
            public uint dwStyle;
            public uint dwExStyle;
            public uint dwWindowStatus;
            public uint cxWindowBorders;
            public uint cyWindowBorders;
            public ushort atomWindowType;
            public ushort wCreatorVersion;
        }

        /// <summary>
        /// Ansi layout, to match the SHGetFileInfo import.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        internal struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }
    }
}
