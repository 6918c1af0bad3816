/*
 * Holds one stored version of a project's data with its metadata, keeping the bytes in a file
 * under the project's Revisions folder. Constructors either write the given bytes to a newly
 * numbered file or adopt an existing file from a relative path. GetRevisionData reads that file
 * and holds the array through a weak reference, so repeated reads can reuse it until the garbage
 * collector reclaims it. WriteToStream writes serialized metadata followed by the raw bytes, and
 * ReadFromStream reads them back in that order and writes the bytes to a new file. RevisionVersion
 * is a serializable major, minor, revision and detail value with formatting and ordering.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using SolteLio.Cereal;
using SolteLio.Proto;
using Romulus;

namespace SolteLio.Projects
{
    internal class Revision : IDisposable
    {
        /// <summary>
        /// Provides the project directory and the Revisions folder that every file path is built
        /// from.
        /// </summary>
        private Project owner;
        private bool isTemporaryFile = false;
        /// <summary>
        /// Lets the collector reclaim the bytes; once it does, GetRevisionData reads the file
        /// again.
        /// </summary>
        private WeakReference<byte[]> dataCache;
        /// <summary>
        /// Path of the data file relative to the Revisions folder; GetRevisionFileFullPath combines
        /// the two.
        /// </summary>
        private string RevisionFilename { get; set; }
        public FilePath RevisionFilePath { get; private set; }

        public string     Name    { get; set; }
        public string     Category{ get; set; }
        public RevisionVersion  Version { get; set; }
        public DateTime   Date    { get; set; }
        public string     Notes   { get; set; }
        /// <summary>
        /// WriteToStream uses this count to copy the file's bytes when no cached array is alive.
        /// </summary>
        public int  SizeInBytes             { get; private set; }

        /// <summary>
        /// One counter shared by every instance in the process, so file names are unique within a
        /// run.
        /// </summary>
        private static long revisionIndex = 0;

        public Revision(Project owner, byte[] data)
        {
            if(owner == null)
                throw new ArgumentNullException("owner");
            if(data == null)
                throw new ArgumentNullException("data");

            this.owner = owner;
            SizeInBytes = data.Length;
            Version = new RevisionVersion();
            CreateRevisionFile(data, 0, data.Length);
        }

        public Revision(Project owner, byte[] data, RevisionData properties)
        {
            if(owner == null)
                throw new ArgumentNullException("owner");
            if(properties == null)
                throw new ArgumentNullException("properties");
            // A revision needs its bytes from somewhere: either the array or an existing file
            // named in properties.
            if(data == null && string.IsNullOrEmpty(properties.Revision_File_Relative_Path))
                throw new ArgumentException("Data can not be null if no file is specified via the 'properties' " +
                                            "parameter.");
            
            // The size is checked only against supplied bytes; when the data comes from a file,
            // Size_In_Bytes is taken as given.
            if(data != null && properties.Size_In_Bytes != data.Length)
                throw new ArgumentException("RevisionData's specified ROM size did not match actual rom size.");

            this.owner = owner;
            Version = new RevisionVersion();
            Name = properties.Name;
            Category = properties.Category;
            Version = new RevisionVersion(properties.Revision_Version,
                                          properties.Revision_Version_Detail);
            // The stored value is a binary DateTime that is converted to local time for display.
            Date = DateTime.FromBinary(properties.Revision_DateTime_UTC).ToLocalTime();
            Notes = properties.Notes;
            SizeInBytes = (int)properties.Size_In_Bytes;

            if(data == null)
                SetRevisionFile(properties.Revision_File_Relative_Path);
            else
                CreateRevisionFile(data, 0, data.Length);
        }

        // moves the underlying revision file into the project's Revisions directory (if it isn't there already)
        public void RelocateRevisionFile()
        {
            string src = RevisionFilePath;
            // The target is rebuilt from RevisionFilename, so a file that was adopted from
            // elsewhere gets moved into the Revisions folder.
            string dst = GetRevisionFileFullPath();

            string dir = Path.GetDirectoryName(dst);
            if(!Directory.Exists(dir))
                Directory.CreateDirectory(dir);

            // String inequality is ordinal, so paths that differ only in letter case still cause a
            // move.
            if(src != dst)
            {
                File.Move(src, dst);
                RevisionFilePath = dst;
            }
        }

        #region Revision File Handling

        private void CreateRevisionFile(byte[] data, int dataOffset, int dataLength)
        {
            // NOTE: We should never try to create more than one revision file for a single revision instance
            if(!RevisionFilePath.IsEmpty)
                throw new InvalidOperationException("Attempted to create a revision file when one already exists.");

            // The numbering starts anew in each run, so the names of revision files that a
            // reopened project already has are skipped rather than overwritten.
            do
            {
                RevisionFilename = GetNewRevisionFilename();
                RevisionFilePath = GetRevisionFileFullPath();
            }
            while (File.Exists(RevisionFilePath));

            // FileMode.Create would overwrite, but the loop above has already picked a name that
            // does not exist.
            using(FileStream fs = new FileStream(RevisionFilePath, FileMode.Create, FileAccess.Write))
                fs.Write(data, dataOffset, dataLength);
        }

        private void SetRevisionFile(string relPath)
        {
            // Turns a path relative to the project directory into one relative to the Revisions
            // folder, then rebuilds the full path from it.
            FilePath fullPath = owner.ProjectDirectory.Combine(relPath);
            FilePath dir = owner.GetFolderPath(Project.ProjectFolders.Revisions, false);
            RevisionFilename = dir.GetRelativePathTo(fullPath);
            RevisionFilePath = GetRevisionFileFullPath();
        }

        private FilePath GetRevisionFileFullPath()
        {
            string revFolderPath = owner.GetFolderPath(Project.ProjectFolders.Revisions, true);
            return Path.Combine(revFolderPath, RevisionFilename);
        }

        #endregion

        #region Binary Deserialization

        /// <summary>
        /// Restores metadata only; ReadFromStream creates the data file once it has read the bytes
        /// that follow.
        /// </summary>
        Revision(Project owner, RevisionDat data)
        {
            this.owner = owner;
            Name = data.name;
            Category = data.category;
            Version = data.version;
            Date = data.date;
            Notes = data.notes;
            SizeInBytes = data.sizeInBytes;
        }

        public byte[] GetRevisionData()
        {
            byte[] buf;

            // try to get our buf into a memory-cached state
            if(dataCache != null && dataCache.TryGetTarget(out buf) && buf != null)
                return buf;

            // otherwise, read from disk...
            buf = File.ReadAllBytes(RevisionFilePath);

            // ...and cache the data if we succeeded
            dataCache = new WeakReference<byte[]>(buf);
            return buf;
        }

        #endregion

        #region Dispose Pattern

        /// <summary>
        /// Passes true so that an IO failure during finalization is swallowed instead of thrown.
        /// </summary>
        ~Revision()
        {
            Dispose(true);
        }

        public void Dispose()
        {
            Dispose(false);
            // Cleanup is already done, so the finalizer must not run it a second time.
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool finalizing)
        {
            try
            {
                if(isTemporaryFile)
                {
                    if (!RevisionFilePath.IsEmpty)
                    {
                        File.Delete(RevisionFilePath);
                        RevisionFilePath = FilePath.Empty;
                    }
                }
            }
            catch(IOException e1)
            {
                if(!finalizing) // don't allow an exception to propagate if we're finalizing the revision
                    throw new RevisionFileException("Failed to delete a revision file.", e1);
            }
            // Reached only when no exception escaped, so a failed delete outside finalization
            // leaves the path set.
            RevisionFilePath = FilePath.Empty;
            dataCache = null;
        }

        #endregion

        private static string GetNewRevisionFilename()
        {
            revisionIndex++;
            // The x4 format pads to at least four hex digits: index 255 gives rev00ff.dat and
            // 65536 gives rev10000.dat.
            string hex = revisionIndex.ToString("x4");
            return "rev" + hex + ".dat";
        }

        #region Streaming

        public void WriteToStream(ProjectStreamer s)
        {
            // Metadata goes first and the raw bytes follow, which is the order ReadFromStream
            // expects.
            RevisionDat data = new RevisionDat(this);

            s.Formatter.Serialize(s.Stream, data);

            byte[] buf = null;
            // A still-live cached array is written directly; otherwise SizeInBytes bytes are
            // copied from the file.
            if(dataCache != null)
                dataCache.TryGetTarget(out buf);

            if(buf != null)
            {
                s.Stream.Write(buf, 0, buf.Length);
            }
            else
            {
                using(FileStream fs = new FileStream(RevisionFilePath, FileMode.Open, FileAccess.Read))
                {
                    try
                    {
                        s.WriteRevisionFromStream(fs, SizeInBytes);
                    }
                    catch(RevisionFileException e1)
                    {
                        throw new RevisionFileException("An error occurred while trying to read a " +
                            "revision from disk.", e1);
                    }
                }
            }
        }

        public static Revision ReadFromStream(Project owner, ProjectStreamer s)
        {
            // The as cast yields null for any other object type, which is then reported as a load
            // error.
            RevisionDat datObj = s.Formatter.UnsafeDeserialize(s.Stream, null) as RevisionDat;
            if(datObj == null)
                throw new ProjectLoadException("Unexpected object in project stream.");

            Revision rev = new Revision(owner, datObj);
            try
            {
                // Loads exactly sizeInBytes bytes into the streamer's RevisionBuffer, which is
                // then written to a new file.
                s.ReadRevisionData(datObj.sizeInBytes);
            }
            catch(RevisionFileException e1)
            {
                throw new ProjectLoadException("Failed to load a revision: " + e1.Message, e1);
            }

            rev.CreateRevisionFile(s.RevisionBuffer, 0, datObj.sizeInBytes);
            return rev;
        }

        #endregion
    }

    [Serializable]
    public class RevisionVersion
    {
        public int Major { get; set; }
        public int Minor { get; set; }
        public int Revision { get; set; }
        public string Detail { get; set; }

        /// <summary>
        /// Major 1, Minor 2, Revision 0, Detail "b" gives "1.2.b"; with Revision 3 it gives
        /// "1.2.3.b", because a zero revision and an empty detail are left out.
        /// </summary>
        public override string ToString()
        {
            string detailString = null;
            if(!string.IsNullOrEmpty(Detail))
                detailString = "." + Detail;

            string revisionString = null;
            if(Revision != 0)
                revisionString = "." + Revision.ToString();

            return Major.ToString() + "." + Minor.ToString()  +
                   revisionString + detailString;
        }

        public RevisionVersion()
        {

        }

        public RevisionVersion(VersionNumber number, string detail)
        {
            Major = number.Major;
            Minor = number.Minor;
            Revision = number.Revision;
            // When the revision part is 0 the build part takes its place, so Revision 0 with Build
            // 7 gives Revision 7.
            if(Revision == 0 && number.Build != 0)
                Revision = number.Build;
            Detail = detail;
        }

        /// <summary>
        /// Null sorts below any version; otherwise Major, Minor and Revision are compared in turn,
        /// then Detail, with a null detail treated as empty and compared by culture.
        /// </summary>
        public int CompareTo(RevisionVersion v)
        {
            if(v == null)
                return 1;

            int x;
            if((x = Major.CompareTo(v.Major)) == 0)
                if((x = Minor.CompareTo(v.Minor)) == 0)
                    if ((x = Revision.CompareTo(v.Revision)) == 0)
                        x = string.Compare(Detail??string.Empty, v.Detail??string.Empty);

            return x;
        }
    }
}
