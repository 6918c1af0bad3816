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
        public ToolStripItem PlaceHolder { get; set; }

        public event EventHandler<IndexEventArgs> ListItemClicked;

        public int EntryCount
        {
            get { throw new NotImplementedException("placeholder, issue D"); }
            set { throw new NotImplementedException("placeholder, issue D"); }
        }

        public IList<ToolStripItem> Items
        {
            get { throw new NotImplementedException("placeholder, issue D"); }
        }

        public void SetItemText(int index, string text)
        {
            throw new NotImplementedException("placeholder, issue D");
        }

        public void SetItemTag(int index, object tag)
        {
            throw new NotImplementedException("placeholder, issue D");
        }
    }
}
