using System;

namespace Romulus.Nes
{
    /// <summary>A whole .nes file image, header included.</summary>
    public class Rom
    {
        /// <summary>The file bytes. Editors keep this array, so updates copy into it rather than replace it.</summary>
        public byte[] data;

        public Rom(byte[] data)
        {
            throw new NotImplementedException("placeholder, issue B");
        }

        public byte this[int offset]
        {
            get { throw new NotImplementedException("placeholder, issue B"); }
            set { throw new NotImplementedException("placeholder, issue B"); }
        }

        /// <summary>A view on the iNES header at the start of data.</summary>
        public NesHeader Header { get { throw new NotImplementedException("placeholder, issue B"); } }
    }

    /// <summary>A ROM whose bank switching is described by TMapper.</summary>
    public class Rom<TMapper> : Rom
    {
        public Rom(byte[] data)
            : base(data)
        {
        }
    }
}
