using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SolteLio
{
    /// <summary>
    /// A run of menu items placed next to a placeholder item, such as the editor list of the Editors menu.
    /// </summary>
    class MenuList
    {
        List<ToolStripItem> items = new List<ToolStripItem>();

        /// <summary>The list items follow this item in its owner's items.</summary>
        public ToolStripItem PlaceHolder { get; set; }

        public event EventHandler<IndexEventArgs> ListItemClicked;

        /// <summary>
        /// Setting the count adds blank items after the placeholder or removes items from the end of the list.
        /// </summary>
        public int EntryCount
        {
            get { return items.Count; }
            set
            {
                while (items.Count > value)
                {
                    // Disposing an item also removes it from its owner.
                    items[items.Count - 1].Dispose();
                    items.RemoveAt(items.Count - 1);
                }
                var menuItems = PlaceHolder.Owner.Items;
                while (items.Count < value)
                {
                    var item = new ToolStripMenuItem();
                    item.Click += Item_Click;
                    menuItems.Insert(menuItems.IndexOf(PlaceHolder) + 1 + items.Count, item);
                    items.Add(item);
                }
            }
        }

        public IList<ToolStripItem> Items
        {
            get { return items.AsReadOnly(); }
        }

        public void SetItemText(int index, string text)
        {
            items[index].Text = text;
        }

        public void SetItemTag(int index, object tag)
        {
            items[index].Tag = tag;
        }

        void Item_Click(object sender, EventArgs e)
        {
            ListItemClicked.Raise(this, new IndexEventArgs(items.IndexOf((ToolStripItem)sender)));
        }
    }
}
