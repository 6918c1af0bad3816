namespace Crownwood.Magic.Menus
{
	/// <summary>
	/// Specifies the state of the menu animation.
	/// </summary>
	public enum Animate
	{
		/// <summary>
		/// The menu has no animation when popped up.
		/// </summary>
		No = 0x00, 

		/// <summary>
		/// The menu has animation when popped up.
		/// </summary>
		Yes = 0x01, 

		/// <summary>
		/// The menu has same behavior as its parent window. I.e. if the parent window has animation, 
		/// the menu will have animation too.
		/// </summary>
		System = 0x02
	}
	
}
