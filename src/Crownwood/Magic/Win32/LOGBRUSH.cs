using System.Drawing;

namespace Crownwood.Magic.Win32
{
	/// <summary>
	/// The LOGBRUSH structure defines the style, color, and pattern of a physical brush.
	/// </summary>
	public struct LOGBRUSH 
	{ 
		/// <summary>
		/// Brush style.  
		/// </summary>
		public uint lbStyle;
 		/// <summary>
		/// COLORREF structure that specifies the color of the brush. 
		/// </summary>
		public uint lbColor;
		/// <summary>
		/// Depends on the value of lbStyle.
		/// </summary>
		public uint lbHatch;
	} 
}
