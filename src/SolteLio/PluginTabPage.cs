using System;
using Crownwood.Magic.Controls;
using System.Windows.Forms;
using Romulus;
using Romulus.Nes;
using Romulus.Plugin;
using System.IO;
using System.IO.Compression;
using SolteLio.Projects;

namespace SolteLio
{
	/// <summary>
	/// A tab holding one editor; it relays the editor host's toolbar, menu, status, clipboard and
	/// undo events to the form or to its own listeners.
	/// </summary>
	class PluginTabPage : Crownwood.Magic.Controls.TabPage
	{
		ToolStripPanel toolPanel;
		private ToolStripHost toolPanelHost = new ToolStripHost(true);

		#region Constructor
		public PluginTabPage()
		{
			//setup the tool panel
			this.toolPanel = new ToolStripPanel();
			this.toolPanel.Dock = DockStyle.Top;
			this.toolPanel.Tag = this;
			// Hidden until the first non-global toolbar is joined, so an editor without toolbars
			// takes no space at the top.
			this.toolPanel.Hide();
			this.Controls.Add(this.toolPanel);
			this.toolPanelHost.AddPanel(this.toolPanel);
		}
		#endregion
		#region Properties
		//new props
		public EditorHost PluginHost { get; set; }
		public IEditorComponent Plugin { get { return this.PluginHost.Plugin; } }
		public Rom Rom { 
			get {
				if (this.Plugin is IRomEditorComponent)
					return (this.Plugin as IRomEditorComponent).Rom;
				return null;
			} 
		}
		RomEditForm RomForm { get { return this.FindForm() as RomEditForm; } }
		#endregion

		#region Events
		public event EventHandler MenuSet;
		public event EventHandler StatusTextChanged;
		public event EventHandler ClipboardOptionsChanged;
		#endregion

        #region IPluginTab Members

		public Type EditorPluginType { get; set; }

		/// <summary>
		/// Load an already-opened Rom into a loaded plugin.
		/// </summary>
		/// <param name="editControl">A loaded plugin instance. The Dock and Text properties are specified by this method.</param>
		/// <param name="rom">The Rom object to load.</param>
        public void LoadEditor(System.Windows.Forms.Control editControl, Project rom, byte[] config, ProjectFile file)
        {
			// A tab holds one editor for its lifetime; a second load would leave the first host's
			// events still wired to this tab.
			if (this.PluginHost != null)
				throw new InvalidOperationException("Attempted to load a plugin on a tab that already has a plugin loaded.");

			IEditorComponent plugin = editControl as IEditorComponent;
			IRomEditorComponent romPlugin = editControl as IRomEditorComponent;
			IFileEditorComponent filePlugin = editControl as IFileEditorComponent;

			IPluginConfig pluginConfig = plugin as IPluginConfig;

			// A file editor given a file opens that single file; otherwise a ROM editor gets the
			// whole project, so a control implementing both prefers the file when one is passed.
			bool isSingleFile = file != null && filePlugin != null;
			bool isProjectFile = !isSingleFile && romPlugin != null;

			//verify it is actually a plugin
			if (plugin == null)
				throw new ArgumentException("The specified editor type returned an invalid editor interface (the control does not implement IRomUIComponent).");

			//create a host for the editor
			EditorHost host = new EditorHost();
			// Events are wired before SetPlugin and SetHost so toolbars or menus the editor raises
			// while being attached already reach this tab.
			this.WireHost(host);
			host.SetPlugin(plugin);
			PluginHost = host;

			//initialize the host
			plugin.SetHost(host);

			//initialize configuration
			if (pluginConfig != null) {
				// Null or empty config bytes both mean no saved settings, so the editor builds
				// defaults instead of parsing.
				if (config == null || config.Length == 0) {
					pluginConfig.CreateConfig();
				} else {
					pluginConfig.LoadConfig(config);
				}
			}

			//setup the editor control
			editControl.Dock = DockStyle.Fill;
			editControl.TextChanged += new EventHandler(editControl_TextChanged);
			this.Text = editControl.Text;

			//load the Rom
			if (isProjectFile) {
				// If the control is neither kind of editor, or a file editor with no file, nothing
				// is loaded and the editor is initialized empty.
				romPlugin.LoadRomFrom(rom);
			} else if (isSingleFile) {
				string filename = rom.GetCompletePath(file);

				filePlugin.LoadFile(filename);
				host.Filename_Absolute = filename;
				host.File = file;
			}

            //initialize the editor
			plugin.Initialize();

            //add it to the tab
            this.Controls.Add(editControl);

			//finalize opening the editor (could be doing things like
			//activating panels, which requires a visible form to work)
			try {
				// Runs after the control is added to the tab, since finishing may need a visible
				// form; a proxy that fails to load is ignored and the editor stays open.
				host.OnEditorInitialized();
			} catch (PluginProxyLoadException) {
				//nothing else to do
			}

			// Docked controls are laid out from the back, so sending the panel back lets it claim
			// the top edge before the editor fills the rest.
			toolPanel.SendToBack();
        }
        void editControl_TextChanged(object sender, EventArgs e)
        {
            this.Text = ((System.Windows.Forms.Control)sender).Text;
        }

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
                // Keeps the tab caption (Title) in step with Text, so editor text changes relayed
                // through editControl_TextChanged show on the tab.
                this.Title = value;
            }
        }

        #region Wire / Unwire
        private void WireHost(EditorHost host)
        {
			host.ToolbarAdded += new EventHandler<PlugToolbarEventArgs>(Plugin_ToolbarAdded);
			host.ToolbarRemoved += new EventHandler<PlugToolbarEventArgs>(Plugin_ToolbarRemoved);
			host.MenuSet += new EventHandler(Plugin_MenuSet);
			host.ClipboardOptionsChanged += new EventHandler(Plugin_ClipboardOptionsChanged);
			host.StatusTextChanged += new EventHandler(Plugin_StatusTextChanged);
			host.NeedProxy += new EventHandler<GetProxyEventArgs>(Plugin_NeedProxy);
			host.RequestFocusChange += new EventHandler<Romulus.EventArgs<Romulus.Reflect.PluginProxy>>(Plugin_GiveFocus);
			host.ActionDone += new EventHandler(Plugin_ActionDone);
			host.ActionUndone += new EventHandler(Plugin_ActionUndone);
			host.UndoRedoChanged += new EventHandler(Plugin_UndoRedoChanged);
        }
        /// <summary>
        /// ActionDone and ActionUndone are not removed here, unlike in WireHost.
        /// </summary>
        private void UnwireHost(EditorHost host)
        {
			host.ToolbarAdded -= new EventHandler<PlugToolbarEventArgs>(Plugin_ToolbarAdded);
			host.ToolbarRemoved -= new EventHandler<PlugToolbarEventArgs>(Plugin_ToolbarRemoved);
			host.MenuSet -= new EventHandler(Plugin_MenuSet);
			host.ClipboardOptionsChanged -= new EventHandler(Plugin_ClipboardOptionsChanged);
			host.StatusTextChanged -= new EventHandler(Plugin_StatusTextChanged);
			host.NeedProxy -= new EventHandler<GetProxyEventArgs>(Plugin_NeedProxy);
			host.RequestFocusChange -= new EventHandler<Romulus.EventArgs<Romulus.Reflect.PluginProxy>>(Plugin_GiveFocus);
			host.UndoRedoChanged -= new EventHandler(Plugin_UndoRedoChanged);
        }
        #endregion

        #region Plugin Events

        void Plugin_ActionUndone(object sender, EventArgs e)
        {
            // RomForm is null while the tab is not on a RomEditForm, so undo UI updates are
            // skipped then.
            if (this.RomForm != null)
                this.RomForm.UpdateActionUI();
        }
        void Plugin_ActionDone(object sender, EventArgs e)
        {
            if (this.RomForm != null)
                this.RomForm.UpdateActionUI();
        }
        void Plugin_UndoRedoChanged(object sender, EventArgs e)
        {
            if (this.RomForm != null)
                this.RomForm.UpdateActionUI();
        }
        //handles a plugin requesting that focus be changed to a specific proxy (e.g. the current cpu or ppu in a debugger)
		void Plugin_GiveFocus(object sender, Romulus.EventArgs<Romulus.Reflect.PluginProxy> e)
		{
			// RomForm is used without a null check; this needs the tab to be on a RomEditForm.
			RomForm.SetFocusedTab(this, e.Value);
		}
		//when requested by the plugin, this should set the ReturnValue property to x _if_ something is found by x, or null otherwise.
		void Plugin_NeedProxy(object sender, GetProxyEventArgs e)
		{
			e.ReturnValue = RomForm.GetEditorProxy(e.InterfaceName, e.InstanceOptions);
		}

		void Plugin_ClipboardOptionsChanged(object sender, EventArgs e)
		{
			ClipboardOptionsChanged.Raise(this);
		}
		void Plugin_StatusTextChanged(object sender, EventArgs e)
		{
			StatusTextChanged.Raise(this);
		}
		void Plugin_MenuSet(object sender, EventArgs e)
		{
			MenuSet.Raise(this);
		}
		void Plugin_ToolbarRemoved(object sender, PlugToolbarEventArgs e)
		{
		}
		void Plugin_ToolbarAdded(object sender, PlugToolbarEventArgs e)
		{
			// Global toolbars are left to the main window; only editor-local ones go into this
			// tab's panel.
			if (e.Global)
				return;

			toolPanel.Join(e.Toolbar);
			if (!toolPanel.Visible) toolPanel.Show();
		}
		#endregion
		#endregion
	}
}
