using System;

namespace SolteLio
{
    /// <summary>
    /// Keeps the list of open documents and which one is active.
    /// </summary>
    class ApplicationHost
    {
        public event EventHandler ActiveEditorChanged;
        public event EventHandler ActiveDocumentChanged;

        public DocumentHost TryGetOpenFile(string path)
        {
            throw new NotImplementedException("placeholder, issue D");
        }

        public void AddDocument(DocumentHost document, bool activate)
        {
            throw new NotImplementedException("placeholder, issue D");
        }

        public void RemoveDocument(DocumentHost document)
        {
            throw new NotImplementedException("placeholder, issue D");
        }

        public void SetActiveDocument(DocumentHost document)
        {
            throw new NotImplementedException("placeholder, issue D");
        }
    }
}
