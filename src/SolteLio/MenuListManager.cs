using System;
using System.Windows.Forms;

namespace SolteLio
{
    /// <summary>
    /// Manages the run of context-menu items between a hidden placeholder and a separator.
    /// </summary>
    class MenuListManager
    {
        ToolStripMenuItem placeholder;
        ToolStripSeparator separator;

        public MenuListManager(ToolStripMenuItem placeholder, ToolStripSeparator separator)
        {
            this.placeholder = placeholder;
            this.separator = separator;
        }

        public event EventHandler<MenuListEventArgs> ItemClicked;

        public void ClearList()
        {
            throw new NotImplementedException("placeholder, issue E");
        }

        public void AddItem(string text)
        {
            throw new NotImplementedException("placeholder, issue E");
        }

        public void AddItem(string text, object tag)
        {
            throw new NotImplementedException("placeholder, issue E");
        }
    }

    public class MenuListEventArgs : EventArgs
    {
        public MenuListEventArgs(int listIndex, ToolStripItem item)
        {
            ListIndex = listIndex;
            Item = item;
        }

        /// <summary>The index of the item in the order the items were added.</summary>
        public int ListIndex { get; private set; }
        /// <summary>The clicked item; its Tag is the tag passed to AddItem.</summary>
        public ToolStripItem Item { get; private set; }
    }
}
