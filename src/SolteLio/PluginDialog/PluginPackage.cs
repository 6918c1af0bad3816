using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace SolteLio.PluginDialog
{
    /// <summary>
    /// The manifest of a plugin package in the web gallery, an XML document:
    /// &lt;PluginPackage&gt;&lt;Files&gt;&lt;PluginFile&gt;&lt;RelativePath&gt;…&lt;/RelativePath&gt;&lt;MD5_Hash&gt;(hex)&lt;/MD5_Hash&gt;
    /// &lt;IsPluginAssembly&gt;true&lt;/IsPluginAssembly&gt;&lt;/PluginFile&gt;…&lt;/Files&gt;&lt;/PluginPackage&gt;
    /// </summary>
    public class PluginPackage
    {
        static readonly XmlSerializer serializer = new XmlSerializer(typeof(PluginPackage));

        /// <exception cref="InvalidOperationException">The data is not a valid package manifest.</exception>
        public static PluginPackage DeserializePackageInfo(byte[] data)
        {
            using (var stream = new MemoryStream(data))
            {
                return (PluginPackage)serializer.Deserialize(stream);
            }
        }

        public List<PluginFile> Files { get; set; } = new List<PluginFile>();
    }

    /// <summary>
    /// A file of a plugin package.
    /// </summary>
    public class PluginFile
    {
        /// <summary>The path relative to the package folder.</summary>
        public string RelativePath { get; set; }
        /// <summary>The 16-byte MD5 hash of the file, or null.</summary>
        [XmlElement(DataType = "hexBinary")]
        public byte[] MD5_Hash { get; set; }
        public bool IsPluginAssembly { get; set; }
    }
}
