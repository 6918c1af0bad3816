namespace Crownwood.Magic.Common
{
	/// <summary>
	/// Specifies the edge of an object.
	/// </summary>
	public enum Edge
	{
		/// <summary>
		/// The top edge of the object.
		/// </summary>
		Top,

		/// <summary>
		/// The left edge of the object.
		/// </summary>
		Left,

		/// <summary>
		/// The bottom edge of the object.
		/// </summary>
		Bottom,

		/// <summary>
		/// The right edge of the object.
		/// </summary>
		Right,
		
		/// <summary>
		/// No edge.
		/// </summary>
		None }
}
