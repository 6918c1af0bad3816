using System;
using System.Windows.Forms;

namespace SolteLio
{
    /// <summary>
    /// Asks the user for a line of text.
    /// </summary>
    class GetTextForm : Form
    {
        public static DialogResult GetText(out string text, string title, IWin32Window owner)
        {
            throw new NotImplementedException("placeholder, issue F");
        }

        public static DialogResult GetText(out string text, string title, string defaultText, IWin32Window owner)
        {
            throw new NotImplementedException("placeholder, issue F");
        }
    }
}
