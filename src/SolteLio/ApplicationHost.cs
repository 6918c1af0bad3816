using System;
using System.Collections.Generic;
using System.IO;

namespace SolteLio
{
    /// <summary>
    /// Keeps the list of open documents and which one is active.
    /// </summary>
    class ApplicationHost
    {
        List<DocumentHost> documents = new List<DocumentHost>();
        DocumentHost activeDocument;

        /// <summary>Raised when the active document changes, or when the active document's active editor changes.</summary>
        public event EventHandler ActiveEditorChanged;
        public event EventHandler ActiveDocumentChanged;

        /// <summary>
        /// Returns the open document whose project file or ROM file is the given path, or null when none is.
        /// </summary>
        public DocumentHost TryGetOpenFile(string path)
        {
            foreach (var document in documents)
            {
                if (IsSamePath(document.Project.ProjectFilePath, path) || IsSamePath(document.Project.NesFilePath, path))
                {
                    return document;
                }
            }
            return null;
        }

        /// <summary>
        /// Paths are compared in full and without regard to case, as Windows file names are.
        /// </summary>
        static bool IsSamePath(string documentPath, string path)
        {
            return !string.IsNullOrEmpty(documentPath)
                && string.Equals(Path.GetFullPath(documentPath), Path.GetFullPath(path), StringComparison.OrdinalIgnoreCase);
        }

        public void AddDocument(DocumentHost document, bool activate)
        {
            documents.Add(document);
            document.ActiveEditorChanged += Document_ActiveEditorChanged;
            if (activate)
            {
                SetActiveDocument(document);
            }
        }

        public void RemoveDocument(DocumentHost document)
        {
            document.ActiveEditorChanged -= Document_ActiveEditorChanged;
            documents.Remove(document);
            if (document == activeDocument)
            {
                SetActiveDocument(null);
            }
        }

        public void SetActiveDocument(DocumentHost document)
        {
            if (document == activeDocument)
            {
                return;
            }
            activeDocument = document;
            ActiveDocumentChanged.Raise(this);
            // The new document brings its own active editor.
            ActiveEditorChanged.Raise(this);
        }

        void Document_ActiveEditorChanged(object sender, EventArgs e)
        {
            // Only the active document's editor is the application's active editor.
            if (sender == activeDocument)
            {
                ActiveEditorChanged.Raise(this);
            }
        }
    }
}
