using System;
using System.IO;
using SolteLio.Projects;
using SolteLio.Proto;


namespace SolteLio.Cereal {
  /// <summary>
  /// A project file that has opened for writing.
  /// </summary>
  class ProjectFileWriter : ProjectFileIO, IDisposable {
    /// <summary>
    /// Create a new ProjectFileWriter object from the specified stream.
    /// </summary>
    /// <remarks>
    /// When this project is disposed, it will have no effect on the wrapped stream.
    /// The caller is responsible for disposing the passed stream.
    /// </remarks>
    /// <param name="output">The stream.</param>
    public ProjectFileWriter(Stream output)
      : base(output) {
      // The magic bytes are written at the stream's current position as soon as the writer is
      // created. Every chunk then follows them.
      output.Write(MagicNumber, 0, MagicNumber.Length);
    }


    /// <summary>
    /// Write a project data header.
    /// </summary>
    /// <param name="data">The project data protobuf obejct to serialize.</param>
    public void WriteProjectData(ProjectData data) {
      // Each chunk header carries the data length, so the data is buffered first and the header is
      // written ahead of it.
      MemoryStream tempDataBuffer = GetBuffer();
      try {
        SerializeProto<ProjectData>(data, tempDataBuffer);

        var header = new ChunkHeader(ChunkType.ProjectData, (byte)ChunkSubtypes.ProjectSubtypes.ProjectHeader,
          tempDataBuffer.Length, String.Empty);
        header.WriteTo(Stream);
        tempDataBuffer.WriteTo(Stream);
      }
      finally {
        FreeBuffer(tempDataBuffer);
      }
    }


    /// <summary>
    /// Create a new revision chunk for the project.
    /// One revision chunk must be added to the project before data is saved.
    /// </summary>
    /// <remarks>
    /// The primary revision is saved in the root directory of the project.
    /// Additional revisions are saved in the 'Revisions' subfolder.  This
    /// method creates and saves an additional revision.
    /// </remarks>
    /// <param name="data">The revision information.</param>
    /// <param name="romImage">The ROM image data.</param>
    public void WriteRevisionData(RevisionData data, byte[] romImage) {
      WriteRevisionData_Internal(data, romImage,
        ChunkSubtypes.RevisionSubtypes.Revision);
    }

    /// <summary>
    /// Create a new revision chunk for the project, specifying the revision information
    /// but storing the ROM in Revisions/xyz.nes.
    /// </summary>
    /// <remarks>
    /// The primary revision is saved in the root directory of the project.
    /// Additional revisions are saved in the 'Revisions' subfolder.  This
    /// method creates and saves an additional revision.
    /// </remarks>
    /// <param name="data">The revision information.</param>
    public void WriteRevisionData(RevisionData data) {
      WriteRevisionData_Internal(data,
        ChunkSubtypes.RevisionSubtypes.Revision);
    }

    /// <summary>
    /// Write an editor data chunk.
    /// </summary>
    /// <param name="editor">Editor supplied data.</param>
    public void WriteEditorData(EditorData editor) {
      MemoryStream tempDataBuffer = GetBuffer();
      try {
        SerializeProto(editor, tempDataBuffer);
        long dataLength = tempDataBuffer.Length;

        var header = new ChunkHeader(ChunkType.Editor,
          (byte)ChunkSubtypes.EditorSubtypes.EditorInstance, dataLength, String.Empty);

        header.WriteTo(Stream);
        tempDataBuffer.WriteTo(Stream);
      }
      finally {
        FreeBuffer(tempDataBuffer);
      }
    }


    /// <summary>
    /// Saving project files
    /// </summary>
    /// <param name="project">The project</param>
    public void WriteProjectFiles(Project project) {
      MemoryStream tempDataBuffer = GetBuffer();
      try {
        ProjectFileList list = new ProjectFileList();
       
        for (int i = 0; i < project.Files.Count; i++) {
          ProjectFile f = project.Files[i];
          ProjectFileReference r = new ProjectFileReference();
          r.Action = (int)f.Action;
          r.Build_Output_File = f.BuildOutputFile;
          r.Command = f.Command;
          r.Patch_Offset = f.PatchOffset;
          r.Relative_Path = f.RelativePath;

          for (int j = 0; j < f.EnabledConfigurations.Count; j++) {
            r.Enabled_Configurations.Add(f.EnabledConfigurations[j]);
          }

          list.files.Add(r);
        }

        SerializeProto(list, tempDataBuffer);
        long dataLength = tempDataBuffer.Length;

        var header = new ChunkHeader(ChunkType.ProjectFileList,
          (byte)ChunkSubtypes.ProjectFileListSubtypes.ProjectFileList, dataLength, "Project files");

        header.WriteTo(Stream);
        tempDataBuffer.WriteTo(Stream);
      }
      finally {
        FreeBuffer(tempDataBuffer);
      }
    }

    /// <summary>
    /// Write a revision chunk with default revision data and a ROM image.
    /// </summary>
    /// <param name="romImage">The ROM image.</param>
    public void WriteRomData(byte[] romImage) {
      RevisionData data = new RevisionData();
      data.Category = String.Empty;
      data.Name = String.Empty;
      data.Notes = String.Empty;
      // The time is stored as DateTime.ToBinary of a UTC value.
      data.Revision_DateTime_UTC = DateTime.Now.ToUniversalTime().ToBinary();
      data.Revision_Version = new VersionNumber() { Major = 0, Minor = 0, Build = 0, Revision = 0 };
      data.Revision_Version_Detail = String.Empty;
      // This size must equal the array length, or WriteRevisionData_Internal throws.
      data.Size_In_Bytes = romImage.Length;

      // PrimaryCopy is the only subtype that GetRomImage accepts.
      WriteRevisionData_Internal(data, romImage, ChunkSubtypes.RevisionSubtypes.PrimaryCopy);
    }

    /// <summary>
    /// This private method creates the revision chunk data.
    /// </summary>
    /// <remarks>
    /// The primary revision is saved in the root directory of the project.
    /// Additional revisions are saved in the 'Revisions' subfolder.
    /// </remarks>
    /// <param name="data"></param>
    /// <param name="romImage"></param>
    /// <param name="subtype"></param>
    private void WriteRevisionData_Internal(RevisionData data, byte[] romImage, ChunkSubtypes.RevisionSubtypes subtype) {
      if (romImage == null)
        throw new ArgumentNullException("romImage");
      if (data == null)
        throw new ArgumentNullException("data");
      if (data.Size_In_Bytes != romImage.Length)
        throw new ArgumentException("RevisionData rom size did not match actual rom size.");

      //
      // Serialize the revision information, including the ROM image, to a scratch buffer
      // and calculate its length.
      MemoryStream tempDataBuffer = GetBuffer();
      try {
        SerializeProto(data, tempDataBuffer);
        // The chunk length covers the length-prefixed RevisionData and the raw ROM bytes written
        // after it. For example, a 40-byte encoding plus a 32768-byte ROM gives 32808.
        long dataLength = tempDataBuffer.Length + romImage.Length;

        var header = new ChunkHeader(ChunkType.Revision, (byte)subtype, dataLength,
          data.Name);
        header.WriteTo(Stream);
        tempDataBuffer.WriteTo(Stream);
        Stream.Write(romImage, 0, romImage.Length);
      }
      finally {
        FreeBuffer(tempDataBuffer);
      }
    }

    private void WriteRevisionData_Internal(RevisionData data, ChunkSubtypes.RevisionSubtypes subtype) {
      if (data == null)
        throw new ArgumentNullException("data");
      // Without embedded bytes, a revision must name its file. This is the same rule ReadRevision
      // checks on load.
      if (String.IsNullOrEmpty(data.Revision_File_Relative_Path))
        throw new ArgumentException("Revision file path not specified in 'data'.");

      //
      // Serialize the revision information to a scratch buffer
      // and calculate its length.
      MemoryStream tempDataBuffer = GetBuffer();
      try {
        SerializeProto(data, tempDataBuffer);
        long dataLength = tempDataBuffer.Length;

        var header = new ChunkHeader(ChunkType.Revision, (byte)subtype, dataLength,
          data.Name);
        header.WriteTo(Stream);
        tempDataBuffer.WriteTo(Stream);
      }
      finally {
        FreeBuffer(tempDataBuffer);
      }
    }


    /// <summary>
    /// Writes the provided protobuf data as a serialized chunk to the current stream.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="data">The data to write.</param>
    /// <param name="type">The chunk type to specify in the header.</param>
    /// <param name="subtype">The chunk subtype to specify in the header.</param>
    /// <param name="name">The chunk name to specify in the header.</param>
    public void WriteProtoChunk<T>(T data, ChunkType type, byte subtype, string name) {
      MemoryStream tempDataBuffer = GetBuffer();
      try {
        SerializeProto<T>(data, tempDataBuffer);

        var header = new ChunkHeader(type, subtype, tempDataBuffer.Length, name);
        header.WriteTo(Stream);
        tempDataBuffer.WriteTo(Stream);
      }
      finally {
        FreeBuffer(tempDataBuffer);
      }
    }

    /// <summary>
    /// Write a terminator record.  This is entirely optional.
    /// </summary>
    public void WriteTerminator() {
      // A terminator is a header with subtype 0, a length of 0 and no data.
      var header = new ChunkHeader(ChunkType.Terminator, 0, 0, String.Empty);
      header.WriteTo(Stream);
    }

    /// <summary>
    /// Nothing is released here, because the output stream belongs to the caller.
    /// </summary>
    public void Dispose() {

    }
  }
}
