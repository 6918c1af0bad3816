using System;

namespace Romulus
{
    /// <summary>Maps each of the 256 byte values to a character; '\0' means unmapped.</summary>
    public class SingleByteTable
    {
        public SingleByteTable(bool useDefaultTable = true)
        {
            throw new NotImplementedException("placeholder, issue B");
        }

        public void Map(byte value, char c)
        {
            throw new NotImplementedException("placeholder, issue B");
        }

        public char CharFromByte(byte value)
        {
            throw new NotImplementedException("placeholder, issue B");
        }

        /// <summary>Gets the byte mapped to the character, or -1 if none is.</summary>
        public int ByteFromChar(char c)
        {
            throw new NotImplementedException("placeholder, issue B");
        }
    }
}
