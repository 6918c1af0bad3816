/*
 * Wraps a ROM document and, when constructed from a file name or raw bytes, collects the loaded
 * editor plugins whose CanEdit accepts its root ROM. The constructors then start an empty
 * EditorHost list. EditorInstance is a serializable record of a plugin type, an assembly and a
 * configuration object.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Forms;
using Romulus;
using Romulus.Plugin;

namespace SolteLio
{
	public class Document : RomDocument
	{
		internal List<EditorHost> Editors;

		public Document(string filename) : base(filename)
		{
			FindEditorPlugins();
			Editors = new List<EditorHost>();
		}

		public Document(Byte[] data) : base(data)
		{
			FindEditorPlugins();
			Editors = new List<EditorHost>();
		}

		internal IList<EditorPluginInfo> AvailableEditors
		{
			get; private set;
		}

		List<EditorPluginInfo> availableEditors;
		void FindEditorPlugins()
		{
			availableEditors = new List<EditorPluginInfo>();
			// AsReadOnly wraps the live list, so plugins added by the loop below still appear
			// through AvailableEditors.
			AvailableEditors = availableEditors.AsReadOnly();
			IList<EditorPluginInfo> editorPlugins = PluginManager.GetLoadedEditorPlugins();
			foreach(EditorPluginInfo plugin in editorPlugins)
			{
				if(plugin.CanEdit(RootRom))
					availableEditors.Add(plugin);
			}
		}

		[Serializable]
		public struct EditorInstance
		{
			public string PluginOrComponentType, PluginAssembly;
			public Object config;
		}
	}
}
