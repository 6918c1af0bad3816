/*
 * Runs the main MDI window of a NES ROM editor. It opens .spj projects and .nes files into
 * RomEditForm children, tracks them through ApplicationHost and a document strip, and sends menu
 * and toolbar commands (save, build and launch, clipboard, undo/redo, revisions, IPS creation) to
 * the active editor. The constructor wires editor and document events, joins the toolbars into
 * four ToolStripPanels and creates the clipboard listener. OnLoad then queues plugin assemblies,
 * whose load events drive a splash control until it is removed, and starts a background update
 * check. Enabled states are recomputed from ActiveRomEditor whenever the active editor, document
 * or undo state changes.
 */
using SolteLio.Projects;
using SolteLio.PluginDialog;
using Romulus;
using Romulus.Nes;
using Romulus.Patch;
using Romulus.Plugin;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel;

namespace SolteLio
{
    public partial class Form1 : Form, IPluginInfoEvents
    {
        //*********************************************************************
        #region Fields
        //*********************************************************************

        public const int WM_MDINEXT = 0x0224;
        /// <summary>
        /// GWL_EXSTYLE and WS_EX_CLIENTEDGE are passed to GetWindowLong and SetWindowLong by
        /// SetMdiClientBorder, to read the MDI client's extended style and set or clear its 0x200
        /// bit.
        /// </summary>
        private const int GWL_EXSTYLE = (-20);
        private const int WS_EX_CLIENTEDGE = 0x200;

        /// <summary>
        /// Tracks open documents and which one is active. Its ActiveEditorChanged and
        /// ActiveDocumentChanged events drive the enabled state of menus and buttons, and OpenFile
        /// asks it whether a path is already open.
        /// </summary>
        ApplicationHost documentManager = new ApplicationHost();

        /// <summary>
        /// Host to which SetupToolStripPanels registers the four edge panels.
        /// </summary>
        ToolStripHost ApplicationToolstripHost = new ToolStripHost(true);

        /// <summary>
        /// Image drawn centered behind the MDI children. Its pixel at (1,1) also becomes the MDI
        /// client's back color, so the area outside the image matches its edge.
        /// </summary>
        Bitmap MDIbg = SolteLio.Properties.Resources.ControllerBlue;

        /// <summary>
        /// Set to null once loading finishes in pluginLoader_LoadComplete, or when the window
        /// closes during loading. OnFormClosing treats null as "loading already over".
        /// </summary>
        PluginLoader pluginLoader = new PluginLoader();

        /// <summary>
        /// Panels docked to the four edges of the form. The CurrentEditorStrip setter checks all
        /// four, because a joined strip may be in any of them.
        /// </summary>
        private ToolStripPanel toolstripTop = new ToolStripPanel();
        private ToolStripPanel toolstripLeft = new ToolStripPanel();
        private ToolStripPanel toolstripRight = new ToolStripPanel();
        private ToolStripPanel toolstripBottom = new ToolStripPanel();

        /// <summary>
        /// Fills the Editors menu. PopulatePluginList writes one entry per editor plugin next to
        /// EditorListPlaceholder, and clicks come back through ListItemClicked with the entry
        /// index.
        /// </summary>
        MenuList editorMenuManager = new MenuList();

        /// <summary>
        /// The form's MdiClient, looked up once in the constructor after InitializeComponent has
        /// created it because IsMdiContainer is set.
        /// </summary>
        MdiClient mdiClient;
        /// <summary>
        /// Created from the window handle. WndProc forwards every message to it, and its
        /// ClipboardChanged event is re-raised as this form's ClipboardChanged.
        /// </summary>
        ClipboardSubscriber clipboardListener;
        DocumentStripManager documentListManager;
        /// <summary>
        /// Holds the plugin UI of the active editor. LoadActivePlugin runs again whenever the
        /// editor tab or the focused child changes, and the plugin info reports back through this
        /// form's IPluginInfoEvents methods.
        /// </summary>
        PluginInfo activePluginInfo;

        //*********************************************************************
        #endregion
        //*********************************************************************
        #region Construction
        //*********************************************************************

        public Form1()
        {
            // InitializeComponent must run first, because every control wired or joined below is
            // created there.
            InitializeComponent();

            documentManager.ActiveEditorChanged += OnActiveEditorChanged;
            documentManager.ActiveDocumentChanged += OnActiveDocumentChanged;
            // The panels have to exist and be in Controls before any strip below is joined into
            // them.
            SetupToolStripPanels();

            // Under Mono a joined strip keeps the place the form gave it (by its Dock, or again through
            // a late move message), below the panel's only row and out of sight: it joins undocked, at
            // the panel's origin.
            MainToolbar.Dock = DocumentList.Dock = DockStyle.None;
            MainToolbar.Location = DocumentList.Location = Point.Empty;
            // DocumentList goes into the bottom panel and MainToolbar into the top one, under the
            // menu strip.
            toolstripBottom.Join(DocumentList);
            toolstripTop.Join(MainToolbar);

            // The menu list places its entries relative to this hidden separator in the Editors
            // drop-down.
            editorMenuManager.PlaceHolder = EditorListPlaceholder;
            editorMenuManager.ListItemClicked += new EventHandler<IndexEventArgs>(OnEditorMenuClicked);
            
            // Clicking a tab in the document strip raises FormNeedsFocusin, which activates that
            // tab's child window.
            documentListManager = new DocumentStripManager(DocumentList);
            documentListManager.FormNeedsFocusin += new EventHandler<EventArgs<Form>>(documentListManager_FormNeedsFocusin);

            // Reading Handle here forces the window handle to be created. Messages therefore reach
            // WndProc before clipboardListener is assigned, which is why WndProc checks it for
            // null.
            clipboardListener = new ClipboardSubscriber(Handle);
            clipboardListener.ClipboardChanged += clipboardListener_ClipboardChanged;

            // Passing this makes the form the target of IPluginInfoEvents callbacks. The first
            // LoadActivePlugin runs while no editor is open.
            activePluginInfo = new PluginInfo(this);
            activePluginInfo.LoadActivePlugin();

            // These handlers update the splash while loading and tear it down at the end. Loading
            // itself starts later, from OnLoad through QueuePluginAssemblies.
            pluginLoader.BeforeLoadAssembly += pluginLoader_BeforeLoadAssembly;
            pluginLoader.LoadComplete += pluginLoader_LoadComplete;
            pluginLoader.QueueEmptied += pluginLoader_QueueEmptied;

            // GetMDIClient throws InvalidOperationException if no MdiClient exists, which would be
            // the case if IsMdiContainer were turned off in the designer.
            mdiClient = GetMDIClient();

            // The back color matches the image's edge, and the paint and resize handlers keep the
            // image centered.
            mdiClient.BackColor = MDIbg.GetPixel(1, 1);
            mdiClient.Paint += MDIClient_Paint;
            mdiClient.Resize += mdiClient_Resize;

            // Hides the Testing menu and with it the one-way "Disable MDI Mode" switch.
            TestingMenu.Visible = false;

            // This must be done after all menus are set up but before there is any
            // chance of the user picking a menu item
            TagMenu();

            // Called by hand with no editor open, so undo/redo, clipboard, status and the Editors
            // menu start out disabled or empty.
            OnActiveEditorChanged(this, EventArgs.Empty);

            // Appends the executing assembly's four-part version in braces, for example "SuiteNES
            // {a.b.c.d}".
            this.Text = this.Text + " {" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version + "}";
        }


        /// <summary>
        /// Tags the whole ApplicationMenu tree, starting at the top-level items.
        /// </summary>
        private void TagMenu()
        {
            TagMenuItems(ApplicationMenu.Items);
        }
        /// <summary>
        /// Stores each item's position within its own parent collection in Tag, then recurses into
        /// drop-downs. Tags are not unique across the tree: File gets 0, Edit 1 and View 2, while
        /// inside File, Open gets 0, New Project 1, the separator 2 and Save Project 3. Separators
        /// are tagged too, because they count in Items.
        /// </summary>
        private void TagMenuItems(ToolStripItemCollection items)
        {
            // This tag is used for keyboard shortcuts
            for (int i = 0; i < items.Count; i++)
            {
                items[i].Tag = i;
                if (items[i] is ToolStripMenuItem)
                {
                    TagMenuItems(((ToolStripMenuItem)items[i]).DropDownItems);
                }
            }
        }

        /// <summary>
        /// The image is centered, so a resize moves it. The whole client has to be repainted, not
        /// only the newly exposed strip.
        /// </summary>
        void mdiClient_Resize(object sender, EventArgs e)
        {
            mdiClient.Invalidate();
        }
        private void MDIClient_Paint(object sender, PaintEventArgs e)
        {
            // Draws the image at its own pixel size, centered with integer division. For a 784x355
            // client and a 200x150 image: X = (784-200)/2 = 292 and Y = (355-150)/2 = 102. A
            // client smaller than the image gives negative offsets, and the image is cut off
            // evenly on both sides.
            Rectangle BgRectSource = new Rectangle(0, 0, MDIbg.Width, MDIbg.Height);
            Rectangle BgRectDest = BgRectSource;
            BgRectDest.X += (mdiClient.Width - BgRectDest.Width) / 2;
            BgRectDest.Y += (mdiClient.Height - BgRectDest.Height) / 2;
            e.Graphics.DrawImage(MDIbg, BgRectDest, BgRectSource, GraphicsUnit.Pixel);
        }
        private void SetupToolStripPanels()
        {
            // If you actually want to display a toolstrip on something 
            // other than the top then you will have to either designate
            // a toolstrip as the top main menu or somehow keep the main 
            // menu at the top. It don't think it'll crash, but it sure 
            // does look funny.
            toolstripTop.Dock = DockStyle.Top;
            toolstripLeft.Dock = DockStyle.Left;
            toolstripRight.Dock = DockStyle.Right;
            toolstripBottom.Dock = DockStyle.Bottom;

            // Added after InitializeComponent, the panels sit in front of the designer's controls
            // in the z-order.
            Controls.Add(toolstripLeft);
            Controls.Add(toolstripRight);
            Controls.Add(toolstripTop);
            Controls.Add(toolstripBottom);
            // WinForms docks controls from the back of the z-order forward. Sending Status and
            // ApplicationMenu to the back makes them take the outer edges first, so the menu stays
            // above toolstripTop and the status bar stays below toolstripBottom.
            Status.SendToBack();
            ApplicationMenu.SendToBack();

            // Wire up the new controls so that toolstrips can join with them.
            ApplicationToolstripHost.AddPanel(toolstripTop);
            ApplicationToolstripHost.AddPanel(toolstripLeft);
            ApplicationToolstripHost.AddPanel(toolstripRight);
            ApplicationToolstripHost.AddPanel(toolstripBottom);
        }
        #endregion

        #region Document maintenance
        /// <summary>
        /// Enables or disables the save, backup, revision and launch commands whenever the active
        /// document changes.
        /// </summary>
        private void OnActiveDocumentChanged(object sender, EventArgs e)
        {
            UpdateFileOptions();
        }

        #endregion

        #region Editor maintenance

        private void OnActiveEditorChanged(object sender, EventArgs e)
        {
            UpdateUiForActiveEditor();
        }
        /// <summary>
        /// Refreshes every part of the UI that depends on the active editor: the clipboard and
        /// undo/redo buttons, the status text, and the Editors and Editor Help menus.
        /// OnEditorClosed also calls this directly when the last editor closes.
        /// </summary>
        private void UpdateUiForActiveEditor()
        {
            UpdateRomformUI_Clipboard();
            UpdateRomformUI_UndoRedo();
            UpdateRomformUI_Status();

            UpdateMenuOptions();
        }

        private void UpdateMenuOptions()
        {
            bool romEditorActive = ActiveRomEditor != null;
            // The Editors menu is only enabled while there is an active editor to load a plugin
            // into.
            EditorList.Enabled = romEditorActive;

            // Editor Help depends on whether the active editor component has a parameterless
            // GetHelpRtf returning string. The && stops ActiveRomEditor.ActiveEditor from being
            // read when there is no editor.
            mnuHelpEditorhelp.Enabled = ActiveRomEditor != null && EditorSupportsHelp(ActiveRomEditor.ActiveEditor);
        }
        #endregion

        #region Plugin Assembly Loading

        /// <summary>
        /// Built-in plugins are queued first, then the assembly holding RomDocument. FinalizeQueue
        /// is called last, once nothing more will be queued.
        /// </summary>
        private void QueuePluginAssemblies()
        {
            pluginLoader.QueueBuiltInPlugins();
            pluginLoader.QueueAssembly(typeof(RomDocument).Assembly);
            pluginLoader.FinalizeQueue();
        }


        void pluginLoader_QueueEmptied(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs when loading ends. It unwires and drops the loader, shows the final plugin count on
        /// the splash, and then removes the splash.
        /// </summary>
        void pluginLoader_LoadComplete(object sender, EventArgs e)
        {
            UnwirePluginLoader();

            PluginSplash.SetCompleteState(pluginLoader.LoadedPluginCount);
            pluginLoader = null;

            // Update() paints the completion state right away. The Sleep that follows blocks the
            // UI thread for 800 ms, and no paint message would be handled during it.
            Update();
            
            System.Threading.Thread.Sleep(800);

            // Evidently setting to null doesn't clean up the object right away, so we force it
            Controls.Remove(PluginSplash);
            // Removing the splash matters: it is docked Fill over the MDI area and would otherwise
            // cover the editors.
            PluginSplash.Dispose();
            PluginSplash = null;
        }

        /// <summary>
        /// Detaches all three handlers. This runs both at load completion and when the form closes
        /// mid-load, so no handler is left pointing at a discarded splash or a closing form.
        /// </summary>
        private void UnwirePluginLoader()
        {
            pluginLoader.BeforeLoadAssembly -= pluginLoader_BeforeLoadAssembly;
            pluginLoader.LoadComplete -= pluginLoader_LoadComplete;
            pluginLoader.QueueEmptied -= pluginLoader_QueueEmptied;
        }

        /// <summary>
        /// Reports the next assembly on the splash. A null AssemblyBeingLoaded is labelled as the
        /// built-in plugins.
        /// </summary>
        void pluginLoader_BeforeLoadAssembly(object sender, EventArgs e)
        {
            var assembly = pluginLoader.AssemblyBeingLoaded;

            string name = "Built-in plugins";
            if (assembly != null)
            {
                name = assembly.GetName().Name;
            }

            // Calculate from number complete because we want to avoid accounting for built-in plugins being 
            // counted as a separate assembly from Romulus.dll
            float percent = (float)pluginLoader.LoadedAssemblies / pluginLoader.TotalAssemblies;

            // The float cast makes the division fractional: with 1 of 4 assemblies loaded, percent
            // is 0.25, where integer division would give 0. Update() then paints the splash
            // immediately instead of at the next idle moment.
            PluginSplash.UpdateLoadStatus(name, pluginLoader.LoadedPluginCount, percent);
            Update();

        }
        #endregion

        #region Ole Clipboard message hook
        /// <summary>
        /// Irregularly raised when the system clipborad changes.
        /// </summary>
        public event EventHandler ClipboardChanged
        {
            // The Synchronized accessors lock on this form instance, so handlers can be added or
            // removed from any thread. The delegate itself is kept in clipboardChanged.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { clipboardChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { clipboardChanged -= value; }
        }
        #endregion





        /// <summary>
        /// Backing field for CurrentEditorStrip; change it only through that property.
        /// </summary>
        ToolStrip _currentEditorStrip;
        /// <summary>
        /// Setting a new strip first removes the old one from whichever of the four panels holds
        /// it, then joins the new one into the top panel. Assigning null only removes the old
        /// strip.
        /// </summary>
        private ToolStrip CurrentEditorStrip
        {
            get { return _currentEditorStrip; }
            set
            {
                if (_currentEditorStrip != null)
                {
                    if (toolstripTop.Controls.Contains(_currentEditorStrip)) toolstripTop.Controls.Remove(_currentEditorStrip);
                    if (toolstripLeft.Controls.Contains(_currentEditorStrip)) toolstripLeft.Controls.Remove(_currentEditorStrip);
                    if (toolstripRight.Controls.Contains(_currentEditorStrip)) toolstripRight.Controls.Remove(_currentEditorStrip);
                    if (toolstripBottom.Controls.Contains(_currentEditorStrip)) toolstripBottom.Controls.Remove(_currentEditorStrip);
                }
                _currentEditorStrip = value;
                if (_currentEditorStrip != null)
                {
                    toolstripTop.Join(_currentEditorStrip);
                }
            }
        }
        #region Overrides
        /// <summary>
        /// The border is changed here because the MDI client's handle exists by now. Plugin loading
        /// and the update check start only after the constructor has wired their handlers.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Clears the sunken client edge so the MDI area looks flat.
            SetMdiClientBorder(false);
            
            QueuePluginAssemblies();
            
            // Update check
            UpdateCheckThread.RunWorkerAsync();

        }
        #region Menu Events

        private void mnuOpen_Click(object sender, EventArgs e)
        {
            DoOpenFile();
        }

        /// <summary>
        /// RomOpener allows multiple selection, so each chosen path goes through OpenFile in order.
        /// A path that is already open only brings its window forward. Cancelling the dialog does
        /// nothing.
        /// </summary>
        private void DoOpenFile()
        {
            if (RomOpener.ShowDialog() == DialogResult.OK)
            {
                foreach (var item in RomOpener.FileNames)
                {
                    OpenFile(item);
                }
            }
        }
        private void mnuNewProject_Click(object sender, EventArgs e)
        {
            ShowNewProjectDialog();
        }
        #endregion
        #region Ole Clipboard message hook

        /// <summary>
        /// Backing delegate for the ClipboardChanged event.
        /// </summary>
        private EventHandler clipboardChanged;

        /// <summary>
        /// Re-raises the listener's notification with this form as the sender.
        /// </summary>
        private void clipboardListener_ClipboardChanged(object sender, EventArgs e)
        {
            clipboardChanged.Raise(this);
        }

        #endregion
        /// <summary>
        /// base.OnFormClosing runs first so FormClosing handlers can set Cancel. pluginLoader is
        /// non-null only if the window closes while plugins are still loading, and its handlers are
        /// detached before the load is cancelled.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // A cancelled close leaves the window open, still loading and listening.
            if (e.Cancel)
                return;
            if (pluginLoader != null)
            {
                UnwirePluginLoader();
                pluginLoader.CancelLoadOperation();
                pluginLoader = null;
            }
            // The clipboard subscription is dropped only when the close goes ahead.
            clipboardListener.Unsubscribe();
        }

        /// <summary>
        /// The configuration is saved after the window has closed, whatever route led to the close.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            Program.SaveConfiguration();
        }

        /// <summary>
        /// Each message goes to the base first and then to the clipboard listener, which picks out
        /// the clipboard notifications. The null check covers messages that arrive during handle
        /// creation in the constructor.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (clipboardListener != null) clipboardListener.WndProc(ref m);

        }

        #endregion

        /// <summary>
        /// Chooses by extension: ".spj" in any letter case opens as a project, and every other
        /// extension opens as a standalone ROM. A path the document manager already has open is not
        /// loaded again; its window is brought forward instead.
        /// </summary>
        private void OpenFile(string file)
        {
            var existingFile = documentManager.TryGetOpenFile(file);
            if (existingFile == null)
            {
                if (Path.GetExtension(file).Equals(".spj", StringComparison.CurrentCultureIgnoreCase))
                {
                    OpenProjectFile(file);
                }
                else
                {
                    OpenRomFile(file);
                }
            }
            else
            {
                // File is already open, bring it into focus.
                var form = GetDocumentOwner(existingFile);
                // Mono's MDI client reverts the menu merge of a child activated again while active.
                if (form != ActiveMdiChild) form.Activate();
                // BringToFront also raises the window in the MDI client's z-order when it was
                // already the active child.
                form.BringToFront();
            }
        }

        /// <summary>
        /// Creates the project only when the dialog returns OK; the dialog is disposed either way.
        /// </summary>
        private void ShowNewProjectDialog()
        {
            using (var dlg = new SolteLio.frmNewProject())
            {
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    this.CreateNewProject(dlg.ProjectName, dlg.TotalRomSize, dlg.PrgCount, dlg.ChrCount);
                }
            }
        }

        /// <summary>
        /// Allocates headeredRomSize zero bytes and writes a header at offset 0. The PRG and CHR
        /// counts are cast to byte, so a count of 256 wraps to 0. The resulting editor gets the
        /// project name as its title and no saved editor list, so the default editors load.
        /// </summary>
        private void CreateNewProject(string name, long headeredRomSize, int prgCount, int chrCount)
        {
            byte[] nesData = new byte[headeredRomSize];
            var header = new NesHeader(nesData, 0);
            header.BatteryPacked = false;
            header.ChrRomCount = (byte)chrCount;
            header.MagicNumber = 0x1A53454E;
            header.PrgRomCount = (byte)prgCount;

            var project = Project.FromByteArray(name, nesData, true);

            CreateRomEditor(project, name, null);
            
        }

        /// <summary>
        /// Searches the MDI children for the form whose DocumentHost is the same object. It throws
        /// ArgumentException when none matches, so callers must pass a host that belongs to an open
        /// form.
        /// </summary>
        private RomEditForm GetDocumentOwner(DocumentHost document)
        {
            foreach (var childForm in this.MdiChildren)
            {
                var editForm = childForm as RomEditForm;
                if (editForm.DocumentHost == document) return editForm;
            }
            throw new ArgumentException("The specified document was not found.");
        }

        /// <summary>
        /// LoadFromFile also returns the editors saved with the project. Passing that list makes
        /// CreateRomEditor restore those editors instead of the defaults. The title is the file
        /// name without its folder, for example "game.spj".
        /// </summary>
        private void OpenProjectFile(string file)
        {
            IList<SolteLio.Proto.EditorData> editors;
            Project project = Project.LoadFromFile(file,out editors);
            string title = Path.GetFileName(file);
            CreateRomEditor(project, title, editors);

        }

        /// <summary>
        /// Opens a standalone .nes file.
        /// </summary>
        /// <param name="file"></param>
        private void OpenRomFile(string file)
        {
            // A temporary project wraps the ROM file. A later SaveProject with
            // disallowTempProjects set forces Save As for it.
            Project project = Project.CreateTemporaryProject(file);
            string title = project.Name;
            CreateRomEditor(project, title, null);
        }
		/// <summary>
		/// Order matters here. The document host is registered with documentManager before the ROM
		/// loads, and the form is parented and wired to this form's handlers before Show, so its
		/// first activation and its close are seen. Maximizing happens only after Show.
		/// </summary>
		private RomEditForm CreateRomEditor(Project project, string title, IList<SolteLio.Proto.EditorData> editors)
        {

            // Determine whether to maximize the new form
            bool maximize = ActiveMdiChild == null || ActiveMdiChild.WindowState == FormWindowState.Maximized;

            // The new window is maximized when nothing is open or the current child is maximized.
            // A maximized current child is first restored to Normal. With an active child in
            // Normal state, the new window also stays Normal.
            if (maximize && ActiveMdiChild != null) ActiveMdiChild.WindowState = FormWindowState.Normal;

            RomEditForm child = new RomEditForm();
			// True only when no saved editor list was given. When false, LoadEditors restores the
			// saved set after LoadRom.
			child.LoadDefaultEditors = editors == null;
			
            child.DocumentHost = new DocumentHost(documentManager, project);
            documentManager.AddDocument(child.DocumentHost, false);
            child.LoadRom(project);
            
            if (!child.LoadDefaultEditors) child.LoadEditors(editors);
            
            child.MdiParent = this;
            child.Title = title;

            // In non-MDI mode each new child is maximized without a control box, matching what
            // mnuTestingControlbox_Click did to the existing children.
            if (NonMdiMode)
            {
                child.ControlBox = false;
                child.WindowState = FormWindowState.Maximized;
            }

            // Adds a tab for the form to the document strip at the bottom of the window.
            documentListManager.AddItem(child, (RomDocument)child.Project);

            WireRomForm(child);

            if(editors!=null)
                child.LoadDefaultEditors = false;
            // Show the child and maximize if necessary
            child.Show();
            if (maximize) child.WindowState = FormWindowState.Maximized;
            return child;
        }

        /// <summary>
        /// Detaches the form's handlers and removes it from the strip and the document manager,
        /// then refreshes the UI if no usable editor is left.
        /// </summary>
        private void OnEditorClosed(object sender, FormClosedEventArgs e)
        {
            var editor = sender as RomEditForm;
          
            if (editor != null)
            {
                UnwireRomForm(editor);
                documentListManager.RemoveItem(editor);
                documentManager.RemoveDocument(editor.DocumentHost);
            }


            // The closing form may still be listed in MdiChildren here, so "one child and it is
            // the sender" means no editor remains. A null ActiveRomEditor covers an active child
            // that is already marked closed.
            var onlyOneForm = MdiChildren.Length == 1 && MdiChildren[0] == sender;
            if (ActiveRomEditor == null || onlyOneForm) // (Form is closed after close event fires)
            {
                UpdateUiForActiveEditor();
                UpdateFileOptions();
                UpdateRomformUI_Status();
            }
        }
        /// <summary>
        /// WireRomForm and UnwireRomForm must list the same four events, so that a closed form
        /// keeps no handlers into this form.
        /// </summary>
        private void WireRomForm(RomEditForm newForm)
        {
            newForm.ActiveTabChanged += OnEditorTabChanged;
            newForm.ActiveTabClipOptionsChanged += OnEditorClipOptionsChanged;
            newForm.MustUpdateActionUI += OnEditorActionUiChange;
            newForm.FormClosed += OnEditorClosed;
        }

        private void UnwireRomForm(RomEditForm newForm)
        {
            newForm.ActiveTabChanged -= OnEditorTabChanged;
            newForm.ActiveTabClipOptionsChanged -= OnEditorClipOptionsChanged;
            newForm.MustUpdateActionUI -= OnEditorActionUiChange;
            newForm.FormClosed -= OnEditorClosed;
        }

        /// <summary>
        /// Only the active editor's change reaches the buttons. A background form's undo state is
        /// picked up when it becomes active and OnActiveEditorChanged refreshes the UI.
        /// </summary>
        private void OnEditorActionUiChange(object sender, EventArgs e)
        {
            var form = sender as RomEditForm;
            if (form != null && form == this.ActiveRomEditor)
            {
                UpdateRomformUI_UndoRedo();
            }

        }
        /// <summary>
        /// Both buttons read the active editor host; with no host, both are disabled.
        /// </summary>
        private void UpdateRomformUI_UndoRedo()
        {
            if (ActiveEditorHost == null)
            {
                btnUndo.Enabled = btnRedo.Enabled = false;
            }
            else
            {
                btnUndo.Enabled = ActiveEditorHost.CanUndo;
                btnRedo.Enabled = ActiveEditorHost.CanRedo;
            }
        }
        /// <summary>
        /// Clipboard state comes from the editor host's UI. ClipboardOptionsChanged also sets these
        /// flags from the plugin info, so whichever runs last decides.
        /// </summary>
        private void UpdateRomformUI_Clipboard()
        {
            if (ActiveEditorHost == null)
            {
                CopyEnabled =
                    CutEnabled =
                    PasteEnabled = false;
            }
            else
            {
                CopyEnabled = ActiveEditorHost.UI.CanCopy;
                CutEnabled = ActiveEditorHost.UI.CanCut;
                PasteEnabled = ActiveEditorHost.UI.CanPaste;
            }
        }

        private void OnEditorClipOptionsChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Null when no child is active, when the active child is not a RomEditForm, or when it is
        /// already closed. Almost every command checks it first.
        /// </summary>
        private RomEditForm ActiveRomEditor
        {
            get
            {
                //if it's an editor, and it's closed then return null otherwise return the editor
                var editor = ActiveMdiChild as RomEditForm;
                if (editor != null && editor.IsClosed) return null;
                return editor;
            }
        }

        private IEditorHost ActiveEditorHost
        {
            get
            {
                var editor = ActiveRomEditor;
                return editor == null ? null : editor.ActiveEditorHost;
            }
        }

        /// <summary>
        /// Each of these three properties drives a menu item and a toolbar button together. The
        /// getter reads only the menu item, which the setter keeps equal to the button.
        /// </summary>
        public bool CopyEnabled
        {
            get { return mnuCopy.Enabled; }
            set { mnuCopy.Enabled = btnCopy.Enabled = value; }
        }
        public bool CutEnabled
        {
            get { return mnuCut.Enabled; }
            set { mnuCut.Enabled = btnCut.Enabled = value; }
        }
        public bool PasteEnabled
        {
            get { return mnuPaste.Enabled; }
            set { mnuPaste.Enabled = btnPaste.Enabled = value; }
        }

        /// <summary>
        /// A different tab holds a different editor component, so its plugin UI is loaded again.
        /// </summary>
        private void OnEditorTabChanged(object sender, EventArgs e)
        {
            activePluginInfo.LoadActivePlugin();
        }
        #region Editor UI stuff

        private void UpdateRomformUI_Status()
        {
            // Little bit of goofiness here since the editform also fires this event to indicate that it has no editor.
            if (ActiveRomEditor == null)
            {
                SetStatusText("");
                return;
            }
            // Reads the status from the active editor host of the active form.
            SetStatusText(ActiveRomEditor.ActiveEditorHost.StatusText);
        }
        #endregion
        private void Form1_MdiChildActivate(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// All save, backup, revision and launch commands follow one flag: whether there is an
        /// active, unclosed editor. The close button is shown only in non-MDI mode, where children
        /// have no control box of their own.
        /// </summary>
        private void UpdateFileOptions()
        {
            bool somethingIsActive = ActiveRomEditor != null;

            btnSave.Enabled = somethingIsActive;
            btnSaveAll.Enabled = somethingIsActive;
            mnuSaveAs.Enabled = somethingIsActive;
            mnuSaveProject.Enabled = somethingIsActive;
            mnuSaveRom.Enabled = somethingIsActive;
            btnBackup.Enabled = somethingIsActive;
            mnuProjectRevision.Enabled = somethingIsActive;
            
            mnuLaunchProject.Enabled = somethingIsActive;

            btnCloseEditor.Visible = NonMdiMode && ActiveRomEditor != null;
        }

        /// <summary>
        /// Help counts as supported only if the method exists and returns exactly string, because
        /// mnuHelpEditorhelp_Click casts the result to string.
        /// </summary>
        private bool EditorSupportsHelp(IEditorComponent editor)
        {
            var helpMethod = GetHelpMethod(editor);
            return helpMethod != null && helpMethod.ReturnType == typeof(string);

        }
        /// <summary>
        /// Looks up "GetHelpRtf" by name, ignoring case, among public and non-public, static and
        /// instance methods of the editor's runtime type. The empty Type array limits the match to
        /// a parameterless overload. Returns null when none exists.
        /// </summary>
        private static System.Reflection.MethodInfo GetHelpMethod(IEditorComponent editor)
        {
            return editor.GetType().GetMethod("GetHelpRtf",
            System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.InvokeMethod,
            null, new Type[0], new System.Reflection.ParameterModifier[0]);
        }

        /// <summary>
        /// Makes two passes over the plugin assemblies. The first counts editor plugins so
        /// EntryCount can size the menu; the second fills the entries in order, with the plugin
        /// name as text and its EditorPluginInfo as tag. Assemblies with 2 and 3 editors give 5
        /// entries, and the second assembly's first editor becomes entry 2. The list is rebuilt
        /// every time the Editors menu opens.
        /// </summary>
        private void PopulatePluginList()
        {
            // Count Editors

            int EditorCount = 0;

            for (int i = 0; i < PluginManager.PluginAssemblies.Count; i++)
                EditorCount += PluginManager.PluginAssemblies[i].EditorPlugins.Count;

            editorMenuManager.EntryCount = EditorCount;

            // Populate
            int ItemCount = 0;
            for (int i = 0; i < PluginManager.PluginAssemblies.Count; i++)
            {
                var assembly = PluginManager.PluginAssemblies[i];

                for (int j = 0; j < assembly.EditorPlugins.Count; j++)
                {
                    editorMenuManager.SetItemText(ItemCount, assembly.EditorPlugins[j].Name);
                    editorMenuManager.SetItemTag(ItemCount, assembly.EditorPlugins[j]);
                    ItemCount++;
                }
            }

        }

        /// <summary>
        /// The entry index leads back to the EditorPluginInfo that PopulatePluginList stored as its
        /// tag. Clicks are ignored when no editor is active.
        /// </summary>
        private void OnEditorMenuClicked(object sender, IndexEventArgs e)
        {
            var editor = ActiveRomEditor;
            if (editor != null)
            {
                var info = editorMenuManager.Items[e.Index].Tag as EditorPluginInfo;
                if (info == null)
                {
                    MessageBox.Show("An error occurred trying to open the editor. Information about the editor was not found.");
                    return;
                }
                editor.LoadEditor(info);
            }
        }

        private void openToolStripButton_Click(object sender, EventArgs e)
        {
            DoOpenFile();
        }

        internal void SetStatusText(string text)
        {
            PrimaryStatusLabel.Text = text;
        }

        #region MDI management
        /// <summary>
        /// Highlights the form's tab in the document strip, makes its document the active one, and
        /// reloads the plugin UI for it.
        /// </summary>
        internal void MdiFocusChanged(RomEditForm focusedForm)
        {
            documentListManager.ShowFocus(focusedForm);
            documentManager.SetActiveDocument(focusedForm.DocumentHost);
            activePluginInfo.LoadActivePlugin();
        }
        void documentListManager_FormNeedsFocusin(object sender, EventArgs<Form> e)
        {
            ActivateMdiChild(e.Value);
        }
        /// <summary>
        /// Does nothing when the child is already active. Otherwise it sends WM_MDINEXT with a
        /// neighbour w1: a zero lParam activates the child after w1, a nonzero one the child before
        /// it. A target at index 3 gets w1 at index 2 and lParam 0; a target at index 0 gets w1 at
        /// index 1 and lParam 1. Both cases land on the target.
        /// </summary>
        public void ActivateMdiChild(Form childToActivate)
        {
            if (this.ActiveMdiChild != childToActivate)
            {
                MdiClient client = GetMDIClient();
                //if w2 is the last MdiChild form, w1 is 2nd last form
                Control w1 = null, w2 = null;
                w2 = childToActivate;
                //get the index of the w2 form
                int indexOfW2 = client.Controls.IndexOf(w2);
                if (indexOfW2 < 0)
                    throw new InvalidOperationException("MDIChild form not found");
                //if w2 is the first form then select 
                //next form as w1
                if (indexOfW2 == 0)
                {
                    w1 = client.Controls[1];
                }
                //else select previous form as w1
                else
                    w1 = client.Controls[indexOfW2 - 1];
                IntPtr lParam = new IntPtr(indexOfW2 != 0 ? 0 : 1);
                //send the WM_MDINEXT to the client so that
                //MdiClient sorts it's child forms i.e first form becomes
                //the last form and second form becomes the first form
                SendMessage(client.Handle, WM_MDINEXT, w1.Handle, lParam);
                // Mono's MdiClient ignores WM_MDINEXT; activating the child directly has the same effect.
                childToActivate.Activate();
            }
        }

        /// <summary>
        /// P/Invoke declarations into user32, used here for WM_MDINEXT and for the MDI client's
        /// extended window style.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int GetWindowLong(IntPtr hwnd, int nIndex);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
        /// <summary>
        /// Returns the first MdiClient among the form's direct controls. A form with IsMdiContainer
        /// set has one.
        /// </summary>
        public MdiClient GetMDIClient()
        {
            foreach (Control ctl in this.Controls)
            {
                if (ctl is MdiClient)
                {
                    return (MdiClient)ctl;
                }
            }
            throw new InvalidOperationException("No MDIClient !!!");
        }

        /// <summary>
        /// Shows or hides the border around the MDIClient.
        /// </summary>
        /// <param name="showBorder"></param>
        private void SetMdiClientBorder(bool showBorder)
        {
            // Reads the current extended style, sets or clears only the WS_EX_CLIENTEDGE bit, and
            // writes the result back, so other style bits are kept. A style of 0x300 becomes 0x100
            // when the border is removed.
            Control client = GetMDIClient();

            int Style = GetWindowLong(client.Handle, GWL_EXSTYLE);
            if (showBorder)
                Style |= WS_EX_CLIENTEDGE;
            else
                Style &= ~WS_EX_CLIENTEDGE;
            SetWindowLong(client.Handle, GWL_EXSTYLE, Style);
            // Have to resize the window by one pixel to make it take effect.
            client.Width += 1;
        }
        #endregion

        void IPluginInfoEvents.ToolbarRemoved()
        {
        }

        void IPluginInfoEvents.ToolbarAdded()
        {
        }

        void IPluginInfoEvents.MenuSet()
        {
        }

        /// <summary>
        /// Called when the plugin info reports new clipboard options. A null UI disables all three
        /// commands; otherwise each command follows its own flag.
        /// </summary>
        void IPluginInfoEvents.ClipboardOptionsChanged()
        {
            var ClipboardOptions = activePluginInfo.UI;

            bool hasClipboardUI = ClipboardOptions != null;
            CopyEnabled = hasClipboardUI && ClipboardOptions.CanCopy;
            CutEnabled = hasClipboardUI && ClipboardOptions.CanCut;
            PasteEnabled = hasClipboardUI && ClipboardOptions.CanPaste;
        }

        void IPluginInfoEvents.StatusTextChanged()
        {
        }

        private void mnuCut_Click(object sender, EventArgs e)
        {
            DoCut();
        }

        private void mnuCopy_Click(object sender, EventArgs e)
        {
            DoCopy();
        }

        private void mnuPaste_Click(object sender, EventArgs e)
        {
            DoPaste();
        }

        private void btnCut_Click(object sender, EventArgs e)
        {
            DoCut();
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            DoCopy();
        }

        private void btnPaste_Click(object sender, EventArgs e)
        {
            DoPaste();
        }

        /// <summary>
        /// Menu items and toolbar buttons both end up in these three methods. With no clipboard
        /// handler from the active plugin, they do nothing.
        /// </summary>
        private void DoCut()
        {
            if (activePluginInfo.ClipboardEvents != null) activePluginInfo.ClipboardEvents.OnCut();
        }
        private void DoCopy()
        {
            if (activePluginInfo.ClipboardEvents != null) activePluginInfo.ClipboardEvents.OnCopy();
        }
        private void DoPaste()
        {
            if (activePluginInfo.ClipboardEvents != null) activePluginInfo.ClipboardEvents.OnPaste();
        }

        private void btnSaveProject_Click(object sender, EventArgs e)
        {
            SaveProject(true);
        }

        /// <summary>
        /// Returns true only if something was saved. Save As is forced when the project has no .spj
        /// path, or when disallowTempProjects is set and the project is temporary. Save and Save
        /// Project pass true. Launch passes false, so a temporary project that already has a path
        /// is saved in place.
        /// </summary>
        private bool SaveProject(bool disallowTempProjects)
        {
            if (ActiveRomEditor != null)
            {
                bool promptForSave = string.IsNullOrEmpty(ActiveRomEditor.Project.ProjectFilePath);
                // The non-short-circuit & reads IsTemporary every time; this does not change the
                // result.
                promptForSave |= disallowTempProjects & ActiveRomEditor.Project.IsTemporary;

                if (promptForSave)
                {
                    return this.SaveProjectAs();
                }
                else
                {
                    ActiveRomEditor.SaveProject();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Saves "&lt;name&gt;.spj" into the chosen folder, or into a subfolder named after the
        /// project when that option is on. Folder "Games" with name "Demo" and the option on gives
        /// "Games\Demo\Demo.spj". ChangeExtension replaces a trailing extension, so "Demo.v2"
        /// becomes "Demo.spj". Cancelling returns false and saves nothing.
        /// </summary>
        private bool SaveProjectAs()
        {
            using (var dlg = new SaveProjectDialog())
            {
                dlg.ProjectName = ActiveRomEditor.Project.Name;
                dlg.CreateProjectDirectory = true;
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string projectPath = dlg.SelectedPath;
                    
                    if (dlg.CreateProjectDirectory)
                    {
                        projectPath = Path.Combine(projectPath, dlg.ProjectName);
                        if (!Directory.Exists(projectPath))
                        {
                            // The folder is created only if it is missing; an existing folder is
                            // reused.
                            Directory.CreateDirectory(projectPath);
                        }
                    }
                    string fileName = Path.ChangeExtension(dlg.ProjectName, ".spj");
                    string filePath = Path.Combine(projectPath, fileName);

                    ActiveRomEditor.SaveProjectTo(filePath);
                    // The window title follows the newly saved file name.
                    UpdateEditorTitle(ActiveRomEditor);
                    return true;
                }
                else
                {
                    return false;
                }

            }
        }

        /// <summary>
        /// Displays a SaveAs dialog box for the active project.
        /// </summary>
        /// <returns>The file type saved, or None if no file was saved.</returns>
        private KnownFileTypes SaveAs(KnownFileTypes defaultFilter)
        {
            // Preselects the file name and filter from defaultFilter. A project or ROM request
            // uses that type's path. None or Bitmap prefers the project path, then the ROM path.
            // Any other type leaves the dialog as it was last used.
            if (defaultFilter == KnownFileTypes.SuiteNesProject)
            {
                RomSaver.FilterIndex = (int)RomSaverFilterIndex.Project;
                RomSaver.FileName = ActiveRomEditor.Project.ProjectFilePath;
            }
            else if (defaultFilter == KnownFileTypes.NesRom)
            {
                RomSaver.FileName = ActiveRomEditor.Project.NesFilePath;
                RomSaver.FilterIndex = (int)RomSaverFilterIndex.NesRom;
            }
            else if (defaultFilter == KnownFileTypes.None || defaultFilter == KnownFileTypes.Bitmap)
            {
                if (!string.IsNullOrEmpty(ActiveRomEditor.Project.ProjectFilePath))
                {
                    RomSaver.FileName = ActiveRomEditor.Project.ProjectFilePath;
                    RomSaver.FilterIndex = (int)RomSaverFilterIndex.Project;
                }
                else if (!string.IsNullOrEmpty(ActiveRomEditor.Project.NesFilePath))
                {
                    RomSaver.FileName = ActiveRomEditor.Project.NesFilePath;
                    RomSaver.FilterIndex = (int)RomSaverFilterIndex.NesRom;
                }
            }

            // After OK, a file name whose extension Project.GetFileTypeByExtension recognises is
            // saved as that type, whatever filter is selected. Only an unknown extension falls
            // back to the filter, and any filter other than the ROM one means project.
            if (RomSaver.ShowDialog() == DialogResult.OK)
            {
                KnownFileTypes fileType;
                // If image extension match return image, but filter will take precedence here.
                string filePath = RomSaver.FileName;
                fileType = Project.GetFileTypeByExtension(filePath);
                if (fileType == KnownFileTypes.Unknown)
                {
                    // File type did not match image or project extension. Fall back on filter option or reutrn image.
                    if (RomSaver.FilterIndex == (int)RomSaverFilterIndex.Project)
                    {
                        fileType = KnownFileTypes.SuiteNesProject;
                    }
                    else if (RomSaver.FilterIndex == (int)RomSaverFilterIndex.NesRom)
                    {
                        fileType = KnownFileTypes.NesRom;
                    }
                    else
                    {
                        fileType = KnownFileTypes.SuiteNesProject;
                    }
                }

                // Only project and ROM types are written. Any other recognised type saves nothing
                // and is reported as None, though the title is still refreshed.
                switch (fileType)
                {
                    case KnownFileTypes.SuiteNesProject:
                        ActiveRomEditor.SaveProjectTo(filePath);
                        break;
                    case KnownFileTypes.NesRom:
                        ActiveRomEditor.SaveRom(filePath);
                        break;
                    default:
                        fileType = KnownFileTypes.None;
                        break;
                }

                UpdateEditorTitle(ActiveRomEditor);
                return fileType;
            }

            return KnownFileTypes.None;
        }

        /// <summary>
        /// The project file name takes priority over the ROM file name. With neither set, the title
        /// stays as it is.
        /// </summary>
        private void UpdateEditorTitle(RomEditForm editor)
        {
            if (!string.IsNullOrEmpty(editor.Project.ProjectFilePath))
            {
                editor.Title = Path.GetFileName(editor.Project.ProjectFilePath);
            }
            else if (!string.IsNullOrEmpty(editor.Project.NesFilePath))
            {
                editor.Title = Path.GetFileName(editor.Project.NesFilePath);
            }
        }

        /// <summary>
        /// Pending changes are committed first so the revision list includes the current edits. A
        /// revision picked in the dialog is applied after the dialog closes.
        /// </summary>
        private void mnuProjectRevision_Click(object sender, EventArgs e)
        {
            // Ensure pending changes are committed to the revision history
            ActiveRomEditor.CommitPendingChanges();

            // Open revision dialog
            using (var dlg = new RevisionForm())
            {
                dlg.LoadProject(ActiveRomEditor.Project);
                dlg.ShowDialog();

                // Revert?
                if (dlg.RevertRevision != null) ActiveRomEditor.RevertTo(dlg.RevertRevision);
            }
        }

        /// <summary>
        /// Always opens Save As with the project filter and path preselected.
        /// </summary>
        private void saveProjectAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveAs(KnownFileTypes.SuiteNesProject);
        }

        /// <summary>
        /// Commits pending edits, creates a revision from the current state, and then labels the
        /// returned revision.
        /// </summary>
        private void btnBackup_Click(object sender, EventArgs e)
        {
            ActiveRomEditor.CommitPendingChanges();
            var rev = ActiveRomEditor.Project.CommitRevision();
            rev.Name = "auto-backup";
            rev.Category = "Backup";
            rev.Notes = "SuiteNES generated backup";
        }

        /// <summary>
        /// Undo and redo act on the active editor host and do nothing without one.
        /// </summary>
        private void btnUndo_ButtonClick(object sender, EventArgs e)
        {
            if (ActiveEditorHost != null)
            {
                ActiveEditorHost.Undo();
            }
        }

        private void btnRedo_ButtonClick(object sender, EventArgs e)
        {
            if (ActiveEditorHost != null)
            {
                ActiveEditorHost.Redo();
            }
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveRom();
        }

        /// <summary>
        /// Saves the active ROM, prompting for a filename as necessary.
        /// </summary>
        /// <returns>The file type saved, or None if no file was saved.</returns>
        private KnownFileTypes SaveRom()
        {
            if (ActiveRomEditor != null)
            {
                // If no ROM path is specified, display SaveAs dialog
                if (string.IsNullOrEmpty(ActiveRomEditor.Project.NesFilePath))
                {
                    this.RomSaver.FilterIndex = (int)RomSaverFilterIndex.NesRom;
                    return this.SaveAs(KnownFileTypes.NesRom);
                }
                else
                {
                    // Otherwise save to the associated rom path.
                    ActiveRomEditor.SaveRom();
                    return KnownFileTypes.NesRom;
                }
            }
            return KnownFileTypes.None;


        }
        /// <summary>
        /// Include paths from the configuration are applied, and pending edits committed, before
        /// building so the build sees both. Returns FilePath.Empty when there is no editor, which
        /// mnuLaunchProject treats as a failure.
        /// </summary>
        private FilePath BuildRom()
        {
            if (this.ActiveRomEditor != null)
            {
                PATHManager.SetPathIncludes(Program.Configuration.PathIncludes);
                ActiveRomEditor.CommitPendingChanges();
                return ActiveRomEditor.BuildProject();
            }
            return FilePath.Empty;
        }

        /// <summary>
        /// The toolbar Save button behaves like Save Project: temporary projects must be saved
        /// through Save As.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            SaveProject(true);
        }

        private void btnSaveAll_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs on the worker thread. The result is kept in newVersionInfo for the completed
        /// handler, which runs on the UI thread because the worker was started from OnLoad.
        /// </summary>
        private void UpdateCheckThread_DoWork(object sender, DoWorkEventArgs e)
        {
            newVersionInfo = new VersionUpdateResult();
        }

        VersionUpdateResult newVersionInfo;
        /// <summary>
        /// Clears the status, then checks the RunUntil setting: if it is earlier than now, the form
        /// closes and no version check follows. Otherwise Ok goes on to the version comparison,
        /// ProgramError shows one message, and any other status shows the connection message.
        /// </summary>
        private void UpdateCheckThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            SetStatusText("");

            Version currentVersion = Program.SuiteNesVersion;
            string updateUrl = SolteLio.Properties.Settings.Default.UpdateWebsite;

            // Beta expired check
            if (SolteLio.Properties.Settings.Default.RunUntil < DateTime.Now)
            {
                MessageBox.Show("This version of SuiteNES has expired. Please download a newer version or set your clock back.");
                this.Close();
                return;
            }

            // News check

            if (newVersionInfo.Status == VersionUpdateResult.ResultStatus.Ok)
            {
                ProcessNewVersionInfo(currentVersion, updateUrl);

            }
            else if (newVersionInfo.Status == VersionUpdateResult.ResultStatus.ProgramError)
            {
                MessageBox.Show("An program error occurred while trying to connect to talrafen.com for updates.", "SuiteNES Update");
            }
            else
            {
                MessageBox.Show("Could not connect to talrafen.com to check for updates.", "SuiteNES Update");
            }
        }

        /// <summary>
        /// Only the first matching case applies, in this order: a newer version, a newer minor
        /// update, then a current version below the minimum. With current 1.2 and NewestVersion
        /// 1.3, the first case is taken even if MinimumVersion is also above 1.2. Null versions are
        /// skipped. Only the minimum case closes the form, whether OK or Cancel is chosen.
        /// </summary>
        private void ProcessNewVersionInfo(Version currentVersion, string updateURL)
        {
            if (newVersionInfo.NewestVersion != null && newVersionInfo.NewestVersion > currentVersion)
            {
                if (MessageBox.Show("A newer version of SuiteNES is available. The download page will open in your default browser.", "SuiteNES Update", MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
                {
                    Process.Start(updateURL);
                }
            }
            else if (newVersionInfo.NewestMinorUpdate != null && newVersionInfo.NewestMinorUpdate > currentVersion)
            {
                if (MessageBox.Show("An update is available for this version of SuiteNES. The download page will open in your default browser.", "SuiteNES Update", MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
                {
                    Process.Start(updateURL);
                }
            }
            else if (newVersionInfo.MinimumVersion != null && newVersionInfo.MinimumVersion > currentVersion)
            {
                if (MessageBox.Show("This version of SuiteNES is out-dated. Please download a newer version. The download page will open in your default browser.", "SuiteNES Update", MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
                {
                    Process.Start(updateURL);
                }
                this.Close();
            }
        }

        /// <summary>
        /// A ToolStripLabel has no cursor of its own, so the cursor is set on its owning strip.
        /// </summary>
        private void btnLink_MouseEnter(object sender, EventArgs e)
        {
            MainToolbar.Cursor = Cursors.Hand;
        }

        private void btnLink_MouseLeave(object sender, EventArgs e)
        {
            MainToolbar.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Hands the configured address to the shell, which opens it with the default handler.
        /// </summary>
        private void btnLink_Click(object sender, EventArgs e)
        {
            Process.Start(Properties.Settings.Default.WebsiteURL);
        }

        private void ApplicationMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
        }

        /// <summary>
        /// A one-way switch: checking and disabling the item leaves no way back. Existing children
        /// lose their control boxes here, and CreateRomEditor checks NonMdiMode for later ones.
        /// </summary>
        private void mnuTestingControlbox_Click(object sender, EventArgs e)
        {
            this.mnuTestingControlbox.Checked = true;
            mnuTestingControlbox.Enabled = false;

            // Restore maximized state to make sure the editors are given reasonable sizes.
            if (ActiveMdiChild != null) ActiveMdiChild.WindowState = FormWindowState.Normal;
            foreach (var child in this.MdiChildren)
            {
                child.ControlBox = false;
            }
            // Re-maximize
            if (ActiveMdiChild != null) ActiveMdiChild.WindowState = FormWindowState.Maximized;

            btnCloseEditor.Visible = ActiveRomEditor != null;
        }

        /// <summary>
        /// Non-MDI mode is stored only as the Checked state of the Testing menu item.
        /// </summary>
        private bool NonMdiMode { get { return mnuTestingControlbox.Checked; } }

        /// <summary>
        /// Hides the button when no editor is left; otherwise closes the active editor, which goes
        /// through OnEditorClosed.
        /// </summary>
        private void btnCloseEditor_Click(object sender, EventArgs e)
        {
            if (ActiveRomEditor == null)
            {
                btnCloseEditor.Visible = false;
                return;
            }
            ActiveRomEditor.Close();
        }

        /// <summary>
        /// Saves with temporary projects allowed, builds the ROM, and opens the output with
        /// whatever program the shell associates with it. Any failure before launching stops with a
        /// message or silently when saving was cancelled.
        /// </summary>
        private void mnuLaunchProject_Click(object sender, EventArgs e)
        {
            // Forcibly save to .spj file
            if (!SaveProject(false)) return;


            FilePath nes = BuildRom();
            if (nes.IsEmpty)
            {
                MessageBox.Show("Failed to build ROM.");
                return;
            }

            try
            {
                // Process.Start on a file path opens it through its shell file association rather
                // than running it.
                Process.Start((string)nes);
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                // code 1155 indicates that there is no app to handle
                // the selected file.
                // HOWEVER, the MSDN documentation indicates that
                // UseShellExecute must be true under .NET 1. Under .NET 2
                // this should throw a Win32Exception instead.
                // According to http://support.microsoft.com/kb/832122
                // this works on .NET 2.0 when the shell is enabled. 
                // Fantastic
                if (ex.NativeErrorCode == 1155)
                {
                    // A build output named "game.nes" gives "There is no program associated with
                    // the .NES extension."
                    MessageBox.Show("There is no program associated with the " + Path.GetExtension((string)nes).ToUpper() + " extension.");
                }
                else
                {
                    MessageBox.Show("Could not launch the .NES file (error code " + ex.NativeErrorCode.ToString() + ")");
                }
            }

        }

        /// <summary>
        /// The menu item is enabled only when GetHelpRtf exists and returns string, so this handler
        /// relies on that check. Invoking with an empty argument array matches the parameterless
        /// method, and the editor control's Text becomes the window title.
        /// </summary>
        private void mnuHelpEditorhelp_Click(object sender, EventArgs e)
        {
            var helpMethod = GetHelpMethod(ActiveRomEditor.ActiveEditor);
            string result = helpMethod.Invoke(ActiveRomEditor.ActiveEditor, new object[0]) as string;
            Program.ShowRtfInfo(((Control)ActiveRomEditor.ActiveEditor).Text, result);

        }

        /// <summary>
        /// The dialog is given the shared Program.Configuration object; Program.SaveConfiguration
        /// runs later, when the main form closes.
        /// </summary>
        private void mnuSettings_Click(object sender, EventArgs e)
        {
            using (var dlg = new ConfigForm())
            {
                dlg.ConfigObject = Program.Configuration;
                dlg.ShowDialog();
            }
        }

        private void mnuViewShowoutput_Click(object sender, EventArgs e)
        {
            if (ActiveRomEditor != null) ActiveRomEditor.ShowOutput();
        }

        /// <summary>
        /// Show Output is hidden, not just disabled, while no editor is active.
        /// </summary>
        private void mnuView_DropDownOpening(object sender, EventArgs e)
        {
            mnuViewShowoutput.Visible = ActiveRomEditor != null;
        }

        /// <summary>
        /// Reads the chosen ROM file whole and commits pending edits, then builds the patch from
        /// the file bytes (first argument) and the current root ROM data (second). The patch is
        /// built before the save dialog, so cancelling that dialog discards it.
        /// </summary>
        private void toolStripMenuItem2_Click(object sender, EventArgs e)
        {
            using (var dlgOpen = new OpenFileDialog())
            {
                dlgOpen.Filter = "ROM|*.nes";
                dlgOpen.Title = "Original ROM";
                if (dlgOpen.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    byte[] target = File.ReadAllBytes(dlgOpen.FileName);
                    ActiveRomEditor.CommitPendingChanges();
                    byte[] patch = IPS.CreateIPS(target, ActiveRomEditor.Project.RootRom.data);
                    using (var dlgSave = new SaveFileDialog())
                    {
                        dlgSave.Filter = "IPS|*.ips";
                        dlgSave.Title = "Save IPS";
                        if (dlgSave.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            File.WriteAllBytes(dlgSave.FileName, patch);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the incomplete-feature warning first, then the plugin dialog modally.
        /// </summary>
        private void mnuFilePlugins_Click(object sender, EventArgs e)
        {
            Program.ShowIncompleteFeatureWarning("plugins not complete", "The plug-in system is not complete and is probably very buggy.");
            
            using (var dlg = new PluginForm())
            {
                dlg.ShowDialog();
            }
        }

        private void EditorList_DropDownOpening(object sender, EventArgs e)
        {
            // The list is rebuilt from PluginManager each time the menu opens, so newly loaded
            // plugins appear without extra wiring.
            PopulatePluginList();
        }

        private void mnuSuitenesErrorlog_Click(object sender, EventArgs e)
        {
            // Opens the error log folder through the shell.
            Process.Start(Program.FileSystem.ErrorLogDirectory.ToString());
        }

        /// <summary>
        /// FileDialog.FilterIndex is 1-based, so 1 is "SuiteNES Project|*.spj" and 2 is "NES
        /// ROM|*.nes" in RomSaver.Filter. Reordering the filter string means changing these values.
        /// </summary>
        private enum RomSaverFilterIndex
        {
            Project = 1,
            NesRom = 2,
        }
    }
}
