using System;
using System.Collections.Generic;

namespace SolteLio
{
    /// <summary>
    /// The editors and builders registered for each file extension (upper case, without the dot).
    /// </summary>
    static class FileTypeManager
    {
        public static IList<EditorInfo> GetFileEditors(string extension)
        {
            throw new NotImplementedException("placeholder, issue E");
        }

        public static BuilderInfo? GetDefaultBuilder(string extension)
        {
            throw new NotImplementedException("placeholder, issue E");
        }

        public static IList<BuilderInfo> GetFileBuilders(string extension)
        {
            throw new NotImplementedException("placeholder, issue E");
        }
    }

    /// <summary>An editor that can open a file type.</summary>
    public struct EditorInfo
    {
        public string EditorName { get; set; }
        /// <summary>An IFileEditorComponent control type.</summary>
        public TypeName EditorType { get; set; }
    }

    /// <summary>A builder that can build a file type.</summary>
    public struct BuilderInfo
    {
        public string BuilderName { get; set; }
        /// <summary>An IBuilder type.</summary>
        public TypeName BuilderType { get; set; }
    }
}
