namespace SolteLio.PluginDialog
{
    partial class PluginForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PluginForm));
            this.PluginInfoBox = new System.Windows.Forms.RichTextBox();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnPluginList = new System.Windows.Forms.ToolStripButton();
            this.btnGetPlugin = new System.Windows.Forms.ToolStripButton();
            this.btnInstallPlugin = new System.Windows.Forms.ToolStripButton();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.PluginOpener = new System.Windows.Forms.OpenFileDialog();
            this.PluginListPanel = new System.Windows.Forms.Panel();
            this.PluginBrowserPanel = new System.Windows.Forms.Panel();
            this.Browser = new System.Windows.Forms.WebBrowser();
            this.DownloadPluginWorkker = new System.ComponentModel.BackgroundWorker();
            this.WebInstallPanel = new System.Windows.Forms.Panel();
            this.btnWebInstallOK = new System.Windows.Forms.Button();
            this.btnWebInstallCancel = new System.Windows.Forms.Button();
            this.WebInstallProgressBar = new System.Windows.Forms.ProgressBar();
            this.lstWebPluginStatus = new System.Windows.Forms.ListBox();
            this.picWorking = new System.Windows.Forms.PictureBox();
            this.lblWebPluginName = new System.Windows.Forms.Label();
            this.PluginList = new SolteLio.PluginListBox();
            this.toolStrip1.SuspendLayout();
            this.PluginListPanel.SuspendLayout();
            this.PluginBrowserPanel.SuspendLayout();
            this.WebInstallPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picWorking)).BeginInit();
            this.SuspendLayout();
            // 
            // PluginInfoBox
            // 
            this.PluginInfoBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PluginInfoBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.PluginInfoBox.Location = new System.Drawing.Point(263, 4);
            this.PluginInfoBox.Name = "PluginInfoBox";
            this.PluginInfoBox.Size = new System.Drawing.Size(290, 243);
            this.PluginInfoBox.TabIndex = 1;
            this.PluginInfoBox.Text = "";
            // 
            // toolStrip1
            // 
            this.toolStrip1.Font = new System.Drawing.Font("Trebuchet MS", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnPluginList,
            this.btnGetPlugin,
            this.btnInstallPlugin});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(583, 25);
            this.toolStrip1.TabIndex = 2;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // btnPluginList
            // 
            this.btnPluginList.Checked = true;
            this.btnPluginList.CheckState = System.Windows.Forms.CheckState.Checked;
            this.btnPluginList.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnPluginList.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnPluginList.Name = "btnPluginList";
            this.btnPluginList.Size = new System.Drawing.Size(106, 22);
            this.btnPluginList.Text = "Installed Plugins";
            this.btnPluginList.Click += new System.EventHandler(this.btnPluginList_Click);
            // 
            // btnGetPlugin
            // 
            this.btnGetPlugin.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnGetPlugin.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnGetPlugin.Name = "btnGetPlugin";
            this.btnGetPlugin.Size = new System.Drawing.Size(78, 22);
            this.btnGetPlugin.Text = "Get Plugins";
            this.btnGetPlugin.Click += new System.EventHandler(this.btnGetPlugin_Click);
            // 
            // btnInstallPlugin
            // 
            this.btnInstallPlugin.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnInstallPlugin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnInstallPlugin.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnInstallPlugin.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.btnInstallPlugin.Name = "btnInstallPlugin";
            this.btnInstallPlugin.Size = new System.Drawing.Size(101, 22);
            this.btnInstallPlugin.Text = "Install Plugin...";
            this.btnInstallPlugin.Click += new System.EventHandler(this.btnInstallPlugin_Click);
            // 
            // textBox1
            // 
            this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox1.Enabled = false;
            this.textBox1.Location = new System.Drawing.Point(259, 0);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(298, 251);
            this.textBox1.TabIndex = 3;
            // 
            // PluginOpener
            // 
            this.PluginOpener.Filter = "EXE/DLL|*.exe;*.dll|All files|*.*";
            this.PluginOpener.Title = "Open Plugin";
            // 
            // PluginListPanel
            // 
            this.PluginListPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PluginListPanel.Controls.Add(this.PluginInfoBox);
            this.PluginListPanel.Controls.Add(this.PluginList);
            this.PluginListPanel.Controls.Add(this.textBox1);
            this.PluginListPanel.Location = new System.Drawing.Point(12, 37);
            this.PluginListPanel.Name = "PluginListPanel";
            this.PluginListPanel.Size = new System.Drawing.Size(557, 251);
            this.PluginListPanel.TabIndex = 4;
            // 
            // PluginBrowserPanel
            // 
            this.PluginBrowserPanel.Controls.Add(this.Browser);
            this.PluginBrowserPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PluginBrowserPanel.Location = new System.Drawing.Point(0, 25);
            this.PluginBrowserPanel.Name = "PluginBrowserPanel";
            this.PluginBrowserPanel.Size = new System.Drawing.Size(583, 275);
            this.PluginBrowserPanel.TabIndex = 4;
            this.PluginBrowserPanel.Visible = false;
            // 
            // Browser
            // 
            this.Browser.AllowWebBrowserDrop = false;
            this.Browser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Browser.IsWebBrowserContextMenuEnabled = false;
            this.Browser.Location = new System.Drawing.Point(0, 0);
            this.Browser.MinimumSize = new System.Drawing.Size(20, 20);
            this.Browser.Name = "Browser";
            this.Browser.ScriptErrorsSuppressed = true;
            this.Browser.Size = new System.Drawing.Size(583, 275);
            this.Browser.TabIndex = 0;
            this.Browser.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.Browser_Navigating);
            // 
            // DownloadPluginWorkker
            // 
            this.DownloadPluginWorkker.WorkerSupportsCancellation = true;
            this.DownloadPluginWorkker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.DownloadPluginWorkker_DoWork);
            this.DownloadPluginWorkker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.DownloadPluginWorkker_RunWorkerCompleted);
            // 
            // WebInstallPanel
            // 
            this.WebInstallPanel.BackColor = System.Drawing.Color.White;
            this.WebInstallPanel.Controls.Add(this.btnWebInstallOK);
            this.WebInstallPanel.Controls.Add(this.btnWebInstallCancel);
            this.WebInstallPanel.Controls.Add(this.WebInstallProgressBar);
            this.WebInstallPanel.Controls.Add(this.lstWebPluginStatus);
            this.WebInstallPanel.Controls.Add(this.picWorking);
            this.WebInstallPanel.Controls.Add(this.lblWebPluginName);
            this.WebInstallPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.WebInstallPanel.Font = new System.Drawing.Font("Trebuchet MS", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.WebInstallPanel.ForeColor = System.Drawing.Color.Black;
            this.WebInstallPanel.Location = new System.Drawing.Point(0, 25);
            this.WebInstallPanel.Name = "WebInstallPanel";
            this.WebInstallPanel.Size = new System.Drawing.Size(583, 275);
            this.WebInstallPanel.TabIndex = 5;
            this.WebInstallPanel.Visible = false;
            // 
            // btnWebInstallOK
            // 
            this.btnWebInstallOK.Enabled = false;
            this.btnWebInstallOK.Location = new System.Drawing.Point(496, 240);
            this.btnWebInstallOK.Name = "btnWebInstallOK";
            this.btnWebInstallOK.Size = new System.Drawing.Size(75, 23);
            this.btnWebInstallOK.TabIndex = 5;
            this.btnWebInstallOK.Text = "OK";
            this.btnWebInstallOK.UseVisualStyleBackColor = true;
            this.btnWebInstallOK.Click += new System.EventHandler(this.btnWebInstallOK_Click);
            // 
            // btnWebInstallCancel
            // 
            this.btnWebInstallCancel.Location = new System.Drawing.Point(415, 240);
            this.btnWebInstallCancel.Name = "btnWebInstallCancel";
            this.btnWebInstallCancel.Size = new System.Drawing.Size(75, 23);
            this.btnWebInstallCancel.TabIndex = 4;
            this.btnWebInstallCancel.Text = "Cancel";
            this.btnWebInstallCancel.UseVisualStyleBackColor = true;
            this.btnWebInstallCancel.Click += new System.EventHandler(this.btnWebInstallCancel_Click);
            // 
            // WebInstallProgressBar
            // 
            this.WebInstallProgressBar.Location = new System.Drawing.Point(12, 211);
            this.WebInstallProgressBar.MarqueeAnimationSpeed = 25;
            this.WebInstallProgressBar.Name = "WebInstallProgressBar";
            this.WebInstallProgressBar.Size = new System.Drawing.Size(557, 23);
            this.WebInstallProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.WebInstallProgressBar.TabIndex = 3;
            this.WebInstallProgressBar.Value = 33;
            // 
            // lstWebPluginStatus
            // 
            this.lstWebPluginStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstWebPluginStatus.FormattingEnabled = true;
            this.lstWebPluginStatus.IntegralHeight = false;
            this.lstWebPluginStatus.ItemHeight = 18;
            this.lstWebPluginStatus.Items.AddRange(new object[] {
            "Getting plugin data",
            "Downloading ReMaster.exe",
            "Downloading Windows.dll",
            "Downloading ReMaster.cfg"});
            this.lstWebPluginStatus.Location = new System.Drawing.Point(12, 46);
            this.lstWebPluginStatus.Name = "lstWebPluginStatus";
            this.lstWebPluginStatus.Size = new System.Drawing.Size(557, 159);
            this.lstWebPluginStatus.TabIndex = 2;
            // 
            // picWorking
            // 
            this.picWorking.Image = global::SolteLio.Properties.Resources.ajax_loader;
            this.picWorking.Location = new System.Drawing.Point(22, 11);
            this.picWorking.Name = "picWorking";
            this.picWorking.Size = new System.Drawing.Size(32, 32);
            this.picWorking.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picWorking.TabIndex = 1;
            this.picWorking.TabStop = false;
            // 
            // lblWebPluginName
            // 
            this.lblWebPluginName.AutoSize = true;
            this.lblWebPluginName.Font = new System.Drawing.Font("Trebuchet MS", 20.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWebPluginName.Location = new System.Drawing.Point(56, 8);
            this.lblWebPluginName.Name = "lblWebPluginName";
            this.lblWebPluginName.Size = new System.Drawing.Size(248, 35);
            this.lblWebPluginName.TabIndex = 0;
            this.lblWebPluginName.Text = "Installing ReMaster";
            // 
            // PluginList
            // 
            this.PluginList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.PluginList.FormattingEnabled = true;
            this.PluginList.IntegralHeight = false;
            this.PluginList.ItemHeight = 48;
            this.PluginList.Location = new System.Drawing.Point(0, 0);
            this.PluginList.Name = "PluginList";
            this.PluginList.SelectedItemHeight = 48;
            this.PluginList.Size = new System.Drawing.Size(255, 251);
            this.PluginList.TabIndex = 0;
            this.PluginList.SelectedIndexChanged += new System.EventHandler(this.PluginList_SelectedIndexChanged);
            this.PluginList.RemoveButtonClicked += new System.EventHandler(this.PluginList_RemoveButtonClicked);
            // 
            // PluginForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(583, 300);
            this.Controls.Add(this.WebInstallPanel);
            this.Controls.Add(this.PluginBrowserPanel);
            this.Controls.Add(this.PluginListPanel);
            this.Controls.Add(this.toolStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PluginForm";
            this.Text = "Plugin Manager";
            this.Load += new System.EventHandler(this.PluginForm_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.PluginListPanel.ResumeLayout(false);
            this.PluginListPanel.PerformLayout();
            this.PluginBrowserPanel.ResumeLayout(false);
            this.WebInstallPanel.ResumeLayout(false);
            this.WebInstallPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picWorking)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private PluginListBox PluginList;
        private System.Windows.Forms.RichTextBox PluginInfoBox;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnPluginList;
        private System.Windows.Forms.ToolStripButton btnInstallPlugin;
        private System.Windows.Forms.ToolStripButton btnGetPlugin;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.OpenFileDialog PluginOpener;
        private System.Windows.Forms.Panel PluginListPanel;
        private System.Windows.Forms.Panel PluginBrowserPanel;
        private System.Windows.Forms.WebBrowser Browser;
        private System.ComponentModel.BackgroundWorker DownloadPluginWorkker;
        private System.Windows.Forms.Panel WebInstallPanel;
        private System.Windows.Forms.PictureBox picWorking;
        private System.Windows.Forms.Label lblWebPluginName;
        private System.Windows.Forms.ListBox lstWebPluginStatus;
        private System.Windows.Forms.Button btnWebInstallOK;
        private System.Windows.Forms.Button btnWebInstallCancel;
        private System.Windows.Forms.ProgressBar WebInstallProgressBar;
    }
}
