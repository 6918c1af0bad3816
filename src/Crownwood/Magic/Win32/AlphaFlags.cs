namespace Crownwood.Magic.Win32
{
	/// <summary>
	/// Defines how the alpha values of the source pixels in the 
	/// source rectangle are combined with the destination pixels in 
	/// the destination rectangle.
	/// </summary>
	public enum AlphaFlags : byte
	{
		/// <summary>
		/// Indicates that the destination and source bitmap are blended according
		/// to the constant alpha information in the API.
		/// </summary>
		AC_SRC_OVER = 0x00,

		/// <summary>
		/// Per-pixel alpha setting.
		/// </summary>
		AC_SRC_ALPHA = 0x01
	}
}
