namespace SolteLio
{
    partial class RevisionForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RevisionForm));
            this.NewRevisionButton = new System.Windows.Forms.Button();
            this.DeleteRevisionButton = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.RevisionList = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.RevisionEditor = new System.Windows.Forms.PropertyGrid();
            this.RevertButton = new System.Windows.Forms.Button();
            this.SaveRevisionButton = new System.Windows.Forms.Button();
            this.RevisionSaver = new System.Windows.Forms.SaveFileDialog();
            this.ChkBackup = new System.Windows.Forms.CheckBox();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // NewRevisionButton
            // 
            this.NewRevisionButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.NewRevisionButton.Location = new System.Drawing.Point(12, 231);
            this.NewRevisionButton.Name = "NewRevisionButton";
            this.NewRevisionButton.Size = new System.Drawing.Size(136, 23);
            this.NewRevisionButton.TabIndex = 1;
            this.NewRevisionButton.Text = "Create New Revision";
            this.NewRevisionButton.UseVisualStyleBackColor = true;
            this.NewRevisionButton.Click += new System.EventHandler(this.NewRevisionButton_Click);
            // 
            // DeleteRevisionButton
            // 
            this.DeleteRevisionButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.DeleteRevisionButton.Location = new System.Drawing.Point(154, 231);
            this.DeleteRevisionButton.Name = "DeleteRevisionButton";
            this.DeleteRevisionButton.Size = new System.Drawing.Size(73, 23);
            this.DeleteRevisionButton.TabIndex = 2;
            this.DeleteRevisionButton.Text = "Delete";
            this.DeleteRevisionButton.UseVisualStyleBackColor = true;
            this.DeleteRevisionButton.Click += new System.EventHandler(this.DeleteRevisionButton_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.RevisionList);
            this.panel1.Controls.Add(this.splitter1);
            this.panel1.Controls.Add(this.RevisionEditor);
            this.panel1.Location = new System.Drawing.Point(12, 35);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(608, 190);
            this.panel1.TabIndex = 4;
            // 
            // RevisionList
            // 
            this.RevisionList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5});
            this.RevisionList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RevisionList.FullRowSelect = true;
            this.RevisionList.HideSelection = false;
            this.RevisionList.Location = new System.Drawing.Point(0, 0);
            this.RevisionList.MultiSelect = false;
            this.RevisionList.Name = "RevisionList";
            this.RevisionList.Size = new System.Drawing.Size(440, 190);
            this.RevisionList.TabIndex = 1;
            this.RevisionList.UseCompatibleStateImageBehavior = false;
            this.RevisionList.View = System.Windows.Forms.View.Details;
            this.RevisionList.SelectedIndexChanged += new System.EventHandler(this.RevisionList_SelectedIndexChanged);
            this.RevisionList.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.RevisionList_ColumnClick);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Name";
            this.columnHeader1.Width = 98;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Version";
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Category";
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Date";
            this.columnHeader4.Width = 133;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Notes";
            this.columnHeader5.Width = 270;
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Right;
            this.splitter1.Location = new System.Drawing.Point(440, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 190);
            this.splitter1.TabIndex = 5;
            this.splitter1.TabStop = false;
            // 
            // RevisionEditor
            // 
            this.RevisionEditor.Dock = System.Windows.Forms.DockStyle.Right;
            this.RevisionEditor.HelpVisible = false;
            this.RevisionEditor.Location = new System.Drawing.Point(443, 0);
            this.RevisionEditor.Name = "RevisionEditor";
            this.RevisionEditor.PropertySort = System.Windows.Forms.PropertySort.Alphabetical;
            this.RevisionEditor.Size = new System.Drawing.Size(165, 190);
            this.RevisionEditor.TabIndex = 4;
            this.RevisionEditor.ToolbarVisible = false;
            // 
            // RevertButton
            // 
            this.RevertButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.RevertButton.Location = new System.Drawing.Point(249, 231);
            this.RevertButton.Name = "RevertButton";
            this.RevertButton.Size = new System.Drawing.Size(73, 23);
            this.RevertButton.TabIndex = 5;
            this.RevertButton.Text = "Revert";
            this.RevertButton.UseVisualStyleBackColor = true;
            this.RevertButton.Click += new System.EventHandler(this.RevertButton_Click);
            // 
            // SaveRevisionButton
            // 
            this.SaveRevisionButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SaveRevisionButton.Location = new System.Drawing.Point(328, 231);
            this.SaveRevisionButton.Name = "SaveRevisionButton";
            this.SaveRevisionButton.Size = new System.Drawing.Size(73, 23);
            this.SaveRevisionButton.TabIndex = 6;
            this.SaveRevisionButton.Text = "Save Copy";
            this.SaveRevisionButton.UseVisualStyleBackColor = true;
            this.SaveRevisionButton.Click += new System.EventHandler(this.SaveRevisionButton_Click);
            // 
            // RevisionSaver
            // 
            this.RevisionSaver.Filter = "All Files|*.*";
            this.RevisionSaver.Title = "Save Revision";
            // 
            // ChkBackup
            // 
            this.ChkBackup.AutoSize = true;
            this.ChkBackup.Location = new System.Drawing.Point(12, 12);
            this.ChkBackup.Name = "ChkBackup";
            this.ChkBackup.Size = new System.Drawing.Size(98, 17);
            this.ChkBackup.TabIndex = 6;
            this.ChkBackup.Text = "Show Backpus";
            this.ChkBackup.UseVisualStyleBackColor = true;
            this.ChkBackup.CheckedChanged += new System.EventHandler(this.ChkBackup_CheckedChanged);
            // 
            // RevisionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(632, 266);
            this.Controls.Add(this.ChkBackup);
            this.Controls.Add(this.SaveRevisionButton);
            this.Controls.Add(this.RevertButton);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.DeleteRevisionButton);
            this.Controls.Add(this.NewRevisionButton);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(425, 300);
            this.Name = "RevisionForm";
            this.Text = "Revisions";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button NewRevisionButton;
        private System.Windows.Forms.Button DeleteRevisionButton;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ListView RevisionList;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.PropertyGrid RevisionEditor;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.Button RevertButton;
        private System.Windows.Forms.Button SaveRevisionButton;
        private System.Windows.Forms.SaveFileDialog RevisionSaver;
        private System.Windows.Forms.CheckBox ChkBackup;
    }
}
