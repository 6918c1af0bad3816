using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Romulus.Nes
{
    /// <summary>Decodes tiles into a 128-pixel-wide indexed bitmap of 16 tile slots a row; slot n is at column n % 16, row n / 16.</summary>
    public class PatternTable
    {
        const int Width = 128;
        readonly Bitmap image;
        readonly byte[] pixels;
        bool writing;

        /// <param name="bothTables">True holds both pattern tables of an 8 KB CHR bank (512 tiles, 128x256); false one table (256 tiles, 128x128).</param>
        public PatternTable(bool bothTables)
        {
            image = new Bitmap(Width, bothTables ? 256 : 128, PixelFormat.Format8bppIndexed);
            pixels = new byte[Width * image.Height];
        }

        /// <summary>The decoded tiles; each pixel is its color index (0-3) into the bitmap's palette.</summary>
        public Bitmap PatternImage { get { return image; } }

        /// <summary>Starts a batch of changes; the bitmap is updated once, by EndWrite.</summary>
        public void BeginWrite()
        {
            writing = true;
        }

        public void EndWrite()
        {
            writing = false;
            Flush();
        }

        /// <summary>Blanks every tile slot.</summary>
        public void Clear()
        {
            Array.Clear(pixels, 0, pixels.Length);
            if (!writing) Flush();
        }

        public void LoadTiles(byte[] source, int sourceByteOffset, int destTileIndex, int tileCount)
        {
            for (int t = 0; t < tileCount; t++)
            {
                int slot = destTileIndex + t;
                int origin = slot / 16 * 8 * Width + slot % 16 * 8;
                int tileOffset = sourceByteOffset + t * 16;
                for (int y = 0; y < 8; y++)
                {
                    for (int x = 0; x < 8; x++)
                    {
                        pixels[origin + y * Width + x] = (byte)Pattern.GetPixel(source, tileOffset, x, y);
                    }
                }
            }
            if (!writing) Flush();
        }

        void Flush()
        {
            var bits = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
            try
            {
                for (int y = 0; y < image.Height; y++)
                {
                    Marshal.Copy(pixels, y * Width, bits.Scan0 + y * bits.Stride, Width);
                }
            }
            finally
            {
                image.UnlockBits(bits);
            }
        }
    }
}
