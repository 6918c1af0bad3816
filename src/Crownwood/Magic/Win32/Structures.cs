/*
 * Plain Win32 structs whose field order matches the native layouts for P/Invoke calls.
 */
using System;

namespace Crownwood.Magic.Win32 
{
	public struct POINT
	{
		public int x;
		public int y;
	}

	public struct RECT
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	}
	
	public struct SIZE
	{
		public int cx;
		public int cy;
	}

	public struct TRACKMOUSEEVENTS
	{
		/// <summary>
		/// TrackMouseEvent requires cbSize set to this struct's size.
		/// </summary>
		public uint cbSize;
		public uint dwFlags;
		public IntPtr hWnd;
		public uint dwHoverTime;
	}
}
