using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using ProtoBuf;

namespace SolteLio.Cereal {
  /// <summary>
  /// A class capable of reading and writing SuiteNES project files.
  /// </summary>
  abstract class ProjectFileIO {
    /// <summary>
    /// All project files should begin with this sequence of bytes.
    /// </summary>
    protected static readonly byte[] MagicNumber = { (byte)'S', (byte)'W', (byte)'E',
                                                     (byte)'E', (byte)'T', (byte)'!' };

    /// <summary>
    /// Create a new ProjectFileIO object from the specified stream.
    /// </summary>
    /// <remarks>
    /// When this project is disposed, it will have no effect on the wrapped stream.
    /// The caller is responsible for disposing the passed stream.
    /// </remarks>
    /// <param name="projectStream">The project stream.</param>
    public ProjectFileIO(Stream projectStream) {
      // The stream is held but never disposed here. Its owner stays the caller.
      Stream = projectStream;
      // Formatter is used only by the SerializeBinary and DeserializeBinary pair. The binder
      // applies to every type it reads.
      Formatter = new BinaryFormatter { Binder = new DataBinder() };
    }


    /// <summary>
    /// Serialize the given obect as a chunk with a 7-bit encoded integer size prefix.
    /// </summary>
    /// <typeparam name="T">The object type.</typeparam>
    /// <param name="value">The value to serialize.</param>
    protected void SerializeProto<T>(T value) {
      SerializeProto<T>(value, Stream);
    }

    /// <summary>
    /// Serialize the given obect as a chunk with a 7-bit encoded integer size prefix.
    /// </summary>
    /// <param name="value">The obect to serialize.</param>
    /// <param name="s"></param>
    protected void SerializeProto<T>(T value, Stream s) {
      // A null value is written as a bare length prefix of 0. DeserializeProto turns a 0 prefix
      // back into default(T). A non-null value whose encoding is empty also writes 0, so it reads
      // back as default(T).
      if (value == null) {
        Write7BitEncodedInt(s, 0);
        return;
      }

      // The object is encoded into a scratch buffer first because its length prefix has to be
      // written before its bytes.
      MemoryStream tempBuffer = GetBuffer();
      try {
        Serializer.Serialize(tempBuffer, value);
        Write7BitEncodedInt(s, (int)tempBuffer.Length);
        tempBuffer.WriteTo(s);
      }
      finally {
        FreeBuffer(tempBuffer);
      }
    }

    /// <summary>
    /// Deserialize an object from an integer-length-prefixed chunk at the current
    /// position of the project file stream.
    /// </summary>
    /// <typeparam name="T">The type of the object to deserialize.</typeparam>
    /// <returns>The deserialized object.</returns>
    protected T DeserializeProto<T>() {
      return DeserializeProto<T>(Stream);
    }

    /// <summary>
    /// Deserialize an object from an integer-length-prefixed chunk at the current
    /// position of the project file stream.
    /// </summary>
    /// <typeparam name="T">The type of the object to deserialize.</typeparam>
    /// <param name="s">The stream from which to deserialize.</param>
    /// <returns>The deserialized object.</returns>
    protected T DeserializeProto<T>(Stream s) {
      // The length bounds a SectionStream, so the deserializer cannot read past this chunk into
      // the next one.
      int length = Read7BitEncodedInt(s);
      if (length == 0)
        return default(T);

      Common.SectionStream sectionStream = new Common.SectionStream(s, length);
      return Serializer.Deserialize<T>(sectionStream);
    }


    /// <summary>
    /// Serialize the given obect as a chunk with a 7-bit encoded integer size prefix.
    /// </summary>
    /// <param name="value">The obect to serialize.</param>
    protected void SerializeBinary<T>(T value) {
      SerializeBinary<T>(value, Stream);
    }

    /// <summary>
    /// Serialize the given obect as a chunk with a 7-bit encoded integer size prefix.
    /// </summary>
    /// <param name="value">The obect to serialize.</param>
    /// <param name="s"></param>
    protected void SerializeBinary<T>(T value, Stream s) {
      // Null is encoded the same way as in SerializeProto: a lone 0 length prefix.
      if (value == null) {
        Write7BitEncodedInt(s, 0);
        return;
      }

      MemoryStream tempBuffer = GetBuffer();
      try {
        Formatter.Serialize(tempBuffer, value);
        Write7BitEncodedInt(s, (int)tempBuffer.Length);
        tempBuffer.WriteTo(s);
      }
      finally {
        FreeBuffer(tempBuffer);
      }
    }

    /// <summary>
    /// Deserialize an object from an integer-length-prefixed chunk at the current
    /// position of the project file stream.
    /// </summary>
    /// <typeparam name="T">The type of the object to deserialize.</typeparam>
    /// <returns>The deserialized object.</returns>
    protected T DeserializeBinary<T>() {
      return DeserializeBinary<T>(Stream);
    }

    /// <summary>
    /// Deserialize an object from an integer-length-prefixed chunk at the current
    /// position of the project file stream.
    /// </summary>
    /// <typeparam name="T">The type of the object to deserialize.</typeparam>
    /// <param name="s">The stream from which to deserialize.</param>
    /// <returns>The deserialized object.</returns>
    protected T DeserializeBinary<T>(Stream s) {
      int length = Read7BitEncodedInt(s);
      if (length == 0)
        return default(T);

      Common.SectionStream sectionStream = new Common.SectionStream(s, length);
      object result = Formatter.Deserialize(sectionStream);
      // A chunk that decodes to any other type is rejected here rather than failing later in the
      // caller's cast.
      if (!(result is T))
        throw new ProjectFileException("An unexpected type of object was deserialized from the project stream.");
      
      return (T)result;
    }


    /// <summary>
    /// Write a 7-bit encoded 32-bit integer to the project file stream.
    /// </summary>
    /// <param name="value">The value to encode.</param>
    public void Write7BitEncodedInt(int value) {
      Write7BitEncodedInt(Stream, value);
    }

    /// <summary>
    /// Write a 7-bit encoded 32-bit integer to the specified stream.
    /// </summary>
    /// <param name="s">The stream.</param>
    /// <param name="value">The value.</param>
    public static void Write7BitEncodedInt(Stream s, int value) {
      // The value is cast to uint so that a negative number still ends the loop. For example, -1
      // takes five bytes: FF FF FF FF 0F.
      uint num = (uint)value;
      while (num >= 128U) {
        // The low 7 bits go out first, with the high bit set to mean more bytes follow. For
        // example, 300 is written as AC 02.
        s.WriteByte((byte)(num | 128U));
        num = num >> 7;
      }
      s.WriteByte((byte)num);
    }

    /// <summary>
    /// Read a 32-bit 7-bit encoded integer from the project file stream.
    /// </summary>
    /// <returns>The value.</returns>
    public int Read7BitEncodedInt() {
      return Read7BitEncodedInt(Stream);
    }

    /// <summary>
    /// Read a 32-bit 7-bit encoded integer from the specified stream.
    /// </summary>
    /// <param name="s">The stream.</param>
    /// <returns>The value.</returns>
    public static int Read7BitEncodedInt(Stream s) {
      byte b;
      int value = 0;
      int shift = 0;

      do {
        // A four byte (32 bit) number requires no more than five 7-bit bytes.
        if(shift > 32)
          throw new FormatException("Invalid 7-bit encoding..");

        b = (byte)s.ReadByte();
        // The bytes are taken low group first, each one shifted 7 bits further. For example, AC 02
        // gives 0x2C | (2 << 7) = 300.
        value |= (b & 0x7F) << shift;
        shift += 7;
      } while ((b & 0x80) != 0);

      return value;
    }


    /// <summary>
    /// Retrieves a byte buffer for temporary use.  The caller must later call FreeBuffer.
    /// </summary>
    protected MemoryStream GetBuffer() {
      MemoryStream resulting;
      // Cached buffers are reused last-in first-out. Calls can nest (for example, a Write method
      // that calls SerializeProto), so two buffers can be in use at once.
      if (FreeBuffers.Count > 0) {
        resulting = FreeBuffers[FreeBuffers.Count - 1];
        FreeBuffers.RemoveAt(FreeBuffers.Count - 1);
      }
      else {
        resulting = new MemoryStream();
      }
      BuffersInUse.Add(resulting);
      return resulting;
    }


    /// <summary>
    /// Frees the specified buffer for reuse.  This will dispose of the stream if it is not cached.
    /// </summary>
    /// <remarks>A stream must be obtained from GetBuffer before it can be freed.</remarks>
    /// <param name="buffer"></param>
    protected void FreeBuffer(MemoryStream buffer) {
      // Only a buffer handed out by GetBuffer can be freed. Freeing the same buffer twice also
      // throws, because it is no longer in BuffersInUse.
      bool doesStreamMatch = BuffersInUse.Remove(buffer);
      if (!doesStreamMatch)
        throw new ProjectOutputBufferException("Attempted to free an output buffer that " +
          "was not allocated via GetBuffer.");


      // At most RetainedBufferCount (1) idle buffers are kept. Any extra buffer is disposed.
      if (FreeBuffers.Count >= RetainedBufferCount)
        buffer.Dispose();

      else {
        // The position and length are both reset, so the next user starts with an empty buffer.
        buffer.Seek(0, SeekOrigin.Begin);
        buffer.SetLength(0);
        FreeBuffers.Add(buffer);
      }
    }

    /// <summary>
    /// Gets the stream underlying this project file.
    /// </summary>
    /// <value>The stream.</value>
    public Stream Stream { get; private set; }

    /// <summary>
    /// Gets the binary formatter used to read and write objects.
    /// </summary>
    /// <value>The formatter.</value>
    private BinaryFormatter Formatter { get; set; }

    /// <summary>
    /// Every buffer is in exactly one of these lists, or has been disposed.
    /// </summary>
    private List<MemoryStream> BuffersInUse = new List<MemoryStream>();
    private List<MemoryStream> FreeBuffers = new List<MemoryStream>();
    /// <summary>
    /// The number of unused buffers kept for reuse.  After this number is reached,
    /// FreeBuffer will dispose of the stream.
    /// </summary>
    private const int RetainedBufferCount = 1;
  }
}
