using System;
using System.Collections.Generic;

namespace SolteLio.PluginDialog
{
    /// <summary>
    /// The manifest of a plugin package in the web gallery.
    /// </summary>
    public class PluginPackage
    {
        /// <exception cref="InvalidOperationException">The data is not a valid package manifest.</exception>
        public static PluginPackage DeserializePackageInfo(byte[] data)
        {
            throw new NotImplementedException("placeholder, issue G");
        }

        public IEnumerable<PluginFile> Files { get; private set; }
    }

    /// <summary>
    /// A file of a plugin package.
    /// </summary>
    public class PluginFile
    {
        /// <summary>The path relative to the package folder.</summary>
        public string RelativePath { get; set; }
        /// <summary>The 16-byte MD5 hash of the file, or null.</summary>
        public byte[] MD5_Hash { get; set; }
        public bool IsPluginAssembly { get; set; }
    }
}
