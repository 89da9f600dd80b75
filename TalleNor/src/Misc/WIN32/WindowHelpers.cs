namespace TalleNor.Misc.WIN32
{
    public class WindowHelpers
    {
        /// <summary>
        /// Get the desktop window handle
        /// </summary>
        public static System.IntPtr DesktopWindowHandle
        {
            get
            {
                return WIN32.user32.GetDesktopWindow();
            }
       }

        /// <summary>
        /// Get the last user input 
        /// </summary>
        /// <returns>Number of milliseconds since the last user input</returns>
        public static uint GetLastInputTime()
        {
            uint nTimeIdle = 0;
            WIN32.WIN32Types.LASTINPUTINFO lastInputInfo = new WIN32.WIN32Types.LASTINPUTINFO();
            // GetLastInputInfo requires cbSize to be set to the struct size before the call.
            lastInputInfo.cbSize = System.Runtime.InteropServices.Marshal.SizeOf(lastInputInfo);
            lastInputInfo.dwTime = 0;

            int nEnvTicks = System.Environment.TickCount;

            if (WIN32.user32.GetLastInputInfo(ref lastInputInfo))
            {
                // Both tick values are 32-bit millisecond counters; the unsigned subtraction stays
                // correct across a wrap, e.g. 5 - 4294967291 gives 10.
                nTimeIdle = (uint)nEnvTicks - lastInputInfo.dwTime;
            }

            // Stays 0 when GetLastInputInfo fails, so a failure reads as "just active".
            return nTimeIdle;
        }

        /// <summary>
        /// Get the window handle under the current mouse position
        /// </summary>
        public static System.IntPtr GetWindowFromCurrentMousePosition()
        {
            WIN32.WIN32Types.POINT point = new WIN32.WIN32Types.POINT();
            WIN32.user32.GetCursorPos(out point);

            return WIN32.user32.WindowFromPoint(point);
        }

        /// <summary>
        /// Test if the mouse is over the desktop window
        /// </summary>
        public static bool IsMouseOverDesktop()
        {
            //Get the desktop window handle
            System.IntPtr desktopWindowHandle = DesktopWindowHandle;

            //Get the window handle under the current mouse position
            System.IntPtr currentWindowUnderMouseHandle = GetWindowFromCurrentMousePosition();

            //Get the window text of window
            int nLength = WIN32.user32.GetWindowTextLength(currentWindowUnderMouseHandle);
            // One extra character leaves room for the terminating null that GetWindowText writes.
            System.Text.StringBuilder sbWindowText = new System.Text.StringBuilder(nLength + 1);
            WIN32.user32.GetWindowText(currentWindowUnderMouseHandle, sbWindowText, sbWindowText.Capacity);
            string sWindowText = sbWindowText.ToString();

            //Check the window text against the window text of the desktop window
            if (sWindowText != "FolderView")
            {
                // The desktop icon list is identified by its window text, then by the parent and
                // grand-parent class names below.
                return false;
            }

            //Get the parent window handle
            System.IntPtr parentWindowUnderMouseHandle = WIN32.user32.GetParent(currentWindowUnderMouseHandle);
            if (parentWindowUnderMouseHandle == System.IntPtr.Zero)
            {
                return false;
            }

            //Get the class name of the parent window
            System.Text.StringBuilder Buff = new System.Text.StringBuilder(100);
            // GetClassName returns 0 on failure; the same buffer is reused for the grand-parent
            // check.
            if (WIN32.user32.GetClassName(parentWindowUnderMouseHandle, Buff, Buff.Capacity) == 0)
            {
                return false;
            }

            //Check the class name of the parent window
            if (Buff.ToString() != "SHELLDLL_DefView")
            {
                return false;
            }

            //Get the handle of the grand-parent window
            System.IntPtr grandParentWindowUnderMouseHandle = WIN32.user32.GetParent(parentWindowUnderMouseHandle);
            if (grandParentWindowUnderMouseHandle == System.IntPtr.Zero)
            {
                return false;
            }

            //Get the class name of the grand-parent window
            if (WIN32.user32.GetClassName(grandParentWindowUnderMouseHandle, Buff, Buff.Capacity) == 0)
            {
                return false;
            }

            //Check the class name of the grand-parent window
            if (Buff.ToString() != "Progman")
            {
                return false;
            }

            return true;
        }

        internal static WIN32.WIN32Types.WINDOWINFO GetWindowInfo(System.IntPtr handle)
        {
            WIN32.WIN32Types.WINDOWINFO info = new WIN32.WIN32Types.WINDOWINFO();
            // GetWindowInfo needs cbSize filled in; the return value is not checked, so a failed
            // call yields a mostly zeroed struct.
            info.cbSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(info);
            WIN32.user32.GetWindowInfo(handle, ref info);

            return info;
        }
    }
}
