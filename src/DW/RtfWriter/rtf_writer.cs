namespace DW.RtfWriter
{
	/// <summary>Base class of everything that can be rendered to RTF.</summary>
	public abstract class RtfRenderable
	{
		/// <summary>
		/// Internal abstract, so only types in this assembly can derive from RtfRenderable.
		/// </summary>
		internal abstract string render();
	}

	/// <summary>Base class of the standard RTF blocks.</summary>
	public abstract class RtfBlock : RtfRenderable
	{
		/// <value>Gets/sets the block's alignment.</value>
		public abstract Align Alignment { get; set; }
		/// <value>Gets the block's paragraph indentation.</value>
		public abstract Margins Margins { get; }
		/// <value>Gets the block's default character formatting, set once
		/// and applied anywhere in the block.</value>
		public abstract RtfCharFormat DefaultCharFormat { get; }
		/// <value>Gets/sets whether a page break in added before the block starts.</value>
		public abstract bool StartNewPage { get; set; }

		/// <summary>
		/// Write-only and internal, so only code in this assembly supplies the text around the
		/// block.
		/// </summary>
		internal abstract string BlockHead { set; }
		internal abstract string BlockTail { set; }
	}
}
