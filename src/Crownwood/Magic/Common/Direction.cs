namespace Crownwood.Magic.Common
{
	/// <summary>
	/// Specifies the orientation of some object.
	/// </summary>
	public enum Direction
	{
		/// <summary>
		/// The object should be oriented in a vertical direction.
		/// </summary>
		Vertical,

		/// <summary>
		/// The object should be oriented in a horizontal direction.
		/// </summary>
		Horizontal
	}
}
