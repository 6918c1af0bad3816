using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SolteLio
{
    /// <summary>
    /// Manages the run of context-menu items between a hidden placeholder and a separator. The
    /// separator shows only while the run has items.
    /// </summary>
    class MenuListManager
    {
        ToolStripMenuItem placeholder;
        ToolStripSeparator separator;
        List<ToolStripMenuItem> items = new List<ToolStripMenuItem>();

        public MenuListManager(ToolStripMenuItem placeholder, ToolStripSeparator separator)
        {
            this.placeholder = placeholder;
            this.separator = separator;
        }

        public event EventHandler<MenuListEventArgs> ItemClicked;

        public void ClearList()
        {
            foreach (var item in items)
            {
                item.Owner.Items.Remove(item);
                item.Dispose();
            }
            items.Clear();
            separator.Visible = false;
        }

        public void AddItem(string text)
        {
            AddItem(text, null);
        }

        public void AddItem(string text, object tag)
        {
            var item = new ToolStripMenuItem(text) { Tag = tag };
            int listIndex = items.Count;
            item.Click += (sender, e) => Extension_EventHandler.Raise(ItemClicked, this, new MenuListEventArgs(listIndex, item));

            ToolStripItemCollection menu = placeholder.Owner.Items;
            menu.Insert(menu.IndexOf(placeholder) + 1 + listIndex, item);
            items.Add(item);
            separator.Visible = true;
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
