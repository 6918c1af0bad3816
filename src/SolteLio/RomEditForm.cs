using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Text;

using SolteLio.Projects;
using Romulus;
using Romulus.Nes.Mappers;
using Romulus.Nes;
using Romulus.Plugin;
using Romulus.Reflect;
using TabPage = Crownwood.Magic.Controls.TabPage;

namespace SolteLio
{
	internal partial class RomEditForm : Form
	{
		byte[] romImage;
		Romulus.Nes.Rom<NoMapper> rom;

		public RomEditForm()
		{
			InitializeComponent();

			EditorTabs.BackColor = SystemColors.Control;
			EditorTabs.IDEPixelBorder = true;

			// The output pane starts hidden and is shown by ShowOutput when a build reports
			// errors.
			HideOutput();

			// This subscribes to Application.Idle, a static event. The handler is removed in
			// OnFormClosing; otherwise the closed form would stay reachable and keep receiving
			// idle calls.
			Application.Idle += Application_Idle;
		}

		public DocumentHost DocumentHost
		{
			get;
			set;
		}


		#region Events

		/// <summary>
		/// Indicates that a different tab has been activated.
		/// </summary>
		public event EventHandler ActiveTabChanged;

		/// <summary>
		/// Indicates that the clip options for the active tab editor have changed.
		/// </summary>
		public event EventHandler ActiveTabClipOptionsChanged;

		#endregion

		private Form1 OwningForm
		{
			get
			{
				return MdiParent as Form1;
			}
		}

		public bool LoadDefaultEditors
		{
			get;
			set;
		}


		string _Title;

		public string Title
		{
			get
			{
				return _Title;
			}
			set
			{
				Text = _Title = value;
			}
		}

		public bool OutputVisible
		{
			get
			{
				return OutputWindow.Visible;
			}
			set
			{
				OutputWindow.Visible = OutputSplitter.Visible = value;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Clipboard changes in the MDI parent are passed on to every tab whose plugin
			// implements IPluginClipboardEvents, until the form closes. This assumes the parent is
			// a Form1.
			OwningForm.ClipboardChanged += MdiParent_ClipboardChanged;
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);

			Application.Idle -= Application_Idle;
		}

		public void LoadRom(Project romDoc)
		{
			//load rom into the open document
			if (Project != null)
			{
				throw new InvalidOperationException("Attempted to load a ROM in a form that already has a ROM loaded.");
			}
			else if (romDoc == null)
			{
				throw new ArgumentNullException("romDoc");
			}

			Project = romDoc;
			FileView.Project = Project;

			//setup header plugin
			var headerPlugin = new HeaderEditor();
			// The header editor is always created first, so it sits at tab index 0. CloseTab
			// refuses to close it.
			var headerHost = CreateEditorTab(headerPlugin, null, null);

			var host = headerHost.PluginHost;
			if (LoadDefaultEditors)
			{
				var tilePlugin = new HexEditUI();
				var palPlugin = new PaletteEditor();
				var patPlugin = new PatternEditor();

				var hexEditHost = CreateEditorTab(tilePlugin, null, null);

				var palEditHost = CreateEditorTab(palPlugin, null, null);

				var patEditHost = CreateEditorTab(patPlugin, null, null);

				// When the default editors are loaded, the hex editor becomes the active editor
				// instead of the header editor.
				host = hexEditHost.PluginHost;
			}

			// Index 1 exists only when the default editors were loaded. With the header tab alone,
			// this index is past the end.
			EditorTabs.SelectedIndex = 1;

			DocumentHost.SetActiveEditor(host);
		}

		internal Project Project
		{
			get;
			private set;
		}

		private FormWindowState lastWindowState = FormWindowState.Minimized;

		List<WeakReference<MenuStrip>> ProcessedMenus = new List<WeakReference<MenuStrip>>();

		

		protected override void OnSizeChanged(EventArgs e)
		{
			//extremely fraggin retarded bugfix, but the merge wasn't getting done when restoring the form from maximized state and
			//minimized state.
			base.OnSizeChanged(e);

			if (lastWindowState != WindowState)
			{
				// Window-state transitions (restore from maximized or minimized) don't redo the
				// menu merge on their own, so this flag asks the next idle pass to merge again.
				forceFuckingRetardedMergeInAStupidWayThatIShouldNeverHaveToDoButWhatAreYouGoingToDoWhenSomeJackassCantMakeMenuMergingControllableInAnySaneWayOhWellHeShouldBeShot = true;
				lastWindowState = WindowState;
			}
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
		}

		bool minSizeCached;
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);

			//yay, another fraggin retarded piece of code.  for some reason, setting .Visible to true on an MDI client's
			//MDI child frame causes the .RestoreBounds proeprty to go haywire when the window is restored.  If this is
			//omitted, you will get weird positioning/resizing errors when restoring the window.
			if (Visible && !minSizeCached)
			{
				minSizeCached = true;
				// Done only once, on the first time the form is shown; pinning MinimumSize to the
				// restore size avoids wrong positions and sizes later when the MDI child is
				// restored.
				MinimumSize = RestoreBounds.Size;
			}
		}

		void MdiParent_ClipboardChanged(object sender, EventArgs e)
		{
			foreach (TabPage tabPage in EditorTabs.TabPages)
			{
				var clipEditor = ((PluginTabPage)tabPage).Plugin as Romulus.Plugin.IPluginClipboardEvents;
				if (clipEditor != null)
				{
					clipEditor.OnClipboardChanged();
				}
			}
		}

		public bool IsClosed
		{
			get;
			private set;
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			IsClosed = true;
			OwningForm.ClipboardChanged -= MdiParent_ClipboardChanged;

			//if formClosed is the form that owns the .nes file, then cleanup the temp file
			if (Project.IsTemporary)
			{
				Project.CleanupTemporaryFiles();
			}

			base.OnFormClosed(e);
		}

		//to be called by rom editors
		//or the plugin editor
		internal PluginTabPage LoadEditor(EditorPluginInfo info)
		{
			return this.LoadEditor(info, null);
		}

		internal PluginTabPage LoadEditor(EditorPluginInfo info, byte[] config)
		{
			var type = PluginManager.GetEditorType(info);
			return LoadEditor(type, config);
		}

		PluginTabPage LoadEditor(Type editorType, byte[] config)
		{
			var plugin = Activator.CreateInstance(editorType);
			if (!(plugin is Control))
			{
				throw new ArgumentException("Invalid editor type: not a control.");
			}

			var tab = CreateEditorTab((Control)plugin, config, null);
			tab.EditorPluginType = editorType;
			return tab;
		}

		PluginTabPage LoadFileEditor(Type editorType, byte[] config, ProjectFile file)
		{
			var plugin = Activator.CreateInstance(editorType);
			if (!(plugin is Control))
			{
				throw new ArgumentException("Invalid editor type: not a control.");
			}

			var tab = CreateEditorTab((Control)plugin, config, file);
			tab.EditorPluginType = editorType;
			return tab;
		}

		PluginTabPage CreateEditorTab(Control editControl, byte[] config, ProjectFile file)
		{
			//setup object
			if (!(editControl is IEditorComponent))
			{
				throw new ArgumentException("Attempted to load editor plugin that does not implement plugin interface.");
			}


			//setup plugin
			var editorTab = new PluginTabPage();
			editorTab.MenuSet += onTabMenuSet;
			editorTab.ClipboardOptionsChanged += OnTabClipboadOptionsChanged;
			editorTab.StatusTextChanged += onTabStatusChanged;

			editorTab.LoadEditor(editControl, Project, config, file);			
			editorTab.EditorPluginType = editControl.GetType();

			// The host is registered with DocumentHost before the tab is added, because adding the
			// first tab can raise SelectionChanged, which passes this host to SetActiveEditor.
			DocumentHost.AddEditor(editorTab.PluginHost);

			EditorTabs.TabPages.Add(editorTab);

			if (editControl is IEditorComponent)
			{
				// Every editor tab is also recorded in Project.Editors; CloseTab removes it from
				// there when the tab closes.
				Project.Editors.Add(editorTab.PluginHost);
			}

			return editorTab;
		}

		void OnTabClipboadOptionsChanged(object sender, EventArgs e)
		{
			var page = sender as PluginTabPage;
			if (ActiveTab == page)
			{
				Extension_EventHandler.Raise(ActiveTabClipOptionsChanged, this);
			}
		}

		void onTabStatusChanged(object sender, EventArgs e)
		{
			//for now, just set the status text
			PluginTabPage page = (PluginTabPage)sender;
			// The status text of any tab is shown, not only the active one.
			OwningForm.SetStatusText(page.PluginHost.StatusText);
		}

		void onTabMenuSet(object sender, EventArgs e)
		{
			var page = sender as PluginTabPage;
			if (page == ActiveTab)
			{
				// A menu set on a background tab is ignored until that tab becomes active and the
				// merge runs.
				this.MainMenuStrip = page.PluginHost.UI.Menu;
			}
		}

		void Plugin_ToolbarRemoved(object sender, PlugToolbarEventArgs e)
		{
		}

		void Plugin_ToolbarAdded(object sender, PlugToolbarEventArgs e)
		{
		}

		/// <summary>
		/// Gets the editor for the current tab.  May be null, if no editor is loaded.  Returns null if no tab is selected.
		/// </summary>
		public IEditorComponent ActiveEditor
		{
			get
			{
				return GetEditorForTab(EditorTabs.SelectedTab);
			}
		}

		internal EditorHost ActiveEditorHost
		{
			get
			{
				if (ActiveTab != null)
				{
					return ActiveTab.PluginHost;
				}
				else
				{
					return null;
				}
			}
		}

		PluginTabPage ActiveTab
		{
			get
			{
				return EditorTabs.SelectedTab as PluginTabPage;
			}
		}

		private EditorHost GetHost(System.Windows.Forms.TabPage p)
		{
			return p.Tag as EditorHost;
		}

		private IEditorComponent GetEditorForTab(Crownwood.Magic.Controls.TabPage p)
		{
			if (p is PluginTabPage)
			{
				return ((PluginTabPage)p).Plugin;
			}
			else if (p.Controls.Count == 1)
			{
				// Tabs that aren't PluginTabPage count as an editor only if they hold a single
				// control that implements IRomEditorComponent.
				return p.Controls[0] as IRomEditorComponent;
			}
			else
			{
				return null;
			}
		}

		PluginTabPage GetTabFor(EditorHost editHost)
		{
			for (int i = 0; i < EditorTabs.TabPages.Count; i++)
			{
				PluginTabPage page = EditorTabs.TabPages[i] as PluginTabPage;
				if (page != null 
					&& page.PluginHost == editHost)
				{
					return page;
				}
			}
			return null;
		}

		void EditorTabs_SelectedIndexChanged(object sender, EventArgs e)
		{
			//never allow the header tab to be closed
			EditorTabs.ShowClose = !(((PluginTabPage)EditorTabs.SelectedTab).Plugin is HeaderEditor);

			// Undo history is cleared on every tab switch. Edits are committed to the project's
			// working ROM on a switch, so older undo entries would no longer match the data.
			ClearUndos();
			//update editor's pending changes
			if (activeTab is PluginTabPage && ((PluginTabPage)activeTab).Rom != null)
			{
				CommitPendingChanges((PluginTabPage)activeTab);
			}

			activeTab = EditorTabs.SelectedTab;
			if (activeTab == null)
			{
				DocumentHost.SetActiveEditor(null);
			}
			else
			{
				DocumentHost.SetActiveEditor(((PluginTabPage)activeTab).PluginHost);
			}

			// Refreshes the newly active editor from the project's working copy, so it shows
			// changes made in the tab that was just left.
			UpdateActiveEditorRom();
			OnActiveTabChanged();
		}

		private void UpdateActiveEditorRom()
		{
			var editor = ActiveEditor as IRomEditorComponent;
			if (editor != null)
			{
				// The editor is told before and after the working copy is replaced, giving it a
				// chance to prepare and then reload.
				editor.BeforeExternalUpdate();
				if (editor.Rom != null)
				{
					Project.UpdateWorkingCopy(editor.Rom);
				}
				editor.NotifyExternalChanges();
			}
		}

		private void OnActiveTabChanged()
		{
			UpdateMenuMerge();

			Extension_EventHandler.Raise(ActiveTabChanged, this);
		}

		private TabPage activeTab = null;

		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);

			//force merge
			forceFuckingRetardedMergeInAStupidWayThatIShouldNeverHaveToDoButWhatAreYouGoingToDoWhenSomeJackassCantMakeMenuMergingControllableInAnySaneWayOhWellHeShouldBeShot = true;

			OwningForm.MdiFocusChanged(this);
		}

		bool forceFuckingRetardedMergeInAStupidWayThatIShouldNeverHaveToDoButWhatAreYouGoingToDoWhenSomeJackassCantMakeMenuMergingControllableInAnySaneWayOhWellHeShouldBeShot = false;
		void Application_Idle(object sender, System.EventArgs e)
		{
			// The merge is put off to idle time so activation and resize events can finish first.
			// The flag is cleared after each idle pass whether or not a merge ran, so several
			// requests between idles give only one merge.
			if (forceFuckingRetardedMergeInAStupidWayThatIShouldNeverHaveToDoButWhatAreYouGoingToDoWhenSomeJackassCantMakeMenuMergingControllableInAnySaneWayOhWellHeShouldBeShot)
			{
				UpdateMenuMerge();
			}
			forceFuckingRetardedMergeInAStupidWayThatIShouldNeverHaveToDoButWhatAreYouGoingToDoWhenSomeJackassCantMakeMenuMergingControllableInAnySaneWayOhWellHeShouldBeShot = false;
		}

		/// <summary>
		/// Updates the menu merging when the active tab changes.
		/// </summary>
		private void UpdateMenuMerge()
		{
			if (MdiParent == null)
			{
				//not a child form - no menus to merge to
				return;
			}

			// Any earlier merge is reverted first, or menus from the editor that was active before
			// would stay in the main menu next to the new editor's items.
			// Mono throws instead of returning false when nothing is merged.
			try
			{
				System.Windows.Forms.ToolStripManager.RevertMerge(MdiParent.MainMenuStrip);
			}
			catch (ArgumentNullException)
			{
			}

			if (ActiveTab == null || ActiveTab.PluginHost.UI.Menu == null)
			{
				//no children or no active editor
				//don't show a menu unless one belongs to the active editor
				// Mono's setter stores null, then refreshes the null strip.
				try
				{
					MainMenuStrip = null;
				}
				catch (NullReferenceException)
				{
				}
			}
			else
			{
				var menu = ActiveTab.PluginHost.UI.Menu;
				if (menu != null)
				{
					// Tags have to be turned into MergeAction/MergeIndex before Merge runs,
					// because ToolStripManager reads those settings during the merge.
					ProcessMenuTags(menu);
				}
				System.Windows.Forms.ToolStripManager.Merge(menu, MdiParent.MainMenuStrip);
				MainMenuStrip = ActiveTab.PluginHost.UI.Menu;
			}
		}

		private MenuStrip ApplicationMenu
		{
			get
			{
				return MdiParent.MainMenuStrip;
			}
		}

		private void ProcessMenuTags(MenuStrip menu)
		{
			for (int i = 0; i < menu.Items.Count; i++)
			{
				var item = menu.Items[i] as ToolStripMenuItem;
				if (item != null && item.Tag is String)
				{
					var tags = new List<string>(item.Tag.ToString().Split('|'));

					// Walks backwards so RemoveAt(j) leaves the indices still to be visited
					// unchanged.
					for (int j = tags.Count - 1; j >= 0; j--)
					{
						if (ProcessTag(item, tags[j]))
						{
							tags.RemoveAt(j);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Processes a menu item tag for merging instructions.  Returns true if the item was tagged for merging.
		/// </summary>
		private bool ProcessTag(ToolStripMenuItem menu, string tag)
		{
			// A tag must be longer than two characters to count. "Edit*" means insert after the
			// main menu item "Edit", and "*Edit" means insert before it. Either way the name is
			// matched without regard to case.
			if (tag.Length > 2)
			{
				if (tag[tag.Length - 1] == '*')
				{
					string mergeName = tag.Substring(0, tag.Length - 1);

					//after
					SetMenuMergeAfter(menu, mergeName);
					return true;
				}
				else if (tag[0] == '*')
				{
					string insertName = tag.Substring(1);

					//before
					SetMenuMergeBefore(menu, insertName);
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Sets the specified menu item to be merged before the specified menu item text on the main menu.
		/// </summary>
		private void SetMenuMergeBefore(ToolStripMenuItem menu, string insertBefore)
		{
			var index = GetMainMenuItemIndex(insertBefore);
			if (index == -1)
			{
				Program.LogError("RomEditForm - Menu merge failed: " + insertBefore + " not found in main menu.", null);
			}
			else
			{
				menu.MergeAction = MergeAction.Insert;
				menu.MergeIndex = index;
			}
		}

		/// <summary>
		/// Sets the spcified menu item to be merged after the sepcified menu item text on the main menu.
		/// </summary>
		private void SetMenuMergeAfter(ToolStripMenuItem menu, string insertAfter)
		{
			var index = GetMainMenuItemIndex(insertAfter);
			if (index == -1)
			{
				Program.LogError("RomEditForm - Menu merge failed: " + insertAfter + " not found in main menu.", null);
			}
			else
			{
				menu.MergeAction = MergeAction.Insert;
				// Inserting after an item means taking the slot that follows it. If "Edit" sits at
				// index 1, MergeIndex becomes 2.
				menu.MergeIndex = index + 1;
			}
		}

		private int GetMainMenuItemIndex(String text)
		{
			var menu = ApplicationMenu.Items;
			for (int i = 0; i < menu.Count; i++)
			{
				if (menu[i].Text.Equals(text, System.StringComparison.InvariantCultureIgnoreCase))
				{
					return i;
				}
			}
			return -1;
		}

		internal void SaveProject()
		{
			//commit changes to all open editors
			SaveFilesAndCommitChanges();
			Project.SaveProject();
		}

		internal void SaveRom()
		{
			SaveRom(Project.NesFilePath);
		}

		internal void SaveRom(string filename)
		{
			IRomEditorComponent edit = ActiveEditor as IRomEditorComponent;
			if (edit != null)
			{
				edit.CommitChanges();
				Project.CommitChanges(edit.Rom);
			}

			// Changing the stored NES path here means later SaveRom() calls with no argument write
			// to this new file.
			if (Project.NesFilePath != filename)
			{
				Project.SetNesFilename(filename);
			}

			//save file
			using (var fs = new System.IO.FileStream(filename, System.IO.FileMode.Create, System.IO.FileAccess.Write))
			{
				// FileMode.Create overwrites any existing file. Only the project's RootRom bytes
				// are written, after the active editor's changes have been committed into it.
				SaveRomToStream(fs);
			}
		}

		internal void SaveProjectTo(string filename)
		{
			SaveFilesAndCommitChanges();

			//save previous file paths
			string oldDir = Project.ProjectDirectory;

			//save the project to the new location
			Project.SaveProjectTo(filename);

			//update all editor file paths
			for (int i = 0; i < EditorTabs.TabPages.Count; i++)
			{
				var host = ((PluginTabPage)EditorTabs.TabPages[i]).PluginHost;
				if (!String.IsNullOrEmpty(host.Filename_Absolute) && host.File != null)
				{
					host.Filename_Absolute = Project.GetCompletePath(host.File);
					((IFileEditorComponent)host.Plugin).FilenameChanged(host.Filename_Absolute);
				}
			}
		}

		private void SaveFilesAndCommitChanges()
		{
			var edit = ActiveEditor as Romulus.Plugin.IRomEditorComponent;

			//save all open files
			SaveAllOpenFiles();

			//save current editor
			if (edit != null)
			{
				edit.CommitChanges();
				if (edit.Rom != null)
				{
					Project.CommitChanges(edit.Rom);
				}
			}
		}

		private void SaveAllOpenFiles()
		{
			var tabs = EditorTabs.TabPages;
			for (int i = 0; i < tabs.Count; i++)
			{
				var viewEditor = ((PluginTabPage)tabs[i]).Plugin;

				IFileEditorComponent fileEditor = viewEditor as IFileEditorComponent;

				if (fileEditor != null)
				{
					fileEditor.Save();
				}
			}
		}

		void SaveRomToStream(System.IO.FileStream saveStream)
		{
			byte[] saveData = Project.RootRom.data;
			saveStream.Write(saveData, 0, saveData.Length);
		}

		internal void LoadEditors(IList<SolteLio.Proto.EditorData> editors)
		{
			for (int i = 0; i < editors.Count; i++)
			{
				var editordata = editors[i];
				var configData = editordata.ConfigData;

				// The saved assembly name is matched against the assemblies already loaded. If
				// none matches, GetAssembly returns null and the editor is passed over, as one
				// whose type is not found.
				var assembly = GetAssembly(editordata.Assembly_Simple_Name);
				var editType = assembly?.GetType(editordata.Type_Name);

				//search known editors
				bool isComponent = typeof(IEditorComponent).IsAssignableFrom(editType);
				// Editor components that have a parameterless constructor are created directly.
				// Other IEditorPlugin types are taken from the plugin instances that are already
				// loaded.
				bool hasDefaultConstructor = isComponent && editType.GetConstructor(Type.EmptyTypes) != null;

				Control editorControl = null;
				if (isComponent && hasDefaultConstructor)
				{
					object view = Activator.CreateInstance(editType);
					if (!(view is Control))
					{
						throw new Exception("Plugin type was not a control.");
					}
					else
					{
						editorControl = (Control)view;
					}
				}
				else if (typeof(IEditorPlugin).IsAssignableFrom(editType))
				{
					//it's a plugin, so find it in the additional assembly hosts
					var plugins = PluginManager.GetLoadedRomEditorPlugins__Depracated();
					foreach (var plugin in plugins)
					{
						if (editType.IsInstanceOfType(plugin))
						{
							editorControl = ((IEditorPlugin)plugin).GetInterface();
							break;
						}
					}
				}

				if (editorControl != null)
				{
					if (!String.IsNullOrEmpty(editordata.Filename) && editorControl is IFileEditorComponent)
					{
						//get relative path
						var path = editordata.Filename;
						if (!Path.IsPathRooted(path))
						{
							//path is relative to project directory
							path = Path.Combine(Project.ProjectDirectory, path);
						}

						//get a project file for the given path
						var projFile = GetProjectFileFromRelativePath(editordata.Filename);
						if (projFile == null)
						{
							throw new InvalidOperationException("The editor's file is not part of the project.");
						}

						//var tab = 
						CreateEditorTab(editorControl, configData, projFile);
					}
					else
					{
						//var tab = 
						CreateEditorTab(editorControl, configData, null);
					}
				}
			}
		}

		private ProjectFile GetProjectFileFromRelativePath(string relativePath)
		{
			for (int i = 0; i < Project.Files.Count; i++)
			{
				if (Project.Files[i].RelativePath == relativePath)
				{
					return Project.Files[i];
				}
			}

			return null;
		}

		private Assembly GetAssembly(string assmName)
		{
			// Assemblies saved under the name "SolteLio" are looked up as "SuiteNES".
			if (assmName == "SolteLio")
			{
				assmName = "SuiteNES";
			}

			var asm = AppDomain.CurrentDomain.GetAssemblies();
			foreach (var assm in asm)
			{
				if (assm.GetName().Name == assmName)
				{
					return assm;
				}
			}

			return null;
		}

		#region Revisions

		internal void RevertTo(Revision revision)
		{
			//re-apply the rom data
			Romulus.Nes.Rom currRom = new Rom(revision.GetRevisionData());

			//commit revision data ot the root rom
			Project.CommitChanges(currRom);

			UpdateActiveEditorRom();
		}

		#endregion

		internal void CommitPendingChanges()
		{
			CommitPendingChanges(activeTab as PluginTabPage);
		}

		internal void CommitPendingChanges(PluginTabPage editor)
		{
			if (editor != null)
			{
				var rcEditor = editor.Plugin as IRomEditorComponent;
				if (rcEditor != null && rcEditor.Rom != null)
				{
					rcEditor.CommitChanges();
					Project.CommitChanges(rcEditor.Rom);
				}
			}
		}

		public void ClearUndos()
		{
			foreach (PluginTabPage page in EditorTabs.TabPages)
			{
				page.PluginHost.Actions.Clear();
			}
		}

		//returns null if editor was not found
		internal PluginProxy GetEditorProxy(string interfaceName, InstanceOptions instanceOptions)
		{
			var proxiesByName = SearchExistingProxiesByName(interfaceName);
			if (proxiesByName.Count == 0)
			{
				// A matching editor is created only when ForceCreate is set; without it, a miss
				// returns null.
				bool forceCreate = (instanceOptions & InstanceOptions.ForceCreate) == InstanceOptions.ForceCreate;
				if (forceCreate)
				{
					//create an instance of the editor and return the proxy loaded from it
					return CreateEditorAndGetProxy(interfaceName);
				}

				return null;
			}
			else if (proxiesByName.Count == 1)
			{
				return proxiesByName[0];
			}
			else
			{
				// With several matches, the first one is returned unless RequireSingleInstance is
				// set, in which case an exception is thrown.
				if ((instanceOptions & InstanceOptions.RequireSingleInstance) == InstanceOptions.RequireSingleInstance)
				{
					throw new Exception("Found more than one editor for a proxy when only one was expected.");
				}
				else
				{
					return proxiesByName[0];
				}
			}

		}

		private PluginProxy CreateEditorAndGetProxy(string interfaceName)
		{
			//this editor has the interface we want to instantiate!
			//forcibly create it, then get it
			var editor = PluginManager.GetEditorForProxyType(interfaceName);
			if (editor == null)
			{
				throw new Exception("Failed to find an editor that supported the specified interface.");
			}

			LoadEditor(editor);

			// Searches again after loading, so the new editor's proxy is found and registered in
			// the same way as existing ones.
			var proxiesByName = SearchExistingProxiesByName(interfaceName);
			if (proxiesByName.Count == 0)
			{
				throw new Exception("Attempted to open an editor for the specified interface, but it did not produce a valid proxy object.");
			}
			else if (proxiesByName.Count > 1)
			{
				throw new Exception("Attempted to open an editor for the specified interface, and it produced multiple proxy objects.");
			}
			else
			{
				//succses!
				return proxiesByName[0];
			}
		}

		private List<PluginProxy> SearchExistingProxiesByName(string interfaceName)
		{
			var proxies = new List<PluginProxy>();

			//search existing rom editors
			foreach (PluginTabPage editor in EditorTabs.TabPages)
			{
				PluginProxy proxy;
				editor.PluginHost.TryGetProxy(interfaceName, out proxy);

				//iterate through proxy attributes and see if one matches
				object theEditor = editor.Plugin;
				Type type = theEditor.GetType();
				// Attributes are read with inheritance enabled, so proxy types declared on a base
				// editor class also match. The match compares the type's short name only, not its
				// namespace.
				object[] attrs = type.GetCustomAttributes(typeof(EditorProxyAttribute), true);
				foreach (EditorProxyAttribute attr in attrs)
				{
					bool isMatch = attr.ProxyType.Name == interfaceName;

					if (isMatch)
					{
						var newProxy = editor.Plugin.GetProxy(attr.ProxyType);
						if (newProxy != null)
						{
							var pluginProxy = new PluginProxy(newProxy, attr.ProxyType.Name);
							// Each match creates and registers a new PluginProxy with DocumentHost
							// on every search.
							DocumentHost.AddProxy(editor.PluginHost, pluginProxy);
							proxies.Add(pluginProxy);
						}
					}
				}
			}

			return proxies;
		}

		internal void SetFocusedTab(PluginTabPage currentFocus, PluginProxy targetPluginProxy)
		{
			// The focus moves only when the editor that asked for it is the selected tab, so
			// background editors can't pull another tab to the front.
			if (currentFocus == EditorTabs.SelectedTab)
			{
				//if the changed editor has focus, then update focus so the opened editor is on top
				var proxyOwner = DocumentHost.GetProxyOwner(targetPluginProxy);
				if (proxyOwner != null)
				{
					var tabForProxy = GetTabFor(proxyOwner);
					if (tabForProxy != null)
					{
						EditorTabs.SelectedTab = tabForProxy;
					}
				}
			}
		}

		internal void UpdateActionUI()
		{
			Extension_EventHandler.Raise(MustUpdateActionUI, this);
		}

		public event EventHandler MustUpdateActionUI;

		void FileView_ExpandToggled(object sender, ExpandEventArgs e)
		{
			// The splitter is shown only while the file browser is expanded, so it can't be
			// dragged while the browser is collapsed.
			FileViewSplitter.Visible = e.Expanded;
		}

		void FileView_OpenFile(object sender, EditFileEventArgs e)
		{
			Type editorType = e.Editor.EditorType.GetReferencedType();
			
			//update existing file editors
			var editorTabs = EditorTabs.TabPages;
			for (int i = 0; i < editorTabs.Count; i++)
			{
				PluginTabPage page = (PluginTabPage)editorTabs[i];
				bool pageHasValidFile = !string.IsNullOrEmpty(page.PluginHost.Filename_Absolute);
				// Comparison is done on absolute paths; tabs with no file name are never treated
				// as a match.
				string targetFilename = Project.GetCompletePath(e.File);
				// A file that is already open in the requested editor is only brought to the
				// front. If it is open in a different editor, that editor is saved and closed,
				// unless the user cancels, before the new one opens.
				if (pageHasValidFile && page.PluginHost.Filename_Absolute == targetFilename)
				{
					//file already loaded
					if (page.Plugin.GetType() == editorType)
					{
						//specified file already loaded with desired editor
						EditorTabs.SelectedTab = page;
						return;
					}
					else
					{
						EditorTabs.SelectedTab = page;
						var response = MessageBox.Show("The file will be saved and closed.", "File Already Open", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
						if (response == DialogResult.Cancel)
						{
							//user changed is mind :(
							return;
						}

						//save the file
						var fileEditor = page.Plugin as IFileEditorComponent;
						if (fileEditor != null)
						{
							fileEditor.Save();
						}

						//close the editor
						CloseTab(page);
					}
				}
			}

			EditorTabs.SelectedTab = LoadFileEditor(editorType, null, e.File);
		}

		#region Output

		void OutputWindow_CloseButtonClicked(object sender, System.EventArgs e)
		{
			HideOutput();
		}

		private void HideOutput()
		{
			// The output box and its splitter are always hidden or shown together, so no stray
			// splitter is left at the bottom.
			OutputWindow.Visible = OutputSplitter.Visible = false;
		}

		internal void ShowOutput()
		{
			OutputVisible = true;
			OutputWindow.SetFocus();
		}

		internal FilePath BuildProject()
		{
			string outputPath = Project.GetFolderPath(Project.ProjectFolders.Bin, true);
			string outputFilename = Project.Name + ".NES";
			string outputFullPath = System.IO.Path.Combine(outputPath, outputFilename);

			var builder = new ProjectBuilder(Project);
			builder.Configuration = FileView.CurrentConfiguration;
			builder.ShowOutput += ProjectBuilder_ShowOutput;
			builder.ShowError += ProjectBuilder_ShowError;

			builder.DebugOutputPath = outputPath;
			builder.DebugOutputFilename = outputFilename;

			try
			{
				// The build runs before the "Building project..." line is written, so builder
				// output shows up ahead of that line.
				byte[] buildOutputData = builder.PerformBuild();

				//update outputbox
				OutputWindow.AddText("Building project...");
				DisplayBuilderErrors(builder);
				// On failure no file is written and FilePath.Empty is returned. On success the
				// output goes to Bin/<Name>.NES.
				if (builder.HasErrors)
				{
					OutputWindow.AddText("Build failed.");

					return FilePath.Empty;
				}
				else
				{
					OutputWindow.AddText("Build succeeded." + Environment.NewLine);
					File.WriteAllBytes(outputFullPath, buildOutputData);

					return outputFullPath;
				}
			}
			finally
			{
				//unhook events
				builder.ShowOutput -= ProjectBuilder_ShowOutput;
				builder.ShowError -= ProjectBuilder_ShowError;
			}
		}

		private void ProjectBuilder_ShowError(object sender, SolteLio.Projects.ErrorEventArgs e)
		{
			//do nothing; the errors are collected in the builder
		}

		private void ProjectBuilder_ShowOutput(object sender, OutputEventArgs e)
		{
			//show the output
			OutputWindow.AddText(e.OutputText);
		}

		private void DisplayBuilderErrors(ProjectBuilder builder)
		{
			StringBuilder errorBuilder = new StringBuilder();
			StringBuilder errorLineBuilder = new StringBuilder();
			List<Romulus.Plugin.BuildError.Field> fields = new List<Romulus.Plugin.BuildError.Field>();

			for (int i = 0; i < builder.Errors.Count; i++)
			{
				fields.Clear();
				errorLineBuilder.Length = 0;
				var error = builder.Errors[i];
				string file = null;
				// A field given with a null value is stored as an empty string, not null, so its
				// surrounding text such as " (" and ") " is still written.
				string line = null;
				string code = null;
				string desc = null;
				// The standard fields are pulled out by name. Any other field is kept and appended
				// after the description.
				for (int j = 0; j < error.Fields.Count; j++)
				{
					var field = error.Fields[j];
					if (field.Name == BuildError.StandardFields.File)
					{
						file = (field.Value ?? String.Empty).ToString();
					}
					else if (field.Name == BuildError.StandardFields.Line)
					{
						line = (field.Value ?? String.Empty).ToString();
					}
					else if (field.Name == BuildError.StandardFields.ErrorCode)
					{
						code = (field.Value ?? String.Empty).ToString();
					}
					else if (field.Name == BuildError.StandardFields.Description)
					{
						desc = (field.Value ?? String.Empty).ToString();
					}
					else
					{
						fields.Add(field);
					}
				}

				//exprase errors (second pass)
				errorLineBuilder.Append(error.Warning ? "[Warning] " : "[Error] ");
				if (file != null)
				{
					errorLineBuilder.Append(file);
					if (line == null)
					{
						errorLineBuilder.Append(" | ");
					}
				}
				if (line != null)
				{
					errorLineBuilder.Append(" (");
					errorLineBuilder.Append(line);
					errorLineBuilder.Append(") ");
				}
				if (code != null)
				{
					errorLineBuilder.Append(code);
					errorLineBuilder.Append(": ");
				}
				if (desc != null)
				{
					errorLineBuilder.Append(desc);
				}

				//append extra error data
				int k = 0;
				for (; k < fields.Count; k++)
				{
					errorLineBuilder.Append("  ");
					if (fields[k].Name != null)
					{
						errorLineBuilder.Append(fields[k].Name);
						errorLineBuilder.Append(": ");
					}
					errorLineBuilder.Append((fields[k].Value ?? String.Empty).ToString());
				}
				errorLineBuilder.AppendLine();

				errorBuilder.Append(errorLineBuilder.ToString());
			}

			//update output box
			OutputWindow.AddText(errorBuilder.ToString());

			if (builder.Errors.Count > 0)
			{
				//focus output window
				ShowOutput();
			}
		}

		#endregion

		void EditorTabs_ClosePressed(object sender, EventArgs e)
		{
			PluginTabPage page = (PluginTabPage)EditorTabs.SelectedTab;
			CloseTab(page);
		}

		void CloseTab(PluginTabPage page)
		{
			// The header tab can never close, whether the request comes from the close button, a
			// middle-click or a file being closed.
			if (page.Plugin is HeaderEditor)
			{
				//header should never close
				return;
			}

			Project.Editors.Remove(page.PluginHost);
			DocumentHost.RemoveEditor(page.PluginHost);
			EditorTabs.TabPages.Remove(page);
			page.Dispose();
		}

		void EditorTabs_TabMiddleClicked(Crownwood.Magic.Controls.TabControl sender, TabPage page)
		{
			CloseTab((PluginTabPage)page);
		}

		void FileView_FileRenamed(object sender, ProjectFileEventArgs e)
		{
			//commit file changes for all open document editors that point to the specified item
			for (int i = 0; i < EditorTabs.TabPages.Count; i++)
			{
				var host = ((PluginTabPage)EditorTabs.TabPages[i]).PluginHost;
				var projectFile = host.File;
				if (projectFile != null)
				{
					// A rename updates every tab that has a project file; the absolute path is
					// recomputed from that file's current relative path and given to the editor.
					host.Filename_Absolute = Project.GetCompletePath(projectFile);
					((IFileEditorComponent)host.Plugin).FilenameChanged(host.Filename_Absolute);
				}
			}
		}

		void FileView_DeleteFile(object sender, ProjectFileEventArgs e)
		{
			CloseFile(e.File);

			// A file is closed in its editors and removed from the project before it is deleted
			// from disk, so no editor is left pointing at a missing file.
			ExcludeProjectFile(e.File);

			DeleteProjectFile(e.File);
		}

		void FileView_ExcludeFile(object sender, ProjectFileEventArgs e)
		{
			CloseFile(e.File);

			ExcludeProjectFile(e.File);
		}

		private void ExcludeProjectFile(ProjectFile projectFile)
		{
			Project.Files.Remove(projectFile);
		}

		private void CloseFile(ProjectFile projectFile)
		{
			// The index is not adjusted after CloseTab removes a tab, so a tab that slides into
			// the freed slot is skipped on this pass.
			for (int i = 0; i < EditorTabs.TabPages.Count; i++)
			{
				var editorTab = (PluginTabPage)EditorTabs.TabPages[i];
				if (editorTab.PluginHost.File == projectFile)
				{
					CloseTab(editorTab);
				}
			}
		}

		private void DeleteProjectFile(ProjectFile projectFile)
		{
			var filepath = Project.GetCompletePath(projectFile);
			if (File.Exists(filepath))
			{
				FileError err;
				// Deletion goes through FileEx, and the returned error is not acted on; a failed
				// delete still leaves the file excluded from the project.
				FileEx.DeleteFile(filepath, out err);
			}
		}

		void FileView_FileIncluded(object sender, IncludeFileEventArgs e)
		{
			//determine whether file is in the project directory
			string relativePath = Project.ProjectDirectory.GetRelativePathTo(e.FullPath);
		}
	}
}
