/*
 * Two internal plugin kinds: RomEditor is 0 and FileEditor is 1.
 */
namespace SolteLio
{
	internal enum PluginType
	{
		RomEditor,
		FileEditor
	}
}
