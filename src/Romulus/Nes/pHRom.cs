namespace Romulus.Nes
{
    /// <summary>An offset into the headered ROM file, counting the 16-byte header.</summary>
    public struct pHRom
    {
        public pHRom(int offset)
        {
            Offset = offset;
        }

        public int Offset { get; private set; }

        public static explicit operator pHRom(int offset)
        {
            return new pHRom(offset);
        }

        public static explicit operator int(pHRom offset)
        {
            return offset.Offset;
        }
    }
}
