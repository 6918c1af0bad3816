using System;
using System.IO;

namespace Romulus
{
    /// <summary>A file or directory path. default(FilePath) is the empty path.</summary>
    public struct FilePath
    {
        public static readonly FilePath Empty;

        readonly string path;

        FilePath(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// A null path and an empty string both count as empty.
        /// </summary>
        public bool IsEmpty { get { return string.IsNullOrEmpty(path); } }

        public bool FilePathHasInvalidChars
        {
            get
            {
                // An empty path counts as having no invalid chars.
                if (IsEmpty) return false;
                // The last part is also checked against the stricter file-name set.
                return path.IndexOfAny(Path.GetInvalidPathChars()) >= 0
                    || Path.GetFileName(path).IndexOfAny(Path.GetInvalidFileNameChars()) >= 0;
            }
        }

        public FilePath Combine(string relative)
        {
            // An empty path combines to the relative part unchanged.
            return new FilePath(Path.Combine(path ?? string.Empty, relative));
        }

        public FilePath GetFilenameWithoutExtension()
        {
            return new FilePath(Path.GetFileNameWithoutExtension(path));
        }

        /// <summary>Gets the path of the specified file relative to this directory, or null if there is none.</summary>
        public string GetRelativePathTo(string path)
        {
            if (IsEmpty || string.IsNullOrEmpty(path)) return null;
            string[] baseParts = Split(Path.GetFullPath(this.path));
            string[] targetParts = Split(Path.GetFullPath(path));

            int common = 0;
            // Part 0 is the root, and parts match ignoring case. Example: base C:\a\b, target
            // C:\a\c\d.txt gives common 2 and the result ..\c\d.txt.
            while (common < baseParts.Length && common < targetParts.Length
                && string.Equals(baseParts[common], targetParts[common], StringComparison.OrdinalIgnoreCase))
            {
                common++;
            }
            // Paths on different roots (drives) have no relative path.
            if (common == 0) return null;

            var parts = new System.Collections.Generic.List<string>();
            for (int i = common; i < baseParts.Length; i++) parts.Add("..");
            for (int i = common; i < targetParts.Length; i++) parts.Add(targetParts[i]);
            return string.Join(Path.DirectorySeparatorChar.ToString(), parts.ToArray());
        }

        static string[] Split(string fullPath)
        {
            string root = Path.GetPathRoot(fullPath);
            string rest = fullPath.Substring(root.Length);
            // The root stays whole as the first part, so a drive compares as one element.
            var parts = new System.Collections.Generic.List<string> { root };
            parts.AddRange(rest.Split(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries));
            return parts.ToArray();
        }

        public override string ToString()
        {
            return path ?? string.Empty;
        }

        /// <summary>
        /// Converting default(FilePath) gives null, while ToString gives an empty string.
        /// </summary>
        public static implicit operator string(FilePath path)
        {
            return path.path;
        }

        public static implicit operator FilePath(string path)
        {
            return new FilePath(path);
        }
    }
}
