using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolteLio
{
    /// <summary>
    /// Asks the user for a line of text.
    /// </summary>
    class GetTextForm : Form
    {
        TextBox input = new TextBox { Location = new Point(12, 12), Width = 276, Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top };

        GetTextForm(string title, string defaultText)
        {
            Text = title;
            input.Text = defaultText;
            // The caret goes after the default text, which callers use as a prefix to type on from.
            input.Select(defaultText.Length, 0);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(132, 42) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(213, 42) };
            Controls.AddRange(new Control[] { input, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
            ClientSize = new Size(300, 77);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        public static DialogResult GetText(out string text, string title, IWin32Window owner)
        {
            return GetText(out text, title, string.Empty, owner);
        }

        /// <summary>Shows the dialog with defaultText filled in; text gets what the box holds when it closes.</summary>
        public static DialogResult GetText(out string text, string title, string defaultText, IWin32Window owner)
        {
            using (var form = new GetTextForm(title, defaultText))
            {
                DialogResult result = form.ShowDialog(owner);
                text = form.input.Text;
                return result;
            }
        }
    }
}
