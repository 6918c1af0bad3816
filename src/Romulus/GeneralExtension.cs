using System;
using System.Drawing;
using System.IO;

namespace Romulus
{
    public static class GeneralExtension
    {
        /// <summary>Throws an ArgumentNullException naming the parameter if the value is null.</summary>
        public static void ArgNullCheck(object value, string paramName)
        {
            if (value == null) throw new ArgumentNullException(paramName);
        }

        /// <summary>Gets the value of a hex digit, or -1 for any other character.</summary>
        public static int GetHexVal(this char c)
        {
            if (c >= '0' && c <= '9') return c - '0';
            if (c >= 'a' && c <= 'f') return c - 'a' + 10;
            if (c >= 'A' && c <= 'F') return c - 'A' + 10;
            return -1;
        }

        /// <summary>Reads until count bytes are read or the stream ends; returns the number read.</summary>
        public static int BlockingRead(this Stream s, byte[] buffer, int offset, int count)
        {
            int total = 0;
            int read;
            while (total < count && (read = s.Read(buffer, offset + total, count - total)) > 0)
            {
                total += read;
            }
            return total;
        }

        public static int Clamp(this int value, int min, int max)
        {
            return value < min ? min : (value > max ? max : value);
        }

        public static int ClampTop(this int value, int max)
        {
            return Math.Min(value, max);
        }

        public static string GetExceptionString(this Exception e)
        {
            return e.GetType().Name + ": " + e.Message;
        }

        public static void ApplyToBitmap(this Color[] colors, Bitmap bitmap)
        {
            ApplyToBitmap(colors, bitmap, 0);
        }

        /// <summary>Writes the colors into the indexed bitmap's palette, starting at the specified entry.</summary>
        public static void ApplyToBitmap(this Color[] colors, Bitmap bitmap, int firstIndex)
        {
            // Palette returns a copy, so the changed copy is assigned back.
            var palette = bitmap.Palette;
            colors.CopyTo(palette.Entries, firstIndex);
            bitmap.Palette = palette;
        }
    }
}
