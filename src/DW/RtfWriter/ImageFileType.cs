/*
 * Image formats numbered implicitly: Jpg 1, Gif 2, Png 3.
 */
namespace DW.RtfWriter
{
	public enum ImageFileType
	{
		Jpg = 1,
		Gif,
		Png,
	}
}
