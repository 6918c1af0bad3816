using System;
using System.IO;
using Romulus.Nes;

namespace Romulus.Plugin
{
    /// <summary>A ROM-backed document. Editors work on working copies and commit them into RootRom.</summary>
    public class RomDocument
    {
        /// <summary>Loads the .nes file into RootRom.</summary>
        public RomDocument(string filename)
            : this(File.ReadAllBytes(filename))
        {
        }

        /// <summary>RootRom wraps the image (not a copy).</summary>
        public RomDocument(byte[] data)
        {
            RootRom = new Rom(data);
        }

        public Rom RootRom { get; private set; }

        /// <summary>Gets a new ROM over a copy of RootRom's data.</summary>
        public Rom GetNewWorkingCopy()
        {
            return new Rom((byte[])RootRom.data.Clone());
        }

        /// <summary>Copies the working copy's data into RootRom.</summary>
        public void CommitChanges(Rom workingCopy)
        {
            CopyInto(workingCopy.data, RootRom);
        }

        /// <summary>Copies RootRom's data into the working copy's existing array.</summary>
        public void UpdateWorkingCopy(Rom workingCopy)
        {
            CopyInto(RootRom.data, workingCopy);
        }

        /// <summary>
        /// Copies the bytes into the target's existing array, which editors keep. Only an image of another size (a revert
        /// to a revision of another size) gives the target a new array.
        /// </summary>
        static void CopyInto(byte[] source, Rom target)
        {
            if (target.data.Length == source.Length)
                Buffer.BlockCopy(source, 0, target.data, 0, source.Length);
            else
                target.data = (byte[])source.Clone();
        }
    }
}
