using System;
using System.IO;
using SolteLio.Projects;

namespace SolteLio.Cereal {
  /// <summary>
  /// A class capable of opening and reading SuiteNES project files.
  /// </summary>
  class ProjectFileReader : ProjectFileIO, IDisposable {
    /// <summary>
    /// Create a new ProjectFileReader object from the specified stream.
    /// </summary>
    /// <remarks>
    /// When this project is disposed, it will have no effect on the wrapped stream.
    /// The caller is responsible for disposing the passed stream.
    /// </remarks>
    /// <param name="s">The stream from which to read.</param>
    public ProjectFileReader(Stream s) : base(s) {
      //
      // Read the magic number at the beginning of a project file.
      for (int i = 0; i < MagicNumber.Length; i++) {
        // Each byte is checked as it is read, so a short or foreign stream fails before any chunk
        // parsing. On success the stream is left just past the magic bytes.
        int inByte = s.ReadByte();
        if (inByte == -1)
          throw new EndOfStreamException();
        if (inByte != ProjectFileIO.MagicNumber[i])
          throw new ProjectFileException("The specified stream does not contain a SuiteNES project identifier.");
      }
    }

    /// <summary>
    /// Reads the project data header and returns an object containing the data.
    /// </summary>
    /// <remarks>This method must be called before anything else while reading from
    /// the stream.</remarks>
    /// <returns>The project data header.</returns>
    public Proto.ProjectData GetProjectData() {
      // The project header must be the first chunk after the magic bytes, so this call has to come
      // first.
      ChunkHeader header = new ChunkHeader(Stream);
      if (header.Type != ChunkType.ProjectData)
        throw new ProjectFileException("Unexpected data found when looking for project header.");
      if (header.Subtype != (byte)ChunkSubtypes.ProjectSubtypes.ProjectHeader)
        throw new ProjectFileException("Project header had an invalid chunk subtype.");

      // This reads through a fresh section stream, not through BeginChunk, so CurrentChunkHeader
      // stays null.
      Common.SectionStream s = GetChunkStream(header);
      return DeserializeProto<Proto.ProjectData>(s);
    }

    /// <summary>
    /// Reads the supplied rom revision from the stream.
    /// </summary>
    public byte[] GetRomImage() {
      var chunkHeader = new ChunkHeader(Stream);
      if (chunkHeader.Type != ChunkType.Revision)
        throw new ProjectFileException("Did not find expected revision data.");
      if (chunkHeader.Subtype != (byte)ChunkSubtypes.RevisionSubtypes.PrimaryCopy)
        throw new ProjectFileException("Expected primary revision but found additional revision.");

      // A primary revision chunk holds a length-prefixed RevisionData followed by the raw ROM
      // bytes. Both are read from this one section stream.
      Common.SectionStream s = GetChunkStream(chunkHeader);

      Proto.RevisionData protoData = DeserializeProto<Proto.RevisionData>(s);
      byte[] romBytes = null;

      ReadRevisionImage(s, protoData, ref romBytes);
      return romBytes;
    }

    /// <summary>
    /// Gets editor data from the current chunk.
    /// </summary>
    /// <param name="editorData">The editor data.</param>
    public void GetEditorData(out Proto.EditorData editorData) {
      this.VerifyChunkOpen();

      editorData = DeserializeProto<Proto.EditorData>(CurrentChunkStream);
      // A missing ConfigData becomes an empty array, so callers never get null here.
      if (editorData.ConfigData == null) {
        editorData.ConfigData = new byte[0];
      }
    }

    /// <summary>
    /// Read a revision from the project file.
    /// </summary>
    /// <param name="data">The revision data header.</param>
    /// <param name="buffer">A byte buffer into which the revision data should
    /// be read.  This array must be the size specified in data.Size_In_Bytes.</param>
    public void ReadRevision(out Proto.RevisionData data, ref byte[] buffer) {
      this.VerifyChunkOpen();
      
      data = DeserializeProto<Proto.RevisionData>(CurrentChunkStream);
      // A revision must have exactly one of these: embedded bytes (a nonzero size) or a relative
      // file path, never both and never neither.
      if (data.Size_In_Bytes == 0 && String.IsNullOrEmpty(data.Revision_File_Relative_Path))
        throw new ProjectFileException("Invalid revision data header: no embedded data or file reference.");
      if (data.Size_In_Bytes != 0 && !String.IsNullOrEmpty(data.Revision_File_Relative_Path))
        throw new ProjectFileException("Invalid revision data header: both embedded data and file reference specified.");

      // Image bytes follow the header only when they are embedded. A file-referenced revision has
      // nothing more in the chunk.
      if (data.Size_In_Bytes != 0)
        ReadRevisionImage(CurrentChunkStream, data, ref buffer);
    }

    /// <summary>
    /// Read a project's file list.
    /// </summary>
    /// <param name="project">The project to which to add the files.</param>
    public void ReadProjectFiles(Project project) {
      this.VerifyChunkOpen();

      Proto.ProjectFileList list = DeserializeProto<Proto.ProjectFileList>();

      if (list != null) {
        foreach (Proto.ProjectFileReference r in list.files) {
          ProjectFile f = new ProjectFile(r.Relative_Path);
          f.Action = (Projects.ProjectFileAction)r.Action;
          f.BuildOutputFile = r.Build_Output_File;
          f.Command = r.Command;
          f.PatchOffset = r.Patch_Offset;
          for (int i = 0; i < r.Enabled_Configurations.Count; i++) {
            f.EnabledConfigurations.Add(r.Enabled_Configurations[i]);
          }

          project.Files.AddFile(f);
        }
      }
    }


    private void VerifyChunkOpen() {
      if (CurrentChunkHeader == null)
        throw new ProjectLoadException("Attemtped to access the current chunk, but no chunk is currently open.");
    }



    /// <summary>
    /// Read a revision chunk into a data buffer.
    /// </summary>
    /// <param name="chunkStream">The chunk stream from which to read.</param>
    /// <param name="header">The revision header.</param>
    /// <param name="romImage">If specified, the result will be stored into this array.
    /// If not specified, a new array will be created.  If present, this array MUST be
    /// the correct size for the next rom file in the stream.</param>
    /// <exception cref="ProjectFileException">Thrown if the chunk stream ends before reading the entire image.</exception>
    public static void ReadRevisionImage(Stream chunkStream, Proto.RevisionData header, ref byte[] romImage) {
      // If the caller passes null, a new array sized from the header is made. Otherwise the
      // caller's array must match that size exactly.
      if (romImage == null) {
        romImage = new byte[header.Size_In_Bytes];
      } else {
        if (romImage.Length != header.Size_In_Bytes)
          throw new ArgumentException("Specified romImage buffer was not the correct size.");
      }

      int read = 0;
      int total = 0;
      try {
        // Read may return fewer bytes than asked for, so reading loops until the array is full. A
        // return of 0 means the chunk ended early.
        while (total < romImage.Length) {
          read = chunkStream.Read(romImage, total, romImage.Length - total);
          if (read < 1)
            throw new ProjectFileException("Unexpectedly reached the end of the stream.");

          total += read;
        }
      }
      catch (EndOfStreamException e) {
        throw new ProjectFileException("Unexpectedly reached the end of the stream.", e);
      }
    }

    /// <summary>
    /// Advances the specified stream to its end position, skipping any
    /// remaining data.  This is used when a chunk is opened for reading but
    /// the chunk reading logic does not read the entire chunk.
    /// </summary>
    /// <param name="s">The stream to advance.</param>
    /// <remarks>This function will not subsequently detect errors that could have been
    /// found when reading this data.</remarks>
    public void SkipChunkStream(Stream s) {
      // A seekable stream jumps straight to its end. Otherwise the rest is read and thrown away in
      // 256-byte pieces.
      if (s.CanSeek) {
        s.Position = s.Length;
      } else {
        byte[] dummyBuffer = new byte[256];
        while (s.Read(dummyBuffer, 0, dummyBuffer.Length) > 0) ;
      }
    }

    /// <summary>
    /// Read the next chunk header.
    /// </summary>
    /// <param name="header">The current chunk header.</param>
    /// <param name="chunkData">The stream from which to read the chunk data.</param>
    public void GetNextChunk(out ChunkHeader header, out Stream chunkData) {
      // The previous chunk must be read to its end, for example by EndChunk, before the next
      // header is parsed. Otherwise the header would be read from the middle of the previous
      // chunk's data.
      if (lastChunkStream != null && !lastChunkStream.EndOfSection)
        throw new ProjectFileException("Attempted to get the next chunk while there was still unparsed data "
          + "in the previous chunk.");
        
      header = new ChunkHeader(Stream);
      // The chunk data is bounded by DataLength. Reading it advances the underlying Stream.
      var dataStream = new Common.SectionStream(Stream, header.DataLength);
      chunkData = dataStream;
      lastChunkStream = dataStream;
    }

    /// <summary>
    /// Open the data within a chunk as a stream.
    /// </summary>
    /// <param name="header"></param>
    private Common.SectionStream GetChunkStream(ChunkHeader header) {
      return new Common.SectionStream(Stream, header.DataLength);
    }

    /// <summary>
    /// Gets the current chunk's header.
    /// </summary>
    /// <value>The chunk.</value>
    public ChunkHeader CurrentChunkHeader { get; private set; }
    /// <summary>
    /// Gets the stream for the contents of the current chunk.
    /// </summary>
    /// <value>The chunk stream.</value>
    public Stream CurrentChunkStream { get; private set; }

    private Common.SectionStream lastChunkStream;

    public void BeginChunk() {
      // Only one chunk can be open at a time. A BeginChunk must be followed by an EndChunk before
      // the next BeginChunk.
      if (this.CurrentChunkHeader != null)
        throw new ProjectLoadException("Called BeginChunk more than once "
          + "without calling EndChunk.");

      ChunkHeader h;
      Stream s;

      this.GetNextChunk(out h, out s);
      CurrentChunkHeader = h;
      CurrentChunkStream = s;
    }

    public void EndChunk() {
      if (CurrentChunkHeader == null)
        throw new ProjectLoadException("Called EndChunk without calling BeginChunk.");

      // Any unread data is skipped, so the next GetNextChunk starts on a header boundary.
      SkipChunkStream(CurrentChunkStream);
      CurrentChunkHeader = null;
      CurrentChunkStream = null;
    }

    #region IDisposable Members

    /// <summary>
    /// Nothing is released here, because the wrapped stream belongs to the caller.
    /// </summary>
    public void Dispose() {
      
    }

    #endregion
  }
}
