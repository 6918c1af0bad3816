/*
 * Event argument types that each carry one or two values, set once in the constructor and readable
 * afterwards through properties with private setters, so a handler can't change what the sender
 * passed.
 */
using System;
using SolteLio.Projects;

namespace SolteLio
{
    public class ExpandEventArgs : EventArgs
    {
        public ExpandEventArgs(bool expanded)
        {
            Expanded = expanded;
        }

        public bool Expanded { get; private set; }
    }

    public class ProjectFileEventArgs : EventArgs
    {
        public ProjectFileEventArgs(ProjectFile file)
        {
            File = file;
        }

        public ProjectFile File { get; private set; }
    }

    public class ImportFileEventArgs : EventArgs
    {
        public ImportFileEventArgs(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }

    public class IncludeFileEventArgs : EventArgs
    {
        /// <param name="fullPath">The path picked in the dialog, not that of the copy.</param>
        public IncludeFileEventArgs(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; private set; }
    }

    /// <summary>
    /// Pairs the editor to open with the project file it should open; both are passed through
    /// unchanged.
    /// </summary>
    public class EditFileEventArgs : EventArgs
    {
        public EditFileEventArgs(EditorInfo editor, ProjectFile file)
        {
            Editor = editor;
            File = file;
        }

        public EditorInfo Editor { get; private set; }
        public ProjectFile File { get; private set; }
    }
}
