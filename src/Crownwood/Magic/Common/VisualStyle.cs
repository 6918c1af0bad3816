namespace Crownwood.Magic.Common
{
	/// <summary>
	/// Specifies the visual style to use when painting a control.
	/// </summary>
	public enum VisualStyle
	{
		/// <summary>
		/// The IDE style, which looks like Visual Studio.NET.
		/// </summary>
		IDE,

		/// <summary>
		/// The plain style, which looks like a regular Windows application.
		/// </summary>
		Plain
	}
}
