// Stands in for the Win32 HWND window handle type used by the user32 clipboard API, which Mono lacks.
using System;

namespace Windows
{
    /// <summary>
    /// A window handle. Converts freely to and from IntPtr, so it compares with Message.WParam/LParam.
    /// </summary>
    public struct HWnd
    {
        readonly IntPtr handle;

        public HWnd(IntPtr handle)
        {
            this.handle = handle;
        }

        public static implicit operator HWnd(IntPtr handle)
        {
            return new HWnd(handle);
        }

        public static implicit operator IntPtr(HWnd hWnd)
        {
            return hWnd.handle;
        }
    }
}
