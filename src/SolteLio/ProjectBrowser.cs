/*
 * Shows a project's files in a tree beside a property grid, and turns toolbar and context-menu
 * actions into changes to the project or into events for the host. Every rebuild goes through
 * RefreshFileList, which reads Project.Files in the mode held by _FileSort and stores each file's
 * ProjectFile in its node's Tag. Selection, the editor submenus and the grid all read the file
 * back from that Tag. Creating, renaming, reordering and including files are done here on the
 * project directly, while opening, excluding, deleting and importing are raised as events. The
 * grid's per-file enabled flag follows CurrentConfiguration, and a rename defers its rebuild to
 * the next idle tick through Queue_RefreshFileList.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using SolteLio.Projects;
using System.Diagnostics;
using Romulus;

namespace SolteLio
{
    public class ProjectBrowser : UserControl
    {
        #region Declarations
        // Events
        public event EventHandler<ExpandEventArgs> ExpandToggled;
        /// <summary>
        /// Each raiser copies the delegate into a local first, so a handler removed between the
        /// null check and the call cannot cause a call on null; the other On... methods below
        /// follow the same pattern.
        /// </summary>
        private void OnExpandToggled(ExpandEventArgs e)
        {
            EventHandler<ExpandEventArgs> temp = ExpandToggled;
            if (temp != null) temp(this, e);
        }

        public event EventHandler<ProjectFileEventArgs> FileRenamed;
        private void OnFileRenamed(ProjectFileEventArgs e)
        {
            EventHandler<ProjectFileEventArgs> temp = FileRenamed;
            if (temp != null) temp(this, e);
        }

        public event EventHandler<ImportFileEventArgs> FileImported;
        private void OnFileImported(ImportFileEventArgs e)
        {
            EventHandler<ImportFileEventArgs> temp = FileImported;
            if (temp != null) temp(this, e);
        }

        public event EventHandler<IncludeFileEventArgs> FileIncluded;
        private void OnFileIncluded(IncludeFileEventArgs e)
        {
            EventHandler<IncludeFileEventArgs> temp = FileIncluded;
            if (temp != null) temp(this, e);
        }

        /// <summary>
        /// Current view mode; ReconstructFileTree reads it through FileSort, and writes go through
        /// SetFileSort so each change rebuilds the tree.
        /// </summary>
        FileSortMode _FileSort = FileSortMode.Alphabetical;

        /// <summary>
        /// Set after a successful rename and consumed by Application_Idle, which rebuilds the tree
        /// once and clears the flag.
        /// </summary>
        bool Queue_RefreshFileList = false;
        /// <summary>
        /// Width restored when the collapsed panel is expanded again; it is overwritten with the
        /// current width on every collapse, so the initial 100 only matters if the control starts
        /// at the toggle button's width.
        /// </summary>
        int rememberedWidth = 100;

        /// <summary>
        /// Submenu of in-program editors for the selected file's extension, rebuilt by
        /// PopulateEditorList each time the context menu opens.
        /// </summary>
        MenuListManager EditorListManager_Native;
        /// <summary>
        /// Submenu of two fixed system actions, whose item positions 0 and 1 are what
        /// EditorListManager_External_ItemClicked switches on.
        /// </summary>
        MenuListManager EditorListManager_External;
        
        /// <summary>
        /// Configuration name used for the grid's per-file enabled flag until a project with at
        /// least one configuration is assigned.
        /// </summary>
        String _CurrentConfiguration = "default";
        #endregion

        public ProjectBrowser()
        {
            InitializeComponent();
            // Makes TreeNode.FullPath join node texts with the platform's directory separator.
            FileTree.PathSeparator = Path.DirectorySeparatorChar.ToString();

            EditorListManager_Native = new MenuListManager(
                mnuNativePlaceholder, sepNativeEditors);
            // Both lists are cleared at construction; their entries are only added once
            // PopulateEditorList runs.
            EditorListManager_Native.ClearList();
            EditorListManager_Native.ItemClicked += EditorListManager_Native_ItemClicked;

            EditorListManager_External = new MenuListManager(
                mnuSystemPlaceHolder, sepSystemEditors);
            EditorListManager_External.ClearList();
            EditorListManager_External.ItemClicked += EditorListManager_External_ItemClicked;

            // Application.Idle is a static event, so this subscription keeps the control
            // referenced until Dispose removes it; the handler runs the deferred refresh.
            Application.Idle += Application_Idle;
        }

        internal FileSortMode FileSort
        {
            get
            {
                return _FileSort;
            }
            set
            {
                SetFileSort(value);
            }
        }

        /// <summary>
        /// Unhooks the static Idle event so the application no longer references or calls this
        /// control after disposal; Application_Idle also checks IsDisposed as a second guard.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            Application.Idle -= Application_Idle;
        }

        /// <summary>
        /// Because _FileSort has already been set to value, the first comparison is always true, so
        /// expansion states are kept exactly when the new mode is FileType, the only mode whose
        /// root nodes are expandable groups.
        /// </summary>
        private void SetFileSort(FileSortMode value)
        {
            _FileSort = value;
            bool retainExpansionState = (value == _FileSort &&
                _FileSort == FileSortMode.FileType);
            RefreshFileList(retainExpansionState);
        }

        private void btnToggleExpand_Click(object sender, EventArgs e)
        {
            ToggleExpand();
        }

        /// <summary>
        /// Collapses the control to the toggle button's width while remembering the old width, or
        /// restores the remembered width when already collapsed; equality of Width with the
        /// button's width is what marks the collapsed state. For example, at width 181 with a
        /// 7-pixel button, one click stores 181 and sets 7, and the next click sets 181 again.
        /// Listeners receive true after expanding and false after collapsing.
        /// </summary>
        private void ToggleExpand()
        {
            bool expanded;
            if (Width == btnToggleExpand.Width) {
                Width = rememberedWidth;
                expanded = true;
            } else {
                rememberedWidth = Width;
                Width = btnToggleExpand.Width;
                expanded = false;
            }

            OnExpandToggled(new ExpandEventArgs(expanded));
        }

        private void btnToggleExpand_MouseUp(object sender, MouseEventArgs e)
        {
            /* this causes the button's focus border to disappear */
            Enabled = false;
            Enabled = true;
        }

        /// <summary>
        /// The rebuild requested by FileTree_AfterLabelEdit runs here, outside that event, so the
        /// tree is not cleared while the TreeView is still handling the edit of one of its nodes.
        /// </summary>
        private void Application_Idle(object sender, EventArgs e)
        {
            if (IsDisposed == false)
            {
                if (Queue_RefreshFileList == true)
                {
                    RefreshFileList();
                    Queue_RefreshFileList = false;
                }
            }
        }

        #region Open With Event Handling And Declaration
        /// <summary>
        /// The indexes match the order in which PopulateEditorList adds the two external entries: 0
        /// passes the file's full path to Process.Start, 1 passes the folder that contains it.
        /// </summary>
        private void EditorListManager_External_ItemClicked(
            object sender, MenuListEventArgs e)
        {
            if (e.ListIndex == 0)
            {
                // default program
                Process.Start(Project.GetCompletePath(SelectedFile));
            }
            else if (e.ListIndex == 1)
            {
                // containing folder
                String path = Project.GetCompletePath(SelectedFile);
                String dir = Path.GetDirectoryName(path);
                Process.Start(dir);
            }
        }

        private void EditorListManager_Native_ItemClicked(
            object sender, MenuListEventArgs e)
        {
            // The clicked item's Tag is cast to EditorInfo and sent with the selected file to
            // OpenFile listeners; this handler opens nothing itself.
            var editor = (EditorInfo)e.Item.Tag;
            Project.GetCompletePath(SelectedFile);
            OnOpenFile(new EditFileEventArgs(editor, SelectedFile));
        }

        public event EventHandler<EditFileEventArgs> OpenFile;
        private void OnOpenFile(EditFileEventArgs e)
        {
            EventHandler<EditFileEventArgs> temp = OpenFile;
            if (temp != null) temp(this, e);
        }

        public event EventHandler<ProjectFileEventArgs> ExcludeFile;
        private void OnExcludeFile(ProjectFileEventArgs e)
        {
            EventHandler<ProjectFileEventArgs> temp = ExcludeFile;
            if (temp != null) temp(this, e);
        }

        public event EventHandler<ProjectFileEventArgs> DeleteFile;
        private void OnDeleteFile(ProjectFileEventArgs e)
        {
            EventHandler<ProjectFileEventArgs> temp = DeleteFile;
            if (temp != null) temp(this, e);
        }

        // Populate the Editor Manager / SubMenu List based
        // upon the file type data container
        private void PopulateEditorList()
        {
            // This should not be possible, but there might be a threading issue so we are
            // going to guard against it.
            if (SelectedFile == null)
            {
                return;
            }

            var projectFile = SelectedFile;
            string extension = projectFile.Extension;

            // start from fresh list
            EditorListManager_Native.ClearList();
            EditorListManager_External.ClearList();

            // retrieve editors compatible full filename
            var editorPairs = FileTypeManager.GetFileEditors(extension);
            // Adds one entry per editor that FileTypeManager returns for the extension, handing
            // each entry object to AddItem with its display name; when none are returned the
            // native section stays empty.
            for (int i = 0; i < editorPairs.Count; ++i)
            {
                EditorListManager_Native.AddItem(
                    editorPairs[i].EditorName, editorPairs[i]);
            }

            // External
            EditorListManager_External.AddItem(
                "Open with default program");
            // These two entries must stay in this order, since
            // EditorListManager_External_ItemClicked dispatches on their positions.
            EditorListManager_External.AddItem(
                "Open containing folder");
        }
        #endregion

        #region Project Property/Loading
        /// <summary>
        /// Assigned only through the Project setter, which also selects a configuration and
        /// rebuilds the tree.
        /// </summary>
        Project _project;

        internal Project Project
        {
            get
            {
                return _project;
            }
            // Selects the project's first configuration, if it has any, before rebuilding, so the
            // grid's flag refers to a configuration of this project; with no configurations the
            // previous CurrentConfiguration name stays. The value must not be null, since
            // Configurations is read through it.
            set
            {
                _project = value;
                if (Project.Configurations.Count > 0)
                {
                    CurrentConfiguration = _project.Configurations[0];
                }

                RefreshFileList();
            }
        }
        #endregion

        #region Display Files
        /// <summary>
        /// Sorts a copy so Project.Files, which holds the build order shown by
        /// DisplayFiles_BuildOrder and edited by the move buttons, is left untouched.
        /// </summary>
        private void DisplayFiles_Alphabetic()
        {
            List<ProjectFile> SortedList = new List<ProjectFile>();
            foreach (var v in Project.Files)
            {
                SortedList.Add(v);
            }
            SortedList.Sort(Sort_Alphabetic);
            ShowFileList(SortedList);
        }

        /// <summary>
        /// Shows Project.Files in its stored order with no copy; this is the only view whose order
        /// the move up and down buttons change.
        /// </summary>
        private void DisplayFiles_BuildOrder()
        {
            ShowFileList(Project.Files);
        }

        /// <summary>
        /// Groups files under root nodes by path suffix. Each GrabFilesByExtension call removes its
        /// matches from file_list, so a file lands in one group only and whatever remains goes to
        /// "Other". For example, a.asm, b.bin and notes.txt give Assembly [a.asm], Binary [b.bin]
        /// and Other [notes.txt], and groups without files are left out. Grouping follows the
        /// RelativePath suffix, while icons follow FileType.
        /// </summary>
        private void DisplayFiles_FileType()
        {
            // Cleared here because the groups are added with Nodes.Add rather than through
            // CreateFileNodes on the root collection.
            FileTree.Nodes.Clear();
            // A copy, since GrabFilesByExtension removes items from the list it is given.
            List<ProjectFile> file_list = new List<ProjectFile>(Project.Files);

            List<ProjectFile> asm_files = GrabFilesByExtension(
                                                file_list, ".asm");
            if (asm_files.Count > 0)
            {
                // Sorting is needed because GrabFilesByExtension returns its matches last to
                // first.
                asm_files.Sort(Sort_Alphabetic);
                var typeNode = new TreeNode("Assembly", 
                    (int)ProjectTreeImageIndex.Folder, 
                    (int)ProjectTreeImageIndex.Folder);
                CreateFileNodes(asm_files, typeNode.Nodes);
                FileTree.Nodes.Add(typeNode);
            }

            List<ProjectFile> bin_files = GrabFilesByExtension(
                                                file_list, ".bin");
            if (bin_files.Count > 0)
            {
                bin_files.Sort(Sort_Alphabetic);
                var typeNode = new TreeNode("Binary",
                    (int)ProjectTreeImageIndex.Folder,
                    (int)ProjectTreeImageIndex.Folder);
                CreateFileNodes(bin_files, typeNode.Nodes);
                FileTree.Nodes.Add(typeNode);
            }

            List<ProjectFile> tile_files = GrabFilesByExtension(
                                                file_list, ".gfx");
            if (tile_files.Count > 0)
            {
                tile_files.Sort(Sort_Alphabetic);
                var typeNode = new TreeNode("Graphics",
                    (int)ProjectTreeImageIndex.Folder,
                    (int)ProjectTreeImageIndex.Folder);
                CreateFileNodes(tile_files, typeNode.Nodes);
                FileTree.Nodes.Add(typeNode);
            }

            if (file_list.Count > 0)
            {
                file_list.Sort(Sort_Alphabetic);
                var typeNode = new TreeNode("Other",
                    (int)ProjectTreeImageIndex.Folder,
                    (int)ProjectTreeImageIndex.Folder);
                CreateFileNodes(file_list, typeNode.Nodes);
                FileTree.Nodes.Add(typeNode);
            }
        }

        /// <summary>
        /// Moves every file whose RelativePath ends with extension from files into a new list.
        /// Walking from the end keeps RemoveAt from shifting entries not yet visited, and it yields
        /// matches in reverse: for [x.asm, y.bin, z.asm] and ".asm" the result is [z.asm, x.asm]
        /// and files becomes [y.bin]. EndsWith here is a culture-sensitive, case-sensitive test, so
        /// "A.ASM" does not match ".asm".
        /// </summary>
        private List<ProjectFile> GrabFilesByExtension(IList<ProjectFile> files, String extension)
        {
            List<ProjectFile> filtered_list = new List<ProjectFile>();
            for (int i = files.Count - 1; i >= 0; --i)
            {
                if (files[i].RelativePath.EndsWith(extension))
                {
                    filtered_list.Add(files[i]);
                    files.RemoveAt(i);
                }
            }
            return filtered_list;
        }

        /// <summary>
        /// CreateFileNodes clears the target collection first, so this replaces the whole root
        /// level.
        /// </summary>
        private void ShowFileList(IList<ProjectFile> files)
        {
            FileTree.BeginUpdate();
            CreateFileNodes(files, FileTree.Nodes);
            FileTree.EndUpdate();
        }

        private void CreateFileNodes(IList<ProjectFile> files, TreeNodeCollection treeNodeList)
        {
            // Clearing first makes every call a full replacement of the collection.
            treeNodeList.Clear();

            for (int i = 0; i < files.Count; ++i)
            {
                treeNodeList.Add(CreateNodeForFile(files[i]));
            }
        }

        /// <summary>
        /// Maps FileType to an index into imageList1, using GenericFile for any other type. The
        /// node shows RelativePath, which FileTree_AfterLabelEdit later reads as the old name, and
        /// carries the ProjectFile in Tag, which selection and node lookups depend on.
        /// </summary>
        private TreeNode CreateNodeForFile(ProjectFile projectFile)
        {
            ProjectTreeImageIndex imgIndex;

            switch (projectFile.FileType)
            {
                case ProjectFileType.Asm:
                    imgIndex = ProjectTreeImageIndex.Asm;
                    break;
                case ProjectFileType.Bin:
                    imgIndex = ProjectTreeImageIndex.Bin;
                    break;
                case ProjectFileType.Ips:
                    imgIndex = ProjectTreeImageIndex.Patch;
                    break;
                case ProjectFileType.Gfx:
                    imgIndex = ProjectTreeImageIndex.Gfx;
                    break;
                default:
                    imgIndex = ProjectTreeImageIndex.GenericFile;
                    break;
            }

            return new TreeNode(projectFile.RelativePath, 
                (int)imgIndex, (int)imgIndex) {
                Tag = projectFile
            };
        }

        #endregion

        #region File Sorting Cmps
        /// <summary>
        /// Culture-sensitive comparison of relative paths; a null on either side compares as equal
        /// to anything.
        /// </summary>
        private static int Sort_Alphabetic(ProjectFile a, ProjectFile b)
        {
            if (a == null || b == null)
            {
                return 0;
            }
            return string.Compare(a.RelativePath, b.RelativePath);
        }
        #endregion

        #region File Stuff
        /// <summary>
        /// The new file is enabled in every configuration and built natively. The tree must be
        /// refreshed before DoLabelEdit, which throws if no node holds the file yet.
        /// </summary>
        private void mnuNewAsm_Click(object sender, EventArgs e)
        {
            String filename = GetNewFilename("asm", "asm");

            var newFile = Project.CreateFile(filename);
            EnableForAllConfigs(newFile);
            newFile.Action = ProjectFileAction.Native_Build;

            RefreshFileList();
            DoLabelEdit(newFile);
        }

        /// <summary>
        /// Created with 0x1000 zero bytes of content and marked Embed rather than built.
        /// </summary>
        private void mnuNewGfx_Click(object sender, EventArgs e)
        {
            string filename = GetNewFilename("gfx", "gfx");

            var newFile = Project.CreateFile(filename, new byte[0x1000]);
            EnableForAllConfigs(newFile);
            newFile.Action = ProjectFileAction.Embed;

            RefreshFileList();
            DoLabelEdit(newFile);
        }

        /// <summary>
        /// Same steps as the ASM case, but the file is marked Embed.
        /// </summary>
        private void mnuNewBinary_Click(object sender, EventArgs e)
        {
            string filename = GetNewFilename("bin", "bin");

            var newFile = Project.CreateFile(filename);
            EnableForAllConfigs(newFile);
            newFile.Action = ProjectFileAction.Embed;

            RefreshFileList();
            DoLabelEdit(newFile);
        }

        /// <summary>
        /// Adds each of the project's configurations to the file in project order; unlike
        /// SetProjectFileConfiguration, no Contains check is made here.
        /// </summary>
        private void EnableForAllConfigs(ProjectFile newFile)
        {
            for (int i = 0; i < Project.Configurations.Count; ++i)
            {
                newFile.EnabledConfigurations.Add(Project.Configurations[i]);
            }
        }

        /// <summary>
        /// Selects the file's node and starts label editing so the user can rename it at once; the
        /// result is handled by FileTree_AfterLabelEdit.
        /// </summary>
        private void DoLabelEdit(ProjectFile file)
        {
            var node = GetOwningNode(file);
            FileTree.SelectedNode = node;
            node.BeginEdit();
        }
        
        /// <summary>
        /// Throwing form of TryGetOwningNode for callers that have just rebuilt the tree and expect
        /// the file to be present.
        /// </summary>
        private TreeNode GetOwningNode(ProjectFile file)
        {
            var result = TryGetOwningNode(file);
            if (result == null) {
                throw new ArgumentException("The specified file is not part of the project, or no node was found for it.");
            }
            return result;
        }

        /// <summary>
        /// Depth-first search over every root node and its descendants, returning the first node
        /// whose Tag is this exact ProjectFile, or null when none matches.
        /// </summary>
        private TreeNode TryGetOwningNode(ProjectFile file)
        {
            for (int i = 0; i < FileTree.Nodes.Count; ++i) {
                var result = searchForFileNode(file, FileTree.Nodes[i]);
                if (result != null) { 
                    return result;
                }
            }
            return null;
        }

        private TreeNode searchForFileNode(ProjectFile file, TreeNode treeNode)
        {
            // Tag is typed object, so == compares references: another ProjectFile with the same
            // path does not match, and group nodes, which have no Tag, never match a non-null
            // file.
            if (treeNode.Tag == file)
            {
                return treeNode;
            }

            for (int i = 0; i < treeNode.Nodes.Count; ++i)
            {
                var result = searchForFileNode(file, treeNode.Nodes[i]);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Expansion is only kept in FileType mode, where the root nodes are collapsible groups.
        /// </summary>
        private void RefreshFileList()
        {
            RefreshFileList(_FileSort == FileSortMode.FileType);
        }

        /// <summary>
        /// Rebuilds the tree while keeping what the user was looking at. The selected ProjectFile
        /// and, when asked, the texts of expanded root nodes are captured before
        /// ReconstructFileTree and reapplied to the new nodes, by reference and by text. For
        /// example, if "Assembly" was expanded and "Graphics" collapsed, only the new "Assembly"
        /// group is expanded afterwards. Only the root level is tracked, which covers the group
        /// nodes.
        /// </summary>
        private void RefreshFileList(bool RetainTreeExpansionStates)
        {
            // This BeginUpdate/EndUpdate pair spans the clear, rebuild and reselection, so the
            // tree repaints once at the end.
            FileTree.BeginUpdate();

            ProjectFile selectedFile = null;
            if (FileTree.SelectedNode != null)
            {
                selectedFile = FileTree.SelectedNode.Tag as ProjectFile;
            }

            List<String> nodeTextsWhichAreExpanded =
                                                null;
            if (RetainTreeExpansionStates == true)
            {
                nodeTextsWhichAreExpanded = new List<String>();
                for (int i = 0; i < FileTree.Nodes.Count; ++i)
                {
                    if (FileTree.Nodes[i].IsExpanded == true)
                    {
                        nodeTextsWhichAreExpanded.Add(
                            FileTree.Nodes[i].Text);
                    }
                }
            }

            ReconstructFileTree();

            if (RetainTreeExpansionStates == true)
            {
                for (int i = 0; i < FileTree.Nodes.Count; ++i)
                {
                    if (nodeTextsWhichAreExpanded.Contains(
                        FileTree.Nodes[i].Text) == true)
                    {
                        FileTree.Nodes[i].Expand();
                    }
                }
            }

            // If the file is no longer in the tree, TryGetOwningNode returns null and the
            // selection is cleared.
            if (selectedFile != null)
            {
                FileTree.SelectedNode =
                    TryGetOwningNode(selectedFile);
                if (FileTree.SelectedNode != null)
                {
                    FileTree.SelectedNode.EnsureVisible();
                }
            }

            FileTree.EndUpdate();
        }

        /// <summary>
        /// Only the build-order view shows Project.Files in its stored order, so the move buttons
        /// are enabled there alone. FileSortMode.None falls into the default branch and shows the
        /// alphabetical view.
        /// </summary>
        private void ReconstructFileTree()
        {
            FileSortMode current_sort = FileSort;
            switch (current_sort)
            {
                case FileSortMode.BuildOrder:
                    DisplayFiles_BuildOrder();
                    btnMoveFileUp.Enabled = btnMoveFileDown.Enabled = true;
                    break;
                case FileSortMode.FileType:
                    DisplayFiles_FileType();
                    btnMoveFileUp.Enabled = btnMoveFileDown.Enabled = false;
                    break;
                case FileSortMode.Alphabetical:
                default:
                    btnMoveFileUp.Enabled = btnMoveFileDown.Enabled = false;
                    DisplayFiles_Alphabetic();
                    break;
            }
        }

        /// <summary>
        /// Names are tried as name + n + "." + extension. For example, with asm0.asm already in the
        /// project and asm1.asm on disk, the result is asm2.asm. A candidate is taken if it matches
        /// a project file case-insensitively or exists on disk.
        /// </summary>
        private string GetNewFilename(string name, string extension)
        {
            // Each candidate is checked against both the project list and the disk, so a file that
            // exists on disk but is not in the project still blocks its name.
            for (int n = 0; n < Int32.MaxValue; ++n)
            {
                string relPath = name + n.ToString() + "." + extension;

                bool taken = false;

                for (int i = 0; i < Project.Files.Count; ++i)
                {
                    if (String.Equals(relPath, Project.Files[i].RelativePath,
                        StringComparison.InvariantCultureIgnoreCase) == true)
                    {
                        taken = true;
                        break;
                    }
                }

                var fullPath = Project.GetCompletePath(relPath);
                if (File.Exists(fullPath) == true)
                {
                    taken = true;
                }

                if (taken == false)
                {
                    return relPath;
                }
            }

            // You should never see this, it's essentially impossible.
            // The return statement is required to make it compile.
            return "clownDick.fart";
        }

        /// <summary>
        /// Renames the file on disk to the edited label, which is treated as a path relative to the
        /// project, like the node text. Any failure sets CancelEdit so the node keeps its old text.
        /// Only a completed move updates the ProjectFile, raises FileRenamed and queues a rebuild.
        /// </summary>
        private void FileTree_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            bool performed = false;

            // The TreeView passes a null Label when the edit ends without a change or is
            // cancelled, so there is nothing to rename.
            if (e.Label == null)
            {
                e.CancelEdit = true;
                return;
            }

            var newFile = Project.GetCompletePath(e.Label);
            // The node text is the file's RelativePath, so this resolves to the file's current
            // location on disk.
            var origFile = Project.GetCompletePath(e.Node.Text);

            // An existing target is refused up front with a message instead of being left to
            // File.Move.
            if (File.Exists(newFile) == true)
            {
                MessageBox.Show("A file by the name of " +
                    e.Label + " already exists.");
                e.CancelEdit = true;
            }
            else
            {
                // The catch order matters: PathTooLongException must precede IOException, and
                // ArgumentNullException must precede ArgumentException, because each derives from
                // the type caught after it.
                try
                {
                    File.Move(origFile, newFile);
                    performed = true;
                }
                catch (PathTooLongException)
                {
                    MessageBox.Show("The new file path was too long.");
                    e.CancelEdit = true;
                }
                catch (IOException)
                {
                    MessageBox.Show("The source file was not found or a file by the new name already exists.");
                    e.CancelEdit = true;
                }
                catch (ArgumentNullException)
                {
                    throw;  // should never happen
                }
                catch (ArgumentException)
                {
                    MessageBox.Show("Invalid file name.");
                    e.CancelEdit = true;
                }
                catch (UnauthorizedAccessException)
                {
                    MessageBox.Show("Inadequate permissions to change file name.");
                    e.CancelEdit = true;
                }
                catch (NotSupportedException)
                {
                    MessageBox.Show("The filename is in an invalid format.");
                    e.CancelEdit = true;
                }
            }

            if (performed == true)
            {
                // Tag is cast directly here, so the edited node is expected to carry a
                // ProjectFile.
                var pf = ((ProjectFile)e.Node.Tag);
                pf.UpdateFilename(e.Label);
                OnFileRenamed(new ProjectFileEventArgs(pf));

                // The rebuild waits for Application_Idle instead of running inside this handler.
                Queue_RefreshFileList = true;
            }
        }

        /// <summary>
        /// Cancelling keeps the menu closed when no node is selected; otherwise the editor submenus
        /// are rebuilt for the selected file on every opening.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (FileTree.SelectedNode == null) {
                e.Cancel = true;
                return;
            }

            PopulateEditorList();
        }

        /// <summary>
        /// Null both when nothing is selected and when a group node is selected, since a group's
        /// Tag holds no ProjectFile.
        /// </summary>
        internal ProjectFile SelectedFile
        {
            get
            {
                if (FileTree.SelectedNode == null)
                {
                    return null;
                }
                else
                {
                    return FileTree.SelectedNode.Tag as ProjectFile;
                }
            }
        }

        /// <summary>
        /// A group node yields null, which empties the grid; assigning SelectedObject also raises
        /// SelectedObjectsChanged, where the per-configuration flag is filled in.
        /// </summary>
        private void FileTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Give the property grid our new project file object to look at
            PropGrid.SelectedObject = FileTree.SelectedNode.Tag as ProjectFile;
        }
        #endregion

        #region Configuration Stuff
        /// <summary>
        /// Name of the configuration whose membership the grid's "Enabled (current config)" entry
        /// shows and edits.
        /// </summary>
        public String CurrentConfiguration
        {
            get
            {
                return _CurrentConfiguration;
            }
            set
            {
                _CurrentConfiguration = value;

                // trigger property update
                PropGrid.SelectedObject = PropGrid.SelectedObject;
            }
        }

        /// <summary>
        /// The property is recognised by its display label, so the label text on ProjectFile must
        /// match this string exactly for configuration edits to be stored. The edited value then
        /// adds CurrentConfiguration to, or removes it from, the file's EnabledConfigurations.
        /// </summary>
        private void PropGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            // enable/disable config for file
            if (e.ChangedItem.Label == "Enabled (current config)")
            {
                SetProjectFileConfiguration(
                    SelectedFile, (Boolean)e.ChangedItem.Value);
            }
        }

        /// <summary>
        /// The Contains checks keep a name from being added twice and make removing an absent name
        /// a no-op.
        /// </summary>
        private void SetProjectFileConfiguration(ProjectFile file, Boolean value)
        {
            if (value == true)
            {
                if (file.EnabledConfigurations.Contains(CurrentConfiguration) == false)
                {
                    file.EnabledConfigurations.Add(CurrentConfiguration);
                }
            }
            else
            {
                if (file.EnabledConfigurations.Contains(CurrentConfiguration) == true)
                {
                    file.EnabledConfigurations.Remove(CurrentConfiguration);
                }
            }
        }

        /// <summary>
        /// True when the file's EnabledConfigurations holds CurrentConfiguration.
        /// </summary>
        private Boolean GetProjectFileConfiguration(ProjectFile projectFile)
        {
            return projectFile.EnabledConfigurations.Contains(
                CurrentConfiguration);
        }

        /// <summary>
        /// Copies the current configuration's membership into the file's EnabledForConfiguration so
        /// the grid shows the matching value. For example, a file enabled only for "default" shows
        /// true there and false once CurrentConfiguration becomes another name. The casts rely on
        /// the grid holding a ProjectFile or null, which every assignment in this control respects.
        /// </summary>
        private void PropGrid_SelectedObjectsChanged(object sender, EventArgs e)
        {
            if (PropGrid.SelectedObject != null)
            {
                // it's not null, this only gets called
                // when the dropdown box is changed or
                // init becomes initialized.
                //
                // New file selected...
                bool shown = ((ProjectFile)PropGrid.SelectedObject).EnabledForConfiguration;
                ((ProjectFile)PropGrid.SelectedObject).EnabledForConfiguration
                    = GetProjectFileConfiguration(
                        ((ProjectFile)PropGrid.SelectedObject));
                // The grid has read the values already; a changed one is shown by refreshing it. Only a
                // changed one: Mono's PropertyGrid.Refresh raises SelectedObjectsChanged again.
                if (shown != ((ProjectFile)PropGrid.SelectedObject).EnabledForConfiguration)
                    PropGrid.Refresh();
            }
        }
        #endregion

        /// <summary>
        /// Each sort item goes through the FileSort setter, which stores the mode and rebuilds the
        /// tree.
        /// </summary>
        private void sortByNameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FileSort = FileSortMode.Alphabetical;
        }

        private void sortByBuildOrderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FileSort = FileSortMode.BuildOrder;
        }

        private void sortByTypeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FileSort = FileSortMode.FileType;
        }

        /// <summary>
        /// Swaps the selected file with the one before it in Project.Files. For [a, b, c] with c
        /// selected, index 2 is removed and c is reinserted at 1, giving [a, c, b]. The index &gt;
        /// 0 test skips both the first file and a file not found (-1). The node is looked up again
        /// because the refresh replaced every node.
        /// </summary>
        private void btnMoveFileUp_Click(object sender, EventArgs e)
        {
            if (FileTree.SelectedNode != null)
            {
                ProjectFile file = FileTree.SelectedNode.Tag as ProjectFile;
                if (file != null)
                {
                    int index = Project.Files.IndexOf(file);
                    if (index > 0)
                    {
                        Project.Files.RemoveAt(index);
                        Project.Files.Insert(index - 1, file);
                        RefreshFileList();
                        FileTree.SelectedNode = GetOwningNode(file);
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of the up button: for [a, b, c] with a selected, index 0 is removed and a is
        /// reinserted at 1, giving [b, a, c]; the last file stays in place.
        /// </summary>
        private void btnMoveFileDown_Click(object sender, EventArgs e)
        {
            if (FileTree.SelectedNode != null)
            {
                ProjectFile file = FileTree.SelectedNode.Tag as ProjectFile;
                if (file != null)
                {
                    int index = Project.Files.IndexOf(file);
                    if (index < Project.Files.Count - 1)
                    {
                        Project.Files.RemoveAt(index);
                        Project.Files.Insert(index + 1, file);
                        RefreshFileList();
                        FileTree.SelectedNode = GetOwningNode(file);
                    }
                }
            }
        }

        /// <summary>
        /// The exclusion itself is left to ExcludeFile listeners; the refresh afterwards shows
        /// whatever they changed in the project.
        /// </summary>
        private void mnuExcludeFile_Click(object sender, EventArgs e)
        {
            if (SelectedFile != null)
            {
                OnExcludeFile(new ProjectFileEventArgs(SelectedFile));
                RefreshFileList();
            }
        }

        /// <summary>
        /// This control only asks for confirmation, raises DeleteFile and refreshes; removing the
        /// file is up to the listeners.
        /// </summary>
        private void mnuDeleteFile_Click(object sender, EventArgs e)
        {
            if (SelectedFile != null)
            {
                bool okay = (MessageBox.Show("Warning: " + SelectedFile.RelativePath + " will be permanently deleted.", "Delete File",
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK);
                if (okay)
                {
                    OnDeleteFile(new ProjectFileEventArgs(SelectedFile));
                    RefreshFileList();
                }
            }
        }

        /// <summary>
        /// Copies the file to the chosen location, overwriting an existing target; the dialog is
        /// seeded with the file name without its project folders.
        /// </summary>
        private void mnuSaveFileCopy_Click(object sender, EventArgs e)
        {
            if (SelectedFile != null)
            {
                using (var dlgSave = new SaveFileDialog())
                {
                    dlgSave.FileName = Path.GetFileName(SelectedFile.RelativePath);
                    if (dlgSave.ShowDialog() == DialogResult.OK)
                    {
                        File.Copy(Project.GetCompletePath(SelectedFile), dlgSave.FileName, true);
                    }
                }
            }
        }

        /// <summary>
        /// Only hands the chosen path to FileImported listeners; the menu item is created hidden in
        /// InitializeComponent.
        /// </summary>
        private void mnuImportFile_Click(object sender, EventArgs e)
        {
            FileOpener.Title = "Import file";
            if (FileOpener.ShowDialog() == DialogResult.OK)
            {
                OnFileImported(new ImportFileEventArgs(FileOpener.FileName));
            }
        }

        /// <summary>
        /// Adds a file chosen on disk to the project. A path outside the project directory, meaning
        /// GetRelativePathTo gave null or a path starting with "..", is first copied into the root
        /// of the project directory under its own file name, after confirmation, and the relative
        /// path is recomputed for the copy. The file is then enabled in every configuration and
        /// marked Native_Build whatever its type.
        /// </summary>
        private void includeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FileOpener.Title = "Include file";
            if (FileOpener.ShowDialog() == DialogResult.OK)
            {
                var path = FileOpener.FileName;
                var relative = Project.ProjectDirectory.GetRelativePathTo(path);

                var isOutsideProject = (relative == null || 
                    relative.StartsWith(".."));

                if (isOutsideProject == true)
                {
                    bool cancel = (MessageBox.Show("The file will be copied to the project directory.", 
                        "Copy File", MessageBoxButtons.OKCancel) == DialogResult.Cancel);

                    if (cancel == true) {
                        return;
                    }

                    var dest = Path.Combine(Project.ProjectDirectory,
                        Path.GetFileName(path));
                    // A file of that name in the project directory is kept, and the include refused.
                    if (File.Exists(dest) == true)
                    {
                        MessageBox.Show("A file by the name of " + Path.GetFileName(path) +
                            " already exists in the project directory.", "Include File");
                        return;
                    }
                    // Copied without overwrite; the check above has already refused an existing
                    // name.
                    File.Copy(path, dest);
                    path = dest;
                    relative = Project.ProjectDirectory.GetRelativePathTo(
                        path);
                }

                var projectFile = Project.AddExistingFile(relative);
                EnableForAllConfigs(projectFile);
                projectFile.Action = ProjectFileAction.Native_Build;
                RefreshFileList();

                // Listeners get the path the user picked, not the copy made inside the project.
                OnFileIncluded(new IncludeFileEventArgs(FileOpener.FileName));
            }
        }

        #region Component Designer generated code
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Docked at the right edge; its width is the control's collapsed width in ToggleExpand.
        /// </summary>
        private NoFocusButton btnToggleExpand;
        private System.Windows.Forms.TreeView FileTree;
        private System.Windows.Forms.PropertyGrid PropGrid;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripDropDownButton toolStripButton1;
        private System.Windows.Forms.ToolStripMenuItem sortByNameToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sortByTypeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sortByBuildOrderToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton btnMoveFileUp;
        private System.Windows.Forms.ToolStripButton btnMoveFileDown;
        /// <summary>
        /// Image keys 0 to 5 are set in the same order as ProjectTreeImageIndex, which
        /// CreateNodeForFile casts to an image index.
        /// </summary>
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton1;
        private System.Windows.Forms.ToolStripMenuItem mnuNewAsm;
        private System.Windows.Forms.ToolStripMenuItem mnuNewBinary;
        private System.Windows.Forms.ToolStripMenuItem mnuNewGfx;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem mnuImportFile;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem mnuNativePlaceholder;
        private System.Windows.Forms.ToolStripSeparator sepNativeEditors;
        private System.Windows.Forms.ToolStripMenuItem mnuSystemPlaceHolder;
        private System.Windows.Forms.ToolStripSeparator sepSystemEditors;
        private System.Windows.Forms.ToolStripMenuItem mnuExcludeFile;
        private System.Windows.Forms.ToolStripMenuItem mnuDeleteFile;
        private System.Windows.Forms.ToolStripMenuItem mnuSaveFileCopy;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.ToolStripMenuItem includeToolStripMenuItem;
        private System.Windows.Forms.OpenFileDialog FileOpener;

        /// <summary>
        /// Must run first in the constructor, since every later step uses these controls. FileTree
        /// is added first, and WinForms docks later-added controls first, so the right-docked
        /// button, the toolbar, and the bottom-docked grid and splitter claim their edges before
        /// FileTree fills what remains.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectBrowser));
            this.PropGrid = new System.Windows.Forms.PropertyGrid();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripDropDownButton();
            this.sortByNameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sortByTypeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sortByBuildOrderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripDropDownButton1 = new System.Windows.Forms.ToolStripDropDownButton();
            this.mnuNewAsm = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuNewBinary = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuNewGfx = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuImportFile = new System.Windows.Forms.ToolStripMenuItem();
            this.includeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnMoveFileUp = new System.Windows.Forms.ToolStripButton();
            this.btnMoveFileDown = new System.Windows.Forms.ToolStripButton();
            this.FileTree = new System.Windows.Forms.TreeView();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuNativePlaceholder = new System.Windows.Forms.ToolStripMenuItem();
            this.sepNativeEditors = new System.Windows.Forms.ToolStripSeparator();
            this.mnuSystemPlaceHolder = new System.Windows.Forms.ToolStripMenuItem();
            this.sepSystemEditors = new System.Windows.Forms.ToolStripSeparator();
            this.mnuExcludeFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDeleteFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSaveFileCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.btnToggleExpand = new NoFocusButton();
            this.FileOpener = new System.Windows.Forms.OpenFileDialog();
            this.toolStrip1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // PropGrid
            // 
            this.PropGrid.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.PropGrid.Location = new System.Drawing.Point(0, 81);
            this.PropGrid.Name = "PropGrid";
            this.PropGrid.PropertySort = System.Windows.Forms.PropertySort.Alphabetical;
            this.PropGrid.Size = new System.Drawing.Size(174, 142);
            this.PropGrid.TabIndex = 3;
            this.PropGrid.ToolbarVisible = false;
            this.PropGrid.SelectedObjectsChanged += new System.EventHandler(this.PropGrid_SelectedObjectsChanged);
            this.PropGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.PropGrid_PropertyValueChanged);
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton1,
            this.toolStripDropDownButton1,
            this.toolStripSeparator1,
            this.btnMoveFileUp,
            this.btnMoveFileDown});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip1.Size = new System.Drawing.Size(174, 25);
            this.toolStrip1.TabIndex = 4;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sortByNameToolStripMenuItem,
            this.sortByTypeToolStripMenuItem,
            this.sortByBuildOrderToolStripMenuItem});
            this.toolStripButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton1.Image")));
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(29, 22);
            this.toolStripButton1.Text = "Sorting";
            // 
            // sortByNameToolStripMenuItem
            // 
            this.sortByNameToolStripMenuItem.Name = "sortByNameToolStripMenuItem";
            this.sortByNameToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.sortByNameToolStripMenuItem.Text = "Sort By Name";
            this.sortByNameToolStripMenuItem.Click += new System.EventHandler(this.sortByNameToolStripMenuItem_Click);
            // 
            // sortByTypeToolStripMenuItem
            // 
            this.sortByTypeToolStripMenuItem.Name = "sortByTypeToolStripMenuItem";
            this.sortByTypeToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.sortByTypeToolStripMenuItem.Text = "Sort By Type";
            this.sortByTypeToolStripMenuItem.Click += new System.EventHandler(this.sortByTypeToolStripMenuItem_Click);
            // 
            // sortByBuildOrderToolStripMenuItem
            // 
            this.sortByBuildOrderToolStripMenuItem.Name = "sortByBuildOrderToolStripMenuItem";
            this.sortByBuildOrderToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
            this.sortByBuildOrderToolStripMenuItem.Text = "Sorty By Build Order";
            this.sortByBuildOrderToolStripMenuItem.Click += new System.EventHandler(this.sortByBuildOrderToolStripMenuItem_Click);
            // 
            // toolStripDropDownButton1
            // 
            this.toolStripDropDownButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripDropDownButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuNewAsm,
            this.mnuNewBinary,
            this.mnuNewGfx,
            this.toolStripSeparator2,
            this.mnuImportFile,
            this.includeToolStripMenuItem});
            this.toolStripDropDownButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripDropDownButton1.Image")));
            this.toolStripDropDownButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
            this.toolStripDropDownButton1.Size = new System.Drawing.Size(29, 22);
            this.toolStripDropDownButton1.Text = "Add File";
            // 
            // mnuNewAsm
            // 
            this.mnuNewAsm.Image = ((System.Drawing.Image)(resources.GetObject("mnuNewAsm.Image")));
            this.mnuNewAsm.Name = "mnuNewAsm";
            this.mnuNewAsm.Size = new System.Drawing.Size(152, 22);
            this.mnuNewAsm.Text = "ASM File";
            this.mnuNewAsm.Click += new System.EventHandler(this.mnuNewAsm_Click);
            // 
            // mnuNewBinary
            // 
            this.mnuNewBinary.Image = ((System.Drawing.Image)(resources.GetObject("mnuNewBinary.Image")));
            this.mnuNewBinary.Name = "mnuNewBinary";
            this.mnuNewBinary.Size = new System.Drawing.Size(152, 22);
            this.mnuNewBinary.Text = "Binary File";
            this.mnuNewBinary.Click += new System.EventHandler(this.mnuNewBinary_Click);
            // 
            // mnuNewGfx
            // 
            this.mnuNewGfx.Image = ((System.Drawing.Image)(resources.GetObject("mnuNewGfx.Image")));
            this.mnuNewGfx.Name = "mnuNewGfx";
            this.mnuNewGfx.Size = new System.Drawing.Size(152, 22);
            this.mnuNewGfx.Text = "GFX File";
            this.mnuNewGfx.Click += new System.EventHandler(this.mnuNewGfx_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(149, 6);
            // 
            // mnuImportFile
            // 
            this.mnuImportFile.Image = ((System.Drawing.Image)(resources.GetObject("mnuImportFile.Image")));
            this.mnuImportFile.Name = "mnuImportFile";
            this.mnuImportFile.Size = new System.Drawing.Size(152, 22);
            this.mnuImportFile.Text = "Import...";
            this.mnuImportFile.Visible = false;
            this.mnuImportFile.Click += new System.EventHandler(this.mnuImportFile_Click);
            // 
            // includeToolStripMenuItem
            // 
            this.includeToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("includeToolStripMenuItem.Image")));
            this.includeToolStripMenuItem.Name = "includeToolStripMenuItem";
            this.includeToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.includeToolStripMenuItem.Text = "Include...";
            this.includeToolStripMenuItem.Click += new System.EventHandler(this.includeToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // btnMoveFileUp
            // 
            this.btnMoveFileUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnMoveFileUp.Enabled = false;
            this.btnMoveFileUp.Image = ((System.Drawing.Image)(resources.GetObject("btnMoveFileUp.Image")));
            this.btnMoveFileUp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnMoveFileUp.Name = "btnMoveFileUp";
            this.btnMoveFileUp.Size = new System.Drawing.Size(23, 22);
            this.btnMoveFileUp.Text = "Up";
            this.btnMoveFileUp.Click += new System.EventHandler(this.btnMoveFileUp_Click);
            // 
            // btnMoveFileDown
            // 
            this.btnMoveFileDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnMoveFileDown.Enabled = false;
            this.btnMoveFileDown.Image = ((System.Drawing.Image)(resources.GetObject("btnMoveFileDown.Image")));
            this.btnMoveFileDown.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnMoveFileDown.Name = "btnMoveFileDown";
            this.btnMoveFileDown.Size = new System.Drawing.Size(23, 22);
            this.btnMoveFileDown.Text = "Down";
            this.btnMoveFileDown.Click += new System.EventHandler(this.btnMoveFileDown_Click);
            // 
            // FileTree
            // 
            this.FileTree.ContextMenuStrip = this.contextMenuStrip1;
            this.FileTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FileTree.ImageIndex = 0;
            this.FileTree.ImageList = this.imageList1;
            this.FileTree.LabelEdit = true;
            this.FileTree.Location = new System.Drawing.Point(0, 25);
            this.FileTree.Name = "FileTree";
            this.FileTree.SelectedImageIndex = 0;
            this.FileTree.Size = new System.Drawing.Size(174, 53);
            this.FileTree.TabIndex = 1;
            this.FileTree.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.FileTree_AfterLabelEdit);
            this.FileTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.FileTree_AfterSelect);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuNativePlaceholder,
            this.sepNativeEditors,
            this.mnuSystemPlaceHolder,
            this.sepSystemEditors,
            this.mnuExcludeFile,
            this.mnuDeleteFile,
            this.mnuSaveFileCopy});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(204, 126);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // mnuNativePlaceholder
            // 
            this.mnuNativePlaceholder.Name = "mnuNativePlaceholder";
            this.mnuNativePlaceholder.Size = new System.Drawing.Size(203, 22);
            this.mnuNativePlaceholder.Text = "Native Edit Place Holder";
            this.mnuNativePlaceholder.Visible = false;
            // 
            // sepNativeEditors
            // 
            this.sepNativeEditors.Name = "sepNativeEditors";
            this.sepNativeEditors.Size = new System.Drawing.Size(200, 6);
            // 
            // mnuSystemPlaceHolder
            // 
            this.mnuSystemPlaceHolder.Name = "mnuSystemPlaceHolder";
            this.mnuSystemPlaceHolder.Size = new System.Drawing.Size(203, 22);
            this.mnuSystemPlaceHolder.Text = "System Edit Place Holder";
            this.mnuSystemPlaceHolder.Visible = false;
            // 
            // sepSystemEditors
            // 
            this.sepSystemEditors.Name = "sepSystemEditors";
            this.sepSystemEditors.Size = new System.Drawing.Size(200, 6);
            // 
            // mnuExcludeFile
            // 
            this.mnuExcludeFile.Name = "mnuExcludeFile";
            this.mnuExcludeFile.Size = new System.Drawing.Size(203, 22);
            this.mnuExcludeFile.Text = "Exclude From Project";
            this.mnuExcludeFile.Click += new System.EventHandler(this.mnuExcludeFile_Click);
            // 
            // mnuDeleteFile
            // 
            this.mnuDeleteFile.Name = "mnuDeleteFile";
            this.mnuDeleteFile.Size = new System.Drawing.Size(203, 22);
            this.mnuDeleteFile.Text = "Delete File";
            this.mnuDeleteFile.Click += new System.EventHandler(this.mnuDeleteFile_Click);
            // 
            // mnuSaveFileCopy
            // 
            this.mnuSaveFileCopy.Name = "mnuSaveFileCopy";
            this.mnuSaveFileCopy.Size = new System.Drawing.Size(203, 22);
            this.mnuSaveFileCopy.Text = "Save As...";
            this.mnuSaveFileCopy.Click += new System.EventHandler(this.mnuSaveFileCopy_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "folder-open_16.png");
            this.imageList1.Images.SetKeyName(1, "GenericFile.png");
            this.imageList1.Images.SetKeyName(2, "CodeFile.png");
            this.imageList1.Images.SetKeyName(3, "BinaryFile.png");
            this.imageList1.Images.SetKeyName(4, "PatchFile.png");
            this.imageList1.Images.SetKeyName(5, "TileDocument.png");
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitter1.Location = new System.Drawing.Point(0, 78);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(174, 3);
            this.splitter1.TabIndex = 5;
            this.splitter1.TabStop = false;
            // 
            // btnToggleExpand
            // 
            this.btnToggleExpand.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnToggleExpand.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.btnToggleExpand.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnToggleExpand.Image = ((System.Drawing.Image)(resources.GetObject("btnToggleExpand.Image")));
            this.btnToggleExpand.Location = new System.Drawing.Point(174, 0);
            this.btnToggleExpand.Name = "btnToggleExpand";
            this.btnToggleExpand.Size = new System.Drawing.Size(7, 223);
            this.btnToggleExpand.TabIndex = 0;
            this.btnToggleExpand.UseVisualStyleBackColor = true;
            this.btnToggleExpand.Click += new System.EventHandler(this.btnToggleExpand_Click);
            this.btnToggleExpand.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnToggleExpand_MouseUp);
            // 
            // ProjectBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.FileTree);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.PropGrid);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.btnToggleExpand);
            this.Name = "ProjectBrowser";
            this.Size = new System.Drawing.Size(181, 223);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// None has no view of its own; ReconstructFileTree shows it alphabetically.
        /// </summary>
        internal enum FileSortMode
        {
            None,
            BuildOrder,
            FileType,
            Alphabetical,
        }

        /// <summary>
        /// Values double as imageList1 indexes, so their order must match the image keys set in
        /// InitializeComponent.
        /// </summary>
        private enum ProjectTreeImageIndex
        {
            Folder,
            GenericFile,
            Asm,
            Bin,
            Patch,
            Gfx,
        }
    }
}
