namespace SolteLio
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.MainToolbar = new System.Windows.Forms.ToolStrip();
            this.btnOpen = new System.Windows.Forms.ToolStripButton();
            this.btnSave = new System.Windows.Forms.ToolStripButton();
            this.btnSaveAll = new System.Windows.Forms.ToolStripButton();
            this.helpToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.btnUndo = new System.Windows.Forms.ToolStripButton();
            this.btnRedo = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.btnCopy = new System.Windows.Forms.ToolStripButton();
            this.btnCut = new System.Windows.Forms.ToolStripButton();
            this.btnPaste = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.btnLink = new System.Windows.Forms.ToolStripLabel();
            this.ApplicationMenu = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuNewProject = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuSaveProject = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSaveRom = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuFilePlugins = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileInstallpluginSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.btnBackup = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuCut = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuView = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewShowoutput = new System.Windows.Forms.ToolStripMenuItem();
            this.EditorList = new System.Windows.Forms.ToolStripMenuItem();
            this.EditorListPlaceholder = new System.Windows.Forms.ToolStripSeparator();
            this.ProjectMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuProjectRevision = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuLaunchProject = new System.Windows.Forms.ToolStripMenuItem();
            this.TestingMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuTestingControlbox = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHelpEditorhelp = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuSuitenesErrorlog = new System.Windows.Forms.ToolStripMenuItem();
            this.btnCloseEditor = new System.Windows.Forms.ToolStripMenuItem();
            this.RomOpener = new System.Windows.Forms.OpenFileDialog();
            this.Status = new System.Windows.Forms.StatusStrip();
            this.PrimaryStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.DocumentList = new System.Windows.Forms.ToolStrip();
            this.RomSaver = new System.Windows.Forms.SaveFileDialog();
            this.UpdateCheckThread = new System.ComponentModel.BackgroundWorker();
            this.ProjectSaveDialog = new System.Windows.Forms.SaveFileDialog();
            this.PluginSplash = new SolteLio.SplashControl();
            this.MainToolbar.SuspendLayout();
            this.ApplicationMenu.SuspendLayout();
            this.Status.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainToolbar
            // 
            this.MainToolbar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.MainToolbar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnOpen,
            this.btnSave,
            this.btnSaveAll,
            this.helpToolStripButton,
            this.toolStripSeparator4,
            this.btnUndo,
            this.btnRedo,
            this.toolStripSeparator5,
            this.btnCopy,
            this.btnCut,
            this.btnPaste,
            this.toolStripSeparator3,
            this.btnLink});
            this.MainToolbar.Location = new System.Drawing.Point(0, 24);
            this.MainToolbar.Name = "MainToolbar";
            this.MainToolbar.Size = new System.Drawing.Size(784, 25);
            this.MainToolbar.Stretch = true;
            this.MainToolbar.TabIndex = 2;
            this.MainToolbar.Text = "toolStrip1";
            // 
            // btnOpen
            // 
            this.btnOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnOpen.Image = ((System.Drawing.Image)(resources.GetObject("btnOpen.Image")));
            this.btnOpen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(23, 22);
            this.btnOpen.Text = "&Open";
            this.btnOpen.Click += new System.EventHandler(this.openToolStripButton_Click);
            // 
            // btnSave
            // 
            this.btnSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnSave.Enabled = false;
            this.btnSave.Image = ((System.Drawing.Image)(resources.GetObject("btnSave.Image")));
            this.btnSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(23, 22);
            this.btnSave.Text = "&Save";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnSaveAll
            // 
            this.btnSaveAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnSaveAll.Enabled = false;
            this.btnSaveAll.Image = ((System.Drawing.Image)(resources.GetObject("btnSaveAll.Image")));
            this.btnSaveAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSaveAll.Name = "btnSaveAll";
            this.btnSaveAll.Size = new System.Drawing.Size(23, 22);
            this.btnSaveAll.Text = "toolStripButton1";
            this.btnSaveAll.Visible = false;
            this.btnSaveAll.Click += new System.EventHandler(this.btnSaveAll_Click);
            // 
            // helpToolStripButton
            // 
            this.helpToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.helpToolStripButton.Enabled = false;
            this.helpToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("helpToolStripButton.Image")));
            this.helpToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.helpToolStripButton.Name = "helpToolStripButton";
            this.helpToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.helpToolStripButton.Text = "He&lp";
            this.helpToolStripButton.Visible = false;
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // btnUndo
            // 
            this.btnUndo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnUndo.Enabled = false;
            this.btnUndo.Image = ((System.Drawing.Image)(resources.GetObject("btnUndo.Image")));
            this.btnUndo.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnUndo.Name = "btnUndo";
            this.btnUndo.Size = new System.Drawing.Size(23, 22);
            this.btnUndo.Text = "Undo";
            this.btnUndo.Click += new System.EventHandler(this.btnUndo_ButtonClick);
            // 
            // btnRedo
            // 
            this.btnRedo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnRedo.Enabled = false;
            this.btnRedo.Image = ((System.Drawing.Image)(resources.GetObject("btnRedo.Image")));
            this.btnRedo.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnRedo.Name = "btnRedo";
            this.btnRedo.Size = new System.Drawing.Size(23, 22);
            this.btnRedo.Text = "Redo";
            this.btnRedo.Click += new System.EventHandler(this.btnRedo_ButtonClick);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // btnCopy
            // 
            this.btnCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnCopy.Enabled = false;
            this.btnCopy.Image = ((System.Drawing.Image)(resources.GetObject("btnCopy.Image")));
            this.btnCopy.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new System.Drawing.Size(23, 22);
            this.btnCopy.Text = "&Copy";
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            // 
            // btnCut
            // 
            this.btnCut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnCut.Enabled = false;
            this.btnCut.Image = ((System.Drawing.Image)(resources.GetObject("btnCut.Image")));
            this.btnCut.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnCut.Name = "btnCut";
            this.btnCut.Size = new System.Drawing.Size(23, 22);
            this.btnCut.Text = "C&ut";
            this.btnCut.Click += new System.EventHandler(this.btnCut_Click);
            // 
            // btnPaste
            // 
            this.btnPaste.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnPaste.Enabled = false;
            this.btnPaste.Image = ((System.Drawing.Image)(resources.GetObject("btnPaste.Image")));
            this.btnPaste.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnPaste.Name = "btnPaste";
            this.btnPaste.Size = new System.Drawing.Size(23, 22);
            this.btnPaste.Text = "&Paste";
            this.btnPaste.Click += new System.EventHandler(this.btnPaste_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            this.toolStripSeparator3.Visible = false;
            // 
            // btnLink
            // 
            this.btnLink.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnLink.ForeColor = System.Drawing.SystemColors.Highlight;
            this.btnLink.Name = "btnLink";
            this.btnLink.Size = new System.Drawing.Size(68, 22);
            this.btnLink.Text = "Visit Website";
            this.btnLink.Visible = false;
            this.btnLink.MouseEnter += new System.EventHandler(this.btnLink_MouseEnter);
            this.btnLink.MouseLeave += new System.EventHandler(this.btnLink_MouseLeave);
            this.btnLink.Click += new System.EventHandler(this.btnLink_Click);
            // 
            // ApplicationMenu
            // 
            this.ApplicationMenu.BackColor = System.Drawing.Color.White;
            this.ApplicationMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.mnuView,
            this.EditorList,
            this.ProjectMenu,
            this.TestingMenu,
            this.helpToolStripMenuItem,
            this.btnCloseEditor});
            this.ApplicationMenu.Location = new System.Drawing.Point(0, 0);
            this.ApplicationMenu.Name = "ApplicationMenu";
            this.ApplicationMenu.Size = new System.Drawing.Size(784, 24);
            this.ApplicationMenu.TabIndex = 3;
            this.ApplicationMenu.Text = "menuStrip1";
            this.ApplicationMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.ApplicationMenu_ItemClicked);
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuOpen,
            this.mnuNewProject,
            this.toolStripSeparator2,
            this.mnuSaveProject,
            this.mnuSaveRom,
            this.mnuSaveAs,
            this.toolStripMenuItem2,
            this.toolStripSeparator6,
            this.toolStripMenuItem1,
            this.toolStripSeparator1,
            this.mnuFilePlugins,
            this.mnuFileInstallpluginSeparator,
            this.btnBackup});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(35, 20);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // mnuOpen
            // 
            this.mnuOpen.Image = ((System.Drawing.Image)(resources.GetObject("mnuOpen.Image")));
            this.mnuOpen.Name = "mnuOpen";
            this.mnuOpen.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.mnuOpen.Size = new System.Drawing.Size(204, 22);
            this.mnuOpen.Text = "Open";
            this.mnuOpen.Click += new System.EventHandler(this.mnuOpen_Click);
            // 
            // mnuNewProject
            // 
            this.mnuNewProject.Name = "mnuNewProject";
            this.mnuNewProject.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
            this.mnuNewProject.Size = new System.Drawing.Size(204, 22);
            this.mnuNewProject.Text = "New Project";
            this.mnuNewProject.Click += new System.EventHandler(this.mnuNewProject_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(201, 6);
            // 
            // mnuSaveProject
            // 
            this.mnuSaveProject.Enabled = false;
            this.mnuSaveProject.Image = ((System.Drawing.Image)(resources.GetObject("mnuSaveProject.Image")));
            this.mnuSaveProject.Name = "mnuSaveProject";
            this.mnuSaveProject.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.mnuSaveProject.Size = new System.Drawing.Size(204, 22);
            this.mnuSaveProject.Text = "Save Project";
            this.mnuSaveProject.Click += new System.EventHandler(this.btnSaveProject_Click);
            // 
            // mnuSaveRom
            // 
            this.mnuSaveRom.Enabled = false;
            this.mnuSaveRom.Name = "mnuSaveRom";
            this.mnuSaveRom.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Alt) 
            | System.Windows.Forms.Keys.S)));
            this.mnuSaveRom.Size = new System.Drawing.Size(204, 22);
            this.mnuSaveRom.Text = "Save Rom";
            this.mnuSaveRom.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // mnuSaveAs
            // 
            this.mnuSaveAs.Enabled = false;
            this.mnuSaveAs.Name = "mnuSaveAs";
            this.mnuSaveAs.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.S)));
            this.mnuSaveAs.Size = new System.Drawing.Size(204, 22);
            this.mnuSaveAs.Text = "Save As...";
            this.mnuSaveAs.Click += new System.EventHandler(this.saveProjectAsToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(204, 22);
            this.toolStripMenuItem2.Text = "CREATE IPS FROM...";
            this.toolStripMenuItem2.Click += new System.EventHandler(this.toolStripMenuItem2_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(201, 6);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Enabled = false;
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(204, 22);
            this.toolStripMenuItem1.Text = "Build Rom...";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(201, 6);
            // 
            // mnuFilePlugins
            // 
            this.mnuFilePlugins.Image = ((System.Drawing.Image)(resources.GetObject("mnuFilePlugins.Image")));
            this.mnuFilePlugins.Name = "mnuFilePlugins";
            this.mnuFilePlugins.Size = new System.Drawing.Size(204, 22);
            this.mnuFilePlugins.Text = "Plugins...";
            this.mnuFilePlugins.Click += new System.EventHandler(this.mnuFilePlugins_Click);
            // 
            // mnuFileInstallpluginSeparator
            // 
            this.mnuFileInstallpluginSeparator.Name = "mnuFileInstallpluginSeparator";
            this.mnuFileInstallpluginSeparator.Size = new System.Drawing.Size(201, 6);
            // 
            // btnBackup
            // 
            this.btnBackup.Enabled = false;
            this.btnBackup.Name = "btnBackup";
            this.btnBackup.Size = new System.Drawing.Size(204, 22);
            this.btnBackup.Text = "Create Backup";
            this.btnBackup.Click += new System.EventHandler(this.btnBackup_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuCopy,
            this.mnuCut,
            this.mnuPaste});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.editToolStripMenuItem.Text = "&Edit";
            // 
            // mnuCopy
            // 
            this.mnuCopy.Enabled = false;
            this.mnuCopy.Image = ((System.Drawing.Image)(resources.GetObject("mnuCopy.Image")));
            this.mnuCopy.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mnuCopy.Name = "mnuCopy";
            this.mnuCopy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.mnuCopy.Size = new System.Drawing.Size(150, 22);
            this.mnuCopy.Text = "Copy";
            this.mnuCopy.Click += new System.EventHandler(this.mnuCopy_Click);
            // 
            // mnuCut
            // 
            this.mnuCut.Enabled = false;
            this.mnuCut.Image = ((System.Drawing.Image)(resources.GetObject("mnuCut.Image")));
            this.mnuCut.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mnuCut.Name = "mnuCut";
            this.mnuCut.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X)));
            this.mnuCut.Size = new System.Drawing.Size(150, 22);
            this.mnuCut.Text = "Cut";
            this.mnuCut.Click += new System.EventHandler(this.mnuCut_Click);
            // 
            // mnuPaste
            // 
            this.mnuPaste.Enabled = false;
            this.mnuPaste.Image = ((System.Drawing.Image)(resources.GetObject("mnuPaste.Image")));
            this.mnuPaste.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.mnuPaste.Name = "mnuPaste";
            this.mnuPaste.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.mnuPaste.Size = new System.Drawing.Size(150, 22);
            this.mnuPaste.Text = "Paste";
            this.mnuPaste.Click += new System.EventHandler(this.mnuPaste_Click);
            // 
            // mnuView
            // 
            this.mnuView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuViewShowoutput});
            this.mnuView.Name = "mnuView";
            this.mnuView.Size = new System.Drawing.Size(41, 20);
            this.mnuView.Text = "&View";
            this.mnuView.DropDownOpening += new System.EventHandler(this.mnuView_DropDownOpening);
            // 
            // mnuViewShowoutput
            // 
            this.mnuViewShowoutput.Name = "mnuViewShowoutput";
            this.mnuViewShowoutput.Size = new System.Drawing.Size(148, 22);
            this.mnuViewShowoutput.Text = "Show Output";
            this.mnuViewShowoutput.Click += new System.EventHandler(this.mnuViewShowoutput_Click);
            // 
            // EditorList
            // 
            this.EditorList.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.EditorListPlaceholder});
            this.EditorList.Name = "EditorList";
            this.EditorList.Size = new System.Drawing.Size(52, 20);
            this.EditorList.Text = "Editors";
            this.EditorList.DropDownOpening += new System.EventHandler(this.EditorList_DropDownOpening);
            // 
            // EditorListPlaceholder
            // 
            this.EditorListPlaceholder.Name = "EditorListPlaceholder";
            this.EditorListPlaceholder.Size = new System.Drawing.Size(57, 6);
            this.EditorListPlaceholder.Visible = false;
            // 
            // ProjectMenu
            // 
            this.ProjectMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuProjectRevision,
            this.mnuLaunchProject});
            this.ProjectMenu.Name = "ProjectMenu";
            this.ProjectMenu.Size = new System.Drawing.Size(53, 20);
            this.ProjectMenu.Text = "Project";
            // 
            // mnuProjectRevision
            // 
            this.mnuProjectRevision.Enabled = false;
            this.mnuProjectRevision.Image = ((System.Drawing.Image)(resources.GetObject("mnuProjectRevision.Image")));
            this.mnuProjectRevision.Name = "mnuProjectRevision";
            this.mnuProjectRevision.Size = new System.Drawing.Size(142, 22);
            this.mnuProjectRevision.Text = "Revisions...";
            this.mnuProjectRevision.Click += new System.EventHandler(this.mnuProjectRevision_Click);
            // 
            // mnuLaunchProject
            // 
            this.mnuLaunchProject.Enabled = false;
            this.mnuLaunchProject.Image = global::SolteLio.Properties.Resources.PlayGreen;
            this.mnuLaunchProject.Name = "mnuLaunchProject";
            this.mnuLaunchProject.ShortcutKeys = System.Windows.Forms.Keys.F5;
            this.mnuLaunchProject.Size = new System.Drawing.Size(142, 22);
            this.mnuLaunchProject.Text = "Launch";
            this.mnuLaunchProject.Click += new System.EventHandler(this.mnuLaunchProject_Click);
            // 
            // TestingMenu
            // 
            this.TestingMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuTestingControlbox});
            this.TestingMenu.Name = "TestingMenu";
            this.TestingMenu.Size = new System.Drawing.Size(54, 20);
            this.TestingMenu.Text = "Testing";
            // 
            // mnuTestingControlbox
            // 
            this.mnuTestingControlbox.Name = "mnuTestingControlbox";
            this.mnuTestingControlbox.Size = new System.Drawing.Size(170, 22);
            this.mnuTestingControlbox.Text = "Disable MDI Mode";
            this.mnuTestingControlbox.Click += new System.EventHandler(this.mnuTestingControlbox_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuSettings,
            this.mnuHelpEditorhelp,
            this.toolStripSeparator7,
            this.mnuSuitenesErrorlog});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(62, 20);
            this.helpToolStripMenuItem.Text = "SuiteNES";
            // 
            // mnuSettings
            // 
            this.mnuSettings.Name = "mnuSettings";
            this.mnuSettings.Size = new System.Drawing.Size(137, 22);
            this.mnuSettings.Text = "Settings...";
            this.mnuSettings.Click += new System.EventHandler(this.mnuSettings_Click);
            // 
            // mnuHelpEditorhelp
            // 
            this.mnuHelpEditorhelp.Enabled = false;
            this.mnuHelpEditorhelp.Name = "mnuHelpEditorhelp";
            this.mnuHelpEditorhelp.Size = new System.Drawing.Size(137, 22);
            this.mnuHelpEditorhelp.Text = "Editor Help";
            this.mnuHelpEditorhelp.Click += new System.EventHandler(this.mnuHelpEditorhelp_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(134, 6);
            // 
            // mnuSuitenesErrorlog
            // 
            this.mnuSuitenesErrorlog.Name = "mnuSuitenesErrorlog";
            this.mnuSuitenesErrorlog.Size = new System.Drawing.Size(137, 22);
            this.mnuSuitenesErrorlog.Text = "Error Log";
            this.mnuSuitenesErrorlog.Click += new System.EventHandler(this.mnuSuitenesErrorlog_Click);
            // 
            // btnCloseEditor
            // 
            this.btnCloseEditor.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btnCloseEditor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnCloseEditor.Image = ((System.Drawing.Image)(resources.GetObject("btnCloseEditor.Image")));
            this.btnCloseEditor.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnCloseEditor.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnCloseEditor.Name = "btnCloseEditor";
            this.btnCloseEditor.Size = new System.Drawing.Size(23, 17);
            this.btnCloseEditor.Text = "toolStripButton1";
            this.btnCloseEditor.Visible = false;
            this.btnCloseEditor.Click += new System.EventHandler(this.btnCloseEditor_Click);
            // 
            // RomOpener
            // 
            this.RomOpener.Filter = "All valid files|*.spj;*.nes|Project|*.spj|NES Rom (*.nes)|*.nes|All Files|*.*";
            this.RomOpener.Multiselect = true;
            this.RomOpener.Title = "Open ROM";
            // 
            // Status
            // 
            this.Status.GripStyle = System.Windows.Forms.ToolStripGripStyle.Visible;
            this.Status.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PrimaryStatusLabel});
            this.Status.Location = new System.Drawing.Point(0, 429);
            this.Status.Name = "Status";
            this.Status.Size = new System.Drawing.Size(784, 22);
            this.Status.TabIndex = 5;
            this.Status.Text = "statusStrip1";
            // 
            // PrimaryStatusLabel
            // 
            this.PrimaryStatusLabel.Name = "PrimaryStatusLabel";
            this.PrimaryStatusLabel.Size = new System.Drawing.Size(50, 17);
            this.PrimaryStatusLabel.Text = "SuiteNES";
            // 
            // DocumentList
            // 
            this.DocumentList.BackColor = System.Drawing.Color.White;
            this.DocumentList.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.DocumentList.Location = new System.Drawing.Point(0, 404);
            this.DocumentList.Name = "DocumentList";
            this.DocumentList.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.DocumentList.Size = new System.Drawing.Size(784, 25);
            this.DocumentList.Stretch = true;
            this.DocumentList.TabIndex = 7;
            this.DocumentList.Text = "toolStrip2";
            // 
            // RomSaver
            // 
            this.RomSaver.Filter = "SuiteNES Project|*.spj|NES ROM|*.nes";
            this.RomSaver.Title = "Save As";
            // 
            // UpdateCheckThread
            // 
            this.UpdateCheckThread.DoWork += new System.ComponentModel.DoWorkEventHandler(this.UpdateCheckThread_DoWork);
            this.UpdateCheckThread.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.UpdateCheckThread_RunWorkerCompleted);
            // 
            // ProjectSaveDialog
            // 
            this.ProjectSaveDialog.Filter = "SuiteNES Project|*.spj";
            this.ProjectSaveDialog.Title = "Save Project";
            // 
            // PluginSplash
            // 
            this.PluginSplash.BackColor = System.Drawing.Color.Black;
            this.PluginSplash.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("PluginSplash.BackgroundImage")));
            this.PluginSplash.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PluginSplash.ForeColor = System.Drawing.Color.White;
            this.PluginSplash.Location = new System.Drawing.Point(0, 49);
            this.PluginSplash.Name = "PluginSplash";
            this.PluginSplash.Progress = 0F;
            this.PluginSplash.Size = new System.Drawing.Size(784, 355);
            this.PluginSplash.TabIndex = 9;
            // 
            // Form1
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(784, 451);
            this.Controls.Add(this.PluginSplash);
            this.Controls.Add(this.DocumentList);
            this.Controls.Add(this.Status);
            this.Controls.Add(this.MainToolbar);
            this.Controls.Add(this.ApplicationMenu);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.ApplicationMenu;
            this.Name = "Form1";
            this.Text = "SuiteNES";
            this.MdiChildActivate += new System.EventHandler(this.Form1_MdiChildActivate);
            this.MainToolbar.ResumeLayout(false);
            this.MainToolbar.PerformLayout();
            this.ApplicationMenu.ResumeLayout(false);
            this.ApplicationMenu.PerformLayout();
            this.Status.ResumeLayout(false);
            this.Status.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip MainToolbar;
        private System.Windows.Forms.MenuStrip ApplicationMenu;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mnuOpen;
        private System.Windows.Forms.ToolStripMenuItem mnuSaveRom;
        private System.Windows.Forms.OpenFileDialog RomOpener;
        private System.Windows.Forms.ToolStripMenuItem EditorList;
        private System.Windows.Forms.ToolStripSeparator EditorListPlaceholder;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem mnuFilePlugins;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton btnOpen;
        private System.Windows.Forms.ToolStripButton btnSave;
        private System.Windows.Forms.ToolStripButton helpToolStripButton;
        private System.Windows.Forms.StatusStrip Status;
        private System.Windows.Forms.ToolStripStatusLabel PrimaryStatusLabel;
        private System.Windows.Forms.ToolStrip DocumentList;
        private System.Windows.Forms.ToolStripMenuItem mnuCut;
        private System.Windows.Forms.ToolStripMenuItem mnuCopy;
        private System.Windows.Forms.ToolStripMenuItem mnuPaste;
        private SplashControl PluginSplash;
        private System.Windows.Forms.ToolStripButton btnSaveAll;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem mnuSaveProject;
        private System.Windows.Forms.ToolStripMenuItem mnuSaveAs;
        private System.Windows.Forms.SaveFileDialog RomSaver;
        private System.Windows.Forms.ToolStripMenuItem ProjectMenu;
        private System.Windows.Forms.ToolStripMenuItem mnuProjectRevision;
        private System.Windows.Forms.ToolStripSeparator mnuFileInstallpluginSeparator;
        private System.Windows.Forms.ToolStripMenuItem btnBackup;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripButton btnCut;
        private System.Windows.Forms.ToolStripButton btnCopy;
        private System.Windows.Forms.ToolStripButton btnPaste;
        private System.Windows.Forms.ToolStripButton btnUndo;
        private System.Windows.Forms.ToolStripButton btnRedo;
        private System.ComponentModel.BackgroundWorker UpdateCheckThread;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripLabel btnLink;
        private System.Windows.Forms.ToolStripMenuItem TestingMenu;
        private System.Windows.Forms.ToolStripMenuItem mnuTestingControlbox;
        private System.Windows.Forms.ToolStripMenuItem btnCloseEditor;
        private System.Windows.Forms.ToolStripMenuItem mnuLaunchProject;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mnuHelpEditorhelp;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem mnuSettings;
        private System.Windows.Forms.ToolStripMenuItem mnuView;
        private System.Windows.Forms.ToolStripMenuItem mnuViewShowoutput;
        private System.Windows.Forms.SaveFileDialog ProjectSaveDialog;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem mnuNewProject;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem mnuSuitenesErrorlog;
    }
}
