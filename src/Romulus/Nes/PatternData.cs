using System;
using System.Drawing;

namespace Romulus.Nes
{
    /// <summary>A block of tiles, arranged in rows of GroupWidth tiles, for the clipboard. Serializable, so it survives the system clipboard.</summary>
    [Serializable]
    public class PatternData
    {
        /// <summary>One row of the 16-tile-wide pattern grid is 16 tiles of 16 bytes.</summary>
        const int RowStride = 256;
        const int TileSize = 16;

        PatternData(int groupWidth, int tileCount)
        {
            GroupWidth = groupWidth;
            NesTileCount = tileCount;
            Data = new byte[tileCount * TileSize];
        }

        /// <summary>Reads tileCount tiles in rows of groupWidth tiles, with a row stride of 16 tiles.</summary>
        public static PatternData FromRom(byte[] data, int offset, int groupWidth, int tileCount)
        {
            var result = new PatternData(groupWidth, tileCount);
            result.Copy(data, offset, false);
            return result;
        }

        /// <summary>Packed tile bytes, 16 a tile, row after row of GroupWidth tiles.</summary>
        public byte[] Data { get; private set; }
        public int GroupWidth { get; private set; }
        public int NesTileCount { get; private set; }
        public int TotalRows { get { return (NesTileCount + GroupWidth - 1) / GroupWidth; } }
        public Color[] Palette { get; set; }

        /// <summary>Writes the tiles back with the same row stride FromRom reads them with.</summary>
        public void CopyToRom(byte[] dest, int offset)
        {
            Copy(dest, offset, true);
        }

        /// <summary>Copies between Data and the grid at offset. Tiles that do not lie wholly within the ROM are skipped (left zero when read).</summary>
        void Copy(byte[] rom, int offset, bool toRom)
        {
            for (int i = 0; i < NesTileCount; i++)
            {
                int romOffset = offset + i / GroupWidth * RowStride + i % GroupWidth * TileSize;
                if (romOffset < 0 || romOffset + TileSize > rom.Length) continue;
                if (toRom)
                    Buffer.BlockCopy(Data, i * TileSize, rom, romOffset, TileSize);
                else
                    Buffer.BlockCopy(rom, romOffset, Data, i * TileSize, TileSize);
            }
        }
    }
}
