using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SolteLio.Projects;

namespace SolteLio
{
    /// <summary>
    /// Object to define a file opened in the editor.
    ///   Examples: an open ROM, a map tile editor
    /// </summary>
    internal class DocumentHost
    {
        /// <summary>
        /// This is the membership list. SetActiveEditor accepts only editors found here, and
        /// AddEditor rejects an editor that is already present, compared with Equals.
        /// </summary>
        private List<EditorHost> Editors = new List<EditorHost>();

        /// <summary>
        /// Maps each proxy to the editor that returned it. Keys are unique, so a proxy has at most
        /// one owner.
        /// </summary>
        private Dictionary<Romulus.Reflect.PluginProxy, EditorHost> proxyOwners = new Dictionary<Romulus.Reflect.PluginProxy, EditorHost>();

        public DocumentHost(ApplicationHost owner, Project project)
        {
            this.Owner = owner;
            this.Project = project;
        }

        /// <summary>
        /// ApplicationHost this document is attached to
        /// </summary>
        public ApplicationHost Owner { get; private set; }

        /// <summary>
        /// Project associated with this document
        /// </summary>
        public Project Project { get; private set; }

        /// <summary>
        /// Currently active EditorHost object
        /// </summary>
        public EditorHost ActiveEditor { get; private set; }

        /// <summary>
        /// Occurs when a different window has been selected
        /// </summary>
        public event EventHandler ActiveEditorChanged;

        /// <summary>
        /// Sets the active editor window to the specified window
        /// </summary>
        /// <param name="editor">EditorHost to select, or null to clear any selection</param>
        /// <exception cref="System.ArgumentException">Occurs when the specified window is not contained by this object</exception>
        public void SetActiveEditor(EditorHost editor)
        {
            // A null editor clears the selection and still raises ActiveEditorChanged, so
            // listeners must handle a null ActiveEditor.
            if (editor == null)
            {
                ActiveEditor = null;
                ActiveEditorChanged.Raise(this);
                return;
            }

            // The membership check runs before assignment, so a rejected editor leaves
            // ActiveEditor unchanged and raises no event.
            if (!Editors.Contains(editor))
                throw new ArgumentException("Specified editor is not contained in this DocumentHost.");

            ActiveEditor = editor;
            ActiveEditorChanged.Raise(this);
        }

        /// <summary>
        /// Adds the specified EditorHost to this DocumentHost.
        /// </summary>
        /// <param name="editor">EditorHost to add.</param>
        /// <exception cref="System.ArgumentNullException">Occurs when the specified host is null.</exception>
        /// <exception cref="DocumentException">Occurs when an attempt is made to add a host that has already been added to the DocumentHost.</exception>
        public void AddEditor(EditorHost editor)
        {
            if (editor == null)
                throw new ArgumentNullException("editor");

            if (Editors.Contains(editor))
                throw new DocumentException("Attempted to add an EditorHost to a DocumentHost that was already in the list.");

            Editors.Add(editor);
            // Proxies are cached only after the editor has joined the list. A proxy already owned
            // is skipped silently here, whereas AddProxy throws when the owner differs.
            CacheProxies(editor);
        }

        /// <summary>
        /// Removes the specified EditorHost from this DocumentHost.
        /// </summary>
        /// <param name="editor">EditorHost to remove.</param>
        /// <exception cref="System.ArgumentNullException">Occurs when the specified host is null.</exception>
        public void RemoveEditor(EditorHost editor)
        {
            if (editor == null)
                throw new ArgumentNullException("editor");

            // Clearing the selection first means ActiveEditor never refers to an editor that has
            // left the list.
            if (editor == ActiveEditor)
            {
                Program.LogError("DocumentHost - Removed active editor", null, Program.ErrorType.Note);
                SetActiveEditor(null);
            }

            Editors.Remove(editor);
            // Its proxies leave with it, so they no longer lead to a removed editor.
            foreach (Romulus.Reflect.PluginProxy proxy in new List<Romulus.Reflect.PluginProxy>(proxyOwners.Keys))
                if (proxyOwners[proxy] == editor)
                    proxyOwners.Remove(proxy);
        }

        /// <summary>
        /// Adds all proxies returned from the specific EditorHost to the ProxyOwners set.
        /// </summary>
        /// <param name="editHost"></param>
        private void CacheProxies(EditorHost editHost)
        {
            // editHost.proxies must not be null, or the loop throws NullReferenceException.
            Dictionary<string, Romulus.Reflect.PluginProxy> proxies = editHost.proxies;
            foreach (Romulus.Reflect.PluginProxy proxy in proxies.Values)
            {
                try
                {
                    // Dictionary.Add throws ArgumentException on an existing key, so the first
                    // recorded owner is kept.
                    proxyOwners.Add(proxy, editHost);
                }
                catch (ArgumentException)
                {
                    // pair already exists - should not happen in a normal execution,
                    // but can't hurt to handle it gracefully
                }
            }
        }

        /// <summary>
        /// Returns the EditorHost that is associated with the specified proxy object.
        /// </summary>
        /// <param name="proxy">Represents a plugin proxy.</param>
        /// <returns>The EditorHost associated with the proxy, or null if no association
        /// exists (e.g. the proxy is invalid).
        /// </returns>
        public EditorHost GetProxyOwner(Romulus.Reflect.PluginProxy proxy)
        {
            EditorHost host;
            // TryGetValue avoids KeyNotFoundException for an unknown proxy. A null proxy still
            // throws ArgumentNullException.
            bool resultFound = proxyOwners.TryGetValue(proxy, out host);
            if (!resultFound)
                return null;

            return host;
        }

        /// <summary>
        /// Associates a proxy object with an EditorHost.
        /// </summary>
        /// <param name="editHost">EditorHost to which to associate the proxy.</param>
        /// <param name="proxy">Represents a plugin proxy.</param>
        /// <exception cref="System.InvalidOperationException">Occurs when a proxy
        /// is already associated with an EditorHost (that is not the same as the
        /// specified EditorHost).</exception>
        public void AddProxy(EditorHost editHost, Romulus.Reflect.PluginProxy proxy)
        {
            // Adding a proxy again for the same editor does nothing. Only a different owner
            // throws.
            if (proxyOwners.ContainsKey(proxy))
            {
                if (proxyOwners[proxy] != editHost)
                    throw new InvalidOperationException("The same proxy was returned by multiple plugins.");
            }
            else
                proxyOwners.Add(proxy, editHost);
        }
    }
}
