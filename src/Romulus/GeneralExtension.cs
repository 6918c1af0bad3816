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
            throw new NotImplementedException("placeholder, issue B");
        }

        /// <summary>Gets the value of a hex digit, or -1 for any other character.</summary>
        public static int GetHexVal(this char c)
        {
            throw new NotImplementedException("placeholder, issue B");
        }

        /// <summary>Reads until count bytes are read or the stream ends; returns the number read.</summary>
        public static int BlockingRead(this Stream s, byte[] buffer, int offset, int count)
        {
            throw new NotImplementedException("placeholder, issue B");
        }

        public static int Clamp(this int value, int min, int max)
        {
            throw new NotImplementedException("placeholder, issue B");
        }

        public static int ClampTop(this int value, int max)
        {
            throw new NotImplementedException("placeholder, issue B");
        }

        public static string GetExceptionString(this Exception e)
        {
            throw new NotImplementedException("placeholder, issue B");
        }

        public static void ApplyToBitmap(this Color[] colors, Bitmap bitmap)
        {
            throw new NotImplementedException("placeholder, issue B");
        }

        /// <summary>Writes the colors into the indexed bitmap's palette, starting at the specified entry.</summary>
        public static void ApplyToBitmap(this Color[] colors, Bitmap bitmap, int firstIndex)
        {
            throw new NotImplementedException("placeholder, issue B");
        }
    }
}
