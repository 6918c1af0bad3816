using System.IO;
using System.Text;

namespace Romulus.Patch
{
    /// <summary>IPS patch files.</summary>
    public static class IPS
    {
        /// <summary>A record offset of 0x454F46 would read as the "EOF" marker.</summary>
        const int EofOffset = 0x454F46;
        const int MaxRecordSize = 0xFFFF;

        /// <summary>
        /// Creates an IPS patch that turns original into modified: "PATCH", then records of a 3-byte offset, a 2-byte
        /// size and the bytes (all big-endian), then "EOF". Bytes past the end of original are always written.
        /// </summary>
        public static byte[] CreateIPS(byte[] original, byte[] modified)
        {
            var patch = new MemoryStream();
            patch.Write(Encoding.ASCII.GetBytes("PATCH"), 0, 5);
            int i = 0;
            while (i < modified.Length)
            {
                if (!Differs(original, modified, i))
                {
                    i++;
                    continue;
                }
                // A record may not start at the EOF offset, so it starts one byte earlier.
                int start = i == EofOffset ? i - 1 : i;
                int end = i;
                while (end < modified.Length && end - start < MaxRecordSize && Differs(original, modified, end))
                {
                    end++;
                }
                int size = end - start;
                patch.Write(new[] { (byte)(start >> 16), (byte)(start >> 8), (byte)start, (byte)(size >> 8), (byte)size }, 0, 5);
                patch.Write(modified, start, size);
                i = end;
            }
            patch.Write(Encoding.ASCII.GetBytes("EOF"), 0, 3);
            return patch.ToArray();
        }

        static bool Differs(byte[] original, byte[] modified, int offset)
        {
            return offset >= original.Length || original[offset] != modified[offset];
        }
    }
}
