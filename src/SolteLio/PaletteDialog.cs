/*
 * Shows a fixed dialog of 64 NES colour buttons and returns the one clicked. GetColor creates the
 * dialog, runs it as modal, reads the index that a swatch click stored, and disposes the dialog.
 * TextColorOn is also used elsewhere to pick readable text on a colour.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Romulus.Nes;

namespace SolteLio
{
    /// <summary>
    /// Lets the user pick one of the NES colours: 64 swatches, 16 a row, each labelled with its value.
    /// </summary>
    class PaletteDialog : Form
    {
        const int SwatchSize = 28;
        int chosen = -1;

        PaletteDialog()
        {
            Text = "NES Colors";
            Color[] colors = NesPalette.NesColors;
            for (int i = 0; i < 64; i++)
            {
                // Sixteen swatches a row with a 4-pixel margin: i = 17 gives column 1, row 1, at
                // (32, 32).
                var swatch = new Button
                {
                    Bounds = new Rectangle(4 + i % 16 * SwatchSize, 4 + i / 16 * SwatchSize, SwatchSize, SwatchSize),
                    BackColor = colors[i],
                    ForeColor = TextColorOn(colors[i]),
                    FlatStyle = FlatStyle.Flat,
                    Text = i.ToString("X2"),
                    Font = new Font(FontFamily.GenericSansSerif, 6.75f),
                    Tag = i,
                };
                swatch.Click += (s, e) =>
                {
                    chosen = (int)((Control)s).Tag;
                    // Setting DialogResult closes the modal dialog, so one click both picks and
                    // closes.
                    DialogResult = DialogResult.OK;
                };
                Controls.Add(swatch);
            }
            // x = 448 - 71 = 377; with a default button width of 75 it ends at 452, 4 pixels
            // inside the 456-pixel client width.
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(16 * SwatchSize - 71, 4 * SwatchSize + 10) };
            Controls.Add(cancel);
            CancelButton = cancel;
            ClientSize = new Size(16 * SwatchSize + 8, 4 * SwatchSize + 41);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>Black or white, whichever reads better on the colour.</summary>
        internal static Color TextColorOn(Color back)
        {
            // The weights 299, 587 and 114 add up to 1000, so the sum runs from 0 to 255000 and
            // 128000 is about halfway. Yellow (255, 255, 0) gives 225930 and gets black text.
            return back.R * 299 + back.G * 587 + back.B * 114 > 128000 ? Color.Black : Color.White;
        }

        /// <summary>Shows the colours; on OK, color is the one clicked.</summary>
        public static DialogResult GetColor(out Color color, IWin32Window owner)
        {
            using (var dialog = new PaletteDialog())
            {
                DialogResult result = dialog.ShowDialog(owner);
                // chosen is set only by a swatch click, the one path that returns OK; Cancel or
                // closing the window gives Color.Empty.
                color = result == DialogResult.OK ? NesPalette.NesColors[dialog.chosen] : Color.Empty;
                return result;
            }
        }
    }
}
