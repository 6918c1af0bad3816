namespace Crownwood.Magic.Docking
{
	/// <summary>
	/// Describes the available states for a docking panel.
	/// </summary>
	public enum State
	{
		/// <summary>
		/// In its own window.
		/// </summary>
		Floating,

		/// <summary>
		/// On the top side of the main client area.
		/// </summary>
		DockTop, 

		/// <summary>
		/// On the bottom side of the main client area.
		/// </summary>
		DockBottom, 

		/// <summary>
		/// On the left side of the main client area.
		/// </summary>
		DockLeft, 

		/// <summary>
		/// On the right side of the main client area.
		/// </summary>
		DockRight
	}
}
