// Stand-in for the Win32 declarations (System.Drawing.Win32.Api) that the module-logo extractor
// calls: kernel32, user32 and gdi32 of Windows. Where those libraries are absent (Mono on Linux)
// the calls throw, and the extractor's callers fall back to no logo.
using System.Runtime.InteropServices;

namespace System.Drawing.Win32
{
    public static class Api
    {
        public enum DeviceCap
        {
            NUMCOLORS = 24,
        }

        public enum DibColorTableType : uint
        {
            DIB_RGB_COLORS = 0,
            DIB_PAL_COLORS = 1,
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr LoadLibraryEx(string fileName, IntPtr file, uint flags);

        [DllImport("kernel32.dll")]
        public static extern bool FreeLibrary(IntPtr module);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr LoadBitmap(IntPtr instance, string bitmapName);

        [DllImport("user32.dll")]
        public static extern IntPtr GetDC(IntPtr window);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr window, IntPtr dc);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleDC(IntPtr dc);

        [DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps(IntPtr dc, DeviceCap index);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr dc, int width, int height);

        [DllImport("gdi32.dll")]
        public static extern int SetDIBits(IntPtr dc, IntPtr bitmap, uint start, uint lines, ref byte bits, byte[] bitmapInfo, DibColorTableType usage);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr gdiObject);
    }
}
