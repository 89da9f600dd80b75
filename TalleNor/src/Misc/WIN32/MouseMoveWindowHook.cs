/*
 * Reports global mouse movement through a Windows low-level mouse hook. Moves go either to the
 * static MouseMove event or to callbacks that each have their own screen rectangle. Start installs
 * the hook and Stop removes it. In between, the system calls HookCallback for each mouse event,
 * and HookCallback passes the cursor point to each handler whose rectangle test it passes. The
 * rectangle set by LimitDetect filters only MouseMove subscribers, while each registered callback
 * is filtered only by its own rectangle. The callback dictionary is read by the hook and changed
 * by add and remove calls, so both sides lock it.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Collections.Generic;

namespace TalleNor.Misc.WIN32
{
    public class MouseMoveWindowHook
    {
        private const int WH_MOUSE_LL = 14;

        public delegate void MouseMoveHandler(int x, int y);

        public static event MouseMoveHandler MouseMove;

        /// <summary>
        /// Kept in a static field so the delegate handed to native code stays reachable and is not
        /// garbage collected while the hook is installed.
        /// </summary>
        private static user32.LowLevelMouseProc _proc = HookCallback;

        private static IntPtr _hookID = IntPtr.Zero;

        private struct _Rect
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;

            public _Rect(int left, int top, int right, int bottom)
            {
                Left = left;
                Top = top;
                Right = right;
                Bottom = bottom;
            }
        }

        private static _Rect _rect = new _Rect(0, 0, 0, 0);

        private static bool _bLimitDetect = false;

        private static Dictionary<MouseMoveHandler, _Rect> LimitedDetectCallbacks= new Dictionary<MouseMoveHandler, _Rect>();
        /// <summary>
        /// Cached emptiness of the dictionary, read by the hook without taking the lock so ordinary
        /// moves skip locking when there are no limited callbacks; it is changed only under the
        /// lock.
        /// </summary>
        private static bool LimitedDetectCallbacksEmpty = true;

        /// <summary>
        /// Installs the hook for all desktop threads (thread id 0) with the main module's handle
        /// and returns the hook handle, which SetWindowsHookEx makes IntPtr.Zero on failure.
        /// </summary>
        private static IntPtr SetHook(user32.LowLevelMouseProc proc)
        {
            using (Process curProcess = Process.GetCurrentProcess())
            using (ProcessModule curModule = curProcess.MainModule)
            {
                return user32.SetWindowsHookEx(WH_MOUSE_LL, proc, kernel32.GetModuleHandle(curModule.ModuleName), 0);
            }
        }


        /// <summary>
        /// Called by the system for each mouse event on the thread that called Start, so that
        /// thread needs a running message loop.
        /// </summary>
        private static IntPtr HookCallback(int nCode, IntPtr wParam, IntPtr lParam)
        {
            try
            {
                if (MouseMove != null || !LimitedDetectCallbacksEmpty)
                {
                    // A negative nCode means the event must be passed on untouched; only
                    // WM_MOUSEMOVE is handled, so clicks and wheel events go straight on.
                    if (nCode >= 0 && WIN32Constants.WM_MOUSEMOVE == (int)wParam)
                    {
                        // The point in this structure is in screen coordinates, which is what
                        // every rectangle is compared against.
                        WIN32Types.MSLLHOOKSTRUCT hookStruct = (WIN32Types.MSLLHOOKSTRUCT)Marshal.PtrToStructure(lParam, typeof(WIN32Types.MSLLHOOKSTRUCT));

                        if (MouseMove != null)
                        {
                            if (_bLimitDetect)
                            {
                                // Bounds are exclusive: with the rectangle (0,0,100,100), points
                                // with x=0 or x=100 are not reported, while (50,99) is.
                                if (_rect.Left < hookStruct.pt.x && hookStruct.pt.x < _rect.Right && _rect.Top < hookStruct.pt.y && hookStruct.pt.y < _rect.Bottom)
                                {
                                    MouseMove(hookStruct.pt.x, hookStruct.pt.y);
                                }
                            }
                            else
                            {
                                MouseMove(hookStruct.pt.x, hookStruct.pt.y);
                            }
                        }
                        if (!LimitedDetectCallbacksEmpty)
                        {
                            lock (LimitedDetectCallbacks)
                            {
                                foreach (KeyValuePair<MouseMoveHandler, _Rect> kvp in LimitedDetectCallbacks)
                                {
                                    if (kvp.Value.Left < hookStruct.pt.x &&
                                        hookStruct.pt.x < kvp.Value.Right &&
                                        kvp.Value.Top < hookStruct.pt.y &&
                                        hookStruct.pt.y < kvp.Value.Bottom)
                                    {
                                        kvp.Key(hookStruct.pt.x, hookStruct.pt.y);
                                    }


                                }
                            }
                        }

                    }

                }
            }
            catch
            { }
            // Handler exceptions are swallowed above so that every event still reaches the next
            // hook in the chain.
            return user32.CallNextHookEx(_hookID, nCode, wParam, lParam);
        }

        public static void Start()
        {
            _hookID = SetHook(_proc);
        }

        public static void Stop()
        {
            user32.UnhookWindowsHookEx(_hookID);
        }

        public static void LimitDetect(int Left, int Top, int Right, int Bottom)
        {
            _rect = new _Rect(Left, Top, Right, Bottom);
            _bLimitDetect = true;
        }

        /// <summary>
        /// A callback that is already present keeps its first rectangle; adding it again with other
        /// bounds does nothing.
        /// </summary>
        public static void AddLimitDetectCallback(int left, int top, int right, int bottom, MouseMoveHandler callback)
        {
            lock (LimitedDetectCallbacks)
            {
                if (!LimitedDetectCallbacks.ContainsKey(callback))
                {
                    LimitedDetectCallbacks.Add(callback, new _Rect(left, top, right, bottom));
                    LimitedDetectCallbacksEmpty = false;
                }
            }
        }
        public static void RemoveLimitDetectCallback(MouseMoveHandler callback)
        {
            lock (LimitedDetectCallbacks)
            {
                if (LimitedDetectCallbacks.ContainsKey(callback))
                {
                    LimitedDetectCallbacks.Remove(callback);
                }
                LimitedDetectCallbacksEmpty = LimitedDetectCallbacks.Count < 1;
            }
        }

        public static void GetCursorPosition(out int X, out int Y)
        {
            WIN32Types.POINT point;
            user32.GetCursorPos(out point);

            X = point.x;
            Y = point.y;
        }

        public static void GetCursorPosition(Visual relativeTo, out int X, out int Y)
        {
            WIN32Types.POINT point = new WIN32Types.POINT();
            user32.GetCursorPos(out point);

            // Window which owns the visual
            HwndSource source = (HwndSource)PresentationSource.FromVisual(relativeTo);
            // relativeTo must be shown in a window, since PresentationSource.FromVisual gives null
            // otherwise; the screen point becomes a point in that window's client area.
            user32.ScreenToClient(source.Handle, ref point);

            GeneralTransform transform = relativeTo.TransformToAncestor(source.RootVisual);
            Point offset = transform.Transform(new Point(0, 0));

            // Subtracting the visual's offset within the root makes the point relative to the
            // visual: client point (300,200) with the visual at (100,50) gives (200,150).
            X = (int)(point.x - offset.X);
            Y = (int)(point.y - offset.Y);
        }
    }
}
