/*
 * A settings dialog in which a property grid fills the form above a docked Close button. Setting
 * ConfigObject hands the object to the grid, which edits its properties directly.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolteLio
{
    /// <summary>
    /// Edits a configuration object in place, in a property grid.
    /// </summary>
    class ConfigForm : Form
    {
        PropertyGrid grid = new PropertyGrid();

        public ConfigForm()
        {
            Text = "Settings";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 360);

            grid.Dock = DockStyle.Fill;
            grid.ToolbarVisible = false;
            var close = new Button { Text = "Close", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(grid);
            Controls.Add(close);
            // Enter and Escape both press Close, so either way the dialog ends with
            // DialogResult.OK.
            AcceptButton = CancelButton = close;
        }

        public object ConfigObject
        {
            set { grid.SelectedObject = value; }
        }
    }
}
