// Stand-in for the BRADETEC file system tree's FileSystemTreeView, which can't be had here; only the members the
// vendored FileSystem.cs uses (SuiteNES itself does not use it).
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace BRADETEC.FileSystem
{
    public class FileSystemTreeView : TreeView
    {
        /// <summary>Image index of folders; the owner puts the folder image first in ImageList.</summary>
        public static readonly int Folder = 0;

        public bool ShowFiles { get; set; }

        /// <summary>
        /// Index in ImageList of the icon the system associates with the file, added once per extension.
        /// </summary>
        public int GetIconImageIndex(string path)
        {
            if (ImageList == null)
                ImageList = new ImageList();
            string key = Path.GetExtension(path).ToLowerInvariant();
            if (!ImageList.Images.ContainsKey(key))
                ImageList.Images.Add(key, Icon.ExtractAssociatedIcon(path));
            return ImageList.Images.IndexOfKey(key);
        }
    }
}
