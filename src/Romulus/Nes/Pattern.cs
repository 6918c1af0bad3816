using System;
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
        public static void SetPixel(byte[] data, int patternOffset, int x, int y, int value)
        {
            throw new NotImplementedException("placeholder, issue B");
        }

        /// <summary>Gets the color index (0-3) of a pixel.</summary>
        public static int GetPixel(byte[] data, int patternOffset, int x, int y)
        {
            throw new NotImplementedException("placeholder, issue B");
        }

        public static void FlipTile(byte[] data, int patternOffset, Flip direction)
        {
            throw new NotImplementedException("placeholder, issue B");
        }
    }

    public static class NesPalette
    {
        /// <summary>The NES master palette as RGB colors.</summary>
        public static Color[] NesColors { get { throw new NotImplementedException("placeholder, issue B"); } }
    }
}
