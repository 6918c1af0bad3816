namespace SolteLio.Cereal
{
    // Now let's make it kinda strictly typed
    // just to keep things level by a smidge
	using EditorSubtypes = SolteLio.Cereal.ChunkSubtypes.EditorSubtypes;
	using ProjectSubtypes = SolteLio.Cereal.ChunkSubtypes.ProjectSubtypes;
	using RevisionSubtypes = SolteLio.Cereal.ChunkSubtypes.RevisionSubtypes;
	using SourceSubtypes = SolteLio.Cereal.ChunkSubtypes.ProjectFileListSubtypes;
}
