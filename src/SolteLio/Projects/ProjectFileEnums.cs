/*
 * Declares project file kinds and per-file actions; each action carries a Description display
 * label.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace SolteLio.Projects
{
	public enum ProjectFileType
	{
		/// <summary>
		/// Explicit zero makes None the default value.
		/// </summary>
		None=0,
		NesRom,
		Asm,
		Bin,
		Ips,
		Gfx,
		Other
	}

	public enum ProjectFileAction
	{
		[Description("Native build")]
		Native_Build,

		[Description("Embed")]
		Embed,

		[Description("Command line")]
		Command_Line,

		[Description("Content")]
		Content,

		[Description("None")]
		None,
	}
}
