namespace Crownwood.Magic.Docking
{
	/// <summary>
	/// Lists all names for each of the properties that can be propogated.
	/// </summary>
	public enum PropogateName
	{
		/// <summary>
		/// Normal color to paint background.
		/// </summary>
		BackColor,

		/// <summary>
		/// Color for active elements.
		/// </summary>
		ActiveColor,

		/// <summary>
		/// Text color for active elements.
		/// </summary>
		ActiveTextColor,

		/// <summary>
		/// Text color for inactive elements.
		/// </summary>
		InactiveTextColor,

		/// <summary>
		/// Color for resize bars
		/// </summary>
		ResizeBarColor,

		/// <summary>
		/// Resize bar vector
		/// </summary>
		ResizeBarVector,

		/// <summary>
		/// Font to use for captions.
		/// </summary>
		CaptionFont,

		/// <summary>
		/// Font to use for tab control.
		/// </summary>
		TabControlFont,

		/// <summary>
		/// Permission to minimize and maximize panels/zones.
		/// </summary>
		ZoneMinMax,

		/// <summary>
		/// Border for tabs.
		/// </summary>
		PlainTabBorder
	}
}
