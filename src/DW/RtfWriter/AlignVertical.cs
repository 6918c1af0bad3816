namespace DW.RtfWriter
{
	/// <summary>
	/// Cell's vertical alignment.
	/// </summary>
	public enum AlignVertical
	{
		/// <summary>\clvertalt</summary>
		Top = 1,
		/// <summary>\clvertalc</summary>
		Middle = 2,
		/// <summary>\clvertalb</summary>
		Bottom = 3
	};
};
