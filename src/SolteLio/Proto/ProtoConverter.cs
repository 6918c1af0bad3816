using System;

namespace SolteLio.Proto
{
    /// <summary>
    /// Converts between System.Version and the project file's VersionNumber.
    /// </summary>
    static class ProtoConverter
    {
        public static Version VersionNumberToVersion(VersionNumber v)
        {
            throw new NotImplementedException("placeholder, issue E");
        }

        public static VersionNumber VersionToVersionNumber(Version v)
        {
            throw new NotImplementedException("placeholder, issue E");
        }
    }
}
