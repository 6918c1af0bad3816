/*
 * Lets the user pick a byte count in hex, between one tile and 0x1000000 bytes. A label below it
 * shows how many 16-byte tiles that is.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolteLio
{
    /// <summary>
    /// Asks for the new size of a graphics file, in bytes (hex), showing the tile count it makes.
    /// </summary>
    class frmGfxSize : Form
    {
        /// <summary>
        /// Arrow steps are one tile, 0x10 bytes.
        /// </summary>
        NumericUpDown size = new NumericUpDown { Hexadecimal = true, Minimum = 0x10, Maximum = 0x1000000, Increment = 0x10, Location = new Point(120, 10), Width = 100 };
        Label tiles = new Label { Location = new Point(12, 40), AutoSize = true };

        public frmGfxSize()
        {
            Text = "Resize File";
            var label = new Label { Text = "Size in bytes ($):", Location = new Point(12, 13), AutoSize = true };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(64, 66) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(145, 66) };
            size.ValueChanged += (s, e) => ShowTileCount();
            // Run once here so the label has text before the first change.
            ShowTileCount();
            Controls.AddRange(new Control[] { label, size, tiles, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
            ClientSize = new Size(232, 101);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        void ShowTileCount()
        {
            // Sixteen bytes make a tile, and any remainder is shown too, so 0x28 (40) reads "2
            // tiles and 8 bytes".
            tiles.Text = (ByteCount / 16) + " tiles" + (ByteCount % 16 != 0 ? " and " + ByteCount % 16 + " bytes" : "");
        }

        /// <summary>The size chosen; at least one tile (16 bytes).</summary>
        public int ByteCount
        {
            get { return (int)size.Value; }
            // Values below the minimum are raised to one tile, so 0 becomes 0x10.
            set { size.Value = Math.Max(value, (int)size.Minimum); }
        }
    }
}
