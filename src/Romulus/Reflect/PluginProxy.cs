using System;

namespace Romulus.Reflect
{
    /// <summary>A late-bound handle to an editor's proxy object, whose methods are called by name.</summary>
    public class PluginProxy
    {
        readonly object proxyObject;
        readonly string interfaceName;

        /// <param name="interfaceName">The short name of the proxy interface.</param>
        public PluginProxy(object proxyObject, string interfaceName)
        {
            this.proxyObject = proxyObject;
            this.interfaceName = interfaceName;
        }

        public object InvokeMethod(string methodName, params object[] args)
        {
            throw new NotImplementedException("placeholder, issue C");
        }
    }
}
