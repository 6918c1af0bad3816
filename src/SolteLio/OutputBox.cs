/*
 * Shows build output in a read-only, non-wrapping, monospaced text box under a header that holds
 * an "Output" title and a close button. AddText appends lines to a capped list and rebuilds the
 * box from that list, then scrolls to the end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SolteLio
{
    /// <summary>
    /// The build output pane: a log of text lines with a close button.
    /// </summary>
    class OutputBox : UserControl
    {
        /// <summary>
        /// This list is the source of truth; the text box is rebuilt from it on every AddText.
        /// </summary>
        List<string> lines = new List<string>();
        TextBox log = new TextBox();

        public OutputBox()
        {
            log.Multiline = true;
            log.ReadOnly = true;
            log.WordWrap = false;
            log.ScrollBars = ScrollBars.Both;
            log.BackColor = SystemColors.Window;
            log.Font = new Font(FontFamily.GenericMonospace, 9f);
            log.Dock = DockStyle.Fill;

            var closeButton = new Button();
            closeButton.Text = "X";
            closeButton.FlatStyle = FlatStyle.Flat;
            closeButton.FlatAppearance.BorderSize = 0;
            closeButton.Dock = DockStyle.Right;
            closeButton.Width = 20;
            closeButton.Click += (sender, e) => CloseButtonClicked.Raise(this);

            var titleBar = new Label();
            titleBar.Text = "Output";
            titleBar.TextAlign = ContentAlignment.MiddleLeft;
            titleBar.Dock = DockStyle.Fill;

            var header = new Panel();
            header.Height = 20;
            header.Dock = DockStyle.Top;
            header.Controls.Add(titleBar);
            header.Controls.Add(closeButton);

            // Windows Forms docks controls in reverse order of adding, so the header, added last,
            // takes the top strip first and the log fills the rest. The same rule lets the close
            // button take the header's right edge before the title fills it.
            Controls.Add(log);
            Controls.Add(header);
        }

        /// <summary>Only the last MaxLineCount lines are kept.</summary>
        public int MaxLineCount { get; set; } = 100;

        public event EventHandler CloseButtonClicked;

        /// <summary>
        /// Appends the text on a new line; a text holding line breaks adds several lines.
        /// </summary>
        public void AddText(string text)
        {
            // CR LF is first turned into LF so both kinds of break split the same way: "a\r\nb"
            // gives two lines, and a text ending in a break adds an empty last line.
            lines.AddRange(text.Replace("\r\n", "\n").Split('\n'));
            if (lines.Count > MaxLineCount)
            {
                // Drops the oldest lines: with 100 allowed and 103 held, the first 3 go.
                lines.RemoveRange(0, lines.Count - MaxLineCount);
            }
            log.Lines = lines.ToArray();
            // Moving the caret to the end and scrolling to it keeps the newest line in view.
            log.SelectionStart = log.TextLength;
            log.ScrollToCaret();
        }

        public void SetFocus()
        {
            log.Focus();
        }
    }
}
