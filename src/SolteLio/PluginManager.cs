using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Romulus.Plugin;
using Romulus.Nes;
using Romulus.RomEdit;
using Romulus;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Xml.Serialization;

namespace SolteLio
{
    /// <summary>Provides services for registering and discovering plugins.</summary>
    static class PluginManager
    {
        private static class state
        {
            public static bool Loaded = false;
        }

        private static List<PluginAssembly> _PluginAssemblies;
        public static IList<PluginAssembly> PluginAssemblies { get { return _PluginAssemblies; } }
        private static BinaryFormatter _PluginDataFormatter;
        private static PluginManagerConfig _Config;

        /// <summary>Names of manually-loaded (non plugin) ROM editor components. This builds an instance 
        /// list (LoadedPlugins) but does not attempt to add entries to the editor list since particular
        /// components might require some custom handling to find within the object list.</summary>
        static Type[] builtInPlugTypes = new Type[] { typeof(PatternEditorUI) };
        /// <summary>Editor plugin "instances" (IEditorPlugin) created from the loaded plugins and 
        /// their editor plugins.</summary>
        static List<IEditorPlugin> editors = new List<IEditorPlugin>();
        /// <summary>Instance information for all loaded editor plugins.</summary>
        static Type[] builtInEditors = new Type[] { typeof(PatternEditor), typeof(PaletteEditor) };
        static List<EditorPluginInfo> editorPlugins = new List<EditorPluginInfo>();
        /// <summary>Data converters constructed from plugins.</summary>
        static List<IDataTypeConverter> dataconverters = new List<IDataTypeConverter>();
        /// <summary>Data converter plugins that specify the ClipboardConverter attribute.</summary>
        static List<IDataTypeConverter> clipboardConverters = new List<IDataTypeConverter>();
        static Dictionary<IDataTypeConverter, ClipboardConverterAttribute> clipboardConverterInfo = new Dictionary<IDataTypeConverter, ClipboardConverterAttribute>();
        /// <summary>List of Accepted interfaces for plugin assemblies</summary>
        static Type[] plugInInterfaces = new Type[] { typeof(IEditorPlugin) };
        /// <summary>Loaded plugins, not necessarily editors or converters. Unlike other lists, this 
        /// list cannot be filtered from an enumerated list of contained types within its files as the files
        /// could contain types that should not be instantiated as members of this list.</summary>
        static List<object> loadedPlugins = new List<object>();

        [Serializable]
        public class PluginManagerConfig
        {
            public List<PluginAssembly> PluginAssemblies; // See PluginAssembly for source
            public List<string> FilesToDelete = new List<string>();
            public List<string> DirsToDelete = new List<string>();
            public List<PluginAssembly> PluginsToRemove = new List<PluginAssembly>();

            public PluginManagerConfig(List<PluginAssembly> assemblies)
            {
                PluginAssemblies = assemblies;
            }
        }

        /// <summary>Restricts deserialized plugin configuration data to the types it is made of.</summary>
        private sealed class PluginConfigBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // The assembly name is joined to the type name so the lookup is not limited to the
                // calling assembly; any type that fails the filter ends deserialization with an
                // exception instead of being created.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type != null && IsAllowedType(type)) return type;
                throw new SerializationException("Unexpected type in plugin configuration: " + typeName);
            }

            private static bool IsAllowedType(Type type)
            {
                if (type.IsArray) return IsAllowedType(type.GetElementType());
                if (type.IsGenericType)
                {
                    if (type.GetGenericTypeDefinition() != typeof(List<>)) return false;
                    foreach (Type argument in type.GetGenericArguments())
                    {
                        if (!IsAllowedType(argument)) return false;
                    }
                    return true;
                }
                // Only primitives, strings, arrays and List<T> of allowed types, and types from
                // this application's own assembly are accepted, so the saved config can only
                // rebuild the manager's own data classes.
                return type.IsPrimitive || type == typeof(string) || type.Assembly == typeof(PluginManager).Assembly;
            }
        }

        /// <summary>Performs activities that are required when SuiteNES applcation initializes.</summary>
        private static void PerformInitHousekeeping()
        {
            // Uninstall any plugins that have been flagged for uninstallation
            {
                // Removals are gathered first and applied after the loop, because removing from
                // PluginsToRemove while enumerating it would throw.
                List<PluginAssembly> uninstalledPlugins = new List<PluginAssembly>();
                foreach (var plugin in _Config.PluginsToRemove)
                {
                    bool uninstalled;
                    UninstallPlugin(plugin, out uninstalled);
                    // A plugin is taken off the queue even when UninstallPlugin reports it was not
                    // removed, so a failed uninstall is not retried on the next start.
                    uninstalledPlugins.Add(plugin);
                }
                foreach (var plugin in uninstalledPlugins)
                {
                    _Config.PluginsToRemove.Remove(plugin);
                }
            }

            // Delete any plugin files that have been flagged for deletion
            List<string> undeletedFiles = new List<string>();
            foreach (var file in _Config.FilesToDelete)
            {
                // A queued path that no longer exists is dropped silently, since the Clear below
                // keeps only failed deletions.
                if (File.Exists(file))
                {
                    try
                    {
                        File.Delete(file);
                    }
                    catch (UnauthorizedAccessException e)
                    {
                        Program.LogError("Failed to delete unneeded file (unauthorized access): " + file, e);
                        // Do not remove from list
                        undeletedFiles.Add(file);
                        // Files that could not be deleted stay queued and are retried on the next
                        // Load.
                        continue;
                    }
                    catch (IOException e)
                    {
                        Program.LogError("Failed to delete unneeded file: " + file, e);
                        // Do not remove from list
                        undeletedFiles.Add(file);
                        continue;
                    }
                }
            }
            // The list is rebuilt instead of edited in the loop, which would invalidate the
            // enumerator.
            _Config.FilesToDelete.Clear();
            _Config.FilesToDelete.AddRange(undeletedFiles);

            // Delete any plugin folders left by failed installs; one that still fails is queued again
            var dirsToDelete = new List<string>(_Config.DirsToDelete);
            _Config.DirsToDelete.Clear();
            foreach (var dir in dirsToDelete)
            {
                if (Directory.Exists(dir)) TryToDeleteBadPluginDir(dir);
            }
        }

        /// <summary>Uninstalls a plugin, removing it from the list of installed plugins.</summary>
        /// <param name="removed">Set to True if the plugin was uninstalled. False if an error prevented 
        /// the plugin from being uninstalled.</param>
        private static void UninstallPlugin(PluginAssembly plugin, out bool removed)
        {
            // We can't delete the executable if it's already loaded.
            if (plugin.IsLoaded) { Program.LogError("Attempted to uninstall loaded plugin assembly: " + plugin.Name + ", " + plugin.Version, null); removed = false; return; }

            // When the file is already gone the entry is still dropped from the installed list,
            // but removed reports false.
            if (!File.Exists(plugin.AssemblyPath))
            {
                Program.LogError("Could not find plugin assembly to delete: " + plugin.Name + ", " + plugin.Version, null);
                _PluginAssemblies.Remove(plugin);
                removed = false;
                return;
            }

            // The file is not deleted here; it is queued and deleted by housekeeping, which runs
            // this method first, so the queued path is handled in the same pass.
            _Config.FilesToDelete.Add(plugin.AssemblyPath);
            var result = _PluginAssemblies.Remove(plugin);
            if (result == false)
            {
                Program.LogError("Plugin to be removed could not be found in installed plugin list. The executable was deleted.", null);
            }
            removed = true;
        }

        public static void Save()
        {
            // Save needs a loaded _Config; before Load it would write null or an empty state over
            // the saved settings.
            if (!PluginManager.state.Loaded) throw new InvalidOperationException("Attempted to call PluginManager.Save before the plugin manager was initialized.");

            CreatePluginFormatter();
            // File.Create truncates the existing config, so an exception during serialization
            // leaves a partial file that the next Load will fail to read.
            using(var file = File.Create(Program.FileSystem.PluginManagerConfigFilePath))
            {
                _PluginDataFormatter.Serialize(file, _Config);
            }
        }

        /// <summary>Loads serialized plugin data from file.</summary>
        public static void Load()
        {
            CreatePluginFormatter();

            if (File.Exists(Program.FileSystem.PluginManagerConfigFilePath))
            {
                using (var file = File.OpenRead(Program.FileSystem.PluginManagerConfigFilePath))
                {
                    // A file holding any type the binder rejects throws SerializationException
                    // here, and Load stops before Loaded is set.
                    _Config = (PluginManagerConfig)_PluginDataFormatter.Deserialize(file);
                }
                _PluginAssemblies = _Config.PluginAssemblies;
            }

            // A missing file, or a saved config with a null assembly list, falls back to a fresh
            // list that holds only the built-in entry.
            if (_Config == null || _Config.PluginAssemblies == null)
            {
                PluginManager.CreateNewPluginAssemblyList();
                if (_Config == null)
                {
                    _Config = new PluginManagerConfig(_PluginAssemblies);
                }
                else
                {
                    _Config.PluginAssemblies = _PluginAssemblies;
                }
            }

            // Loaded is set before housekeeping because the housekeeping path works on _Config and
            // may add to FilesToDelete.
            PluginManager.state.Loaded = true;
            // Housekeeping changes are kept in memory only; they reach disk on the next Save.
            PerformInitHousekeeping();
        }

        private static void CreatePluginFormatter()
        {
            if(_PluginDataFormatter == null)
            {
                _PluginDataFormatter = new BinaryFormatter();
                // Simple assembly style writes names without version, so a config saved by one
                // build of the application still binds after the version number changes.
                _PluginDataFormatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
                // The binder is set once here, so every Load and Save uses the same type filter.
                _PluginDataFormatter.Binder = new PluginConfigBinder();
            }
        }

        /// <summary>Creates an empty list of plugin assemblies.</summary>
        public static void CreateNewPluginAssemblyList()
        {
            _PluginAssemblies = new List<PluginAssembly>();
            // Every new list starts with the application's own entry, so the list is never empty
            // after creation.
            AddSuitenesAssembly();
        }

        /// <summary>The results of the attempt to install a plugin executable.</summary>
        public struct InstallPluginResult
        {
            public enum Status
            {
                UnspecifiedError,
                Installed,
                FileNotFound,
                FileLoadError,
                BadImageFormat,
                ExecutableDoesNotContainPlugins,
                MissingPluginMetadata,
                AssemblyAlreadyLoaded
            }
            /// <summary>
            /// Chaining to this() is needed because a struct constructor must assign every
            /// auto-property backing field before setting them through properties.
            /// </summary>
            public InstallPluginResult(string name, Status result, Exception error, PluginAssembly assembly)
                : this()
            {
                this.Result = result;
                this.Error = error;
                this.Plugin = assembly;
                this.Name = name;
            }
            public Status Result { get; private set; }
            public Exception Error { get; private set; }
            public PluginAssembly Plugin { get; private set; }
            public string Name { get; private set; }

            public bool InstallFailed
            {
                get
                {
                    switch (this.Result)
                    {
                        // MissingPluginMetadata still counts as installed: the assembly was loaded
                        // and its editors were registered, only the descriptive attribute is
                        // absent.
                        case Status.Installed:
                        case Status.MissingPluginMetadata:
                            return false;
                        case Status.UnspecifiedError:
                        case Status.FileNotFound:
                        case Status.FileLoadError:
                        case Status.BadImageFormat:
                        case Status.ExecutableDoesNotContainPlugins:
                            return true;
                        // Unlisted statuses, including AssemblyAlreadyLoaded, count as failures.
                        default:
                            return true;
                    }
                }
            }
        }

        /// <summary>Installs a plugin executable seen by trying to load the assembly to scan its contents.</summary>
        /// <param name="executablePath">Relavite or absolute path to an executable containing a plugin seen.</param>
        /// <returns>The result of the operation.</returns>
        internal static InstallPluginResult InstallPlugin(string executablePath)
        {
            // This function calls the InstallPlugin(string, string) function which then calls RegisterPlugin.
            // This function merely wraps the former function using a generic name based on the source path so there is
            // no need for the calling function to specifiy the name; the file name is copied.

            // Trim path to get suggested name and pass this name to the installer.
            var filename = Path.GetFileName(executablePath);
            // The source file name is kept as the suggested name; CopyAssemblyToPluginDir picks
            // another if it is taken.
            return InstallPlugin(executablePath, filename);
        }
        internal static InstallPluginResult InstallPlugin(string sourceExecutablePath, string suggestedDestFilename)
        {
            // This function copies the executable to the directory to which plugin modules are loaded and
            // calls RegisterPlugin with the path to the copy of the executable.

            // Copy the exectuable file
            string destinationPath = CopyAssemblyToPluginDir(sourceExecutablePath, suggestedDestFilename);

            // Try to register and load the plugin
            return RegisterPlugin(destinationPath, true);
        }

        internal static IList<InstallPluginResult> InstallPluginDirectory(string sourceDir_absPath, string suggestedDirectoryName, IList<string> pluginAssemblies_relativePaths)
        {
            List<InstallPluginResult> results = new List<InstallPluginResult>();
            // /.Net/sourceDir_absPath containing no additional files until this function is complete. This function is 
            //  responsible for moving this directory and handling install errors and rezults as well as removing 
            //  the temporary directory created by /.Net/.

            string finalModulePath = Path.Combine(Program.FileSystem.PluginModuleFolderPath, suggestedDirectoryName);

            // Suffixes start at 1 here, for example "Tiles", then "Tiles1", "Tiles2", unlike
            // single files, whose suffixes start at 2.
            var suffix = 1;
            while (Directory.Exists(finalModulePath))
            {
                // If directory exists, rename module
                finalModulePath = Path.Combine(Program.FileSystem.PluginModuleFolderPath, suggestedDirectoryName + suffix.ToString());
                suffix++;
            }

            try
            {
                // Move directory from temp files to module folder
                Directory.Move(sourceDir_absPath, finalModulePath);
            }
            catch (UnauthorizedAccessException)
            {
                // A null result, not an empty list, signals that the move itself failed, so
                // callers must check for null before reading results.
                return null;
            }

            // Attempt to load each plugin assembly
            foreach (var relativePath in pluginAssemblies_relativePaths)
            {
                var fullPath = Path.Combine(finalModulePath, relativePath);
                // deleteOnError is false for folder installs; failed assemblies stay in place and
                // the whole folder is removed below only if none succeeded.
                results.Add(RegisterPlugin(fullPath, false));
            }

            // Find out if any plugins were loaded successfully
            {
                bool pluginLoaded = false;
                foreach (var result in results)
                {
                    // One successful assembly is enough to keep the entire folder, including files
                    // from assemblies that failed.
                    if (result.InstallFailed == false) pluginLoaded = true;
                }

                // Delete bad plugins
                if (pluginLoaded == false)
                {
                    // All of the plugins in folder failed to install, probably an invalid plugin, though
                        // not necessarily malicious. Try to remove directory
                        TryToDeleteBadPluginDir(finalModulePath);
                }
                return results;
            }
        }

        /// <summary>Registers and loads a plugin executable</summary>
        /// <param name="exePath">Path to executable to register.</param>
        /// <returns>A value describing the result of tying to install the plugin.</returns>
        private static InstallPluginResult RegisterPlugin(string exePath, bool deleteOnError)
        {
            Assembly assembly = null;
            var name = Path.GetFileNameWithoutExtension(exePath);

            // Try loading the file as an assembly
            try
            {
                // LoadFrom loads the file into the application domain, and on this framework it
                // cannot be unloaded, which is why a loaded plugin cannot be uninstalled later.
                assembly = Assembly.LoadFrom(exePath);

                // Check for a duplicate assembly. We will check to see if this assembly has already been loaded.
                // (Each plugin module can contain multiple editor components)

                // This check attempts to compare the assembly code base which is the original file path an assembly
                // was loaded from. Since the plugin files are installed in Suite NES 's plugins directory this should
                // be unique.
                for (var i = 0; i < PluginAssemblies.Count; i++)
                {
                    // The code base is compared as a local path, matching the form AssemblyPath is
                    // stored in by PluginAssembly and AddSuitenesAssembly.
                    if (_PluginAssemblies[i].AssemblyPath == new Uri(assembly.CodeBase).LocalPath)
                    {
                        // On this duplicate path the assembly stays loaded after the file is
                        // deleted, so File.Delete can fail and the path is queued for later
                        // deletion.
                        if (deleteOnError) TryToDeleteBadPlugin(exePath);

                        return new InstallPluginResult
                                        (
                                            name,
                                            InstallPluginResult.Status.AssemblyAlreadyLoaded,
                                            null,
                                            null
                                        );
                    }
                }
            }
            catch (FileLoadException ex)
            {
                if (deleteOnError) TryToDeleteBadPlugin(exePath);
                return new InstallPluginResult(name, InstallPluginResult.Status.FileLoadError, ex, null);
            }
            catch (FileNotFoundException ex)
            {
                if (deleteOnError) TryToDeleteBadPlugin(exePath);
                return new InstallPluginResult(name, InstallPluginResult.Status.FileNotFound, ex, null);
            }
            catch (BadImageFormatException ex)
            {
                if (deleteOnError) TryToDeleteBadPlugin(exePath);
                return new InstallPluginResult(name, InstallPluginResult.Status.BadImageFormat, ex, null);
            }

            // Enumerate plugin classes in assembly and load into plugin manager
            if (assembly == null) return new InstallPluginResult(name, InstallPluginResult.Status.UnspecifiedError, null, null);

            // LoadAssembly adds the assembly to the installed list only when it defines at least
            // one editor plugin; otherwise it stays loaded but unlisted.
            PluginAssembly pluginAssembly = LoadAssembly(assembly);

            if (pluginAssembly == null && deleteOnError) TryToDeleteBadPlugin(exePath);
            if (pluginAssembly == null) return new InstallPluginResult(name, InstallPluginResult.Status.ExecutableDoesNotContainPlugins, null, null);

            if (pluginAssembly.PluginAssemblyAttributePresent == false)
            {
                return new InstallPluginResult(name, InstallPluginResult.Status.MissingPluginMetadata, null, pluginAssembly);
            }
            return new InstallPluginResult(name, InstallPluginResult.Status.Installed, null, pluginAssembly);
        }


        /// <summary>
        /// A file that is locked or denied is queued for deletion on the next start instead of
        /// raising an error.
        /// </summary>
        private static void TryToDeleteBadPlugin(string filePath)
        {
            try
            {
                File.Delete(filePath);
            }
            catch (IOException)
            {
                _Config.FilesToDelete.Add(filePath);
            }
            catch (UnauthorizedAccessException)
            {
                _Config.FilesToDelete.Add(filePath);
            }
        }
        /// <summary>
        /// Same fallback as for single files, but queued into DirsToDelete.
        /// </summary>
        private static void TryToDeleteBadPluginDir(string dirPath)
        {
            try
            {
                Directory.Delete(dirPath, true);
            }
            catch (IOException)
            {
                _Config.DirsToDelete.Add(dirPath);
            }
            catch (UnauthorizedAccessException)
            {
                _Config.DirsToDelete.Add(dirPath);
            }
        }

        /// <summary>Copies a plugin executable to the plugin directory.</summary>
        /// <param name="executablePath">The full path to the exectuable to copy.</param>
        /// <param name="preferredFilename">The preferred filename to use for the copied file. If 
        /// preferredFilename is taken, a different unused filename is used.</param>
        /// <returns>The full path to the newly installed executable.</returns>
        private static string CopyAssemblyToPluginDir(string executablePath, string preferredFilename)
        {
            string fileName = preferredFilename;
            string destinationPath = Program.FileSystem.PluginModuleFolderPath.Combine(fileName);

            // Check to see if a file by the suggested name exists and construct an alternate name that does not already exist.
            if (File.Exists(destinationPath))
            {
                var extension = Path.GetExtension(destinationPath);
                var baseName = Path.Combine(Path.GetDirectoryName(destinationPath), Path.GetFileNameWithoutExtension(destinationPath));

                int i = 2;
                string newFile = null;
                do
                {
                    // The counter goes between the name and the extension, for example "Tiles.dll"
                    // becomes "Tiles2.dll", then "Tiles3.dll".
                    newFile = baseName + i.ToString() + extension;
                    i++;
                }
                while (File.Exists(newFile));

                // Use the constructed name
                destinationPath = newFile;
            }

            // The name was checked just before; if another file appears at that path meanwhile,
            // File.Copy throws because overwrite is not allowed.
            File.Copy(executablePath, destinationPath);
            return destinationPath;
        }

        private static void AddSuitenesAssembly()
        {
            PluginAssembly builtIn = new PluginAssembly();
            // The 32 by 32 icon is converted to a bitmap before both icons are disposed; the
            // setter stores it as PNG bytes.
            using (Icon icon = Properties.Resources.SuiteNES_Icon)
            using (Icon sizedIcon = new Icon(icon, new Size(32, 32)))
                builtIn.AssemblyIcon = sizedIcon.ToBitmap();
            // The path is converted from a code base URI to a local path so it compares equal to
            // the paths that RegisterPlugin checks.
            builtIn.AssemblyPath = new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath;
            builtIn.Author = "Jane Doe";
            builtIn.Copyright = "(c)2011 Jane Doe";
            builtIn.IsBuiltIn = true;
            // Marked loaded so UninstallPlugin refuses to remove the application's own executable.
            builtIn.IsLoaded = true;
            builtIn.ShortDescription = "SuiteNES ROM editing software";
            builtIn.Name = "SuiteNES";
            builtIn.URL = "http://janedoe.example";
            builtIn.Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            builtIn.EditorPlugins.Add(new EditorPluginInfo(builtIn, typeof(PatternEditor)));
            builtIn.EditorPlugins.Add(new EditorPluginInfo(builtIn, typeof(HexEditUI)));
            builtIn.EditorPlugins.Add(new EditorPluginInfo(builtIn, typeof(PaletteEditor)));

            _PluginAssemblies.Add(builtIn);
        }

        /// <summary>Given an assembly, creates a new PluginAssembly object, 
        /// passes it off to LoadAssembly(PluginAssembly), and returns the
        /// newly created PluginAssembly object.</summary>
        /// <returns>The plugin assembly that was loaded.</returns>
        /// <param name="assembly">Assembly to load.</param>
        public static PluginAssembly LoadAssembly(Assembly assembly)
        {
            PluginAssembly pluginAssembly = new PluginAssembly(assembly);
            // The count is fixed by the PluginAssembly constructor, which scans the exported
            // types.
            bool containsPlugins = pluginAssembly.EditorPlugins.Count > 0;

            if (containsPlugins)
            {
                _PluginAssemblies.Add(pluginAssembly);

                // Load editor plugins from assembly
                for (int i = 0; i < pluginAssembly.EditorPlugins.Count; i++)
                {
                    // Editors are added to the global list here too, so GetEditorForProxyType sees
                    // them immediately, without a restart.
                    editorPlugins.Add(pluginAssembly.EditorPlugins[i]);
                }

                return pluginAssembly;
            }
            return null;
        }

        /// <summary>Gets the type of an editor plugin, ensures that the necessary assembly is loaded.</summary>
        /// <param name="editorPlugin">The editor plugin to query.</param>
        /// <returns>The runtime type of the editor plugin.</returns>
        public static Type GetEditorType(EditorPluginInfo editorPlugin)
        {
            // Built-in editors are created with a null Assembly; their types are always loaded.
            if (editorPlugin.Assembly != null && !editorPlugin.Assembly.IsLoaded)
            {
                // The result of LoadFrom is not used; loading puts the assembly into the
                // application domain, where TypeName's lookup by name then finds it.
                Assembly.LoadFrom(editorPlugin.Assembly.AssemblyPath);
            }
            Type runtimeType = editorPlugin.Type.GetReferencedType();

            if (runtimeType == null) throw new PluginAssembly.PluginLoadException("The editor plugin's runtime type was not found.");

            return runtimeType;
        }

        /// <summary>Finds manually added (non plugin) components and loads them.</summary>
        public static void LoadBuiltInPlugins()
        {
            foreach (Type t in builtInPlugTypes)
            {
                var constructor = t.GetConstructor(new Type[] { });
                // Types without a public parameterless constructor are skipped without any error.
                if (constructor != null) loadedPlugins.Add(Activator.CreateInstance(t));
            }
            foreach (Type t in builtInEditors)
            {
                // A null assembly marks these entries as built into the application.
                editorPlugins.Add(new EditorPluginInfo(null, t));
            }
        }

        /// <summary>Registers an assembly to be scanned for loadable plugin components and loads any located components.</summary>
        /// <param name="assembly">The assembly to register.</param>
        public static void probablyobsolete_LoadPluginsFrom(Assembly assembly)
        {
            var converters = PluginScanner.FindConverters(assembly);
            foreach (PluginScanner.ConverterResult converterResult in converters)
            {
                IDataTypeConverter converter = (IDataTypeConverter)Activator.CreateInstance(converterResult.ConverterType);

                dataconverters.Add(converter);

                var clipboardSupported = converterResult.ClipboardAttribute != null;
                if (clipboardSupported)
                {
                    clipboardConverters.Add(converter);
                    // Dictionary.Add throws if the same converter instance is added twice; each
                    // call here creates a new instance, so that does not happen.
                    clipboardConverterInfo.Add(converter, converterResult.ClipboardAttribute);
                }
            }
        }


        /// <summary>
        /// Gets the list of currently loaded plugins that are assignable to the specified type.
        /// </summary>
        /// <typeparam name="T">The type that returned plugins must implement.</typeparam>
        /// <returns>A list of loaded plugins that implement the specified type.</returns>
        public static IList<T> GetLoadedPlugins<T>()
        {
            List<T> plugins = new List<T>();
            foreach (object plugin in loadedPlugins)
            {
                if (plugin is T) plugins.Add((T)plugin);
            }
            // The wrapper is read-only, but the list itself is a new copy made on each call.
            return plugins.AsReadOnly();
        }

        /// <summary>
        /// Gets the list of currently loaded plugins that are assignable to the specified type.
        /// </summary>
        /// <param name="pluginType">The type that returned plugins must implement.</param>
        /// <returns>A list of loaded plugins that implement the specified type.</returns>
        public static IList GetLoadedPlugins(Type pluginType)
        {
            var plugins = new System.Collections.ArrayList();
            foreach (var plugin in loadedPlugins)
            {
                if (pluginType.IsAssignableFrom(plugin.GetType())) plugins.Add(plugin);
            }
            // Unlike the generic overload, the ArrayList returned here can be modified by the
            // caller, with no effect on loadedPlugins.
            return plugins;
        }

        /// <summary>Gets the editor plugins that have been loaded.</summary>
        /// <returns>List of editor plugins that have been loaded.</returns>
        public static IList<IEditorPlugin> GetLoadedRomEditorPlugins__Depracated()
        {
            return GetLoadedPlugins<IEditorPlugin>();
        }

        /// <summary>Gets the editor plugins that have been loaded.</summary>
        /// <returns>List of editor plugins that have been loaded.</returns>
        public static IList<EditorPluginInfo> GetLoadedEditorPlugins()
        {
            return editorPlugins.AsReadOnly();
        }

        /// <summary>Gets the list of loaded data type converter plugins.</summary>
        /// <returns>List of loaded data type converter plugins.</returns>
        public static IList<IDataTypeConverter> GetLoadedConverterPlugins()
        {
            return dataconverters.AsReadOnly();
        }

        /// <summary>Locates an editor plugin that handles the specified proxy type.</summary>
        /// <param name="interfaceName">The case-insnsitive name (not including namespace) 
        /// of the proxy type to find handlers for.</param>
        /// <returns>The editor registered to edit the specified proxy type. If no editor 
        /// handles the specified types, or if multiple editors are registered to handle the 
        /// proxy type, null is returned.</returns>
        internal static EditorPluginInfo GetEditorForProxyType(string interfaceName)
        {
            var results = new List<EditorPluginInfo>();

            for (int i = 0; i < editorPlugins.Count; i++)
            {
                var plugin = editorPlugins[i];

                bool found = false;
                // found stops the inner loop after the first match, so an editor listing the same
                // proxy type twice is counted once.
                for (int j = 0; j < plugin.ProxyTypes.Length && !found; j++)
                {
                    TypeName prox = plugin.ProxyTypes[j];
                    var proxyName = SolteLio.PluginManager.GetProxySimpleName(prox);

                    // Only the simple name is compared, so two proxy types with the same name in
                    // different namespaces count as the same type.
                    if (proxyName.Equals(interfaceName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        results.Add(plugin);
                        found = true;
                    }
                }
            }

            // Zero matches, or more than one, both return null; callers cannot tell these two
            // cases apart.
            if (results.Count == 1)
            {
                return results[0];
            }
            return null;
        }

        private static string GetProxySimpleName(TypeName prox)
        {
            string name;
            // For example "Romulus.Nes.IPattern" gives "IPattern"; a name without a dot is
            // returned unchanged.
            int iSeparator = prox.FullTypeName.LastIndexOf(".");
            if (iSeparator == -1)
            {
                name = prox.FullTypeName;
            }
            else
            {
                name = prox.FullTypeName.Substring(iSeparator + 1);
            }

            return name;
        }

        /// <summary>Performs cleanup for the plugin manager. This should be called when the program is closing.</summary>
        internal static void RunProgramExitCleanup()
        {
        }

        internal static bool IsQueuedForRemoval(PluginAssembly pluginAssembly)
        {
            // Contains uses reference equality for PluginAssembly, so the instance must be the one
            // held in the loaded config.
            return _Config.PluginsToRemove.Contains(pluginAssembly);
        }

        internal static void QueuePluginForRemoval(PluginAssembly pluginAssembly)
        {
            // Duplicates are not checked; queuing the same plugin twice means it is processed
            // twice at the next start.
            _Config.PluginsToRemove.Add(pluginAssembly);
        }
    }

    /// <summary>Stores information about editors that can edit content encapsulated 
    /// in an associated PluginAssembly.</summary>
    [Serializable]
    internal class EditorPluginInfo
    {
        TypeName[] _proxTypes;
        TypeName _type;
        string _name;
        bool _multiInstance;
        PluginAssembly _assembly;

        /// <summary>Creates an instance.</summary>
        /// <param name="t">The type of the editor plugin.</param>
        public EditorPluginInfo(PluginAssembly assembly, Type t)
        {
            _type = new TypeName(t);
            _assembly = assembly;
            ReadPluginAttribute(t);
            GetProxyTypes(t);
        }
        private void ReadPluginAttribute(Type t)
        {
            var metaData = t.GetCustomAttributes(typeof(EditorPluginAttribute), false);
            // The is check excludes subclasses of the attribute that GetCustomAttributes might
            // return; a wrong count aborts construction with an exception.
            if (metaData.Length != 1 || !(metaData[0] is EditorPluginAttribute))
            {
                throw new PluginMetadataException("Plugin provided either zero or multiple " + metaData.Length.ToString() + " EditorPlugin attributes when a single attribute was expected.");
            }

            EditorPluginAttribute edAtt = metaData[0] as EditorPluginAttribute;
            _name = edAtt.Name;
            _multiInstance = edAtt.MultiInstance;
        }
        private void GetProxyTypes(Type t)
        {
            // This call inherits attributes and ReadPluginAttribute does not, so proxy types can
            // come from a base class but the editor name must be declared on the type itself.
            var metaData = t.GetCustomAttributes(typeof(EditorProxyAttribute), true);
            _proxTypes = new TypeName[metaData.Length];

            for (int i = 0; i < metaData.Length; i++)
            {
                var proxAtt = metaData[i] as EditorProxyAttribute;
                // The editor is stored as TypeName rather than Type so the serialized config stays
                // valid even when the plugin assembly is not loaded.
                _proxTypes[i] = new TypeName(proxAtt.ProxyType);
            }
        }

        /// <summary>Gets the types of proxies supported by this editor plugin.</summary>
        public TypeName[] ProxyTypes { get { return _proxTypes; } }

        /// <summary>The type of the editor plugin.</summary>
        public TypeName Type { get { return _type; } }

        /// <summary>The name displayed in menus for this editor plugin.</summary>
        public string Name { get { return _name; } }

        /// <summary>Indicates whether more than one copy of this editor can be open at once.</summary>
        public bool MultiInstance { get { return _multiInstance; } }

        /// <summary>The PluginAssembly that contains this editor.</summary>
        public PluginAssembly Assembly { get { return _assembly; } }

        /// <summary>Determines whether an a ROM can be edited by this editor.</summary>
        /// <param name="rom">The ROM in question.</param>
        public bool CanEdit(Rom rom)
        {
            return true;
        }
    }

    [Serializable]
    /// <summary>Stores information about a type, irrespective of the application or current AppDomain.</summary>
    public class TypeName
    {
        string assmName;
        string fullTypeName;

        /// <summary>
        /// Excluded from serialization so a config saved in one run never holds a live Type
        /// reference; it is looked up again after loading.
        /// </summary>
        [NonSerialized]
        Type cachedType;
        [NonSerialized]
        bool findPerformed;

        /// <summary>Creates an instance representing the specified type.</summary>
        /// <param name="t">Type being represented.</param>
        public TypeName(Type t)
        {
            assmName = t.Assembly.GetName().Name;
            fullTypeName = t.FullName;
        }
        /// <summary>Used for deserialization.</summary>
        /// <param name="assemblyName">Name of the assembly a type belongs to.</param>
        /// <param name="typeName">The name of the type.</param>
        public TypeName(string assemblyName, string typeName)
        {
            assmName = assemblyName;
            fullTypeName = typeName;
        }

        /// <summary>Gets the name of the assembly the type belongs to.</summary>
        public string AssemblyName { get { return assmName; } }
        /// <summary>Gets the fully qualified name of the type.</summary>
        public string FullTypeName { get { return fullTypeName; } }

        /// <summary>Gets the type encapsulated by this TypeName.</summary>
        /// <returns>The type this object represents or null if the type could not be found.</returns>
        public Type GetReferencedType()
        {
            if (!findPerformed)
            {
                FindType();
                // A miss is not cached, so a type whose assembly loads later is found on a later
                // call.
                if (cachedType != null) findPerformed = true;
            }

            return cachedType;
        }

        private void FindType()
        {
            var assms = AppDomain.CurrentDomain.GetAssemblies();

            for (int i = 0; i < assms.Length; i++)
            {
                // Only the first assembly with a matching simple name is searched; versions are
                // not compared.
                if (assms[i].GetName().Name == AssemblyName)
                {
                    cachedType = assms[i].GetType(fullTypeName);
                    break;
                }
            }
        }

        public override bool Equals(object obj)
        {
            // Using == relies on the overload below, which dereferences both arguments without a
            // null check.
            return (obj is TypeName && (TypeName)obj == this);
        }
        public override int GetHashCode()
        {
            // XOR of the two hashes is consistent with the == overload, which compares the same
            // two fields.
            return assmName.GetHashCode() ^ fullTypeName.GetHashCode();
        }
        public static bool operator ==(TypeName a, TypeName b)
        {
            return a.assmName == b.assmName && a.fullTypeName == b.fullTypeName;
        }
        public static bool operator !=(TypeName a, TypeName b)
        {
            return !(a == b);
        }
    }
}
