/*
 * Chunk kinds numbered 0 to 3, with Terminator set apart at 0xFF.
 */
namespace SolteLio.Cereal
{
	using SolteLio.Cereal.ChunkSubtypes;

	internal enum ChunkType
	{
		ProjectData,
		Revision,
		Editor,
		ProjectFileList,
		Terminator = 0xFF
	}
}
