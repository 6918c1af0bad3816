using System;
using System.IO;

namespace SolteLio.Cereal
{
    /// <summary>
    /// The header in front of each chunk of a project file.
    /// </summary>
    class ChunkHeader
    {
        /// <summary>Reads a header from the stream.</summary>
        public ChunkHeader(Stream s)
        {
            throw new NotImplementedException("placeholder, issue E");
        }

        public ChunkHeader(ChunkType type, byte subtype, long dataLength, string name)
        {
            throw new NotImplementedException("placeholder, issue E");
        }

        public ChunkType Type { get; private set; }
        public byte Subtype { get; private set; }
        /// <summary>The length of the chunk data that follows the header.</summary>
        public long DataLength { get; private set; }
        public string Name { get; private set; }

        public void WriteTo(Stream s)
        {
            throw new NotImplementedException("placeholder, issue E");
        }
    }
}
