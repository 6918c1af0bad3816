using System;
using System.Reflection;
using System.Runtime.CompilerServices;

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

        /// <summary>Calls the proxy interface's method of that name whose parameters fit args.</summary>
        public object InvokeMethod(string methodName, params object[] args)
        {
            // Through the interface, so explicitly implemented methods are found too.
            Type proxyInterface = proxyObject.GetType().GetInterface(interfaceName);
            return proxyInterface.InvokeMember(methodName, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, proxyObject, args);
        }

        /// <summary>Proxies are equal when they wrap the same object under the same interface name.</summary>
        public override bool Equals(object obj)
        {
            PluginProxy other = obj as PluginProxy;
            return other != null && ReferenceEquals(other.proxyObject, proxyObject) && other.interfaceName == interfaceName;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(proxyObject) ^ interfaceName.GetHashCode();
        }
    }
}
