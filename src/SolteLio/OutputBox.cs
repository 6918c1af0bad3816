using System;
using System.Windows.Forms;

namespace SolteLio
{
    /// <summary>
    /// The build output pane: a log of text lines with a close button.
    /// </summary>
    class OutputBox : UserControl
    {
        /// <summary>Only the last MaxLineCount lines are kept.</summary>
        public int MaxLineCount { get; set; }

        public event EventHandler CloseButtonClicked;

        public void AddText(string text)
        {
            throw new NotImplementedException("placeholder, issue D");
        }

        public void SetFocus()
        {
            throw new NotImplementedException("placeholder, issue D");
        }
    }
}
