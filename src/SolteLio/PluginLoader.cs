using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace SolteLio
{
    /// <summary>
    /// Class that enumerates and loads plugins.
    /// </summary>
    internal class PluginLoader
    {
        /// <summary>
        /// queueFinalized blocks further enqueues. queueComplete makes LoadComplete fire at most
        /// once. loadInProgress decides whether a cancel can run at once or must be deferred.
        /// </summary>
        bool queueFinalized = false;
        bool queueComplete = false;
        bool loadInProgress = false;

        private bool cancelQueued { get; set; }
        private Queue<Assembly> assemblies = new Queue<Assembly>();

        public PluginLoader()
        {
            // Loading runs inside the Idle handler on the UI thread. The subscription lasts until
            // DisposeResources detaches it.
            Application.Idle += this.OnApplicationIdle;
        }

        /// <summary>
        /// Represents the assembly currently being loaded.
        /// </summary>
        public Assembly AssemblyBeingLoaded { get; private set; }

        /// <summary>
        /// Represents the current number of loaded plugins.
        /// </summary>
        public int LoadedPluginCount { get; set; }

        /// <summary>
        /// Represents the number of plugins (including built-in ones)
        /// loaded computed at the time the plugin queue is filled.
        /// </summary>
        public int TotalAssemblies { get; private set; }

        /// <summary>
        /// Represents the number of plugins loaded so far. By the end
        /// of the load process, LoadedAssemblies should equal TotalAssemblies.
        /// </summary>
        public int LoadedAssemblies { get; private set; }

        /// <summary>
        /// Occurs prior to loading each assembly.
        /// </summary>
        public event EventHandler BeforeLoadAssembly;

        /// <summary>
        /// Occurs when the queue is empty, meaning all plugins have been loaded.
        /// </summary>
        public event EventHandler QueueEmptied;

        /// <summary>
        /// Occurs when the load queue is finalized and the queue is empty. Event
        /// is raised only once anytime the queue is finalized.
        /// </summary>
        public event EventHandler LoadComplete;

        /// <summary>
        /// Adds the built-in plugins to the queue.
        /// </summary>
        public void QueueBuiltInPlugins()
        {
            if (queueFinalized)
                throw new InvalidOperationException(
                    "Attempted to enqueue an assembly to load when the queue was already finalized.");

            // A null entry marks the built-in plugins, and QueueAssembly rejects null, so only
            // this method queues one. Each call adds one entry and counts once toward
            // TotalAssemblies.
            assemblies.Enqueue(null);
            TotalAssemblies += 1;
        }

        /// <summary>
        /// Adds an assembly to the queue of assemblies to load.
        /// </summary>
        /// <param name="assm"></param>
        public void QueueAssembly(Assembly assm)
        {
            if (queueFinalized)
                throw new InvalidOperationException(
                    "Attempted to enqueue an assembly to load when the queue was already finalized.");

            if (assm == null)
                throw new ArgumentNullException("assm");

            assemblies.Enqueue(assm);
            TotalAssemblies += 1;
        }

        /// <summary>
        /// Finalizes the queue and indicates that no more assemblies will be queued.
        /// If the queue is already empty at the time this method is called, the
        /// LoadComplete event is raised immediately.
        /// </summary>
        public void FinalizeQueue()
        {
            queueFinalized = true;
            CheckForCompletion();
        }

        /// <summary>
        /// Gets called by Application.Idle when the program is idle and can accept
        /// some more processing.
        /// </summary>
        private void OnApplicationIdle(object sender, EventArgs e)
        {
            bool hadItemsAtStart = assemblies.Count > 0;
            // One idle pass drains every queued item. cancelQueued is checked only between items,
            // so the current item always finishes.
            while (assemblies.Count > 0 && !cancelQueued)
            {
                loadInProgress = true;
                Assembly assm = assemblies.Dequeue();
                AssemblyBeingLoaded = assm;
                // The count is taken before this item loads, so BeforeLoadAssembly handlers see
                // only plugins from earlier items.
                UpdateLoadedPluginCount();
                this.BeforeLoadAssembly.Raise(this);

                // null indicates built-in editors should be loaded:
                if (assm == null)
                {
                    PluginManager.LoadBuiltInPlugins();
                }
                else
                {
                    PluginManager.probablyobsolete_LoadPluginsFrom(assm);
                }

                // The item is counted only after its load returns. An exception from the load
                // leaves this count unchanged.
                LoadedAssemblies += 1;
            }

            loadInProgress = false;
            if (hadItemsAtStart)
                this.QueueEmptied.Raise(this);

            // Checked after every pass, so LoadComplete fires once the queue is both finalized and
            // empty.
            CheckForCompletion();
        }

        /// <summary>
        /// Updates the variable holding the count of currently loaded plugins.
        /// </summary>
        private void UpdateLoadedPluginCount()
        {
            LoadedPluginCount = PluginManager.GetLoadedRomEditorPlugins__Depracated().Count +
                PluginManager.GetLoadedConverterPlugins().Count;
        }

        /// <summary>
        /// Checks for completion state and performs any necessary actions (disposal
        /// of resources, raising of events, etc) to complete the load operation.
        /// </summary>
        private void CheckForCompletion()
        {
            // Cancel takes priority over completion, so a cancelled load never raises
            // LoadComplete.
            if (cancelQueued)
            {
                performCancel();
                return;
            }

            // This method runs from FinalizeQueue and from every idle pass. The flag stops a
            // second LoadComplete.
            if (queueComplete)
                return;

            if (!queueFinalized)
                return;

            if (assemblies.Count > 0)
                return;

            // Detaching Idle before raising the event means no further idle passes run after
            // completion.
            DisposeResources();
            UpdateLoadedPluginCount();
            queueComplete = true;
            this.LoadComplete.Raise(this);
        }

        /// <summary>
        /// Attempts to cancel the load operation as soon as possible. (The current
        /// assembly is guaranteed to be loaded first.)
        /// </summary>
        public void CancelLoadOperation()
        {
            // Outside an idle pass, cancelling happens immediately. During a pass, for example
            // from a BeforeLoadAssembly handler, it is deferred until the current item finishes.
            if (!loadInProgress)
            {
                performCancel();
                return;
            }

            cancelQueued = true;
        }

        /// <summary>
        /// Internal implementation of cancel; empties queue, disposes resources, raises events
        /// or whatever else is needed to be done.
        /// </summary>
        private void performCancel()
        {
            // cancelQueued is never reset, so any later CheckForCompletion takes this path again.
            assemblies.Clear();
            DisposeResources();
        }

        /// <summary>
        /// Disposes any internal resources (detaches event handlers).
        /// </summary>
        private void DisposeResources()
        {
            Application.Idle -= this.OnApplicationIdle;
            AssemblyBeingLoaded = null;
        }
    }
}
