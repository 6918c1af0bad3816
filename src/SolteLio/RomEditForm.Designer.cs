namespace SolteLio
{
	partial class RomEditForm
	{
		private System.ComponentModel.IContainer components;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RomEditForm));
			this.FileViewSplitter = new System.Windows.Forms.Splitter();
			this.OutputSplitter = new System.Windows.Forms.Splitter();
			this.EditorTabs = new Crownwood.Magic.Controls.TabControl();
			this.FileView = new SolteLio.ProjectBrowser();
			this.OutputWindow = new SolteLio.OutputBox();
			this.SuspendLayout();
			// 
			// FileViewSplitter
			// 
			this.FileViewSplitter.Location = new System.Drawing.Point(200, 0);
			this.FileViewSplitter.Name = "FileViewSplitter";
			this.FileViewSplitter.Size = new System.Drawing.Size(3, 236);
			this.FileViewSplitter.TabIndex = 2;
			this.FileViewSplitter.TabStop = false;
			// 
			// OutputSplitter
			// 
			this.OutputSplitter.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.OutputSplitter.Location = new System.Drawing.Point(0, 236);
			this.OutputSplitter.Name = "OutputSplitter";
			this.OutputSplitter.Size = new System.Drawing.Size(644, 3);
			this.OutputSplitter.TabIndex = 4;
			this.OutputSplitter.TabStop = false;
			// 
			// EditorTabs
			// 
			this.EditorTabs.Appearance = Crownwood.Magic.Controls.TabControl.VisualAppearance.MultiDocument;
			this.EditorTabs.Dock = System.Windows.Forms.DockStyle.Fill;
			this.EditorTabs.HideTabsMode = Crownwood.Magic.Controls.TabControl.HideTabsModes.ShowAlways;
			this.EditorTabs.IDEPixelBorder = false;
			this.EditorTabs.Location = new System.Drawing.Point(203, 0);
			this.EditorTabs.Name = "EditorTabs";
			this.EditorTabs.Size = new System.Drawing.Size(441, 236);
			this.EditorTabs.TabIndex = 5;
			this.EditorTabs.SelectionChanged += new System.EventHandler(this.EditorTabs_SelectedIndexChanged);
			this.EditorTabs.ClosePressed += new System.EventHandler(this.EditorTabs_ClosePressed);
			this.EditorTabs.TabMiddleClicked += new Crownwood.Magic.Controls.TabControl.DoubleClickTabHandler(this.EditorTabs_TabMiddleClicked);
			// 
			// FileView
			// 
			this.FileView.CurrentConfiguration = "default";
			this.FileView.Dock = System.Windows.Forms.DockStyle.Left;
			this.FileView.Location = new System.Drawing.Point(0, 0);
			this.FileView.Name = "FileView";
			this.FileView.Size = new System.Drawing.Size(200, 236);
			this.FileView.TabIndex = 1;
			this.FileView.FileRenamed += new System.EventHandler<SolteLio.ProjectFileEventArgs>(this.FileView_FileRenamed);
			this.FileView.FileIncluded += new System.EventHandler<SolteLio.IncludeFileEventArgs>(this.FileView_FileIncluded);
			this.FileView.DeleteFile += new System.EventHandler<SolteLio.ProjectFileEventArgs>(this.FileView_DeleteFile);
			this.FileView.ExcludeFile += new System.EventHandler<SolteLio.ProjectFileEventArgs>(this.FileView_ExcludeFile);
			this.FileView.ExpandToggled += new System.EventHandler<SolteLio.ExpandEventArgs>(this.FileView_ExpandToggled);
			this.FileView.OpenFile += new System.EventHandler<SolteLio.EditFileEventArgs>(this.FileView_OpenFile);
			// 
			// OutputWindow
			// 
			this.OutputWindow.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.OutputWindow.Location = new System.Drawing.Point(0, 239);
			this.OutputWindow.MaxLineCount = 100;
			this.OutputWindow.Name = "OutputWindow";
			this.OutputWindow.Size = new System.Drawing.Size(644, 93);
			this.OutputWindow.TabIndex = 3;
			this.OutputWindow.CloseButtonClicked += new System.EventHandler(this.OutputWindow_CloseButtonClicked);
			// 
			// RomEditForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(644, 332);
			this.Controls.Add(this.EditorTabs);
			this.Controls.Add(this.FileViewSplitter);
			this.Controls.Add(this.FileView);
			this.Controls.Add(this.OutputSplitter);
			this.Controls.Add(this.OutputWindow);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "RomEditForm";
			this.Text = "Rom Editor";
			this.ResumeLayout(false);
		}

		private SolteLio.ProjectBrowser FileView;
		private System.Windows.Forms.Splitter FileViewSplitter;
		private SolteLio.OutputBox OutputWindow;
		private System.Windows.Forms.Splitter OutputSplitter;
		private Crownwood.Magic.Controls.TabControl EditorTabs;
	}
}
