namespace Crownwood.Magic.Menus
{
	/// <summary>
	/// Specifies the animation type of the menu.
	/// </summary>
	public enum Animation
	{
		/// <summary>
		/// Uses the system default animation.
		/// </summary>
		System = 0x0010 << 16,

		/// <summary>
		/// Uses the fade effect animation.
		/// </summary>
		Blend = 0x0008 << 16,

		/// <summary>
		/// Uses the slide from left to right, or right to left, or center to edges animation.
		/// </summary>
		SlideCenter = 0x00040010,

		/// <summary>
		/// Uses the slide from left to right, or top to bottom animation.
		/// </summary>
		SlideHorVerPositive = 0x00040005,

		/// <summary>
		/// Uses the slide from right to left, or bottom to top animation.
		/// </summary>
		SlideHorVerNegative = 0x0004000a, 

		/// <summary>
		/// Uses the slide from left to right, or bottom to top animation.
		/// </summary>
		SlideHorPosVerNegative = 0x00040009,

		/// <summary>
		/// Uses the slide from right to left, or top to bottom animation.
		/// </summary>
		SlideHorNegVerPositive = 0x00040006
	}
}
