namespace DW.RtfWriter
{
	/// <summary>
	/// font style
	/// </summary>
	public enum FontStyleFlag
	{
		/// <summary>b</summary>
		Bold = 1,
		/// <summary>i</summary>
		Italic = 2,
		/// <summary>ul</summary>
		Underline = 4,
		/// <summary>super</summary>
		Super = 8,
		/// <summary>sub</summary>
		Sub = 16,
		/// <summary>scaps</summary>
		Scaps = 32,
		/// <summary>strike</summary>
		Strike = 64
	};

	
}
