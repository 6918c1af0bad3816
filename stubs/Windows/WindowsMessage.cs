// Stands in for the Win32 clipboard window-message constants (winuser.h), which Mono lacks.
namespace Windows
{
    public enum WindowsMessage
    {
        WM_DRAWCLIPBOARD = 0x0308,
        WM_CHANGECBCHAIN = 0x030D,
        WM_CLIPBOARDUPDATE = 0x031D,
    }
}
