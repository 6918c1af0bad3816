namespace Romulus
{
    /// <summary>Maps each of the 256 byte values to a character; '\0' means unmapped.</summary>
    public class SingleByteTable
    {
        readonly char[] chars = new char[256];

        /// <param name="useDefaultTable">True maps every byte to the character of the same code; false leaves all unmapped.</param>
        public SingleByteTable(bool useDefaultTable = true)
        {
            if (useDefaultTable)
            {
                for (int i = 0; i < chars.Length; i++) chars[i] = (char)i;
            }
        }

        public void Map(byte value, char c)
        {
            chars[value] = c;
        }

        public char CharFromByte(byte value)
        {
            return chars[value];
        }

        /// <summary>Gets the byte mapped to the character, or -1 if none is.</summary>
        public int ByteFromChar(char c)
        {
            return c == '\0' ? -1 : System.Array.IndexOf(chars, c);
        }
    }
}
