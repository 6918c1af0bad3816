using System;
using System.IO;
using System.Text;

namespace SolteLio.Cereal {
  /// <summary>
  /// The header in front of each chunk of a project file: a type byte, a subtype byte, the data
  /// length as a 7-bit encoded integer, then the name as a 7-bit length-prefixed UTF-8 string.
  /// </summary>
  class ChunkHeader {
    /// <summary>Reads a header from the stream.</summary>
    /// <exception cref="EndOfStreamException">The stream ends before a whole header.</exception>
    public ChunkHeader(Stream s) {
      Type = (ChunkType)ReadByte(s);
      Subtype = ReadByte(s);
      DataLength = ProjectFileIO.Read7BitEncodedInt(s);

      byte[] name = new byte[ProjectFileIO.Read7BitEncodedInt(s)];
      for (int i = 0; i < name.Length; i++)
        name[i] = ReadByte(s);
      Name = Encoding.UTF8.GetString(name);
    }

    public ChunkHeader(ChunkType type, byte subtype, long dataLength, string name) {
      Type = type;
      Subtype = subtype;
      DataLength = dataLength;
      Name = name ?? String.Empty;
    }

    public ChunkType Type { get; private set; }
    public byte Subtype { get; private set; }
    /// <summary>The length of the chunk data that follows the header.</summary>
    public long DataLength { get; private set; }
    public string Name { get; private set; }

    public void WriteTo(Stream s) {
      s.WriteByte((byte)Type);
      s.WriteByte(Subtype);
      ProjectFileIO.Write7BitEncodedInt(s, checked((int)DataLength));

      byte[] name = Encoding.UTF8.GetBytes(Name);
      ProjectFileIO.Write7BitEncodedInt(s, name.Length);
      s.Write(name, 0, name.Length);
    }

    static byte ReadByte(Stream s) {
      int b = s.ReadByte();
      if (b == -1)
        throw new EndOfStreamException();
      return (byte)b;
    }
  }
}
