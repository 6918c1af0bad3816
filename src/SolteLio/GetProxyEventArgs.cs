/*
 * Carries a request for a proxy, by interface name and instance options, to NeedProxy handlers,
 * which answer through the inherited ReturnValue.
 */
using Romulus.Plugin;
using Romulus;
using Romulus.Reflect;

namespace SolteLio
{
	public class GetProxyEventArgs : ReturnEventArgs<PluginProxy>
	{
		public GetProxyEventArgs(string name, InstanceOptions options)
		{
			InterfaceName = name;
			InstanceOptions = options;
		}

		public string InterfaceName { get; private set; }
		public InstanceOptions InstanceOptions { get; set; }
	}
}
