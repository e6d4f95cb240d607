using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace RainUtils
{
    /// <summary>
    /// Win32 窗口操作（user32）。
    /// </summary>
    public static class WndUtils
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct Rect
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct Point
        {
            public int X;
            public int Y;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MONITORINFO
        {
            public int cbSize;
            public Rect rcMonitor;
            public Rect rcWork;
            public uint dwFlags;
        }

        [Flags]
        public enum SWP : uint
        {
            NOSIZE = 0x0001,
            NOZORDER = 0x0004,
            NOACTIVATE = 0x0010,
        }

        private const int LOGPIXELSX = 88;
        private const int LOGPIXELSY = 90;
        private const int DESKTOPHORZRES = 118;
        private const int DESKTOPVERTRES = 117;
        private const int HORZRES = 8;
        private const int VERTRES = 10;

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
        [DllImport("user32.dll")]
        private static extern bool IsIconic(IntPtr hWnd);
        [DllImport("user32.dll")]
        private static extern bool GetClientRect(IntPtr hWnd, out Rect lpRect);
        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, out Rect lpRect);
        [DllImport("user32.dll")]
        private static extern bool ClientToScreen(IntPtr hWnd, ref Point lpPoint);
        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hWnd);
        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
        [DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(IntPtr hdc, int nIndex);
        [DllImport("user32.dll", EntryPoint = "GetWindowLongPtr")]
        private static extern IntPtr GetWindowLongPtr64(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        private static extern IntPtr GetWindowLong32(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
        private static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, int nIndex, IntPtr dwNewLong);
        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        private static extern IntPtr SetWindowLong32(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);
        [DllImport("user32.dll")]
        public static extern int MapWindowPoints(IntPtr hWndFrom, IntPtr hWndTo, ref Point lpPoints, int cPoints);
        [DllImport("user32.dll")]
        public static extern void SwitchToThisWindow(IntPtr hWnd, bool fAltTab);

        public static bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, SWP flags)
        {
            return SetWindowPos(hWnd, hWndInsertAfter, X, Y, cx, cy, (uint)flags);
        }

        public static IntPtr GetWindowLongPtr(IntPtr hWnd, int nIndex)
        {
            return IntPtr.Size == 8 ? GetWindowLongPtr64(hWnd, nIndex) : GetWindowLong32(hWnd, nIndex);
        }

        public static IntPtr SetWindowLongPtr(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
        {
            return IntPtr.Size == 8 ? SetWindowLongPtr64(hWnd, nIndex, dwNewLong) : SetWindowLong32(hWnd, nIndex, dwNewLong);
        }

        /// <summary>
        /// 前台窗口的句柄。
        /// </summary>
        public static int GetCurrentHWND()
        {
            return GetForegroundWindow().ToInt32();
        }

        /// <summary>
        /// 还原（若已最小化）并激活窗口。
        /// </summary>
        public static void Activate(int hwnd)
        {
            IntPtr h = new IntPtr(hwnd);
            if (IsIconic(h))
            {
                ShowWindow(h, 9);
            }
            SetForegroundWindow(h);
        }

        public static bool GetClientRectSafe(IntPtr hWnd, ref Rect rect)
        {
            try
            {
                return GetClientRect(hWnd, out rect);
            }
            catch
            {
                return false;
            }
        }

        public static bool GetWindowRectSafe(IntPtr hWnd, ref Rect rect)
        {
            try
            {
                return GetWindowRect(hWnd, out rect);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 窗口客户区在屏幕上的位置（设备像素）。读不到时返回 false，bounds 不变。
        /// left 与 top 是调用者估计的位置，只在客户区原点读不到时使用。
        /// </summary>
        public static bool GetWndClientBounds(IntPtr hWnd, int left, int top, ref Rectangle bounds)
        {
            Rect rect = new Rect();
            if (!GetClientRectSafe(hWnd, ref rect) || rect.Right <= rect.Left || rect.Bottom <= rect.Top)
            {
                return false;
            }
            Point origin = new Point { X = 0, Y = 0 };
            try
            {
                if (!ClientToScreen(hWnd, ref origin))
                {
                    origin = new Point { X = left, Y = top };
                }
            }
            catch
            {
                origin = new Point { X = left, Y = top };
            }
            bounds = new Rectangle(origin.X, origin.Y, rect.Right - rect.Left, rect.Bottom - rect.Top);
            return true;
        }

        /// <summary>
        /// 窗口所在显示器的范围。
        /// </summary>
        public static Rectangle GetScreenBounds(IntPtr hWnd)
        {
            return System.Windows.Forms.Screen.FromHandle(hWnd).Bounds;
        }

        /// <summary>
        /// 水平 DPI 缩放比例（逻辑 DPI / 96）。
        /// </summary>
        public static double GetWidthScale(int hwnd)
        {
            return GetDeviceCap(hwnd, LOGPIXELSX) / 96.0;
        }

        public static double GetHeightScale(int hwnd)
        {
            return GetDeviceCap(hwnd, LOGPIXELSY) / 96.0;
        }

        /// <summary>
        /// 实际的水平缩放比例（物理分辨率 / 逻辑分辨率），适用于未声明 DPI 感知的进程。
        /// </summary>
        public static double GetWidthScale_Real(int hwnd)
        {
            return (double)GetDeviceCap(hwnd, DESKTOPHORZRES) / GetDeviceCap(hwnd, HORZRES);
        }

        public static double GetHeightScale_Real(int hwnd)
        {
            return (double)GetDeviceCap(hwnd, DESKTOPVERTRES) / GetDeviceCap(hwnd, VERTRES);
        }

        /// <summary>
        /// Without the Win32 GDI (under Mono) the screen counts as unscaled: every capability
        /// asked here reads as 96, the logical dpi, so each scale above is 1.
        /// </summary>
        private static int GetDeviceCap(int hwnd, int index)
        {
            IntPtr h = new IntPtr(hwnd);
            IntPtr hdc;
            try
            {
                hdc = GetDC(h);
            }
            catch (TypeLoadException)
            {
                return 96;
            }
            try
            {
                return GetDeviceCaps(hdc, index);
            }
            finally
            {
                ReleaseDC(h, hdc);
            }
        }
    }
}
