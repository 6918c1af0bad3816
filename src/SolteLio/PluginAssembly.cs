using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Drawing;
using Romulus.Plugin;

namespace SolteLio
{
    /// <summary>Read-only member wrapper for PluginAssemblyAttribute instances. A 
    /// user-defined attribute that specifies editor-independent metadata for an 
    /// assembly contsaining editor plugins.</summary>
    [Serializable]
    internal class PluginAssembly
    {

        /// <summary>Indicates an error loading a plugin module.</summary>
        public class PluginLoadException : Exception
        {
            private const string defaultMessage = "An error occurred loading a plugin module, component, or configuration.";
            public PluginLoadException(string message)
                : base(message)
            {
            }
            public PluginLoadException() : base(defaultMessage) { }
            public PluginLoadException(string message, Exception inner)
                : base(message, inner)
            {
            }
            public PluginLoadException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
                : base(info, context)
            {
            }
        }

        public string _AssemblyPath;
        public string _Version;
        public string _Name;
        public string _Author;
        public string _ShortDescription;
        public string _LongDescription;
        public string _Copyright;
        public string _URL;
        /// <summary>
        /// The field names are public and serialized; renaming any of them makes configs saved
        /// earlier fail to restore that value.
        /// </summary>
        public bool _PluginAssemblyAttributePresest;
        private bool _IsBuiltIn;
        /// <summary>
        /// Not serialized, so after a config is loaded every entry reads as not loaded, including
        /// the built-in one restored from the file.
        /// </summary>
        [NonSerialized]
        private bool _IsLoaded;
        /// <summary>
        /// The icon is kept as PNG bytes because the bitmap field is not serialized.
        /// </summary>
        private byte[] _AssemblyIconData;

        [NonSerialized]
        private Bitmap _AssemblyIcon;

        /// <summary>The absolute path to the plugin assembly file that contains plugins.</summary>
        public string AssemblyPath { get { return _AssemblyPath; } set { _AssemblyPath = value; } }

        /// <summary>The assembly version.</summary>
        public string Version { get { return _Version; } set { _Version = value; } }

        /// <summary>The user-defined name of the plugin.</summary>
        public string Name { get { return _Name; } set { _Name = value; } }

        /// <summary>The name of the author of the plugin.</summary>
        public string Author { get { return _Author; } set { _Author = value; } }

        /// <summary>A short description of the plugin's functionality.</summary>
        public string ShortDescription { get { return _ShortDescription; } set { _ShortDescription = value; } }

        /// <summary>A detailed description of the plugin's functionality.</summary>
        public string LongDescription { get { return _LongDescription; } set { _LongDescription = value; } }

        /// <summary>Copyright information for the plugin</summary>
        public string Copyright { get { return _Copyright; } set { _Copyright = value; } }

        /// <summary>The developer's URL for the plugin.</summary>
        public string URL { get { return _URL; } set { _URL = value; } }

        /// <summary>If false, informative plugin properties (name, author, etc) were not loaded.</summary>
        public bool PluginAssemblyAttributePresent { get { return _PluginAssemblyAttributePresest; } set { _PluginAssemblyAttributePresest = value; } }

        public bool IsBuiltIn { get { return _IsBuiltIn; } set { _IsBuiltIn = value; } }

        /// <summary>Indicates whether the assembly is currently loaded (ie, plugins from this assembly are available).</summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool IsLoaded { get { return _IsLoaded; } set { _IsLoaded = value; } }


        [System.Xml.Serialization.XmlIgnore]
        public bool IsQueuedForRemoval { get { return PluginManager.IsQueuedForRemoval(this); } }



        /// <summary>The assemlby's icon.</summary>
        public byte[] AssemblyIconData
        { 
            get { return _AssemblyIconData; }
            set
            {
                // Once set, the raw data cannot be replaced; only the AssemblyIcon setter, which
                // writes the field directly, can change it.
                if (_AssemblyIconData != null)
                {
                    // We're not sure why anyone would need to modify the icon once it's been set, so throw an exception. Let's not ignore possible 
                    // programmer error.
                    throw new InvalidOperationException("PluginAssembly.AssemblyIconData can not be set more than once.");
                }
                _AssemblyIconData = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public Bitmap AssemblyIcon
        {
            get 
            {
                if (_AssemblyIcon != null) return _AssemblyIcon;
                if (_AssemblyIconData == null) return null;

                try
                {
                    // The MemoryStream is not disposed because GDI+ needs the stream to stay open
                    // for the life of the Bitmap.
                    _AssemblyIcon = (Bitmap)Bitmap.FromStream(new MemoryStream(_AssemblyIconData));
                }
                catch
                {
                    // If loading the icons fails, but the reference no longer exists, any attempt to get the icon will not retry. The 
                    // icon will simply be treated as not being specified.
                    _AssemblyIconData = null;
                }
                return _AssemblyIcon;
            }
            set 
            {
                _AssemblyIcon = value;
                if(value == null)
                {
                    _AssemblyIconData = null;
                }
                else
                {
                    var stream = new MemoryStream();
                    // PNG keeps the alpha channel of the 32-bit icon bitmap.
                    _AssemblyIcon.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                    _AssemblyIconData = stream.ToArray();
                }
            }
        }



        private List<EditorPluginInfo> _EditorPlugins = new List<EditorPluginInfo>();
        /// <summary>Editors defined within the plguin assembly.</summary>
        public List<EditorPluginInfo> EditorPlugins { get { return _EditorPlugins; } }

        public PluginAssembly()
        {
        }

        /// <summary>Creates plugin info from a specified assembly.</summary>
        /// <param name="assembly">Assembly to construct object from.</param>
        public PluginAssembly(Assembly assembly)
        {
            // The code base URI is turned into a local path so stored paths match those compared
            // in RegisterPlugin.
            AssemblyPath = new Uri(assembly.CodeBase).LocalPath;

            Version = assembly.GetName().Version.ToString();
            Name = assembly.GetName().Name;

            var metaData = assembly.GetCustomAttributes(typeof(PluginAssemblyAttribute), true);
            if (metaData.Length == 1 && metaData[0] is PluginAssemblyAttribute)
            {
                PluginAssemblyAttribute meta = metaData[0] as PluginAssemblyAttribute;
                Name = meta.Name;

                ShortDescription = meta.ShortDescription;
                LongDescription = meta.LongDescription;
                Copyright = meta.Copyright;
                Author = meta.Author;
                URL = meta.Url;

                _PluginAssemblyAttributePresest = true;
            }
            else
            {
                // With no attribute, Name changes to "Unknown" and the assembly name read above is
                // lost.
                Name = "Unknown";
                ShortDescription = string.Empty;
                LongDescription = string.Empty;
                Copyright = null;
                Author = "Unknown";
                URL = null;
                _PluginAssemblyAttributePresest = false;
            }

            Version = assembly.GetName().Version.ToString();

            // The editor scan runs last, after all metadata fields are set, so each
            // EditorPluginInfo refers to a complete object.
            LoadNewAssembly(assembly);
        }

        /// <summary>Ensures that necessary resources are loaded.</summary>
        /// <exception cref="PluginLoadException">Thrown when the plugin file can not be loaded.</exception>
        /// <exception cref="System.InvalidOperationException">Thrown if the assembly is already loaded.</exception>
        public void LoadAssembly()
        {
            if (_IsLoaded) throw new InvalidOperationException("The assembly is already loaded.");

            // Try see if referenced assembly is already loaded
            var assms = AppDomain.CurrentDomain.GetAssemblies();
            for (int i = 0; i < assms.Length; i++)
            {
                // The code base URI is compared as a local path, the form AssemblyPath is stored in;
                // dynamic assemblies, such as the XML serializers', have no code base.
                if (!assms[i].IsDynamic && new Uri(assms[i].CodeBase).LocalPath == this.AssemblyPath)
                {
                    LoadKnownAssembly(assms[i]);
                    return;
                }
            }

            // Try to load assembly from referenced file name
            if (File.Exists(AssemblyPath))
            {
                // LoadFile loads by exact path and does not use the load-from context that
                // RegisterPlugin uses.
                var assembly = Assembly.LoadFile(AssemblyPath);
                LoadKnownAssembly(assembly);
            }
            else
                throw new PluginLoadException("The plugin file was not found: " + AssemblyPath);
        }

        private void LoadKnownAssembly(Assembly assembly)
        {

        }

        private void LoadNewAssembly(Assembly assembly)
        {
            // Build a list of editor plugins
            Type[] types = assembly.GetExportedTypes();
            for (int i = 0; i < types.Length; i++)
            {// Find editor plugins
                var pluginAttributes = types[i].GetCustomAttributes(typeof(EditorPluginAttribute), true);
                // The test matches the one EditorPluginInfo makes, except that this one inherits;
                // a type that gets the attribute only by inheritance makes the constructor throw.
                if (pluginAttributes.Length == 1 && pluginAttributes[0] is EditorPluginAttribute)
                {// Build editor plugin info from plugin type
                    var info = new EditorPluginInfo(this, types[i]);
                    _EditorPlugins.Add(info);
                }
            }

            // Try to load the assembly's icon
            this.AssemblyIcon = GetAssemblyIcon(assembly);
        }

        /// <summary>Extracts an icon from an assembly and converts it to a bitmap object.</summary>
        /// <param name="assembly">The assembly to extract an icon from.</param>
        /// <returns>A Bitmap of the extracted icon.</returns>
        private Bitmap GetAssemblyIcon(Assembly assembly)
        {
            Bitmap bitmap;
            string path = new Uri(assembly.CodeBase).LocalPath;

            // The shell returns its default icon for files with no embedded icon, so this normally
            // returns a bitmap.
            Icon src = Icon.ExtractAssociatedIcon(path);
            Icon rescaled = new Icon(src, new Size(32, 32));

            // A 32-bit ARGB bitmap keeps the icon's transparency when it is drawn.
            bitmap = new Bitmap(32, 32, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            var g = Graphics.FromImage(bitmap);

            g.DrawIcon(rescaled, new Rectangle(0, 0, 32, 32));
            g.Dispose();

            rescaled.Dispose();
            src.Dispose();

            return bitmap;
        }
    }
}
