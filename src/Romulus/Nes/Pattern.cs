using System.Drawing;

namespace Romulus.Nes
{
    public enum Flip
    {
        Horizontal,
        Vertical,
    }

    /// <summary>Helpers for 8x8 NES tiles of 16 bytes (two 8-byte bit planes).</summary>
    public static class Pattern
    {
        /// <summary>Sets the color index (0-3) of a pixel: bit 7-x of row y in plane 0 (low bit) and plane 1 (high bit).</summary>
        public static void SetPixel(byte[] data, int patternOffset, int x, int y, int value)
        {
            int mask = 0x80 >> x;
            int low = patternOffset + y, high = low + 8;
            data[low] = (byte)((value & 1) != 0 ? data[low] | mask : data[low] & ~mask);
            data[high] = (byte)((value & 2) != 0 ? data[high] | mask : data[high] & ~mask);
        }

        /// <summary>Gets the color index (0-3) of a pixel.</summary>
        public static int GetPixel(byte[] data, int patternOffset, int x, int y)
        {
            int shift = 7 - x;
            return (data[patternOffset + y] >> shift & 1) | (data[patternOffset + y + 8] >> shift & 1) << 1;
        }

        public static void FlipTile(byte[] data, int patternOffset, Flip direction)
        {
            if (direction == Flip.Horizontal)
            {
                for (int i = patternOffset; i < patternOffset + 16; i++)
                {
                    int b = data[i], reversed = 0;
                    for (int bit = 0; bit < 8; bit++) reversed |= (b >> bit & 1) << (7 - bit);
                    data[i] = (byte)reversed;
                }
            }
            else
            {
                // Each plane's eight rows are reversed.
                for (int plane = patternOffset; plane < patternOffset + 16; plane += 8)
                {
                    System.Array.Reverse(data, plane, 8);
                }
            }
        }
    }

    public static class NesPalette
    {
        static readonly int[] rgb =
        {
            0x7C7C7C, 0x0000FC, 0x0000BC, 0x4428BC, 0x940084, 0xA80020, 0xA81000, 0x881400,
            0x503000, 0x007800, 0x006800, 0x005800, 0x004058, 0x000000, 0x000000, 0x000000,
            0xBCBCBC, 0x0078F8, 0x0058F8, 0x6844FC, 0xD800CC, 0xE40058, 0xF83800, 0xE45C10,
            0xAC7C00, 0x00B800, 0x00A800, 0x00A844, 0x008888, 0x000000, 0x000000, 0x000000,
            0xF8F8F8, 0x3CBCFC, 0x6888FC, 0x9878F8, 0xF878F8, 0xF85898, 0xF87858, 0xFCA044,
            0xF8B800, 0xB8F818, 0x58D854, 0x58F898, 0x00E8D8, 0x787878, 0x000000, 0x000000,
            0xFCFCFC, 0xA4E4FC, 0xB8B8F8, 0xD8B8F8, 0xF8B8F8, 0xF8A4C0, 0xF0D0B0, 0xFCE0A8,
            0xF8D878, 0xD8F878, 0xB8F8B8, 0xB8F8D8, 0x00FCFC, 0xF8D8F8, 0x000000, 0x000000,
        };

        static readonly Color[] colors = CreateColors();

        static Color[] CreateColors()
        {
            // 256 entries, so any byte can index it; the PPU uses only the low six bits of a color.
            var result = new Color[256];
            for (int i = 0; i < result.Length; i++) result[i] = Color.FromArgb(255, Color.FromArgb(rgb[i & 0x3F]));
            return result;
        }

        /// <summary>The NES master palette as RGB colors, repeated every 64 entries.</summary>
        public static Color[] NesColors { get { return colors; } }
    }
}
