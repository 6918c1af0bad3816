namespace Crownwood.Magic.Docking
{
	/// <summary>
	/// Receives notification of display context for popup menu.
	/// </summary>
	public delegate void ContextHandler(System.Drawing.Point screenPos);
}
