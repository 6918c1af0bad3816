using System;
using System.Drawing;

namespace Romulus.Nes
{
    /// <summary>A block of tiles, arranged in rows of GroupWidth tiles, for the clipboard.</summary>
    public class PatternData
    {
        /// <summary>Reads tileCount tiles in rows of groupWidth tiles, with a row stride of 16 tiles.</summary>
        public static PatternData FromRom(byte[] data, int offset, int groupWidth, int tileCount)
        {
            throw new NotImplementedException("placeholder, issue B");
        }

        public byte[] Data { get { throw new NotImplementedException("placeholder, issue B"); } }
        public int GroupWidth { get { throw new NotImplementedException("placeholder, issue B"); } }
        public int NesTileCount { get { throw new NotImplementedException("placeholder, issue B"); } }
        public int TotalRows { get { throw new NotImplementedException("placeholder, issue B"); } }
        public Color[] Palette { get { throw new NotImplementedException("placeholder, issue B"); } set { throw new NotImplementedException("placeholder, issue B"); } }

        /// <summary>Writes the tiles back with the same row stride FromRom reads them with.</summary>
        public void CopyToRom(byte[] dest, int offset)
        {
            throw new NotImplementedException("placeholder, issue B");
        }
    }
}
