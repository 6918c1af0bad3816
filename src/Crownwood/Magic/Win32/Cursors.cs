namespace Crownwood.Magic.Win32
{
	/// <summary>
	/// Predefined cursor resource values.
	/// </summary>
	public enum Cursors : uint
	{
		/// <summary>
		/// Standard arrow.
		/// </summary>
		IDC_ARROW           = 32512,
		
		/// <summary>
		/// Standard I-beam.
		/// </summary>
		IDC_IBEAM           = 32513,


		/// <summary>
		/// Hourglass, wait cursor.
		/// </summary>
		IDC_WAIT            = 32514,

		/// <summary>
		/// Slim Crosshair.
		/// </summary>
		IDC_CROSS           = 32515,

		/// <summary>
		/// Up arrow.
		/// </summary>
		IDC_UPARROW         = 32516,

		/// <summary>
		/// Size cursor.
		/// </summary>
		IDC_SIZE            = 32640,
		
		/// <summary>
		/// Icon cursor.
		/// </summary>
		IDC_ICON            = 32641,
		
		/// <summary>
		/// Diagonal size cursor.
		/// </summary>
		IDC_SIZENWSE        = 32642,
		
		/// <summary>
		/// Diagonal size other cursor.
		/// </summary>
		IDC_SIZENESW        = 32643,
		
		/// <summary>
		/// Horizontal size cursor.
		/// </summary>
		IDC_SIZEWE          = 32644,
		
		/// <summary>
		/// Vertical size cursor.
		/// </summary>
		IDC_SIZENS          = 32645,
		
		/// <summary>
		/// Size all cursor.
		/// </summary>
		IDC_SIZEALL         = 32646,
		
		/// <summary>
		/// Slashed circle cursor.
		/// </summary>
		IDC_NO              = 32648,
		
		/// <summary>
		/// Hand cursor.
		/// </summary>
		IDC_HAND            = 32649,

		/// <summary>
		/// Arrow with a small hourglass, shown while an application starts. It is the standard
		/// Win32 resource value, so it must not be renumbered.
		/// </summary>
		IDC_APPSTARTING = 32650,
		/// <summary>
		/// Arrow with a question mark, the standard Win32 help cursor. Like the others, its value
		/// must match the system value.
		/// </summary>
		IDC_HELP            = 32651
	}
}
