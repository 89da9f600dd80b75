/*
 * Declares the user32 entry points the program calls: a low-level mouse hook and its chain, the
 * cursor position and the window under a point, window text, class, info and styles, and bringing
 * a window forward. The structures come from WIN32Types, and the marshaler fills out and ref
 * arguments in place. Where SetLastError is set, calling Marshal.GetLastWin32Error right after a
 * failed call gives the reason.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace TalleNor.Misc.WIN32
{
    /// <summary>
    /// Entry point calls to the user32.dll
    /// </summary>
    internal class user32
    {
        /// <summary>
        /// Callback of a WH_MOUSE_LL hook; lParam points to an MSLLHOOKSTRUCT.
        /// </summary>
        internal delegate IntPtr LowLevelMouseProc(int nCode, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Returns IntPtr.Zero on failure. The caller must keep the LowLevelMouseProc delegate
        /// referenced until UnhookWindowsHookEx, because the native thunk the marshaler made for it
        /// stops working once the delegate is collected.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowsHookEx", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern IntPtr SetWindowsHookEx(int idHook, LowLevelMouseProc lpfn, IntPtr hMod, uint dwThreadId);

        /// <summary>
        /// Takes the handle that SetWindowsHookEx returned; after this the callback is no longer
        /// called.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "UnhookWindowsHookEx", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool UnhookWindowsHookEx(IntPtr hhk);

        /// <summary>
        /// A hook callback returns this call's value so the event goes on to later hooks and to its
        /// target; when nCode is below zero it must do so without handling the event.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "CallNextHookEx")]
        internal static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Fills the point in screen coordinates; ScreenToClient then turns it into one window's
        /// client coordinates.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetCursorPos")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool GetCursorPos(out WIN32Types.POINT lpPoint);

        /// <summary>
        /// The point is rewritten in place through ref.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "ScreenToClient")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool ScreenToClient(IntPtr hWnd, ref WIN32Types.POINT lpPoint);

        [DllImport("user32.dll", EntryPoint = "GetDesktopWindow")]
        internal static extern IntPtr GetDesktopWindow();

        /// <summary>
        /// cbSize must be set first. dwTime is a 32-bit millisecond tick count, so idle time is the
        /// unsigned difference from the current tick count, which stays right across its wrap.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetLastInputInfo")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool GetLastInputInfo(ref WIN32Types.LASTINPUTINFO plii);

        /// <summary>
        /// The point is passed by value, in screen coordinates, as GetCursorPos gives it.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "WindowFromPoint")]
        internal static extern IntPtr WindowFromPoint(WIN32Types.POINT Point);

        /// <summary>
        /// Its result plus one is the capacity to give the StringBuilder and nMaxCount of
        /// GetWindowText.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowTextLength", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern int GetWindowTextLength(IntPtr hWnd);

        /// <summary>
        /// nMaxCount counts the terminating null, so the buffer needs one character more than the
        /// text.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowText", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        [DllImport("user32.dll", EntryPoint = "GetParent", SetLastError = true)]
        internal static extern IntPtr GetParent(IntPtr hWnd);

        /// <summary>
        /// Returns the number of characters copied, or zero on failure.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetClassName", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

        [DllImport("user32.dll", EntryPoint = "GetWindowInfo", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool GetWindowInfo(IntPtr hwnd, ref WIN32Types.WINDOWINFO pwi);

        /// <summary>
        /// With GWL_EXSTYLE the result holds the WS_EX_ flags, which are tested or added with
        /// bitwise operators before a SetWindowLong call.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowLong", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", EntryPoint = "BringWindowToTop", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool BringWindowToTop(IntPtr hWnd);

        /// <summary>
        /// SetLastError lets the caller read Marshal.GetLastWin32Error after the call, since a zero
        /// return is also a valid previous value.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLong", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern Int32 IntSetWindowLong(IntPtr hWnd, int nIndex, Int32 dwNewLong);

        /// <summary>
        /// The 64-bit form of IntSetWindowLong, exported by 64-bit user32 only.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern IntPtr IntSetWindowLongPtr(IntPtr hWnd, int nIndex, IntPtr dwNewLong);
    }
}
