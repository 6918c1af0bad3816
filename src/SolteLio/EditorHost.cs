/*
 * Connects one editor plug-in to the rest of the application. It holds the plug-in, an undo/redo
 * action queue, the proxies the plug-in exposes, and a nested UI object through which the plug-in
 * registers toolbars, a menu, clipboard flags and status text. The plug-in is set once through
 * SetPlugin, the queue is built on first read of Actions, and proxies are loaded when
 * OnEditorInitialized runs. Undo and redo ask the queue first and fall back to the plug-in's own
 * history. Changes reach the code that holds the host as host events such as ActionDone,
 * ToolbarAdded, StatusTextChanged and NeedProxy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Romulus.Plugin;
using Romulus.Nes;
using Romulus.Reflect;
using Romulus;
using System.Windows.Forms;

namespace SolteLio
{
	/// <summary>
	/// Represents a host for an editor.
	/// </summary>
	class EditorHost : IEditorHost
	{
		/// <summary>
		/// Created in the constructor with this host as owner; changes made through it come back
		/// out as events on this host.
		/// </summary>
		private EditorHostUI ui;

		public IEditorComponent Plugin { get; private set; }

		public string Filename_Absolute { get; set; }
		public SolteLio.Projects.ProjectFile File { get; set; }
		public string StatusText { get; private set; }


		private BasicActionQueue actions;
		/// <summary>
		/// Built on first read by TryCreateActions; while Plugin is still null the getter returns
		/// null, so SetPlugin has to run before Actions, CanUndo, CanRedo, Undo or Redo are used.
		/// </summary>
		public BasicActionQueue Actions
		{
			get
			{
				if(actions == null)
				{
					TryCreateActions();
				}

				return actions;
			}
		}

		private void TryCreateActions()
		{
			if(Plugin != null)
			{
				// A plug-in that is not a ROM editor gets a null ROM; only ROM editors supply their
				// Rom.
				if(PluginIsNotRomEditor())
				{
					actions = new BasicActionQueue(null);
				}
				else
				{
					IRomEditorComponent romEditor = (IRomEditorComponent)Plugin;
					actions = new BasicActionQueue(romEditor.Rom);
				}

				// The queue's done and undone events are passed on as this host's ActionDone and
				// ActionUndone with empty arguments, so the queue's action details are not
				// forwarded.
				actions.ActionDone	+= new EventHandler<ActionQueue<BasicActionQueue,BasicAction>.ActionArgs>(Actions_ActionDone);
				actions.ActionUndone += new EventHandler<ActionQueue<BasicActionQueue,BasicAction>.ActionArgs>(Actions_ActionUndone);
			}
		}

		private bool PluginIsNotRomEditor()
		{
			return !(Plugin is IRomEditorComponent);
		}

		/// <summary>
		/// Keyed by the proxy type's simple Name, so two proxy types with the same name in
		/// different namespaces collide when loaded.
		/// </summary>
		internal Dictionary<String, PluginProxy> proxies = new Dictionary<string, PluginProxy>();

		public EditorHost()
		{
			ui = new EditorHostUI(this);
		}

		internal event EventHandler ActionDone;
		internal event EventHandler ActionUndone;
		internal event EventHandler UndoRedoChanged;

		private void Actions_ActionUndone(object sender, ActionQueue<BasicActionQueue, BasicAction>.ActionArgs e)
		{
			ActionUndone.Raise(this, EventArgs.Empty);
		}

		private void Actions_ActionDone(object sender, ActionQueue<BasicActionQueue, BasicAction>.ActionArgs e)
		{
			ActionDone.Raise(this, EventArgs.Empty);
		}

		public EditorHostUI UI
		{
			get { return ui; }
		}

		IEditorHostUI IEditorHost.UI
		{
			get { return UI; }
		}

		/// <summary>
		/// Accepts a plug-in only once; a second call throws even with the same plug-in. A plug-in
		/// with its own undo history has its UndoRedoChanged passed on as this host's
		/// UndoRedoChanged.
		/// </summary>
		public void SetPlugin(IEditorComponent plugin)
		{
			GeneralExtension.ArgNullCheck(plugin, "plugin");

			if (this.Plugin != null)
			{
				throw new InvalidOperationException("Attempted to set the PluginHost's plug in, but it has already been set.");
			}

			this.Plugin = plugin;

			if (plugin is IPluginCustomUndo)
			{
				IPluginCustomUndo customUndo = (IPluginCustomUndo)plugin;
				customUndo.UndoRedoChanged += new EventHandler(customUndo_UndoRedoChanged);
			}
		}

		public event EventHandler<PlugToolbarEventArgs> ToolbarAdded;
		public event EventHandler<PlugToolbarEventArgs> ToolbarRemoved;
		public event EventHandler MenuSet;

		public event EventHandler StatusTextChanged;
		private void OnToolbarAdded(ToolStrip strip, bool global)
		{
			ToolbarAdded.Raise(this, new PlugToolbarEventArgs(strip, global));
		}
		private void OnToolbarRemoved(ToolStrip strip, bool global)
		{
			ToolbarRemoved.Raise(this, new PlugToolbarEventArgs(strip, global));
		}

		internal void OnMenuSet()
		{
			MenuSet.Raise(this, EventArgs.Empty);
		}


		private void customUndo_UndoRedoChanged(object sender, EventArgs e)
		{
			UndoRedoChanged.Raise(this);
		}

		#region IEditorHost Members

		public bool CanUndo
		{
			// The shared queue takes priority, and the plug-in's own history is asked only when
			// the queue has nothing to undo.
			get
			{
				if(Actions.CanUndo)
					return true;

				if (Plugin is IPluginCustomUndo)
				{
					return ((IPluginCustomUndo)Plugin).CanUndo;
				}

				return false;
			}
		}

		/// <summary>
		/// Same order as CanUndo: the shared queue first, then the plug-in's own redo history.
		/// </summary>
		public bool CanRedo
		{
			get {
				if (Actions.CanRedo)
					return true;

				if (Plugin is IPluginCustomUndo)
				{
					return ((IPluginCustomUndo)Plugin).CanRedo;
				}

				return false;
			}
		}

		/// <summary>
		/// Undoes one step from one source: the queue while it has anything to undo, otherwise the
		/// plug-in's history, and nothing when the plug-in keeps no history of its own.
		/// </summary>
		public void Undo()
		{
			if (Actions.CanUndo)
			{
				Actions.Undo();
			}
			else
			{
				if (Plugin is IPluginCustomUndo)
				{
					((IPluginCustomUndo)Plugin).Undo();
				}
			}
		}

		public void Redo()
		{
			if (Actions.CanRedo)
			{
				Actions.Redo();
			}
			else
			{
				if (Plugin is IPluginCustomUndo)
				{
					((IPluginCustomUndo)Plugin).Redo();
				}
			}
		}

		#endregion

		/// <summary>
		/// Reached from EditorHostUI.SetStatusText; the text is stored before StatusTextChanged is
		/// raised, so handlers reading StatusText see the new value.
		/// </summary>
		internal void SetStatusText(string text)
		{
			StatusText = text;
			StatusTextChanged.Raise(this);
		}

		internal void OnClipboardChanged()
		{
			ClipboardChanged.Raise(this);
		}

		/// <summary>
		/// Plugin must already be set; a second call fails in Dictionary.Add, because the same keys
		/// are added again.
		/// </summary>
		internal void OnEditorInitialized()
		{
			LoadProxies();
		}

		public event EventHandler ClipboardChanged;
		public event EventHandler ClipboardOptionsChanged;
		internal void OnClipboardOptionsChanged()
		{
			ClipboardOptionsChanged.Raise(this);
		}

		/// <summary>
		/// The clipboard for this editor.
		/// </summary>
		public IPluginClipboard Clipboard
		{
			get { return clipboard; }
		}

		/// <summary>
		/// Static, so every editor host hands out the same clipboard object.
		/// </summary>
		private static PluginClipboard clipboard = new PluginClipboard();
		internal static PluginClipboard PluginClipboard
		{
			get
			{
				return clipboard;
			}
		}


		#region IEditorHost Members


		private void LoadProxies()
		{
			// The second argument includes inherited attributes, so proxies declared on a base
			// plug-in class are loaded too.
			object[] attributes = Plugin.GetType().GetCustomAttributes(typeof(EditorProxyAttribute), true);


			foreach (EditorProxyAttribute attrib in attributes)
			{
				object proxy = Plugin.GetProxy(attrib.ProxyType);

				if (proxy == null)
				{
					// A plug-in that declares a proxy type but returns null for it stops the load
					// with an exception; proxies added before it stay in the dictionary.
					throw new PluginProxyLoadException();
				}


				PluginProxy proxyInfo = new PluginProxy(proxy, attrib.ProxyType.Name);
				proxies.Add(attrib.ProxyType.Name, proxyInfo);
			}
		}

		/// <summary>
		/// Does not search this host's own proxies: it raises NeedProxy and returns whatever a
		/// handler put in the args' ReturnValue.
		/// </summary>
		public PluginProxy GetEditor(string interfaceName, InstanceOptions instance)
		{
			GetProxyEventArgs args = new GetProxyEventArgs(interfaceName, instance);
			
			NeedProxy.Raise(this, args);

			return args.ReturnValue;
		}

		public void GiveFocus(PluginProxy pluginProxy)
		{
			RequestFocusChange.Raise(this, new EventArgs<PluginProxy>(pluginProxy));
		}

		public event EventHandler<GetProxyEventArgs> NeedProxy;
		public event EventHandler<EventArgs<PluginProxy>> RequestFocusChange;


		#endregion




		/// <summary>
		/// Looks only among this host's own proxies from LoadProxies, by simple type name.
		/// </summary>
		internal bool TryGetProxy(string interfaceName, out PluginProxy foundProxy)
		{
			return proxies.TryGetValue(interfaceName, out foundProxy);
		}


		#region Nested Classes
		/// <summary>
		/// Keeps what a plug-in registers and reports each change to the owning host, which raises
		/// the matching public event.
		/// </summary>
		internal class EditorHostUI : IEditorHostUI
		{
			private EditorHost owner;
			private bool canCopy;
			private bool canCut;
			private bool canPaste;
			private MenuStrip menu;

			private List<ToolStrip> localToolbars = new List<ToolStrip>();
			private List<ToolStrip> globalToolbars = new List<ToolStrip>();

			public EditorHostUI(EditorHost owner)
			{
				this.owner = owner;
			}

			public void AddToolbar(ToolStrip toolbar, bool global)
			{
				// A toolbar may sit in only one of the two lists, so adding it again fails even
				// with the other global flag.
				bool local = localToolbars.Contains(toolbar);
				bool globl = globalToolbars.Contains(toolbar);

				if (local || globl)
				{
					throw new ArgumentException("Attempted to add a toolbar to the toolbar manager that has already been added.");
				}

				if (global)
				{
					globalToolbars.Add(toolbar);
					owner.OnToolbarAdded(toolbar, true);
				}
				else
				{
					localToolbars.Add(toolbar);
					owner.OnToolbarAdded(toolbar, false);
				}
			}


			public void RemoveToolbar(ToolStrip toolbar)
			{
				// Global toolbars are checked first; the flag passed to ToolbarRemoved tells which
				// list held it.
				bool removed = globalToolbars.Remove(toolbar);

				if (removed)
				{
					owner.OnToolbarRemoved(toolbar, true);
					return;
				}

				removed = localToolbars.Remove(toolbar);

				if (removed)
				{
					owner.OnToolbarRemoved(toolbar, false);
					return;
				}

				throw new ArgumentException("Attempted to remove toolbar from manager that has not been added.");
			}

			public bool CanCopy
			{
				get
				{
					return canCopy;
				}
				set
				{
					// Only a real change raises ClipboardOptionsChanged; setting the same value
					// again is silent.
					if (canCopy != value)
					{
						canCopy = value;
						owner.OnClipboardOptionsChanged();					
					}
				}
			}

			public bool CanCut
			{
				get
				{
					return canCut;
				}
				set
				{
					if (canCut != value)
					{
						canCut = value;
						owner.OnClipboardOptionsChanged();
					}
				}
			}

			public bool CanPaste
			{
				get
				{
					return canPaste;
				}
				set
				{
					if (canPaste != value)
					{
						canPaste = value;
						owner.OnClipboardOptionsChanged();
					}
				}
			}


			public MenuStrip Menu
			{
				get
				{
					return menu;
				}
				// Unlike the clipboard flags, setting the menu raises MenuSet every time, even
				// with the same menu or null.
				set
				{
					menu = value;
					owner.OnMenuSet();
				}
			}


			public void SetStatusText(string text)
			{
				owner.SetStatusText(text);
			}


		}
		#endregion
	}
}
