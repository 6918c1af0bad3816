namespace DW.RtfWriter
{
	/// <summary>
	/// Horizontal alignment. For example: \qc.
	/// </summary>
	public enum Align
	{
		/// <summary></summary>
		None = 0,
		/// <summary>\ql</summary>
		Left = 1,
		/// <summary>\qr</summary>
		Right = 2,
		/// <summary>\qc</summary>
		Center = 3,
		/// <summary>\qj</summary>
		FullyJustify = 4,
		/// <summary>
		/// Align both ends by set spaces between characters (useful for asian languages). \qd.
		/// </summary>
		Distributed = 5,

	}; 
	
}
