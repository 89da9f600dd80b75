/*
 * Declares SHGetFileInfo, which fills the caller's SHFILEINFO; cbSizeFileInfo must carry that
 * structure's size.
 */
using System;
using System.Runtime.InteropServices;

namespace TalleNor.Misc.WIN32
{
    internal class shell32
    {

        [DllImport("shell32.dll", EntryPoint = "SHGetFileInfo")]
        internal static extern IntPtr SHGetFileInfo(
        string pszPath,
        uint dwFileAttributes,
        ref WIN32Types.SHFILEINFO psfi,
        uint cbSizeFileInfo,
        uint uFlags);

    }
}
