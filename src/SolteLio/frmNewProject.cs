/*
 * Runs a fixed-size modal dialog that collects a project name and PRG and CHR bank counts, and
 * shows the resulting ROM size as the counts change. Both spinners call ShowSize on every change,
 * and ShowSize reads TotalRomSize, which is worked out from the current spinner values. Callers
 * read ProjectName, PrgCount and ChrCount after the dialog closes with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolteLio
{
    /// <summary>
    /// Asks for the name and bank counts of a new project.
    /// </summary>
    class frmNewProject : Form
    {
        /// <summary>
        /// The 16-byte header comes before the PRG data (16 KB banks), which comes before the CHR
        /// data (8 KB banks).
        /// </summary>
        const int HeaderSize = 16;
        const int PrgBankSize = 0x4000;
        const int ChrBankSize = 0x2000;

        TextBox nameBox = new TextBox();
        NumericUpDown prgBox = new NumericUpDown();
        NumericUpDown chrBox = new NumericUpDown();
        Label sizeLabel = new Label();

        public frmNewProject()
        {
            Text = "New Project";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(280, 150);

            nameBox.Text = "NewProject";
            // The header holds each count in one byte; a ROM has at least one PRG bank.
            prgBox.Minimum = 1;
            // The CHR box keeps NumericUpDown's default Minimum of 0, so a project may have no CHR
            // banks.
            prgBox.Maximum = chrBox.Maximum = 255;
            prgBox.Value = 2;
            chrBox.Value = 1;
            prgBox.ValueChanged += (sender, e) => ShowSize();
            chrBox.ValueChanged += (sender, e) => ShowSize();
            // The defaults are set before the handlers are attached, so this call fills the label
            // at the start: 16 + 2 × 16384 + 1 × 8192 = 40976 bytes.
            ShowSize();

            AddRow("Project name:", nameBox, 12);
            AddRow("PRG banks (16 KB):", prgBox, 40);
            AddRow("CHR banks (8 KB):", chrBox, 68);
            sizeLabel.SetBounds(12, 96, 256, 16);
            Controls.Add(sizeLabel);

            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(112, 118, 75, 23) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(193, 118, 75, 23) };
            // OK is enabled or disabled only when the text is edited; the default name is
            // non-empty, so OK starts enabled.
            nameBox.TextChanged += (sender, e) => ok.Enabled = ProjectName.Length > 0;
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        void AddRow(string caption, Control input, int top)
        {
            // The caption sits 3 pixels lower than its input so its text lines up with the input's
            // text.
            Controls.Add(new Label { Text = caption, Bounds = new Rectangle(12, top + 3, 110, 16) });
            input.SetBounds(128, top, 140, 20);
            Controls.Add(input);
        }

        void ShowSize()
        {
            sizeLabel.Text = "ROM size: " + TotalRomSize + " bytes";
        }

        public string ProjectName
        {
            get { return nameBox.Text.Trim(); }
        }

        /// <summary>The ROM size including the 16-byte iNES header.</summary>
        public long TotalRomSize
        {
            // The largest result, with 255 banks of each, is 16 + 4177920 + 2088960 = 6266896
            // bytes.
            get { return HeaderSize + (long)PrgCount * PrgBankSize + (long)ChrCount * ChrBankSize; }
        }

        public int PrgCount
        {
            get { return (int)prgBox.Value; }
        }

        public int ChrCount
        {
            get { return (int)chrBox.Value; }
        }
    }
}
