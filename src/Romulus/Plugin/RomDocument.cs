using System;
using Romulus.Nes;

namespace Romulus.Plugin
{
    /// <summary>A ROM-backed document. Editors work on working copies and commit them into RootRom.</summary>
    public class RomDocument
    {
        public RomDocument(string filename)
        {
            throw new NotImplementedException("placeholder, issue B");
        }

        public RomDocument(byte[] data)
        {
            throw new NotImplementedException("placeholder, issue B");
        }

        public Rom RootRom { get; private set; }

        /// <summary>Gets a new ROM over a copy of RootRom's data.</summary>
        public Rom GetNewWorkingCopy()
        {
            throw new NotImplementedException("placeholder, issue B");
        }

        /// <summary>Copies the working copy's data into RootRom.</summary>
        public void CommitChanges(Rom workingCopy)
        {
            throw new NotImplementedException("placeholder, issue B");
        }

        /// <summary>Copies RootRom's data into the working copy's existing array.</summary>
        public void UpdateWorkingCopy(Rom workingCopy)
        {
            throw new NotImplementedException("placeholder, issue B");
        }
    }
}
