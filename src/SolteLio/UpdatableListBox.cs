using System;
using System.Windows.Forms;

namespace SolteLio
{
    /// <summary>
    /// A list box that can redraw one item after the item has changed.
    /// </summary>
    class UpdatableListBox : ListBox
    {
        public void UpdateItem(int index)
        {
            throw new NotImplementedException("placeholder, issue F");
        }
    }
}
