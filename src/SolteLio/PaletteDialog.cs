using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolteLio
{
    /// <summary>
    /// Lets the user pick one of the NES colours.
    /// </summary>
    class PaletteDialog : Form
    {
        public static DialogResult GetColor(out Color color, IWin32Window owner)
        {
            throw new NotImplementedException("placeholder, issue F");
        }
    }
}
