using System;

namespace Romulus
{
    /// <summary>Reads the entries of a .tbl file.</summary>
    public class TableReader : IDisposable
    {
        public TableReader(string filename)
        {
            throw new NotImplementedException("placeholder, issue B");
        }

        /// <summary>Reads the next entry; returns false at the end of the file.</summary>
        public bool ReadEntry(ref TableEntry entry)
        {
            throw new NotImplementedException("placeholder, issue B");
        }

        public void Dispose()
        {
            throw new NotImplementedException("placeholder, issue B");
        }
    }

    /// <summary>Writes the entries of a .tbl file.</summary>
    public class TableWriter : IDisposable
    {
        public TableWriter(string filename)
        {
            throw new NotImplementedException("placeholder, issue B");
        }

        public void WriteEntry(byte[] hex, string text)
        {
            throw new NotImplementedException("placeholder, issue B");
        }

        public void Dispose()
        {
            throw new NotImplementedException("placeholder, issue B");
        }
    }
}
