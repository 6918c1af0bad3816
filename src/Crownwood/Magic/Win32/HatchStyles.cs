namespace Crownwood.Magic.Win32
{
	/// <summary>
	/// Hatch styles.
	/// </summary>
	public enum HatchStyles
	{
		/// <summary>
		/// Horizontal hatch.
		/// </summary>
		HS_HORIZONTAL,
		/// <summary>
		/// Vertical hatch.
		/// </summary>
		HS_VERTICAL,
		/// <summary>
		/// Forward diagonal hatch.
		/// </summary>
		HS_FDIAGONAL,
		/// <summary>
		/// Backward diagonal hatch.
		/// </summary>
		HS_BDIAGONAL,
		/// <summary>
		/// Cross hatch.
		/// </summary>
		HS_CROSS,
		/// <summary>
		/// Diagonal cross hatch.
		/// </summary>
		HS_DIAGCROSS
	}
}
