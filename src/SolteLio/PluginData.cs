using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Reflection;
using Romulus;
using Romulus.Plugin;

namespace SolteLio
{
    /// <summary>
    /// Serializable class used to store plugin data for a cached version of the program.
    /// </summary>
    [Serializable]
    internal class PluginData
    {
        /// <summary>
        /// Mirrors the editor plugin.
        /// </summary>
        public TypeName PluginType;

        /// <summary>
        /// The human-readable name specified by the editor plugin.
        /// </summary>
        public string DisplayName;

        /// <summary>
        /// mirrors the editor plugin.
        /// </summary>
        public bool MultiInstance;

        /// <summary>
        /// The path of the assembly containing the editor plugin.
        /// </summary>
        public string ContainingAssemblyPath;

        /// <summary>
        /// Types of all the proxy interfaces defined in the plugin.
        /// </summary>
        public List<TypeName> ProxyTypes = new List<TypeName>();

        /// <summary>
        /// Constructor used by serialization
        /// </summary>
        public PluginData() { }

        /// <summary>
        /// Initializes a new PluginData object based on the specified type.
        /// </summary>
        /// <param name="type">Type of editor plugin</param>
        public PluginData(Type type)
        {
            // Passing true includes attributes inherited from base classes. Exactly one
            // EditorPluginAttribute is required, otherwise the constructor throws.
            object[] attrs = type.GetCustomAttributes(typeof(EditorPluginAttribute), true);
            if (attrs.Length != 1)
                throw new ArgumentException("Invalid type specified (does not have"
                    + " a single EditorPluginAttribute).");

            // The cast cannot yield null, because GetCustomAttributes already filtered by this
            // type.
            EditorPluginAttribute attr = attrs[0] as EditorPluginAttribute;
            PluginType = new TypeName(type);
            DisplayName = attr.Name;
            MultiInstance = attr.MultiInstance;
            ContainingAssemblyPath = type.Assembly.CodeBase;
            // With no ProxyInterfaceAttribute on the type, ProxyTypes stays an empty list rather
            // than null.
            foreach (ProxyInterfaceAttribute pAttr in type.GetCustomAttributes(typeof(ProxyInterfaceAttribute), true))
            {
                ProxyTypes.Add(new TypeName(pAttr.ProxyType));
            }
        }
    }
}
