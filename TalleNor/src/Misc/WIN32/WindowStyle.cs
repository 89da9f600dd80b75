using System;
using System.Windows;
using System.Windows.Interop;

namespace TalleNor.Misc.WIN32
{
    /// <summary>
    /// Class to work with Window styles using Win32 API calls
    /// </summary>
    public class WindowStyle
    {
        private const int WS_EX_TOOLWINDOW = 0x80;

        /// <summary>
        /// Helper function
        /// </summary>
        private static IntPtr SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
        {
            // The last error is cleared first because a zero return is also a valid previous
            // style, and only a nonzero error tells a real failure apart.
            int error = 0;
            IntPtr result = IntPtr.Zero;
            // Win32 SetWindowLong doesn't clear error on success
            kernel32.SetLastError(0);

            // IntPtr.Size is 4 in a 32-bit process, where only the 32-bit SetWindowLong entry is
            // used.
            if (IntPtr.Size == 4)
            {
                // use SetWindowLong
                Int32 tempResult = user32.IntSetWindowLong(hWnd, nIndex, IntPtrToInt32(dwNewLong));
                error = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
                result = new IntPtr(tempResult);
            }
            else
            {
                // use SetWindowLongPtr
                result = user32.IntSetWindowLongPtr(hWnd, nIndex, dwNewLong);
                error = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
            }

            // A zero result with no error means the old style value was zero, which is not treated
            // as a failure.
            if ((result == IntPtr.Zero) && (error != 0))
            {
                throw new System.ComponentModel.Win32Exception(error);
            }

            return result;
        }

        /// <summary>
        /// Unchecked so that a value beyond Int32 range keeps its low 32 bits instead of throwing.
        /// </summary>
        private static int IntPtrToInt32(IntPtr intPtr)
        {
            return unchecked((int)intPtr.ToInt64());
        }

        /// <summary>
        /// Brings a window back to the top of a z-ordered window stack
        /// </summary>
        /// <param name="WindowHandle">Window handle of the window to be brought to the front</param>
        /// <returns>Success or failure</returns>
        public static bool MakeTopmost(IntPtr WindowHandle)
        {
            try
            {
                return user32.BringWindowToTop(WindowHandle);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Brings a window back to the top of a z-ordered window stack
        /// </summary>
        /// <param name="w">The window to be brought to the top</param>
        /// <returns>Success or fialure</returns>
        public static bool MakeTopmost(Window w)
        {
            // The window handle is zero until the window has been shown, so call these overloads
            // after that point.
            WindowInteropHelper helper = new WindowInteropHelper(w);
            return MakeTopmost(helper.Handle);
        }

        /// <summary>
        /// Remove a window from the ALT-TAB list
        /// </summary>
        /// <param name="WindowHandle">Windows handle of the window to be removed</param>
        /// <returns>Success or failure</returns>
        public static bool RemoveWindowFromALTTAB(IntPtr WindowHandle)
        {
            try
            {
                // The existing extended style is read and OR-ed so that flags already set on the
                // window are kept.
                Int32 windowStyle = (Int32)user32.GetWindowLong(WindowHandle, WindowStyleExConstants.GWL_EXSTYLE);
                // WS_EX_TOOLWINDOW windows are left out of the ALT-TAB list.
                windowStyle |= WS_EX_TOOLWINDOW;
                SetWindowLong(WindowHandle, WindowStyleExConstants.GWL_EXSTYLE, (IntPtr)windowStyle);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Remove a window from the ALT-TAB list
        /// </summary>
        /// <param name="w">Window to be removed</param>
        /// <returns>Success or failure</returns>
        public static bool RemoveWindowFromALTTAB(Window w)
        {
            WindowInteropHelper helper = new WindowInteropHelper(w);
            return RemoveWindowFromALTTAB(helper.Handle);
        }

        /// <summary>
        /// Makes a window non-activating. 
        /// Non-activating windows won't get the focus when they are first shown, 
        /// but if you click them they will
        /// </summary>
        /// <param name="WindowHandle">Window handle to set as non-activating</param>
        /// <returns>Success or failure</returns>
        public static bool SetWindowToNotActive(IntPtr WindowHandle)
        {
            try
            {
                Int32 windowStyle = (Int32)user32.GetWindowLong(WindowHandle, WindowStyleExConstants.GWL_EXSTYLE);
                windowStyle |= WindowStyleExConstants.WS_EX_NOACTIVATE;
                SetWindowLong(WindowHandle, WindowStyleExConstants.GWL_EXSTYLE, (IntPtr)windowStyle);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Makes a window non-activating. 
        /// Non-activating windows won't get the focus when they are first shown, 
        /// but if you click them they will
        /// </summary>
        /// <param name="w">Window set as non-activating</param>
        /// <returns>Success or failure</returns>
        public static bool SetWindowToNotActive(Window w)
        {
            WindowInteropHelper helper = new WindowInteropHelper(w);
            return SetWindowToNotActive(helper.Handle);
        }

        /// <summary>
        /// Makes a window layered transparent. 
        /// Mouse clicks pass through the window directly onto the window behind
        /// </summary>
        /// <param name="WindowHandle">Window handle to set as layered transparent</param>
        /// <returns>Success or failure</returns>
        public static bool SetWindowToLayeredTransparent(IntPtr WindowHandle)
        {
            try
            {
                Int32 windowStyle = (Int32)user32.GetWindowLong(WindowHandle, WindowStyleExConstants.GWL_EXSTYLE);
                // Both flags are needed: WS_EX_TRANSPARENT lets mouse input fall through, and
                // WS_EX_LAYERED is set alongside it.
                windowStyle |= WindowStyleExConstants.WS_EX_LAYERED | WindowStyleExConstants.WS_EX_TRANSPARENT;
                SetWindowLong(WindowHandle, WindowStyleExConstants.GWL_EXSTYLE, (IntPtr)windowStyle);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Makes a window layered transparent. 
        /// Mouse clicks pass through the window directly onto the window behind
        /// </summary>
        /// <param name="w">Window set as layered transparent</param>
        /// <returns>Success or failure</returns>
        public static bool SetWindowToLayeredTransparent(Window w)
        {
            WindowInteropHelper helper = new WindowInteropHelper(w);
            return SetWindowToLayeredTransparent(helper.Handle);
        }
    }
}
