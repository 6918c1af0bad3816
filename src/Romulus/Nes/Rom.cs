namespace Romulus.Nes
{
    /// <summary>A whole .nes file image, header included.</summary>
    public class Rom
    {
        /// <summary>The file bytes. Editors keep this array, so updates copy into it rather than replace it.</summary>
        public byte[] data;

        public Rom(byte[] data)
        {
            this.data = data;
        }

        public byte this[int offset]
        {
            get { return data[offset]; }
            set { data[offset] = value; }
        }

        /// <summary>A view on the iNES header at the start of data.</summary>
        public NesHeader Header { get { return new NesHeader(data, 0); } }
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
