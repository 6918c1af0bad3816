/*
 * Page orientation and paper size choices, each numbered from 1, so 0 names no member.
 */
namespace DW.RtfWriter 
{
	public enum PaperOrientation
	{ 
		Portrait = 1,
		Landscape = 2
	};

	public enum PaperSize
	{
		Letter = 1,
		A4 = 2,
		A3 = 3
	}

}
