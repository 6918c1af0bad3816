/*
 * Subtype codes for each chunk kind, each stored as a byte and numbered from 0.
 */
namespace SolteLio.Cereal.ChunkSubtypes
{
    internal enum ProjectSubtypes : byte
    {
        ProjectHeader
    }

    internal enum RevisionSubtypes : byte
    {
        /// <summary>
        /// PrimaryCopy is 0, Revision is 1.
        /// </summary>
        PrimaryCopy,
        Revision
    }

    internal enum EditorSubtypes : byte
    {
        EditorInstance,
    }

    internal enum ProjectFileListSubtypes : byte
    {
        ProjectFileList
    }
}
