/*
 * Border line styles; members after None number on implicitly, Single 1 through Double 4.
 */
using System;

namespace DW.RtfWriter
{
	public enum BorderStyle
	{
		None=0,
		/// <summary>brdrs</summary>
		Single,
		/// <summary>brdrdot</summary>
		Dotted,
		/// <summary>brdrdash</summary>
		Dashed,
		/// <summary>brdrdb</summary>
		Double,
	};


}
