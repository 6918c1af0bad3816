/*
 * Win32 flag and value sets for PeekMessage, SystemParametersInfo, SetWindowPos, TrackMouseEvent
 * and UpdateLayeredWindow, typed to match what those calls expect.
 */
namespace Crownwood.Magic.Win32 
{
	public enum PeekMessageFlags : int 
	{
		PM_NOREMOVE	= 0x000,
		PM_REMOVE	= 0x001,
		PM_NOYIELD	= 0x002
	}

	public enum SPIWinINIFlags : int 
	{
		SPIF_UPDATEINIFILE		= 0x0001,
	    SPIF_SENDWININICHANGE	= 0x0002,
		SPIF_SENDCHANGE			= 0x0002
	}

	public enum SetWindowPosZ : int 
	{
		HWND_TOP = 0,
		HWND_BOTTOM = 1,
		HWND_TOPMOST = -1,
		HWND_NOTOPMOST = -2
	}

	public enum TrackerEventFlags : uint
	{
		TME_HOVER      = 0x00000001,
		TME_LEAVE      = 0x00000002,
		TME_QUERY      = 0x40000000,
		/// <summary>
		/// TME_CANCEL needs the uint base, since 0x80000000 exceeds int range.
		/// </summary>
		TME_CANCEL     = 0x80000000
	}

	public enum UpdateLayeredWindowsFlags : int
	{
		ULW_COLORKEY = 0x00000001,
		ULW_ALPHA    = 0x00000002,
		ULW_OPAQUE   = 0x00000004
	}
}
