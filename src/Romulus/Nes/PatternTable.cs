using System;
using System.Drawing;

namespace Romulus.Nes
{
    /// <summary>Decodes tiles into a 128x128 indexed bitmap of 16x16 tile slots.</summary>
    public class PatternTable
    {
        public PatternTable(bool flag)
        {
            throw new NotImplementedException("placeholder, issue B");
        }

        public Bitmap PatternImage { get { throw new NotImplementedException("placeholder, issue B"); } }

        public void BeginWrite()
        {
            throw new NotImplementedException("placeholder, issue B");
        }

        public void EndWrite()
        {
            throw new NotImplementedException("placeholder, issue B");
        }

        /// <summary>Blanks every tile slot.</summary>
        public void Clear()
        {
            throw new NotImplementedException("placeholder, issue B");
        }

        public void LoadTiles(byte[] source, int sourceByteOffset, int destTileIndex, int tileCount)
        {
            throw new NotImplementedException("placeholder, issue B");
        }
    }
}
