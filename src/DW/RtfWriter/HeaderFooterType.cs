/*
 * Marks a block as page header or footer, numbered from 1.
 */
namespace DW.RtfWriter
{
	enum HeaderFooterType
	{
		Header = 1,
		Footer = 2
	}
}
