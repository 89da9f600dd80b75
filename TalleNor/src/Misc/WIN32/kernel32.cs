/*
 * Declares the kernel32 functions used here: GetModuleHandle records its error for
 * Marshal.GetLastWin32Error, and SetLastError lets callers clear the error code beforehand.
 */
using System;
using System.Runtime.InteropServices;

namespace TalleNor.Misc.WIN32
{
    /// <summary>
    /// Entry point calls to the kernel32.dll
    /// </summary>
    internal class kernel32
    {
        [DllImport("kernel32.dll", EntryPoint = "GetModuleHandle", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern IntPtr GetModuleHandle(string lpModuleName);

        [DllImport("kernel32.dll", EntryPoint = "SetLastError")]
        internal static extern void SetLastError(int dwErrorCode);
    }
}
