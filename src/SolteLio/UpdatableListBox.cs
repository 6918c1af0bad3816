using System;
using System.Windows.Forms;

namespace SolteLio
{
    /// <summary>
    /// A list box that can redraw one item after the item has changed.
    /// </summary>
    class UpdatableListBox : ListBox
    {
        /// <summary>Shows the item's current text again.</summary>
        public void UpdateItem(int index)
        {
            RefreshItem(index);
        }
    }
}
