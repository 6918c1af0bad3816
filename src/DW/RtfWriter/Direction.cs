namespace DW.RtfWriter
{
	/// <summary>
	/// Direction of text
	/// </summary>
	public enum Direction
	{	/// <summary>clvertalt</summary>
		/// <summary>
		/// Right, Bottom and Left count on implicitly as 1, 2 and 3.
		/// </summary>
		Top = 0,
		/// <summary>cltxlrtb</summary>
		Right,
		/// <summary>cltxtbrl</summary>
		Bottom,
		/// <summary>cltxbtlr</summary>
		Left
	};


}
