using System;
using System.Collections.Generic;
using Romulus.Plugin;

namespace SolteLio
{
    /// <summary>
    /// The editors and builders registered for each file extension (upper case, without the dot;
    /// matched without regard to case).
    /// </summary>
    static class FileTypeManager
    {
        static readonly Dictionary<string, List<BuilderInfo>> builders = new Dictionary<string, List<BuilderInfo>>(StringComparer.OrdinalIgnoreCase);

        static FileTypeManager()
        {
            RegisterBuilder("ASM", "asm6", typeof(Asm6.Asm6Builder));
        }

        /// <summary>
        /// Gets the loaded editor plug-ins whose FileEditorPlugin attributes name the extension.
        /// </summary>
        public static IList<EditorInfo> GetFileEditors(string extension)
        {
            var result = new List<EditorInfo>();
            if (extension == null)
                return result;

            foreach (EditorPluginInfo plugin in PluginManager.GetLoadedEditorPlugins())
            {
                Type type = plugin.Type.GetReferencedType();
                if (type == null)
                    continue;

                foreach (FileEditorPluginAttribute attribute in type.GetCustomAttributes(typeof(FileEditorPluginAttribute), true))
                {
                    if (string.Equals(attribute.Extension, extension, StringComparison.OrdinalIgnoreCase))
                        result.Add(new EditorInfo { EditorName = attribute.Name, EditorType = plugin.Type });
                }
            }
            return result;
        }

        /// <summary>
        /// Registers an IBuilder type for files with the extension. The first builder registered for
        /// an extension is its default; the others are chosen by naming them in a file's Command.
        /// </summary>
        public static void RegisterBuilder(string extension, string builderName, Type builderType)
        {
            List<BuilderInfo> list;
            if (!builders.TryGetValue(extension, out list))
                builders.Add(extension, list = new List<BuilderInfo>());
            list.Add(new BuilderInfo { BuilderName = builderName, BuilderType = new TypeName(builderType) });
        }

        public static BuilderInfo? GetDefaultBuilder(string extension)
        {
            IList<BuilderInfo> list = GetFileBuilders(extension);
            if (list.Count == 0)
                return null;
            return list[0];
        }

        public static IList<BuilderInfo> GetFileBuilders(string extension)
        {
            List<BuilderInfo> list;
            if (extension == null || !builders.TryGetValue(extension, out list))
                return new BuilderInfo[0];
            return list.AsReadOnly();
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
