using System;

namespace SolteLio
{
    /// <summary>
    /// A project file could not be opened.
    /// </summary>
    public class ProjectFileLoadException : Exception
    {
        public ProjectFileLoadException(FileError error)
            : base(error.Message)
        {
        }
    }
}
