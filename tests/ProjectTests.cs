/*
 * Tests project saving and loading, ROM builds, the project browser, the revisions dialog and
 * external build tools by driving real Windows Forms windows. Each test makes a new project in its
 * own temporary folder through NewProject, then reaches private controls and handlers by
 * reflection through Field and Call. Modal dialogs and message boxes are answered by 50 ms timers
 * that poll Application.OpenForms. Those timers tick inside the dialog's own message loop, so a
 * handler must be started before the click that opens the dialog. Static state is shared by every
 * test in one process: Program.Configuration, the loaded plug-ins, registered builders and the
 * revision counter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Romulus.Nes;
using Romulus.Plugin;
using Timer = System.Windows.Forms.Timer;
using SolteLio;
using SolteLio.Cereal;
using SolteLio.Projects;
using SolteLio.Proto;
using Xunit;

namespace SuiteNES.Tests
{
    /// <summary>
    /// Each test owns a folder named with a fresh GUID, so tests never read each other's files.
    /// </summary>
    public class ProjectTests
    {
        /// <summary>A project named Game, saved as Game.spj in a new folder, holding a 32 KiB PRG, 8 KiB CHR image.</summary>
        static Project NewProject(out string dir)
        {
            // The "N" format gives 32 hex digits with no dashes, so the folder name is one plain
            // token.
            dir = Path.Combine(Path.GetTempPath(), "spj-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The 16-byte iNES header is followed by 0x8000 bytes of PRG and 0x2000 of CHR. These
            // sizes match the header counts 2 and 1 written at bytes 4 and 5, in 16 KiB and 8 KiB
            // units.
            var image = new byte[16 + 0x8000 + 0x2000];
            new byte[] { 0x4E, 0x45, 0x53, 0x1A, 2, 1 }.CopyTo(image, 0);
            var project = Project.FromByteArray("Game", image, true);
            // The project is saved once here, so Game.spj exists before any test opens it or
            // reloads it.
            project.SaveProjectTo(Path.Combine(dir, "Game.spj"));
            return project;
        }

        /// <summary>
        /// Reads a private instance field declared on the owner's runtime type; private fields of
        /// base classes are not found. A wrong name makes GetField return null, and the call then
        /// throws a NullReferenceException.
        /// </summary>
        static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Invokes a private instance method by name, for event handlers that have no public way to
        /// raise them. It has the same lookup limits as Field.
        /// </summary>
        static void Call(object owner, string name, params object[] args)
        {
            owner.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, args);
        }

        [Fact]
        public void SavedProjectOpensWithItsFilesEditorsAndRevisions()
        {
            string dir;
            Project project = NewProject(out dir);
            ProjectFile file = project.CreateFile("tiles.gfx", new byte[] { 1, 2, 3 });
            file.Action = ProjectFileAction.Command_Line;
            file.Command = "tool -x";
            file.BuildOutputFile = "out.bin";
            file.PatchOffset = 0x10;
            file.EnabledConfigurations.Add("Release");
            // The revision is committed before its name, category and version are set, so these
            // values must still reach the saved file.
            Revision revision = project.CommitRevision();
            revision.Name = "first";
            revision.Category = "Milestone";
            revision.Version.Major = 2;
            var host = new EditorHost { File = file };
            host.SetPlugin(new ConfiguredEditor());
            project.Editors.Add(host);
            project.SaveProject();

            IList<EditorData> editors;
            // The editors come back as plain EditorData records, not as live plug-ins, so the test
            // can check them without any window.
            Project loaded = Project.LoadFromFile(Path.Combine(dir, "Game.spj"), out editors);
            ProjectFile f = Assert.Single(loaded.Files);
            // Each file setting is packed into one array so a single assertion covers them all;
            // PatchOffset 0x10 must come back as the int 16.
            Assert.Equal(new object[] { "tiles.gfx", ProjectFileAction.Command_Line, "tool -x", "out.bin", 0x10, "Release" },
                new object[] { f.RelativePath, f.Action, f.Command, f.BuildOutputFile, f.PatchOffset, f.EnabledConfigurations.Single() });
            EditorData editor = Assert.Single(editors);
            // ConfigData is expected to be exactly the two bytes from ConfiguredEditor.SaveConfig,
            // and the assembly name is this test assembly's simple name.
            Assert.Equal(new object[] { typeof(ConfiguredEditor).FullName, "SuiteNES.Tests", "tiles.gfx", new byte[] { 4, 5 } },
                new object[] { editor.Type_Name, editor.Assembly_Simple_Name, editor.Filename, editor.ConfigData });
            Revision r = Assert.Single(loaded.Revisions);
            // The revision list takes new revisions, and says so to a caller that asks.
            Assert.False(loaded.Revisions.IsReadOnly);
            Assert.Equal(new object[] { "first", "Milestone", "2.0" }, new object[] { r.Name, r.Category, r.Version.ToString() });
            Assert.Equal(revision.RevisionFilePath.ToString(), r.RevisionFilePath.ToString());
            // The revision holds the ROM as it was at commit time, and no edits were made since.
            Assert.Equal(project.RootRom.data, r.GetRevisionData());

            // A new run numbers revision files from the start again and comes to the loaded revision's number.
            long number = Convert.ToInt64(Path.GetFileNameWithoutExtension(r.RevisionFilePath.ToString()).Substring(3), 16);
            // The revision file name is read as a 3-character prefix followed by a hex number. For
            // a hex part of "1A", number is 26 and the static counter is set to 25, so the next
            // commit lands on the loaded revision's number.
            typeof(Revision).GetField("revisionIndex", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, number - 1);
            Revision next = loaded.CommitRevision();
            // The new revision must still get a different file than the loaded one.
            Assert.NotEqual(r.RevisionFilePath.ToString(), next.RevisionFilePath.ToString());
        }

        /// <summary>A plug-in file editor whose configuration is two bytes.</summary>
        public class ConfiguredEditor : IEditorComponent, IPluginConfig, IFileEditorComponent
        {
            /// <summary>
            /// Every member is empty except SaveConfig, so the project file records only the
            /// configuration this class hands out.
            /// </summary>
            public void SetHost(IEditorHost host) { }
            public void Initialize() { }
            public object GetProxy(Type proxyType) { return null; }
            public void CreateConfig() { }
            public void LoadConfig(byte[] config) { }
            public byte[] SaveConfig() { return new byte[] { 4, 5 }; }
            public void LoadFile(string filename_absolute) { }
            public void FilenameChanged(string newFilename_absolute) { }
            public void Save() { }
        }

        [Fact]
        public void LaunchBuildPatchesEmbeddedAndCommandOutputCopiesContentAndWritesLabels()
        {
            string dir;
            Project project = NewProject(out dir);
            var files = new[]
            {
                project.CreateFile("a.bin", new byte[] { 0xAA, 0xBB }),
                project.CreateFile("notes.txt", new byte[] { 7 }),
                project.CreateFile("c.dat", new byte[] { 0xCC }),
                project.CreateFile("d.tst", new byte[] { 0xDD }),
            };
            // a.bin is embedded at 0x20. c.dat's tool output goes in at 0x30. d.tst has no offset,
            // so its builder's default of 0x40 applies. notes.txt is content copied into bin.
            files[0].Action = ProjectFileAction.Embed;
            files[0].PatchOffset = 0x20;
            files[1].Action = ProjectFileAction.Content;
            files[2].Action = ProjectFileAction.Command_Line;
            // The tool sits only in a folder of the configuration's PATH includes (SuiteNES > Settings).
            string tools = Path.Combine(dir, "tools");
            Directory.CreateDirectory(tools);
            // The shell script copies its first argument to its second; chmod makes it runnable
            // through env.
            File.WriteAllText(Path.Combine(tools, "copy-tool"), "#!/bin/sh\ncp \"$1\" \"$2\"\n");
            Process.Start("chmod", "+x " + Path.Combine(tools, "copy-tool")).WaitForExit();
            // The test expects %File% and %ProjectDir% to be expanded, because it checks c.out's
            // byte at 0x30 after the build.
            files[2].Command = "/usr/bin/env copy-tool %File% %ProjectDir%/c.out";
            files[2].BuildOutputFile = "c.out";
            files[2].PatchOffset = 0x30;
            files[3].Action = ProjectFileAction.Native_Build;
            // Files only take part in a build when the configuration being built, Release here, is
            // among their enabled ones.
            foreach (var file in files) file.EnabledConfigurations.Add("Release");
            // The extension TST is tied to LabelingBuilder, which gives d.tst's Native_Build a
            // builder.
            FileTypeManager.RegisterBuilder("TST", "test", typeof(LabelingBuilder));
            project.SaveProject();
            using (var main = OpenInMainWindow(Path.Combine(dir, "Game.spj")))
            {
                // Launch then opens the ROM with the system's program for it; a message box says when there is none.
                var messages = new List<string>();
                var dismiss = new Timer { Interval = 50 };
                dismiss.Tick += (s, e) =>
                {
                    // Message boxes are recognised by their form type's name, and their text is
                    // read from a private field before each is closed. ToList copies the matches
                    // first, because closing a form changes OpenForms while it is being walked.
                    foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name == "MessageBoxForm").ToList())
                    {
                        messages.Add(Field<string>(box, "msgbox_text"));
                        box.Close();
                    }
                };
                dismiss.Start();
                // The tools folder is added only around the click and removed in finally, so the
                // shared configuration does not carry it into other tests.
                Program.Configuration.PathIncludes.Add(tools);
                try
                {
                    Field<ToolStripMenuItem>(main, "mnuLaunchProject").PerformClick();
                }
                finally
                {
                    Program.Configuration.PathIncludes.Remove(tools);
                    dismiss.Dispose();
                }
                // Other messages, such as the one for a missing program to open the ROM, are
                // allowed; only a failed build fails the test.
                Assert.DoesNotContain("Failed to build ROM.", messages);
                main.Close();
            }

            string bin = project.GetFolderPath(Project.ProjectFolders.Bin, false);
            byte[] image = File.ReadAllBytes(Path.Combine(bin, "Game.NES"));
            // 0xDD at 0x40 shows that the native builder's defaultOffset was used where no patch
            // offset was set.
            Assert.Equal(new byte[] { 0xAA, 0xBB, 0xCC, 0xDD }, new[] { image[0x20], image[0x21], image[0x30], image[0x40] });
            Assert.Equal(new byte[] { 7 }, File.ReadAllBytes(Path.Combine(bin, "notes.txt")));
            // At 0x10 the second label replaces "old", and its size 2 shows as "/2". The 0xFF
            // label has size 0 and empty name and comment, and is written as "$00FF##" after it.
            Assert.Equal(new[] { "$0010/2#timer#frames", "$00FF##" }, File.ReadAllLines(Path.Combine(bin, "Game.NES.ram.nl")));
            // Bank 10 is written in hex, so its labels go to the file ending in .A.nl.
            Assert.Equal(new[] { "$8000#reset#entry" }, File.ReadAllLines(Path.Combine(bin, "Game.NES.A.nl")));
        }

        /// <summary>Opens the project file in a main window, behind the expiry check: its handler is not run.</summary>
        static Form1 OpenInMainWindow(string projectFile)
        {
            // As Program.Main does before the window opens
            GC.KeepAlive(Program.Configuration);
            // Plug-ins are loaded once per process; later tests reuse them.
            if (PluginManager.PluginAssemblies == null)
                PluginManager.Load();
            // Built-in plug-ins are added only when no pattern editor is loaded yet, so a second
            // test does not register them twice.
            if (!PluginManager.GetLoadedEditorPlugins().Any(p => p.Type.GetReferencedType() == typeof(PatternEditor)))
                PluginManager.LoadBuiltInPlugins();
            var main = new Form1();
            // An equal delegate is built from the same target and method, which is what -= needs
            // to remove the handler that the form attached.
            Field<BackgroundWorker>(main, "UpdateCheckThread").RunWorkerCompleted -= (RunWorkerCompletedEventHandler)
                Delegate.CreateDelegate(typeof(RunWorkerCompletedEventHandler), main, "UpdateCheckThread_RunWorkerCompleted");
            // The plug-ins are not loaded again.
            Field<PluginLoader>(main, "pluginLoader").CancelLoadOperation();
            main.Show();
            // Opening goes through the form's own handler, so the project gets its RomEditForm as
            // the active MDI child.
            Call(main, "OpenFile", projectFile);
            return main;
        }

        /// <summary>Shows a project browser for the project in a form, as a ROM window does.</summary>
        static ProjectBrowser Browse(Project project)
        {
            var form = new Form();
            // The width of 150 is the expanded width that BrowserSortsReordersAndCollapses expects
            // back after collapsing.
            var browser = new ProjectBrowser { Dock = DockStyle.Left, Width = 150 };
            form.Controls.Add(browser);
            form.Show();
            // The project is set after the form is shown, so the tree is filled with the control
            // already created.
            browser.Project = project;
            return browser;
        }

        /// <summary>Acts once on the next shown dialog with the title, inside its modal loop.</summary>
        static void WhenShown(string title, Action<Form> act)
        {
            // It polls every 50 ms; dialogs with other titles are ignored until one matches.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Titles are compared with ==, so the match is exact and case-sensitive.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Text == title);
                if (dialog == null) return;
                // The timer is disposed before acting, so act runs once even if the dialog stays
                // open across later ticks.
                timer.Dispose();
                act(dialog);
            };
            timer.Start();
        }

        [Fact]
        public void BrowserAddsAGfxFileAndIncludesACopyOfAnOutsideFile()
        {
            string dir;
            Project project = NewProject(out dir);
            ProjectBrowser browser = Browse(project);
            // The new gfx file is expected to be named gfx0.gfx, be 0x1000 bytes, be embedded and
            // be enabled for Release.
            Field<ToolStripMenuItem>(browser, "mnuNewGfx").PerformClick();

            ProjectFile file = Assert.Single(project.Files);
            Assert.Equal(new object[] { "gfx0.gfx", ProjectFileAction.Embed, "Release" }, new object[] { file.RelativePath, file.Action, file.EnabledConfigurations.Single() });
            Assert.Equal(0x1000, new FileInfo(Path.Combine(dir, "gfx0.gfx")).Length);

            // A folder of its own keeps the file dialog from listing a crowded temporary folder.
            string outside = Directory.CreateDirectory(dir + "-outside").FullName;
            Field<OpenFileDialog>(browser, "FileOpener").InitialDirectory = outside;
            File.WriteAllText(outside = Path.Combine(outside, "a.asm"), "nop");
            Action include = () =>
            {
                WhenShown("Include file", dialog =>
                {
                    // The editable file-name box is picked by its exact ComboBox type and DropDown
                    // style, leaving out derived and drop-down-list combos.
                    dialog.Controls.OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = outside;
                    // The follow-up box is watched for before Open is pressed, because it shows
                    // inside the click.
                    WhenShown("Copy File", box => ((Button)box.AcceptButton).PerformClick());
                    ((Button)dialog.AcceptButton).PerformClick();
                });
                Field<ToolStripMenuItem>(browser, "includeToolStripMenuItem").PerformClick();
            };
            // The file lies outside the project folder, so accepting the copy prompt puts a copy
            // beside the project. The copy keeps its name and becomes Native_Build.
            include();

            ProjectFile included = project.Files[1];
            Assert.Equal(new object[] { Path.GetFileName(outside), ProjectFileAction.Native_Build }, new object[] { included.RelativePath, included.Action });
            Assert.Equal("nop", File.ReadAllText(Path.Combine(dir, included.RelativePath)));

            // Included again, its copy's name is taken: the include is refused and the copy kept.
            File.WriteAllText(outside, "new");
            // The box titled "Include File" differs only in case from the "Include file" dialog,
            // and the exact title match keeps the two handlers apart.
            WhenShown("Include File", box => ((Button)box.AcceptButton).PerformClick());
            include();
            // The count stays at 2 and the copy keeps "nop", although the outside file now says
            // "new".
            Assert.Equal(2, project.Files.Count);
            Assert.Equal("nop", File.ReadAllText(Path.Combine(dir, included.RelativePath)));

            // Save As copies the selected file over the chosen one.
            var tree = Field<TreeView>(browser, "FileTree");
            // Tags are compared by reference, so the node found is the one for this exact
            // ProjectFile object.
            tree.SelectedNode = tree.Nodes.Cast<TreeNode>().Single(n => n.Tag == included);
            File.WriteAllText(outside, "old");
            WhenShown("Save As", dialog =>
            {
                dialog.Controls.OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = outside;
                WhenShown("Save", box => ((Button)box.AcceptButton).PerformClick());
                ((Button)dialog.AcceptButton).PerformClick();
            });
            Field<ToolStripMenuItem>(browser, "mnuSaveFileCopy").PerformClick();
            // The outside file held "old" before, so "nop" shows the project copy was written over
            // it.
            Assert.Equal("nop", File.ReadAllText(outside));
            browser.FindForm().Dispose();
        }

        [Fact]
        public void PatternEditorKeepsAGfxFileThroughRenameUntilTheFileIsExcludedOrDeleted()
        {
            string dir;
            Project project = NewProject(out dir);
            project.CreateFile("tiles.gfx", new byte[0x1000]);
            project.CreateFile("map.bin", new byte[] { 1, 2, 3, 4 });
            project.SaveProject();
            using (var main = OpenInMainWindow(Path.Combine(dir, "Game.spj")))
            {
                var editor = (RomEditForm)main.ActiveMdiChild;
                var browser = Field<ProjectBrowser>(editor, "FileView");
                var tree = Field<TreeView>(browser, "FileTree");
                var menu = Field<ContextMenuStrip>(browser, "contextMenuStrip1");
                var tabs = Field<Crownwood.Magic.Controls.TabControl>(editor, "EditorTabs");

                // Nodes are sorted by name, so map.bin comes first and tiles.gfx is node 1.
                tree.SelectedNode = tree.Nodes[1];
                Call(browser, "contextMenuStrip1_Opening", menu, new CancelEventArgs());
                // The handler runs twice, and the assertion then checks that the second opening
                // adds no duplicate items.
                Call(browser, "contextMenuStrip1_Opening", menu, new CancelEventArgs());
                Assert.Equal(new[] { "Pattern Editor", "", "Open with default program", "Open containing folder", "", "Exclude From Project", "Delete File", "Save As..." },
                    menu.Items.Cast<ToolStripItem>().Where(i => i.Available).Select(i => i.Text));
                // The index counts hidden items too; the next line expects this click to open a
                // pattern editor tab.
                menu.Items[1].PerformClick();
                var pattern = (PatternEditor)((PluginTabPage)tabs.SelectedTab).Plugin;
                Assert.Equal(Path.Combine(dir, "tiles.gfx"), pattern.Filename);

                // The handler is called directly with the new label, as after an in-place edit,
                // and the open editor must follow the rename.
                Call(browser, "FileTree_AfterLabelEdit", tree, new NodeLabelEditEventArgs(tree.SelectedNode, "art.gfx"));
                Assert.Equal(Path.Combine(dir, "art.gfx"), pattern.Filename);

                // The hex editor opened on a file shows its bytes, and saving writes its edits back.
                var hexTab = (PluginTabPage)editor.GetType().GetMethod("LoadFileEditor", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(editor, new object[] { typeof(HexEditUI), null, editor.Project.Files.Single(f => f.RelativePath == "map.bin") });
                var hex = (HexEditUI)hexTab.Plugin;
                Assert.Equal(new byte[] { 1, 2, 3, 4 }, hex.Rom.data);
                // The edit goes through the host's action list, setting the byte at index 1 to 9.
                hexTab.PluginHost.Actions.Do(new SingleByteEdit(1, 9));
                ((IFileEditorComponent)hex).Save();
                Assert.Equal(new byte[] { 1, 9, 3, 4 }, File.ReadAllBytes(Path.Combine(dir, "map.bin")));

                // The selected node is still art.gfx; excluding it drops it from the project and
                // closes its editor tab but leaves the file on disk.
                Field<ToolStripMenuItem>(browser, "mnuExcludeFile").PerformClick();
                Assert.Equal("map.bin", editor.Project.Files.Single().RelativePath);
                Assert.DoesNotContain(tabs.TabPages.Cast<PluginTabPage>(), t => t.Plugin == pattern);
                Assert.True(File.Exists(Path.Combine(dir, "art.gfx")));

                // After the exclude, only map.bin is left, at node 0.
                tree.SelectedNode = tree.Nodes[0];
                var confirm = new Timer { Interval = 50 };
                // Every tick presses OK on any visible "Delete File" box, which confirms the
                // delete from inside its modal loop.
                confirm.Tick += (s, e) => { foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Text == "Delete File").ToList()) ((Button)box.AcceptButton).PerformClick(); };
                confirm.Start();
                Field<ToolStripMenuItem>(browser, "mnuDeleteFile").PerformClick();
                confirm.Dispose();
                Assert.Empty(editor.Project.Files);
                Assert.False(File.Exists(Path.Combine(dir, "map.bin")));
                main.Close();
            }
        }

        [Fact]
        public void BrowserSortsReordersAndCollapses()
        {
            string dir;
            Project project = NewProject(out dir);
            project.CreateFile("b.bin");
            ProjectFile asm = project.CreateFile("a.asm");
            ProjectBrowser browser = Browse(project);
            var tree = Field<TreeView>(browser, "FileTree");
            Func<string[]> shown = () => tree.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
            // By default the nodes show names in alphabetical order, though b.bin was created
            // first.
            Assert.Equal(new[] { "a.asm", "b.bin" }, shown());

            Field<ToolStripMenuItem>(browser, "sortByTypeToolStripMenuItem").PerformClick();
            // Sorting by type shows type names, one per file type present.
            Assert.Equal(new[] { "Assembly", "Binary" }, shown());
            Field<ToolStripMenuItem>(browser, "sortByBuildOrderToolStripMenuItem").PerformClick();
            // Build order is the project's list order, which is the order of creation.
            Assert.Equal(new[] { "b.bin", "a.asm" }, shown());
            tree.SelectedNode = tree.Nodes[1];
            Field<ToolStripButton>(browser, "btnMoveFileUp").PerformClick();
            Assert.Equal(new[] { "a.asm", "b.bin" }, shown());
            // Moving up reorders project.Files itself, not only the tree.
            Assert.Same(asm, project.Files[0]);

            var expanded = new List<bool>();
            browser.ExpandToggled += (s, e) => expanded.Add(e.Expanded);
            var toggle = Field<Button>(browser, "btnToggleExpand");
            toggle.PerformClick();
            // Collapsed, the browser shrinks to the toggle button's width; expanding restores 150,
            // and the event reports false then true.
            Assert.Equal(toggle.Width, browser.Width);
            toggle.PerformClick();
            Assert.Equal(150, browser.Width);
            Assert.Equal(new[] { false, true }, expanded);
            browser.FindForm().Dispose();
        }

        [Fact]
        public void RevisionsDialogCreatesEditsAndSortsRevisions()
        {
            string dir;
            Project project = NewProject(out dir);
            using (var dialog = new RevisionForm())
            {
                dialog.LoadProject(project);
                dialog.Show();
                var create = Field<Button>(dialog, "NewRevisionButton");
                var list = Field<ListView>(dialog, "RevisionList");
                // The grid edits a proxy object; setting its Name renames the revision just
                // created.
                var proxy = Field<object>(dialog, "propGridObject");
                foreach (var name in new[] { "v10", "v20240101123000", "v9" })
                {
                    create.PerformClick();
                    proxy.GetType().GetProperty("Name").SetValue(proxy, name);
                }

                Assert.Equal(new[] { "v10", "v20240101123000", "v9" }, project.Revisions.Select(r => r.Name));
                Call(dialog, "RevisionList_ColumnClick", list, new ColumnClickEventArgs(0));
                // The order is numeric: plain string order would give v10, v20240101123000, v9.
                // The middle name's digits go past the 32-bit int range, so the sort must handle
                // long numbers.
                Assert.Equal(new[] { "v9", "v10", "v20240101123000" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
                // Each revision stores the current ROM bytes.
                Assert.Equal(project.RootRom.data, project.Revisions[1].GetRevisionData());

                // In the sorted list the new revision's item goes first, and it is the one selected.
                create.PerformClick();
                // The list is still sorted by column 0 when the fourth revision is created.
                Assert.Same(project.Revisions.Last(), list.SelectedItems.Cast<ListViewItem>().Single().Tag);
            }
        }

        [Fact]
        public void BuildDialogWaitsForASlowCommandAndStopsItWhenClosed()
        {
            string dir;
            Project project = NewProject(out dir);
            // The script runs under /bin/sh, and the test expects $ProjectDir to be set in the
            // tool's environment; the 6 second sleep makes the build wait.
            ProjectFile script = project.CreateFile("slow.sh", System.Text.Encoding.ASCII.GetBytes("sleep 6; printf Z > \"$ProjectDir/slow.out\"\n"));
            script.Action = ProjectFileAction.Command_Line;
            script.Command = "/bin/sh %File%";
            script.BuildOutputFile = "slow.out";
            script.EnabledConfigurations.Add("Release");

            var builder = new ProjectBuilder(project, "Release");
            byte[] image = builder.PerformBuild();
            Assert.Empty(builder.Errors);
            // The output file's single byte Z lands at offset 0, because no patch offset was set.
            Assert.Equal((byte)'Z', image[0]);
            // After the build finishes, its dialog is hidden again.
            Assert.False(Field<Form>(builder, "buildDialogForm").Visible);

            script.EnabledConfigurations.Clear();
            // exec makes sleep replace the shell, so stopping the process stops the sleep itself.
            ProjectFile hang = project.CreateFile("hang.sh", System.Text.Encoding.ASCII.GetBytes("exec sleep 120\n"));
            hang.Action = ProjectFileAction.Command_Line;
            hang.Command = "/bin/sh %File%";
            hang.BuildOutputFile = "never.out";
            hang.EnabledConfigurations.Add("Release");
            var user = new Timer { Interval = 200 };
            // Every 200 ms any visible build dialog is closed, as a user would cancel a build.
            user.Tick += (s, e) => { foreach (var dialog in Application.OpenForms.OfType<ExternalBuildDialog>().Where(f => f.Visible).ToList()) dialog.Close(); };
            user.Start();
            var clock = System.Diagnostics.Stopwatch.StartNew();
            builder = new ProjectBuilder(project, "Release");
            // A cancelled build returns null, not an image.
            Assert.Null(builder.PerformBuild());
            // The elapsed time must be at least 5 seconds and well short of the 120 second sleep.
            Assert.InRange(clock.Elapsed.TotalSeconds, 5, 60);

            // The same builder builds again without the failed build's errors, running a tool whose output outgrows a pipe's buffer.
            hang.EnabledConfigurations.Clear();
            ProjectFile chatty = project.CreateFile("chatty.sh", System.Text.Encoding.ASCII.GetBytes("head -c 200000 /dev/zero; printf Z > \"$ProjectDir/chatty.out\"\n"));
            chatty.Action = ProjectFileAction.Command_Line;
            chatty.Command = "/bin/sh %File%";
            chatty.BuildOutputFile = "chatty.out";
            chatty.EnabledConfigurations.Add("Release");
            string output = null;
            // The handler keeps only the last output text that was reported.
            builder.ShowOutput += (s, e) => output = e.OutputText;
            Assert.NotNull(builder.PerformBuild());
            user.Dispose();
            Assert.Empty(builder.Errors);
            // All 200000 bytes must arrive, so output is read while the tool runs and none is
            // lost.
            Assert.Equal(200000, output.Length);

            // A variable set twice in one file's session takes the second value and is removed on Revert.
            var variables = new EnvVarSessionManager();
            variables.SetValue("FileExt", "a");
            variables.SetValue("FileExt", "b");
            Assert.Equal("b", Environment.GetEnvironmentVariable("FileExt"));
            // Revert removes the variable, going back to its state before the first set, not to
            // the middle value "a".
            variables.Revert();
            Assert.Null(Environment.GetEnvironmentVariable("FileExt"));
        }

        /// <summary>Copies its source to offset 0x40 and names a RAM address twice and a bank address.</summary>
        public class LabelingBuilder : IBuilder
        {
            public string Filename { set { } }
            public string Arguments { set { } }

            /// <summary>
            /// Filename and Arguments are ignored; only the stream copy, the default offset and the
            /// labels matter to the test.
            /// </summary>
            public void PerformBuild(IBuildHost host, Stream source, Stream output, string args, out int defaultOffset)
            {
                source.CopyTo(output);
                defaultOffset = 0x40;
                var ram = (BankLabels)host.Labels.Ram;
                // Size 0 with an empty name and comment must still be written, as "$00FF##".
                ram.AddLabel(0xFF, 0, "", "");
                // The second label at 0x10 must replace this one, not be added beside it.
                ram.AddLabel(0x10, 1, "old", "");
                ram.AddLabel(0x10, 2, "timer", "frames");
                ((BankLabelList)host.Labels.Banks).GetBank(10).AddLabel(0x8000, 0, "reset", "entry");
            }
        }

        [Fact]
        public void ProjectFileEndingBeforeItsTerminatorFailsToLoad()
        {
            string dir;
            NewProject(out dir);
            string path = Path.Combine(dir, "Game.spj");
            // The terminator chunk is the last four bytes: type, subtype, data length 0 and an empty name.
            byte[] data = File.ReadAllBytes(path);
            // Dropping the last four bytes leaves the terminator out, so the loader reaches the
            // end of the stream.
            File.WriteAllBytes(path, data.Take(data.Length - 4).ToArray());
            IList<EditorData> editors;
            Assert.Throws<ProjectLoadException>(() => Project.LoadFromFile(path, out editors));

            // A chunk's section seeks within itself from each origin.
            var chunk = new Common.SectionStream(new MemoryStream(data) { Position = 2 }, 4);
            // Seek(1, Begin) gives 1. Seek(1, Current) gives 2. Seek(-1, End) gives 4 - 1 = 3.
            // Each result is relative to the section, not the stream.
            Assert.Equal(new long[] { 1, 2, 3 }, new[] { chunk.Seek(1, SeekOrigin.Begin), chunk.Seek(1, SeekOrigin.Current), chunk.Seek(-1, SeekOrigin.End) });
            // Section position 3 is stream byte 2 + 3 = 5.
            Assert.Equal(new[] { data[5] }, new[] { (byte)chunk.ReadByte() });
        }

        /// <summary>Enters the text in the property grid's row with the label through the row's SetValue, as Mono's grid does with typed text.</summary>
        static void Enter(PropertyGrid grid, string label, string text)
        {
            GridItem row = grid.SelectedGridItem;
            while (row.Parent != null) row = row.Parent;
            row = row.GridItems[label];
            var args = new object[] { text, null };
            // The second argument is an out parameter. Reflection writes the error text back into
            // args, and that text becomes the assertion's message when SetValue fails.
            Assert.True((bool)row.GetType().GetMethod("SetValue").Invoke(row, args), (string)args[1]);
        }

        [Fact]
        public void BrowserGridSetsTheBuildOptionsOfTheSelectedFile()
        {
            string dir;
            Project project = NewProject(out dir);
            project.CreateFile("a.bin", new byte[] { 0xAA, 0xBB });
            ProjectBrowser browser = Browse(project);
            var tree = Field<TreeView>(browser, "FileTree");
            var grid = Field<PropertyGrid>(browser, "PropGrid");
            tree.SelectedNode = tree.Nodes[0];
            Enter(grid, "Action", "Embed");
            // The text "0x20" is expected to be read as hex, since the image is checked at offset
            // 0x20.
            Enter(grid, "Patch offset", "0x20");
            // Without enabling the file for the current configuration, the Release build would
            // leave it out.
            Enter(grid, "Enabled (current config)", "True");

            var builder = new ProjectBuilder(project, "Release");
            byte[] image = builder.PerformBuild();
            Assert.Empty(builder.Errors);
            Assert.Equal(new byte[] { 0xAA, 0xBB }, image.Skip(0x20).Take(2));
            browser.FindForm().Dispose();
        }
    }
}
