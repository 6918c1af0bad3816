namespace DW.RtfWriter
{
	
	/// <summary>
	/// Style to use when printing a '1' over a note name in a section.
	/// Notation will use Music font.
	/// This attribute will only be used if Style.TwoInOneStyle is NotEnabled.
	/// <code>
	///	None            '1'
	///	Parentheses      (1)
	///	SquareBrackets   [1]
	///	AngledBrackets   &lt;1&gt;
	///	Braces          {1}
	/// </code>
	/// </summary>
	public enum TwoInOneStyle
	{
		/// <summary>
		/// Default zero value, distinct from None, which still prints an unbracketed mark.
		/// </summary>
		NotEnabled=0,
		None,
		Parentheses,
		SquareBrackets,
		AngledBrackets,
		Braces
	};
}
