using System;

namespace Romulus.Plugin
{
    /// <summary>Marks an editor plugin class and names it.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class EditorPluginAttribute : Attribute
    {
        public EditorPluginAttribute(string name)
        {
            Name = name;
            MultiInstance = true;
        }

        public string Name { get; private set; }
        /// <summary>Indicates whether more than one copy of this editor can be open at once.</summary>
        public bool MultiInstance { get; set; }
    }

    /// <summary>Names an interface the editor hands out a proxy for.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class EditorProxyAttribute : Attribute
    {
        public EditorProxyAttribute(Type proxyType)
        {
            ProxyType = proxyType;
        }

        public Type ProxyType { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ProxyInterfaceAttribute : Attribute
    {
        public ProxyInterfaceAttribute(Type proxyType)
        {
            ProxyType = proxyType;
        }

        public Type ProxyType { get; private set; }
    }

    /// <summary>Marks an editor that can open files with the specified extension.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class FileEditorPluginAttribute : Attribute
    {
        public FileEditorPluginAttribute(string name, string extension)
        {
            Name = name;
            Extension = extension;
        }

        public string Name { get; private set; }
        public string Extension { get; private set; }
    }

    /// <summary>Marks a built-in editor that is not saved in the project file.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class StandardEditorAttribute : Attribute
    {
    }

    /// <summary>Marks a data converter that supports the clipboard.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ClipboardConverterAttribute : Attribute
    {
    }

    /// <summary>Describes a plugin assembly.</summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class PluginAssemblyAttribute : Attribute
    {
        public string Name { get; set; }
        public string ShortDescription { get; set; }
        public string LongDescription { get; set; }
        public string Copyright { get; set; }
        public string Author { get; set; }
        public string Url { get; set; }
    }
}
