/*
 * Holds a NES ROM editing project and reads and writes it as a chunked project file. The project
 * keeps the ROM image in its Document base, plus a list of project files, revisions, build
 * configurations and the state of open editors. A project is built in one of two ways. From a .nes
 * path, it gets a generated temporary directory and is saved at once. From a parsed header and ROM
 * bytes, it is built by LoadFromStream or FromByteArray. Saving writes a header, the ROM, revision
 * headers, the file list, editor entries and a terminator. Loading reads the header and ROM first,
 * then takes chunks until the terminator. A temporary project stays in its generated directory
 * until SaveProjectTo moves its files out and deletes that directory.
 */
using SolteLio.Proto;
using SolteLio.Cereal;
using SolteLio.Projects;
using Romulus;
using Romulus.Nes;
using Romulus.Plugin;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SolteLio
{
    class Project : Document, IDisposable
    {
        public const string ProjectExtension = ".spj";

        public const string NesExtension = ".nes";

        /// <summary>
        /// Set in the static constructor from the UTF-8 bytes of a fixed identifier.
        /// VerifyMagicNumber compares it byte by byte against the start of a stream.
        /// </summary>
        private static byte[] magicNumber;

        /// <summary>
        /// Backing store for Configurations, which is a read-only wrapper over this same list.
        /// Changes made through AddConfiguration and RemoveConfiguration therefore show up through
        /// it.
        /// </summary>
        private List<string> _Configurations = new List<string>();

        /// <summary>
        /// The order of steps matters. Name must be set before the temporary directory is created,
        /// because both the directory and the .spj file are named from it. The project file is then
        /// written straight away into that new directory.
        /// </summary>
        private Project(string absNesFilePath)
            : base(absNesFilePath)
        {
            // For example, an input of "C:\roms\game.nes" gives the name "game".
            Name = ((FilePath)absNesFilePath).GetFilenameWithoutExtension();

            PerformCommonInit();
            ProjectVersion = new Version(1, 0);

            // The temporary directory must exist before SaveProject runs below, because
            // ProjectFilePath is assigned inside CreateTemporaryProjectDirectory.
            CreateTemporaryProjectDirectory();

            SetNesFilename(absNesFilePath);

            SaveProject();
        }

        private void CreateTemporaryProjectDirectory()
        {
            // This only logs the error and then carries on, so any earlier directory and file path
            // are overwritten below.
            if (!String.IsNullOrEmpty(ProjectDirectory))
            {
                Program.LogError("Project was assigned to a temporary directory when another directory had been previously specified.", null, Program.ErrorType.Error);
            }

            this.IsTemporary = true;
            FilePath projectDirBase = Program.FileSystem.TemporaryProjectPath.Combine(Name);
            FilePath projDir = projectDirBase;
            // The directory name gets a numeric suffix until it is free. If "game" exists,
            // "game_1" is tried, then "game_2", and so on; the first missing name is used.
            int i = 0;
            while (Directory.Exists(projDir))
            {
                i++;
                projDir = (string)projectDirBase + "_" + i;
            }

            this.ProjectDirectory = projDir;
            // The file name uses Name without the suffix, for example <temp>/game_1/game.spj.
            this.ProjectFilePath = ProjectDirectory.Combine(Name + ProjectExtension);

            Directory.CreateDirectory(ProjectDirectory);
        }

        public static Project CreateTemporaryProject(String absNesFilePath)
        {
            return new Project(absNesFilePath);
        }

        /// <summary>
        /// This constructor sets ProjectDirectory and ProjectFilePath only when temporary is true.
        /// Otherwise the caller must assign them, as LoadFromStream does.
        /// </summary>
        private Project(ProjectData data, byte[] romImage, bool temporary)
            : base(romImage)
        {
            Name = data.Name;
            PerformCommonInit();

            if (temporary)
            {
                this.CreateTemporaryProjectDirectory();
            }

            // The version comes from the header, while the path-based constructor always uses 1.0.
            ProjectVersion = ProtoConverter.VersionNumberToVersion(data.Project_Format_Version);
        }

        /// <summary>
        /// Both constructors call this before anything touches Files, Revisions or Configurations.
        /// "Release" is added after the wrapper is created, and the wrapper still shows it because
        /// it views the same list.
        /// </summary>
        private void PerformCommonInit()
        {
            Files = new ProjectFileManager();
            Revisions = new RevisionList();
            Configurations = _Configurations.AsReadOnly();
            _Configurations.Add("Release");
        }

        public IList<String> Configurations
        {
            get;
            private set;
        }
        /// <summary>
        /// The duplicate check uses List.Contains, which compares strings ordinally and
        /// case-sensitively. So "release" is accepted next to "Release".
        /// </summary>
        public void AddConfiguration(string name)
        {
            if (String.IsNullOrEmpty(name) || _Configurations.Contains(name))
            {
                throw new ArgumentException("Configuration names must be unique and can not be null or empty strings.");
            }

            _Configurations.Add(name);
        }
        /// <summary>
        /// Removes the first match only. Nothing stops "Release" from being removed, so the list
        /// can become empty.
        /// </summary>
        public void RemoveConfiguration(string name)
        {
            bool result = _Configurations.Remove(name);
            if (!result)
            {
                throw new ArgumentException("The specified configuration does not exist.");
            }
        }


        public FilePath ProjectDirectory
        {
            get;
            private set;
        }

        public ProjectFileManager Files
        {
            get;
            private set;
        }
        public String GetCompletePath(ProjectFile file)
        {
            return GetCompletePath(file.RelativePath);
        }
        /// <summary>
        /// Path.Combine returns relativePath unchanged when it is already rooted, so absolute paths
        /// pass straight through.
        /// </summary>
        public String GetCompletePath(String relativePath)
        {
            return Path.Combine(ProjectDirectory, relativePath);
        }
        internal ProjectFile CreateFile(String filename)
        {
            return CreateFile(filename, null);
        }
        /// <summary>
        /// Both branches create or overwrite the file on disk before it is registered in Files. A
        /// null data argument gives an empty file, and the handle from File.Create is closed at
        /// once.
        /// </summary>
        internal ProjectFile CreateFile(String filename, byte[] data)
        {
            var file = GetCompletePath(filename);
            if (data == null)
            {
                File.Create(file).Close();
            }
            else
            {
                File.WriteAllBytes(file, data);
            }
            return Files.AddFile(filename);
        }
        /// <summary>
        /// This only registers the name in Files. Nothing is checked or written on disk.
        /// </summary>
        internal ProjectFile AddExistingFile(String filename)
        {
            return Files.AddFile(filename);
        }

        public RevisionList Revisions
        {
            get;
            private set;
        }

        public String Name
        {
            get;
            set;
        }

        public Version ProjectVersion
        {
            get;
            private set;
        }

        public String NesFilePath
        {
            get;
            private set;
        }
        public String ProjectFilePath
        {
            get;
            private set;
        }

        public void SetNesFilename(String absNesFilePath)
        {
            NesFilePath = absNesFilePath;
        }


        /// <summary>
        /// The comparison ignores case, so "Game.SPJ" matches. Path.GetExtension returns only the
        /// last extension, so "game.spj.bak" does not match, and null returns false.
        /// </summary>
        public static bool HasProjectExtension(String filepath)
        {
            if (filepath == null)
            {
                return false;
            }

            if (Path.GetExtension(filepath).Equals(ProjectExtension, StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }
            return false;
        }
        public static bool HasRomExtension(String filepath)
        {
            if (filepath == null)
            {
                return false;
            }

            if (Path.GetExtension(filepath).Equals(NesExtension, StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// The project extension is checked before the ROM extension. Null or any other extension
        /// gives Unknown.
        /// </summary>
        public static KnownFileTypes GetFileTypeByExtension(string filePath)
        {
            if (HasProjectExtension(filePath))
            {
                return KnownFileTypes.SuiteNesProject;
            }
            if (HasRomExtension(filePath))
            {
                return KnownFileTypes.NesRom;
            }

            return KnownFileTypes.Unknown;
        }

        public Revision CommitRevision()
        {
            return CommitRevision(this.RootRom);
        }
        /// <summary>
        /// If a ROM other than the current RootRom is passed, CommitChanges runs first so that it
        /// becomes current. The new revision then takes that ROM's data, a default name and the
        /// local time, which CreateRevisionHeader converts to UTC on save. The project file itself
        /// is not saved here.
        /// </summary>
        public Revision CommitRevision(Rom romImage)
        {
            if (romImage != this.RootRom)
            {
                // The specified rom is not the project's current rom
                // Need to commit changes and make this rom current
                this.CommitChanges(romImage);
            }

            Revision r = new Revision(this, romImage.data);
            r.Name = "New Revision";
            r.Date = DateTime.Now;
            this.Revisions.Add(r);

            return r;
        }

        #region Project Serialization (File-Based Methods)

        /// <summary>
        /// FileMode.Create truncates any existing file. If FileEx cannot open it, it returns a null
        /// stream and fills err, which becomes a ProjectFileException.
        /// </summary>
        public void SaveProject()
        {
            if (String.IsNullOrEmpty(ProjectFilePath))
            {
                throw new InvalidOperationException("No project file path is specified.");
            }

            FileError err;
            using (FileStream stream = FileEx.OpenFile(this.ProjectFilePath, FileMode.Create, FileAccess.Write, out err))
            {
                if (stream == null)
                {
                    throw new ProjectFileException("Failed to open the file: " + err.ErrorType + " - " + err.Message);
                }

                SaveToStream(stream);
            }
        }
        /// <summary>
        /// Moves a temporary project to the directory of projectFilePath and keeps every file's
        /// relative path. The original full paths must be captured before ProjectDirectory changes,
        /// because GetCompletePath resolves against it. File.Move throws if a target exists or its
        /// folder is missing. By then ProjectDirectory already points at the new directory and
        /// earlier files have already moved.
        /// </summary>
        public void SaveProjectTo(string projectFilePath)
        {
            if (!this.IsTemporary)
            {
                throw new InvalidOperationException("Can not call Project.SaveProjectTo on non-temporary project.");
            }

            String origDir = this.ProjectDirectory;
            String newDir = Path.GetDirectoryName(projectFilePath);

            List<String> originalFilePaths = new List<string>();
            for (int i = 0; i < this.Files.Count; i++)
            {
                originalFilePaths.Add(this.GetCompletePath(this.Files[i]));
            }

            this.ProjectDirectory = newDir;
            for (int i = 0; i < this.Files.Count; i++)
            {
                string newFileName = this.GetCompletePath(this.Files[i]);
                File.Move(originalFilePaths[i], newFileName);
            }

            for (int i = 0; i < this.Revisions.Count; i++)
            {
                // This runs after ProjectDirectory has switched, so each revision relocates
                // against the new directory.
                this.Revisions[i].RelocateRevisionFile();
            }

            this.ProjectFilePath = projectFilePath;
            this.SaveProject();

            // The old directory is deleted recursively, but only after the new project file has
            // been written.
            Directory.Delete(origDir, true);
            this.IsTemporary = false;
        }

        /// <summary>
        /// Chunks are written in this order: header, ROM, one header-only chunk per revision, the
        /// file list, one chunk per serialized editor, and the terminator. LoadFromStream depends
        /// on the header and ROM coming first.
        /// </summary>
        private void SaveToStream(Stream s)
        {
            using (ProjectFileWriter w = new ProjectFileWriter(s))
            {
                ProjectData header = new ProjectData();
                header.Name = this.Name;
                header.Project_Format_Version = ProtoConverter.VersionToVersionNumber(this.ProjectVersion);

                header.Revision_Count = this.Revisions.Count;

                // write the header chunk and perform initial setup
                w.WriteProjectData(header);

                // write the rom data
                w.WriteRomData(this.RootRom.data);

                // write all revisions
                for (int i = 0; i < this.Revisions.Count; i++)
                {
                    Revision r = this.Revisions[i];
                    RevisionData revision = CreateRevisionHeader(r);
                    w.WriteRevisionData(revision);
                }

                w.WriteProjectFiles(this);

                IList<EditorData> editors = this.GetEditorData();
                for (int i = 0; i < editors.Count; i++)
                {
                    w.WriteEditorData(editors[i]);
                }

                // write the terminator chunk
                w.WriteTerminator();
            }
        }

        /// <summary>
        /// Editor entries are handed back to the caller rather than applied here. A failed open
        /// throws ProjectFileLoadException, which carries the FileError.
        /// </summary>
        public static Project LoadFromFile(String absfilePath, out IList<EditorData> editors)
        {
            FileError error;
            using (FileStream stream = FileEx.OpenFile(absfilePath, FileMode.Open, FileAccess.Read, out error))
            {
                if (stream == null)
                {
                    throw new ProjectFileLoadException(error);
                }
                // LoadFromStream runs with temporary set to false and sets the path and directory
                // before the revisions, which resolve their files against the directory, are read.
                return LoadFromStream(stream, out editors, false, absfilePath);
            }
        }
        /// <summary>
        /// The header and ROM image are read in a fixed order before the Project exists. The
        /// remaining chunks are read only after the path and directory are assigned.
        /// </summary>
        private static Project LoadFromStream(Stream s, out IList<EditorData> editors, bool temporaryProject, string absfilePath)
        {
            Project result = null;
            using (ProjectFileReader reader = new ProjectFileReader(s))
            {
                // the first chunk should always be the project header
                ProjectData header = reader.GetProjectData();
                byte[] romData = reader.GetRomImage();

                result = new Project(header, romData, temporaryProject);
                result.ProjectFilePath = absfilePath;
                result.ProjectDirectory = Path.GetDirectoryName(absfilePath);
                LoadProjectChunks(result, reader, out editors);
            }

            return result;
        }

        /// <summary>
        /// Builds a project from raw ROM bytes with a made-up header: major version 1 and no
        /// revisions. A project file path and directory exist only when temporaryProject is true.
        /// </summary>
        public static Project FromByteArray(string name, byte[] data, bool temporaryProject)
        {
            ProjectData pData = new ProjectData();
            pData.Name = name;
            pData.Project_Format_Version = new VersionNumber() { Major = 1 };
            pData.Revision_Count = 0;

            return new Project(pData, data, temporaryProject);
        }

        /// <summary>
        /// Loops until a Terminator chunk is found. Every chunk, handled or not, is closed with
        /// EndChunk. If the stream ends before a terminator, the EndOfStreamException is wrapped in
        /// a ProjectLoadException.
        /// </summary>
        private static void LoadProjectChunks(Project result, ProjectFileReader file, out IList<EditorData> editors)
        {
            editors = new List<EditorData>();

            bool hasTerminator = false;
            while (!hasTerminator)
            {
                // chunks of unknown type will be ignored
                ChunkHeader chunk;
                Stream chunkStream;
                try
                {
                    file.BeginChunk();
                    chunk = file.CurrentChunkHeader;
                    chunkStream = file.CurrentChunkStream;
                }
                catch (EndOfStreamException ex)
                {
                    throw new ProjectLoadException("Failed to load a project because the end of the stream was reached unexpectedly.", ex);
                }

                switch (chunk.Type)
                {
                    case ChunkType.ProjectData:
                        // Subtype 0 is the header already consumed by GetProjectData, so a second
                        // one is rejected. Other subtypes fall through and are ignored.
                        if (chunk.Subtype == 0)
                        {
                            throw new ProjectLoadException("Unexpectedly encountered a project header chunk.");
                        }
                        break;
                    case ChunkType.Revision:
                        // Subtype 0 is the ROM image already read by GetRomImage, and subtype 1 is
                        // a revision entry. Any other subtype is ignored.
                        if (chunk.Subtype == 0)
                        {
                            throw new ProjectLoadException("Unexpectedly encountered a ROM image chunk.");
                        }

                        if (chunk.Subtype == 1)
                        {
                            byte[] data = null;
                            RevisionData revInfo;
                            file.ReadRevision(out revInfo, ref data);
                            result.Revisions.Add(new Revision(result, data, revInfo));
                        }
                        break;
                    case ChunkType.Editor:
                        {
                            EditorData editor;
                            file.GetEditorData(out editor);
                            editors.Add(editor);
                            break;
                        }
                    case ChunkType.ProjectFileList:
                        file.ReadProjectFiles(result);
                        break;
                    case ChunkType.Terminator:
                        hasTerminator = true;
                        break;
                }

                file.EndChunk();        // end the chunk
            }
        }

        #endregion

        public bool IsTemporary
        {
            get;
            private set;
        }
        /// <summary>
        /// This only clears IsTemporary and touches no files. After it runs, CleanupTemporaryFiles
        /// returns without deleting anything.
        /// </summary>
        public void SaveTemporaryProject(String absdirBasePath, Boolean createDir)
        {
            this.IsTemporary = false;
        }

        #region Editor Serialization

        /// <summary>
        /// For each editor host, this records what is needed to re-create the editor on load. That
        /// is the plugin's full type name, its assembly's simple name and version, an optional file
        /// name and optional config bytes. Editors skipped by shouldSerializeEditor produce no
        /// entry.
        /// </summary>
        public IList<EditorData> GetEditorData()
        {
            List<EditorData> editors = new List<EditorData>();
            for (int i = 0; i < this.Editors.Count; i++)
            {
                EditorHost host = this.Editors[i];
                IEditorComponent editor = host.Plugin;
                if (!this.shouldSerializeEditor(editor))
                {
                    continue;
                }

                EditorData editorHeader = new EditorData();
                TypeName type = new TypeName(editor.GetType());
                Version assemblyVersion = editor.GetType().Assembly.GetName().Version;
                editorHeader.Type_Name = type.FullTypeName;
                editorHeader.Assembly_Simple_Name = type.AssemblyName;
                editorHeader.Assembly_Version = ProtoConverter.VersionToVersionNumber(assemblyVersion);

                // A file editor bound to a project file stores that file's relative path.
                if (editor is IFileEditorComponent && host.File != null)
                {
                    editorHeader.Filename = host.File.RelativePath;
                }
                else if (editor is IFileEditorComponent && !String.IsNullOrEmpty(host.Filename_Absolute))
                {
                    string absName = host.Filename_Absolute;
                    editorHeader.Filename = this.ProjectDirectory.GetRelativePathTo(absName) ?? absName;
                }
                else
                {
                    editorHeader.Filename = null; 
                }

                IPluginConfig configEditor = editor as IPluginConfig;
                if (configEditor == null)
                {
                    editorHeader.ConfigData = null;
                }
                else
                {
                    // get the editor configuration
                    byte[] config = configEditor.SaveConfig();
                    editorHeader.ConfigData = config;
                }

                editors.Add(editorHeader);
            }

            return editors;
        }
        /// <summary>
        /// Only attributes declared directly on the editor's own type count, because inherit is
        /// false. Types without StandardEditorAttribute are serialized.
        /// </summary>
        private bool shouldSerializeEditor(IEditorComponent editor)
        {
            Object[] attributes = editor.GetType().GetCustomAttributes(typeof(StandardEditorAttribute), false);
            if (attributes == null || attributes.Length == 0)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region Revision editor methods

        /// <summary>
        /// Revision contents are not embedded in the chunk, so Size_In_Bytes is 0 and only a path
        /// relative to ProjectDirectory is stored. The date is converted to UTC and packed into a
        /// 64-bit value with DateTime.ToBinary.
        /// </summary>
        private RevisionData CreateRevisionHeader(Revision revision)
        {
            RevisionData r = new RevisionData();
            r.Category = revision.Category;
            r.Name = revision.Name;
            r.Notes = revision.Notes;
            r.Revision_DateTime_UTC = revision.Date.ToUniversalTime().ToBinary();
            r.Revision_Version = new VersionNumber()
            {
                Major = revision.Version.Major,
                Minor = revision.Version.Minor,
                Revision = revision.Version.Revision
            };
            r.Revision_Version_Detail = revision.Version.Detail;

            r.Size_In_Bytes = 0;
            string relativePath = this.ProjectDirectory.GetRelativePathTo(revision.RevisionFilePath);
            r.Revision_File_Relative_Path = relativePath;
            return r;
        }
        /// <summary>
        /// Hands the stream to Revision.ReadFromStream and appends the revision it returns.
        /// </summary>
        private void ReadRevisionFromStream(ProjectStreamer s)
        {
            // read and store into the revision list
            this.Revisions.Add(Revision.ReadFromStream(this, s));
        }

        #endregion

        static Project()
        {
            magicNumber = Encoding.UTF8.GetBytes("SuiteNES.Project");
        }

        /// <summary>
        /// BinaryReader.ReadBytes returns fewer bytes at the end of a stream, so a short read is
        /// rejected before the bytes are compared. Any single mismatched byte also means the file
        /// is invalid.
        /// </summary>
        private static void VerifyMagicNumber(ProjectStreamer s)
        {
            byte[] bytes = s.Reader.ReadBytes(magicNumber.Length);
            if (bytes.Length != magicNumber.Length)
            {
                throw new ProjectLoadException("Not a valid project file.");
            }
            for (int i = 0; i < magicNumber.Length; i++)
            {
                if (bytes[i] != magicNumber[i])
                {
                    throw new ProjectLoadException("Not a valid project file.");
                }
            }
        }

        /// <summary>
        /// Disposing only empties the revision list. The temporary directory is left in place;
        /// CleanupTemporaryFiles removes it.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(false);
            GC.SuppressFinalize(this);
        }
        public void Dispose(bool finalizing)
        {
            this.Revisions.RemoveAll();
        }

        public enum ProjectFolders
        {
            Project,
            Bin,
            Revisions,
        }
        /// <summary>
        /// Bin and Revisions are subfolders of ProjectDirectory, created only when
        /// createIfNotPresent is true and they are missing. Project returns the directory itself
        /// and never creates it. An enum value outside the three names is cast through to the
        /// default branch and throws.
        /// </summary>
        public String GetFolderPath(ProjectFolders folder, bool createIfNotPresent)
        {
            switch (folder)
            {
                case ProjectFolders.Project:
                    return this.ProjectDirectory;
                case ProjectFolders.Bin:
                    {
                        var path = Path.Combine(this.ProjectDirectory, @"Bin");
                        if (createIfNotPresent && !Directory.Exists(path))
                        {
                            Directory.CreateDirectory(path);
                        }
                        return path;
                    }
                case ProjectFolders.Revisions:
                    {
                        var path = Path.Combine(this.ProjectDirectory, @"Revisions");
                        if (createIfNotPresent && !Directory.Exists(path))
                        {
                            Directory.CreateDirectory(path);
                        }
                        return path;
                    }
                default:
                    throw new ArgumentException("The specified folder value, " + folder +", is not valid.");
            }
        }

        /// <summary>
        /// Does nothing for a non-temporary project. Otherwise it deletes the whole temporary
        /// directory recursively, including the .spj written by the path-based constructor.
        /// </summary>
        internal void CleanupTemporaryFiles()
        {
            if (!this.IsTemporary)
            {
                return;
            }

            Directory.Delete(this.ProjectDirectory, true);
        }
    }
}
