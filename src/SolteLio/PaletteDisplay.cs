using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolteLio
{
    /// <summary>
    /// Shows ROM bytes as a grid of NES colours.
    /// </summary>
    class PaletteDisplay : Control
    {
        public int ViewOffset
        {
            get { throw new NotImplementedException("placeholder, issue F"); }
            set { throw new NotImplementedException("placeholder, issue F"); }
        }

        public int SelectedOffset
        {
            get { throw new NotImplementedException("placeholder, issue F"); }
            set { throw new NotImplementedException("placeholder, issue F"); }
        }

        /// <summary>Raised on a right-click; the value is the offset under the mouse.</summary>
        public event EventType<int> OffsetRightClicked;

        public void SelectOffset(int offset, bool ensureVisible)
        {
            throw new NotImplementedException("placeholder, issue F");
        }

        public void InvalidateOffset(int offset)
        {
            throw new NotImplementedException("placeholder, issue F");
        }

        public void SetScrollRange()
        {
            throw new NotImplementedException("placeholder, issue F");
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            throw new NotImplementedException("placeholder, issue F");
        }
    }
}
