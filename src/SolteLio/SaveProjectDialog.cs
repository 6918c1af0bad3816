/*
 * Collects a project name, a parent folder and whether to create a project folder. The caller
 * reads them back through ProjectName, SelectedPath and CreateProjectDirectory after the dialog
 * closes with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolteLio
{
    /// <summary>
    /// Asks for a project name and the folder to save the project in.
    /// </summary>
    class SaveProjectDialog : Form
    {
        TextBox nameBox = new TextBox();
        TextBox folderBox = new TextBox();
        CheckBox createFolderBox = new CheckBox();
        Button ok = new Button();

        public SaveProjectDialog()
        {
            Text = "Save Project";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(400, 132);

            Controls.Add(new Label { Text = "Project name:", Bounds = new Rectangle(12, 15, 80, 16) });
            nameBox.SetBounds(96, 12, 292, 20);
            Controls.Add(new Label { Text = "Folder:", Bounds = new Rectangle(12, 43, 80, 16) });
            folderBox.SetBounds(96, 40, 210, 20);
            // Starts at the user's documents folder, which Browse then opens at.
            folderBox.Text = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            var browse = new Button { Text = "Browse...", Bounds = new Rectangle(313, 39, 75, 23) };
            browse.Click += Browse_Click;
            createFolderBox.Text = "Create a folder for the project";
            createFolderBox.SetBounds(96, 68, 292, 20);

            ok.Text = "Save";
            ok.DialogResult = DialogResult.OK;
            ok.SetBounds(232, 98, 75, 23);
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(313, 98, 75, 23) };
            // Each edit of either box re-checks whether Save may be pressed.
            nameBox.TextChanged += (sender, e) => UpdateOk();
            folderBox.TextChanged += (sender, e) => UpdateOk();

            Controls.AddRange(new Control[] { nameBox, folderBox, browse, createFolderBox, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        void UpdateOk()
        {
            // Both values are trimmed, so a name of only spaces counts as empty and keeps Save
            // disabled.
            ok.Enabled = ProjectName.Length > 0 && SelectedPath.Length > 0;
        }

        void Browse_Click(object sender, EventArgs e)
        {
            using (var dlg = new FolderBrowserDialog())
            {
                // Opens the folder browser at the folder currently typed in and copies the choice
                // back only on OK, which in turn re-runs UpdateOk through TextChanged.
                dlg.SelectedPath = SelectedPath;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    folderBox.Text = dlg.SelectedPath;
                }
            }
        }

        public string ProjectName
        {
            // Leading and trailing spaces are dropped, so "  Level 1 " gives "Level 1"; the setter
            // stores the text as given.
            get { return nameBox.Text.Trim(); }
            set { nameBox.Text = value; }
        }

        public bool CreateProjectDirectory
        {
            get { return createFolderBox.Checked; }
            set { createFolderBox.Checked = value; }
        }

        /// <summary>The chosen parent folder.</summary>
        public string SelectedPath
        {
            get { return folderBox.Text.Trim(); }
        }
    }
}
