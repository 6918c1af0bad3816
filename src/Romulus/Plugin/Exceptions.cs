using System;

namespace Romulus.Plugin
{
    /// <summary>A plugin's metadata attributes are missing or invalid.</summary>
    public class PluginMetadataException : Exception
    {
        public PluginMetadataException(string message)
            : base(message)
        {
        }
    }

    /// <summary>An editor could not use its saved config.</summary>
    public class ConfigLoadException : Exception
    {
        public ConfigLoadException(string message)
            : base(message)
        {
        }
    }

    /// <summary>An editor returned no proxy for a proxy type it declares.</summary>
    public class PluginProxyLoadException : Exception
    {
        public PluginProxyLoadException()
            : base("The editor did not provide a proxy for a declared proxy type.")
        {
        }
    }
}
