namespace Crownwood.Magic.Menus
{
	/// <summary>
	/// Represents the method that will handle events on commands.
	/// </summary>
	public delegate void CommandHandler(MenuCommand item);
}
