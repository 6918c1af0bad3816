/*
 * Builds a directory tree in a Windows Forms tree view whose children are loaded only on demand.
 * Each DirectoryNode adds itself to its parent node or to the view when constructed. If the
 * directory has subdirectories, or files when the view shows files, the node also gets a
 * placeholder child so it shows as expandable. Loaded stays false while that placeholder is the
 * first child, and LoadDirectory and LoadFiles add the real child nodes. FileNode takes its icon
 * index from the tree view, looked up by the file's full path.
 */
using System.IO;
using System.Windows.Forms;

namespace BRADETEC.FileSystem
{
    public class DirectoryNode : TreeNode
    {
        private DirectoryInfo _directoryInfo;

        public DirectoryNode(DirectoryNode parent, DirectoryInfo directoryInfo) : base(directoryInfo.Name)
        {
            _directoryInfo = directoryInfo;
            ImageIndex = FileSystemTreeView.Folder;
            SelectedImageIndex = ImageIndex;

            // The node joins the parent before Virtualize runs, so the TreeView property can
            // resolve through the parent chain.
            parent.Nodes.Add(this);
            Virtualize();
        }

        public DirectoryNode(FileSystemTreeView treeView, DirectoryInfo directoryInfo) : base(directoryInfo.Name)
        {
            _directoryInfo = directoryInfo; ImageIndex = FileSystemTreeView.Folder;
            SelectedImageIndex = ImageIndex; treeView.Nodes.Add(this);
            Virtualize();
        }

        /// <summary>
        /// Adds a placeholder child when the directory has any entries that would be listed; the
        /// bare catch means any failure, such as a directory that can't be read, leaves the node
        /// with no placeholder.
        /// </summary>
        private void Virtualize()
        {
            int filesCount = 0;

            try
            {
                if (TreeView.ShowFiles)
                    filesCount = _directoryInfo.GetFiles().Length;

                // With ShowFiles off, filesCount stays 0, so a folder holding only files gets no
                // placeholder.
                if ((filesCount + _directoryInfo.GetDirectories().Length) > 0)
                    new FakeChildNode(this);
            }
            catch
            {
            }
        }

        public void LoadDirectory()
        {
            foreach (DirectoryInfo directoryInfo in _directoryInfo.GetDirectories())
                new DirectoryNode(this, directoryInfo);
        }

        public void LoadFiles()
        {
            foreach(FileInfo fileInfo in _directoryInfo.GetFiles())
                new FileNode(this, fileInfo);
        }

        public bool Loaded
        {
            get
            {
                // An empty node also counts as loaded, as does a node whose placeholder is not its
                // first child.
                if ((Nodes.Count != 0) && (Nodes[0] is FakeChildNode))
                    return false;
                else
                    return true;
            }
        } // loaded

        public FileSystemTreeView TreeView
        {
            // Casts the base property; it is null while the node is not part of any tree.
            get { return (FileSystemTreeView)base.TreeView; }
        } // treeView
    } // DirectoryNode
} // BRADETEC.FileSystem

namespace BRADETEC.FileSystem
{
    public class FileNode : TreeNode
    {
        private FileInfo _fileInfo;
        private DirectoryNode _directoryNode;

        public FileNode(DirectoryNode directoryNode, FileInfo fileInfo) : base(fileInfo.Name)
        {
            _directoryNode = directoryNode;
            _fileInfo = fileInfo;

            ImageIndex = _directoryNode.TreeView.GetIconImageIndex(_fileInfo.FullName);
            SelectedImageIndex = ImageIndex;

            _directoryNode.Nodes.Add(this);
        }
    } // FileNode
} // BRADETEC.FileSystem

namespace BRADETEC.FileSystem
{
    public class FakeChildNode : TreeNode
    {
        /// <summary>
        /// Has no text; it only serves as the marker that DirectoryNode.Loaded looks for.
        /// </summary>
        public FakeChildNode(TreeNode parent)
        {
            parent.Nodes.Add(this);
        }
    } // FakeChildNode
} // BRADETEC.FileSystem
