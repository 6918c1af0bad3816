using System;

namespace SolteLio.Proto
{
    /// <summary>
    /// Converts between System.Version and the project file's VersionNumber. A Version without a
    /// build or revision part reports it as -1; it is stored as -1 and read back as a shorter
    /// Version.
    /// </summary>
    static class ProtoConverter
    {
        public static Version VersionNumberToVersion(VersionNumber v)
        {
            if (v.Build < 0)
                return new Version(v.Major, v.Minor);
            if (v.Revision < 0)
                return new Version(v.Major, v.Minor, v.Build);
            return new Version(v.Major, v.Minor, v.Build, v.Revision);
        }

        public static VersionNumber VersionToVersionNumber(Version v)
        {
            return new VersionNumber() { Major = v.Major, Minor = v.Minor, Build = v.Build, Revision = v.Revision };
        }
    }
}
