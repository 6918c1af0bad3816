/*
 * Defines a byte enum whose only subtype, Terminator, has value zero.
 */
using SolteLio.Cereal;
using SolteLio.Cereal.ChunkSubtypes;

namespace SolteLio.Cereal.ChunkSubtypes
{
	enum TerminatorSubtypes : byte
	{
		Terminator = 0x00
	}
}
