/*
 * Tracks which editor is active in the main window's active MDI child and forwards that editor
 * host's clipboard, menu, status and toolbar events to the main window through IPluginInfoEvents.
 * LoadActivePlugin is the entry point. It detaches handlers from the previous host, clears every
 * cached reference, looks up the active RomEditForm and its editor, then attaches handlers to the
 * new host. The cached properties keep their values until the next LoadActivePlugin call.
 */
using System;

using System.Windows.Forms;
using Romulus.Plugin;

namespace SolteLio
{
	class PluginInfo
	{
		public PluginInfo(IPluginInfoEvents MainWindow)
		{
			this.MainWindow = MainWindow;
		}

		public IPluginInfoEvents MainWindow { get; private set; }

		public IEditorComponent Plugin { get; private set; }
		public EditorHost Host { get; private set; }
		public EditorHost.EditorHostUI UI { get; private set; }
		public RomEditForm RomForm { get; private set; }
		public IPluginClipboardEvents ClipboardEvents { get; private set; }

		bool PluginLoaded { get { return Plugin != null; } }

		public bool LoadActivePlugin()
		{
			// Must run before ResetProperties because it needs the old Host reference; in the
			// other order the old host would keep its handlers and keep raising events into the
			// main window.
			UnwireHostEvents();

			ResetProperties();

			FindPluginObjects();

			WireHostEvents();

			// False when the active MDI child is not a RomEditForm or its ActiveEditor is null.
			return PluginLoaded;
		}
		void FindPluginObjects()
		{
			this.RomForm = (this.MainWindow as Form).ActiveMdiChild as RomEditForm;
			if (this.RomForm != null) {
				this.Plugin = this.RomForm.ActiveEditor;
				this.Host = this.RomForm.ActiveEditorHost;
				this.UI = this.Host.UI;
				// Null when the editor does not implement IPluginClipboardEvents.
				this.ClipboardEvents = this.Plugin as IPluginClipboardEvents;
			}
		}
		void ResetProperties()
		{
			this.RomForm = null;
			this.Plugin = null;
			this.Host = null;
			this.UI = null;
			this.ClipboardEvents = null;
		}

		private void WireHostEvents()
		{
			if (this.Host != null) {
				this.Host.ClipboardOptionsChanged += new EventHandler(Plugin_ClipboardOptionsChanged);
				this.Host.MenuSet += new EventHandler(Plugin_MenuSet);
				this.Host.StatusTextChanged += new EventHandler(Plugin_StatusTextChanged);
				this.Host.ToolbarAdded += new EventHandler<PlugToolbarEventArgs>(Plugin_ToolbarAdded);
				this.Host.ToolbarRemoved += new EventHandler<PlugToolbarEventArgs>(Plugin_ToolbarRemoved);
			}
		}
		private void UnwireHostEvents()
		{
			if (this.Host != null) {
				// Removing with a fresh delegate works because delegates with the same target and
				// method compare equal.
				this.Host.ClipboardOptionsChanged -= new EventHandler(Plugin_ClipboardOptionsChanged);
				this.Host.MenuSet -= new EventHandler(Plugin_MenuSet);
				this.Host.StatusTextChanged -= new EventHandler(Plugin_StatusTextChanged);
				this.Host.ToolbarAdded -= new EventHandler<PlugToolbarEventArgs>(Plugin_ToolbarAdded);
				this.Host.ToolbarRemoved -= new EventHandler<PlugToolbarEventArgs>(Plugin_ToolbarRemoved);
			}
		}

		void Plugin_ToolbarRemoved(object sender, PlugToolbarEventArgs e)
		{
			this.MainWindow.ToolbarRemoved();
		}
		void Plugin_ToolbarAdded(object sender, PlugToolbarEventArgs e)
		{
			this.MainWindow.ToolbarAdded();
		}
		void Plugin_StatusTextChanged(object sender, EventArgs e)
		{
			this.MainWindow.StatusTextChanged();
		}
		void Plugin_MenuSet(object sender, EventArgs e)
		{
			this.MainWindow.MenuSet();
		}
		void Plugin_ClipboardOptionsChanged(object sender, EventArgs e)
		{
			this.MainWindow.ClipboardOptionsChanged();
		}
	}
}
