using System;
using System.Windows.Forms;
using Romulus.Plugin;

namespace SolteLio
{
    /// <summary>
    /// Keeps one button per open document on a tool strip.
    /// </summary>
    class DocumentStripManager
    {
        ToolStrip strip;

        public DocumentStripManager(ToolStrip strip)
        {
            this.strip = strip;
        }

        /// <summary>Raised when the user clicks a document's button; the value is the document's form.</summary>
        public event EventHandler<EventArgs<Form>> FormNeedsFocusin;

        public void AddItem(Form form, RomDocument document)
        {
            throw new NotImplementedException("placeholder, issue D");
        }

        public void RemoveItem(Form form)
        {
            throw new NotImplementedException("placeholder, issue D");
        }

        public void ShowFocus(Form form)
        {
            throw new NotImplementedException("placeholder, issue D");
        }
    }
}
