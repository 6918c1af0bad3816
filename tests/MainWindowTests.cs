/*
 * Drives the real main window end to end under xUnit, using small iNES images written to a
 * per-test temporary folder. Menu items, editors and dialogs are reached by their field names
 * through reflection. A menu click that opens a modal dialog blocks until the dialog closes, so
 * the answer to each dialog is queued first on a WinForms timer (WhenShown, FileDialog) that fires
 * inside that dialog's loop. Pump spins the message loop until a condition holds or ten seconds
 * pass. The static constructor prepares process-wide state once, and MainWindowRuleTests checks
 * host rules and update-check parsing without any window.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Romulus.Plugin;
using SolteLio;
using Xunit;
using TabPage = Crownwood.Magic.Controls.TabPage;
using Timer = System.Windows.Forms.Timer;

namespace SuiteNES.Tests
{
    public class MainWindowTests : IDisposable
    {
        /// <summary>
        /// Runs once, before the first instance, so the environment variable, the configuration and
        /// the plug-in list are in place before any Form1 is built.
        /// </summary>
        static MainWindowTests()
        {
            // Mono's file dialogs fall back on the desktop folder when their last folder is gone.
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", Path.GetTempPath());
            // As Program.Main does: the configuration is loaded before the window opens.
            GC.KeepAlive(Program.Configuration);
            // Plug-ins are loaded here, once, which lets each window's own loader be cancelled in
            // the instance constructor while the plug-in list stays filled.
            PluginManager.Load();
        }

        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens. xUnit builds a new instance per
        /// test, so each test gets its own folder and cannot see another test's files.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "suitenes-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Built by the field initializer before the constructor body runs, so every test starts
        /// from a fresh, unshown window.
        /// </summary>
        readonly Form1 main = new Form1();

        public MainWindowTests()
        {
            // Must exist before WriteRom or any dialog writes into it.
            Directory.CreateDirectory(folder);
            // The beta has expired, so the update check's completion closes the window: the jobs are
            // reached behind it, with that handler unhooked (UpdateCheckExpiryComesFirst runs it).
            Get<BackgroundWorker>(main, "UpdateCheckThread").RunWorkerCompleted -= (RunWorkerCompletedEventHandler)
                Delegate.CreateDelegate(typeof(RunWorkerCompletedEventHandler), main, "UpdateCheckThread_RunWorkerCompleted");
            // Plug-ins load once per process (StartTests); each further load would register the built-in editors again.
            Get<PluginLoader>(main, "pluginLoader").CancelLoadOperation();
            // Opened wider than its design, as a window manager or a saved size may open it.
            main.Width = 1000;
            // Shown only after the handler is removed and the loader cancelled, so the window
            // comes up with both changes already in effect.
            main.Show();
        }

        public void Dispose()
        {
            // Some tests close the window themselves (settings, update-check expiry), and Close on
            // a disposed form throws, so only a live window is closed.
            if (!main.IsDisposed) main.Close();
            // Called either way; disposing an already disposed form does nothing more.
            main.Dispose();
            // The recursive delete also removes project subfolders and patches the tests wrote
            // there.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Walks from the runtime type up through its base types, because Type.GetField with
        /// NonPublic does not return private members declared on a base class. At each level a
        /// field is tried before a property. A name found nowhere throws MissingMemberException,
        /// and a wrong T throws on the cast. For example, Get&lt;ToolStripItem&gt;(main, "mnuOpen")
        /// reads Form1's private menu field.
        /// </summary>
        static T Get<T>(object target, string name)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                var field = type.GetField(name, flags);
                if (field != null) return (T)field.GetValue(target);
                var property = type.GetProperty(name, flags);
                if (property != null) return (T)property.GetValue(target);
            }
            throw new MissingMemberException(name);
        }

        /// <summary>
        /// Depth-first and pre-order: a child is checked itself, then its descendants, before its
        /// later siblings. The first control of type T wins, and null means none was found.
        /// </summary>
        internal static T Find<T>(Control root) where T : Control
        {
            foreach (Control child in root.Controls)
            {
                var found = child as T ?? Find<T>(child);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// Used where a result arrives only through queued messages, idle handlers or timers rather
        /// than during the call that caused it.
        /// </summary>
        static void Pump(Func<bool> done)
        {
            var clock = Stopwatch.StartNew();
            while (!done() && clock.ElapsedMilliseconds < 10000)
            {
                // Handles posted messages and timer ticks, such as the WhenShown timers and
                // clipboard notices.
                Application.DoEvents();
                // Raises the Idle event by hand, so handlers that update menus or state on idle
                // run even when the loop never goes idle.
                Application.RaiseIdle(EventArgs.Empty);
                Thread.Sleep(10);
            }
            // The condition is checked once more, so a ten-second timeout fails the test instead
            // of returning quietly.
            Assert.True(done());
        }

        /// <summary>Acts on the next dialog of the given type when it shows (inside its modal loop).</summary>
        static void WhenShown<T>(Action<T> act, Func<Form, bool> match = null) where T : Form
        {
            // A WinForms timer ticks on the UI thread through whatever message loop is running,
            // including the modal loop of a dialog opened by a click. That is how the action
            // reaches a dialog while the test thread is blocked in PerformClick.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Only visible forms are matched, so hidden forms and the main window are skipped
                // unless they fit. The first match wins.
                var form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (match == null || match(f)));
                // No such dialog yet; the timer keeps ticking every 50 ms.
                if (form == null) return;
                // Disposed before the action runs, because the action may run a nested message
                // loop that would otherwise tick again. Each call therefore answers exactly one
                // dialog.
                timer.Dispose();
                act(form);
            };
            timer.Start();
        }

        /// <summary>Answers the next file dialog with the given title with the path, and optionally picks a file type.</summary>
        static void FileDialog(string title, string path, int filterIndex = -1)
        {
            // Any Form is matched by its title, which covers Mono's managed file dialogs, since
            // those are ordinary forms.
            WhenShown<Form>(dialog =>
            {
                // The exact-type test leaves out controls derived from ComboBox. Of the plain
                // combo boxes that remain, the DropDownList one is the file-type choice and the
                // DropDown one takes the file name.
                var boxes = dialog.Controls.OfType<ComboBox>().Where(c => c.GetType() == typeof(ComboBox)).ToList();
                // The default of -1 leaves the file type as the dialog chose it. Single throws
                // unless exactly one box matches.
                if (filterIndex >= 0) boxes.Single(c => c.DropDownStyle == ComboBoxStyle.DropDownList).SelectedIndex = filterIndex;
                boxes.Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                ((Button)dialog.AcceptButton).PerformClick();
            }, f => f.Text == title);
        }

        /// <summary>
        /// PerformClick returns only after any modal dialog it opened has closed. DoEvents then
        /// runs the messages the click posted before the test checks state.
        /// </summary>
        void Click(string item)
        {
            Get<ToolStripItem>(main, item).PerformClick();
            Application.DoEvents();
        }

        RomEditForm Editor
        {
            // Null when no document is open; throws InvalidCastException if the active child is
            // some other form.
            get { return (RomEditForm)main.ActiveMdiChild; }
        }

        /// <summary>Writes an iNES image with one PRG and one CHR bank; byte 0x20 of the PRG is the given value.</summary>
        string WriteRom(string name, byte mark = 0)
        {
            // 16-byte header, one 16 KiB PRG bank (0x4000) and one 8 KiB CHR bank (0x2000): 24592
            // bytes, all zero except what follows.
            var data = new byte[16 + 0x4000 + 0x2000];
            Encoding.ASCII.GetBytes("NES\x1A").CopyTo(data, 0);
            // In the iNES header, byte 4 is the PRG bank count and byte 5 the CHR bank count.
            data[4] = data[5] = 1;
            // The mark lands at file offset 0x30, which is why other tests read rom.data[0x30] or
            // [16 + 0x20]. With the default of 0, the whole image past the header stays zero.
            data[16 + 0x20] = mark;
            string path = Path.Combine(folder, name);
            File.WriteAllBytes(path, data);
            return path;
        }

        /// <summary>
        /// The dialog answer is armed before the click, because the click blocks inside the dialog.
        /// The result is the active editor, whether newly opened or an existing one brought
        /// forward.
        /// </summary>
        RomEditForm Open(string path)
        {
            FileDialog("Open ROM", path);
            Click("mnuOpen");
            return Editor;
        }

        [Fact]
        public void OpenRomThenOpeningItAgainActivatesIt()
        {
            string path = WriteRom("game.nes");
            var editor = Open(path);
            // The title is the file name without its extension.
            Assert.Equal("game", editor.Title);
            // A freshly opened ROM has these four editor tabs, in this order.
            Assert.Equal(new[] { "Header", "Hex Editor", "Palette Editor", "Pattern Editor" },
                Get<Crownwood.Magic.Controls.TabControl>(editor, "EditorTabs").TabPages.Cast<TabPage>().Select(p => p.Title));
            Assert.True(Get<ToolStripItem>(main, "mnuSaveProject").Enabled);

            // A second document is opened so that reopening the first has to switch back to it.
            Open(WriteRom("other.nes"));
            // The same editor instance comes back, and no third window is opened.
            Assert.Same(editor, Open(path));
            Assert.Equal(2, main.MdiChildren.Length);
            // Opened again while it is the active window, it keeps the hex editor's merged Edit items.
            Open(path);
            // The merged Edit items appear only after queued messages run, so the check pumps
            // until "Go To..." is present.
            Pump(() => Get<ToolStripMenuItem>(main, "editToolStripMenuItem").DropDownItems.Cast<ToolStripItem>().Any(i => i.Text == "Go To..."));
        }

        [Fact]
        public void BrokenRomInOpenIsLoggedAndShown()
        {
            // Only text appended after the recorded length is searched, so earlier runs' entries
            // in the shared log cannot satisfy the assertion.
            string log = Program.FileSystem.ErrorLogDirectory.Combine("errors.log");
            long logLength = File.Exists(log) ? new FileInfo(log).Length : 0;
            string empty = Path.Combine(folder, "empty.nes");
            // A zero-length file has no iNES header, so opening it throws.
            File.WriteAllBytes(empty, new byte[0]);
            string message = null;
            // Mono's message box form is matched by type name, and its text is read from its
            // msgbox_text field by reflection.
            WhenShown<Form>(box =>
            {
                message = Get<string>(box, "msgbox_text");
                box.Close();
            }, f => f.GetType().Name == "MessageBoxForm");
            // The program's handler is attached only for this test. The finally block removes it,
            // so later tests do not log through it.
            Application.ThreadException += Program.OnThreadException;
            try
            {
                // What Mono's message loop does with an exception from a clicked menu item.
                try { Open(empty); }
                catch (Exception ex) { Application.OnThreadException(ex); }
            }
            finally
            {
                Application.ThreadException -= Program.OnThreadException;
            }
            Assert.False(string.IsNullOrEmpty(message));
            // Substring skips the log as it stood before the test, so the shown message must also
            // be among the newly written lines.
            Assert.Contains(message, File.ReadAllText(log).Substring((int)logLength));
        }

        [Fact]
        public void SaveProjectAsksForFolderThenOpenProject()
        {
            Open(WriteRom("game.nes"));
            // The second text box (index 1) in the dialog's Controls order is the one that takes
            // the target folder.
            WhenShown<SaveProjectDialog>(dialog =>
            {
                dialog.Controls.OfType<TextBox>().ElementAt(1).Text = folder;
                dialog.AcceptButton.PerformClick();
            });
            Click("mnuSaveProject");
            // The project is saved in a subfolder named after the ROM's title, as title.spj.
            string project = Path.Combine(folder, "game", "game.spj");
            Assert.True(File.Exists(project));
            Assert.Equal("game.spj", Editor.Title);

            var closed = Editor;
            closed.Close();
            // Closing an MDI child finishes through the message loop, so the test pumps until no
            // children remain.
            Pump(() => main.MdiChildren.Length == 0);
            // The closed editor no longer hears the main window's clipboard changes.
            Assert.Null(Get<EventHandler>(main, "clipboardChanged"));
            // An .spj file opens through the same Open ROM dialog and loads as a project with that
            // path.
            Assert.Equal(project, Open(project).Project.ProjectFilePath);
            Assert.Equal("game.spj", Editor.Title);
            // An editor saved from an assembly that is not loaded is passed over, and the rest load.
            Editor.LoadEditors(new[] { new SolteLio.Proto.EditorData { Assembly_Simple_Name = "Gone", Type_Name = "Gone.Editor" },
                new SolteLio.Proto.EditorData { Assembly_Simple_Name = "SuiteNES", Type_Name = typeof(PaletteEditor).FullName } });
            // Cast<PluginTabPage> throws if any tab is of another type; the palette editor must be
            // among the loaded tabs.
            Assert.Contains(Get<Crownwood.Magic.Controls.TabControl>(Editor, "EditorTabs").TabPages.Cast<PluginTabPage>(), t => t.Plugin is PaletteEditor);
        }

        [Fact]
        public void NewProjectHasHeaderAndBanks()
        {
            WhenShown<frmNewProject>(dialog =>
            {
                // Judged by the header asserted below, the first NumericUpDown sets the PRG bank
                // count (byte 4) and the second sets the CHR count (byte 5).
                var counts = dialog.Controls.OfType<NumericUpDown>().ToList();
                counts[0].Value = 2;
                counts[1].Value = 0;
                dialog.AcceptButton.PerformClick();
            });
            Click("mnuNewProject");
            var data = Editor.Project.RootRom.data;
            // 16 header bytes plus 2 × 0x4000 = 32784 bytes, with no CHR data because the CHR
            // count is 0.
            Assert.Equal(16 + 2 * 0x4000, data.Length);
            Assert.Equal(new byte[] { (byte)'N', (byte)'E', (byte)'S', 0x1A, 2, 0 }, data.Take(6));
        }

        [Fact]
        public void SaveAsUsesChosenTypeForUnknownExtension()
        {
            Open(WriteRom("game.nes", 0x42));
            string copy = Path.Combine(folder, "copy.bin");
            // File-type index 1 is chosen. The .bin extension names no known type, so the choice
            // decides the format, and the mark at 16 + 0x20 shows the 16-byte header was written.
            FileDialog("Save As", copy, 1);
            Click("mnuSaveAs");
            Assert.Equal(0x42, File.ReadAllBytes(copy)[16 + 0x20]);
            // After Save As, the project follows the new file.
            Assert.Equal(copy, Editor.Project.NesFilePath);
        }

        [Fact]
        public void SaveRomWritesEditorChanges()
        {
            string path = WriteRom("game.nes");
            ((IRomEditorComponent)Open(path).ActiveEditor).Rom.data[16 + 0x20] = 0x99;
            // Saving writes the ROM data changed in memory above back to the file it was opened
            // from.
            Click("mnuSaveRom");
            Assert.Equal(0x99, File.ReadAllBytes(path)[16 + 0x20]);
        }

        [Fact]
        public void CreateIpsFromOriginal()
        {
            // The original has mark 1 and the edited game has mark 2, so the two differ at offset
            // 0x30.
            string original = WriteRom("original.nes", 1);
            var hex = (HexEditUI)Open(WriteRom("game.nes", 2)).ActiveEditor;
            // A byte typed in the hex editor just before, not yet committed to the project.
            hex.PlaceCursor(0x100);
            foreach (char c in "77")
                typeof(HexEdit).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(hex, new object[] { new KeyPressEventArgs(c) });
            string patch = Path.Combine(folder, "game.ips");
            // Both dialogs are armed, in the order the command shows them. Each timer handles only
            // the next visible dialog with its own title.
            FileDialog("Original ROM", original);
            FileDialog("Save IPS", patch);
            // Judged by the two dialogs it opens, this item creates an IPS patch from the chosen
            // original.
            Click("toolStripMenuItem2");
            // Each IPS record is a 3-byte offset, a 2-byte size and the data: 0x000030, size 1,
            // value 2 (the mark), then 0x000100, size 1, value 0x77, the uncommitted typed byte,
            // so pending hex input is included.
            var records = new byte[] { 0, 0, 0x30, 0, 1, 2, 0, 1, 0, 0, 1, 0x77 };
            Assert.Equal(Encoding.ASCII.GetBytes("PATCH").Concat(records).Concat(Encoding.ASCII.GetBytes("EOF")), File.ReadAllBytes(patch));
        }

        [Fact]
        public void CreateBackupAddsRevision()
        {
            Open(WriteRom("game.nes"));
            Click("btnBackup");
            // Single also checks that exactly one revision was added.
            Assert.Equal("auto-backup", Editor.Project.Revisions.Single().Name);
        }

        [Fact]
        public void PasteEnabledWhenClipboardChanges()
        {
            Open(WriteRom("game.nes"));
            // Text that is not hex pairs leaves Paste disabled.
            Clipboard.SetText("not hex");
            // The clipboard change reaches the window through the message loop, hence the pumping.
            Pump(() => !main.PasteEnabled);
            // "12 34" reads as two hex bytes, so Paste becomes enabled.
            Clipboard.SetText("12 34");
            Pump(() => main.PasteEnabled);
        }

        [Fact]
        public void UndoRedoHexEdit()
        {
            var editor = Open(WriteRom("game.nes"));
            var rom = ((IRomEditorComponent)editor.ActiveEditor).Rom;
            // Done through the host's action queue rather than written into the data, so the
            // toolbar's Undo and Redo can reverse and replay it.
            editor.ActiveEditorHost.Actions.Do(new SingleByteEdit(0x30, 0x77));
            // The toolbar lies inside its panel, where a mouse click reaches it.
            var bar = Get<ToolStrip>(main, "MainToolbar");
            // The bounds are printed in the failure message.
            Assert.True(bar.Parent.ClientRectangle.Contains(bar.Bounds), bar.Bounds.ToString());
            // A strip that a panel held before the panel joined its host is returned there when dragged away.
            var home = new ToolStripPanel();
            var strip = new ToolStrip();
            home.Join(strip);
            // The panel is handed to a host only after it already holds the strip.
            new ToolStripHost(true).AddPanel(home);
            home.Controls.Remove(strip);
            // OnEndDrag is protected, so the end of a drag is raised by reflection after the strip
            // was pulled out of its panel.
            typeof(ToolStrip).GetMethod("OnEndDrag", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(strip, new object[] { EventArgs.Empty });
            Assert.Same(home, strip.Parent);
            Click("btnUndo");
            // Undo restores the zero that WriteRom left at offset 0x30.
            Assert.Equal(0, rom.data[0x30]);
            Click("btnRedo");
            Assert.Equal(0x77, rom.data[0x30]);
            // A host asked before anything has read its queue answers from an empty one.
            var fresh = new EditorHost();
            fresh.SetPlugin(editor.ActiveEditor);
            Assert.False(fresh.CanUndo || fresh.CanRedo);
        }

        [Fact]
        public void GoToShortcutInMaximizedRomWindow()
        {
            var editor = Open(WriteRom("game.nes"));
            // ROM windows open maximized, and the shortcut must still reach the hex editor there.
            Assert.Equal(FormWindowState.Maximized, editor.WindowState);
            var hex = (HexEditUI)editor.ActiveEditor;
            // A key press reaches the focused hex editor's ProcessCmdKey first.
            var keyDown = Message.Create(hex.Handle, 0x100, (IntPtr)Keys.G, IntPtr.Zero);
            // Ctrl+G starts address entry, so the next typed digits are read as an address, not
            // written as data.
            typeof(HexEditUI).GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(hex, new object[] { keyDown, Keys.Control | Keys.G });
            foreach (char c in "40")
                typeof(HexEdit).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(hex, new object[] { new KeyPressEventArgs(c) });
            // "40" is taken as address 0x40: the cursor moves there and the byte at 0x40 stays 0.
            Assert.Equal(0x40, hex.CursorPosition);
            Assert.Equal(0, hex.Rom.data[0x40]);
        }

        [Fact]
        public void ShowOutputThenCloseButtonHidesIt()
        {
            var editor = Open(WriteRom("game.nes"));
            Click("mnuViewShowoutput");
            Assert.True(editor.OutputVisible);
            // Find returns the first Button depth-first under the output box, which is its close
            // button.
            Find<Button>(Get<OutputBox>(editor, "OutputWindow")).PerformClick();
            Assert.False(editor.OutputVisible);
        }

        [Fact]
        public void EditorsMenuOpensAnotherTab()
        {
            var tabs = Get<Crownwood.Magic.Controls.TabControl>(Open(WriteRom("game.nes")), "EditorTabs");
            var menu = Get<ToolStripMenuItem>(main, "EditorList");
            // The drop-down is opened and the item clicked while it is showing, as a user would.
            menu.ShowDropDown();
            menu.DropDownItems.Cast<ToolStripItem>().First(i => i.Text == "Hex Editor").PerformClick();
            menu.HideDropDown();
            // The four default tabs plus one: a second Hex Editor is added at the end even though
            // one is already open.
            Assert.Equal(5, tabs.TabPages.Count);
            Assert.Equal("Hex Editor", tabs.TabPages[4].Title);
        }

        [Fact]
        public void EditorTabsSwitchAndClose()
        {
            var editor = Open(WriteRom("game.nes"));
            var tabs = Get<Crownwood.Magic.Controls.TabControl>(editor, "EditorTabs");
            // OnMouseUp is protected on Control, so releases are raised on the tab control by
            // reflection.
            var mouseUp = typeof(Control).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic);
            // y = 5 falls in the tab header row, and x chooses the spot along it.
            Action<MouseButtons, int> release = (button, x) => mouseUp.Invoke(tabs, new object[] { new MouseEventArgs(button, 1, x, 5, 0) });

            // Index 2 is the Palette Editor among the default tabs.
            tabs.SelectedIndex = 2;
            var palette = (PluginTabPage)tabs.SelectedTab;
            Assert.Same(palette.PluginHost, editor.DocumentHost.ActiveEditor);
            // A left release 5 pixels from the right edge lands on the close button and closes the
            // selected Palette tab.
            release(MouseButtons.Left, tabs.Width - 5);
            palette.Dispose(); // CloseTab leaves the removed editor undisposed.
            // Three tabs remain, and the selection passes to the Pattern Editor, which moved into
            // index 2.
            Assert.Equal(3, tabs.TabPages.Count);
            Assert.Equal("Pattern Editor", tabs.SelectedTab.Title);
            Assert.Same(editor.ActiveEditorHost, editor.DocumentHost.ActiveEditor);

            // A middle release on the Header tab (x = 3) leaves it open.
            release(MouseButtons.Middle, 3);
            // Header's text width plus 20 pixels falls on the next tab, Hex Editor, which a middle
            // release closes.
            release(MouseButtons.Middle, TextRenderer.MeasureText("Header", tabs.Font).Width + 20);
            tabs.SelectedIndex = 0;
            // With Header selected, no close button is shown.
            Assert.False(tabs.ShowClose);
            Assert.Equal(new[] { "Header", "Pattern Editor" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Title));
        }

        [Fact]
        public void PaletteTypedThenUsedInPatternEditor()
        {
            var tabs = Get<Crownwood.Magic.Controls.TabControl>(Open(WriteRom("game.nes")), "EditorTabs");
            // Index 2 is the Palette Editor.
            tabs.SelectedIndex = 2;
            var display = Find<PaletteDisplay>(tabs.SelectedTab);
            // The view is scrolled to 0x30 and that offset selected, so the typed digits below
            // fill the palette from there.
            display.ViewOffset = 0x30;
            display.SelectOffset(0x30, true);
            // Type a palette, right-click its first cell and send it on.
            foreach (char c in "0f162730")
                display.GetType().GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(display, new object[] { new KeyPressEventArgs(c) });
            // The right-button release is placed at the width minus 80 and the scroll bar's width,
            // 2 pixels down, which is the palette's first cell.
            display.GetType().GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(display, new object[] { new MouseEventArgs(MouseButtons.Right, 1, display.Width - 80 - SystemInformation.VerticalScrollBarWidth, 2, 0) });
            var menu = Get<ContextMenuStrip>(((PluginTabPage)tabs.SelectedTab).Plugin, "DisplayContextMenu");
            // The context menu opened by the right click is closed; its items can still be
            // clicked.
            menu.Close();
            menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "Use In Pattern Editor ->").PerformClick();
            // The typed bytes 0x0F, 0x16, 0x27 and 0x30, mapped through NesColors, become the
            // Pattern Editor's current palette. The selected tab is now the Pattern Editor, so the
            // command also switched tabs.
            Assert.Equal(new[] { 0x0F, 0x16, 0x27, 0x30 }.Select(i => Romulus.Nes.NesPalette.NesColors[i]), ((PatternEditor)((PluginTabPage)tabs.SelectedTab).Plugin).GetCurrentPal());
        }

        [Fact]
        public void DocumentStripSwitchesDocuments()
        {
            var first = Open(WriteRom("one.nes"));
            Open(WriteRom("two.nes"));
            var strip = Get<ToolStrip>(main, "DocumentList");
            // One button per open document, in opening order, labelled with its title.
            Assert.Equal(new[] { "one", "two" }, strip.Items.Cast<ToolStripItem>().Select(i => i.Text));
            Assert.True(strip.Parent.ClientRectangle.Contains(strip.Bounds), strip.Bounds.ToString());
            strip.Items[0].PerformClick();
            // Activating an MDI child completes through the message loop.
            Pump(() => main.ActiveMdiChild == first);
            Assert.True(((ToolStripButton)strip.Items[0]).Checked);
        }

        [Fact]
        public void SettingsPathIncludeIsSavedAndReadBack()
        {
            string tools = Path.Combine(folder, "tools");
            // The configuration object shown in the grid is edited directly, then the dialog is
            // closed.
            WhenShown<ConfigForm>(dialog =>
            {
                ((SolteLio.Config.SuitenesConfig)Find<PropertyGrid>(dialog).SelectedObject).PathIncludes.Add(tools);
                dialog.Close();
            });
            Click("mnuSettings");
            try
            {
                // Closing the main window writes the configuration, which LoadConfiguration then
                // reads back from disk.
                main.Close();
                Assert.Contains(tools, Program.LoadConfiguration().PathIncludes);
            }
            finally
            {
                // The configuration file is shared by every run, so the added path is removed and
                // the file saved again, even if the assertion fails.
                Program.Configuration.PathIncludes.Remove(tools);
                Program.SaveConfiguration();
            }
        }

        [Fact]
        public void EditorHelpShowsTheWholeTextOfEditorsWithHelp()
        {
            var tabs = Get<Crownwood.Magic.Controls.TabControl>(Open(WriteRom("game.nes")), "EditorTabs");
            var help = Get<ToolStripItem>(main, "mnuHelpEditorhelp");
            Func<string, string> shownHelp = title =>
            {
                Click("mnuHelpEditorhelp");
                // Last picks the help window opened most recently with that title.
                var window = Application.OpenForms.Cast<Form>().Last(f => f.Text == title);
                // Mono lays the text out while the window shows; text it cannot lay out throws here. The title is bold.
                for (int i = 0; i < 10; i++) Application.DoEvents();
                var box = Find<RichTextBox>(window);
                // The first character is selected so its font can be checked: the title line must
                // be bold.
                box.Select(0, 1);
                Assert.True(box.SelectionFont.Bold);
                string text = box.Text;
                window.Close();
                return text;
            };
            // A newly opened ROM starts on the Hex Editor tab.
            Assert.Contains("Tab or F3: While searching, moves to the next match", shownHelp("Hex Editor"));
            tabs.SelectedIndex = 2;
            // The Palette Editor has no help text, so the item is disabled.
            Assert.False(help.Enabled);
            tabs.SelectedIndex = 3;
            string pattern = shownHelp("Pattern Editor");
            Assert.Contains("Shift+right-drag makes a rectangular selection", pattern);
            Assert.Contains("Ctrl+G: Cycles the grid through White, Light, Black and Hidden.", pattern);
        }

        [Fact]
        public void UpdateCheckExpiryComesFirst()
        {
            string message = null;
            WhenShown<Form>(box =>
            {
                message = Get<string>(box, "msgbox_text");
                box.Close();
            }, f => f.GetType().Name == "MessageBoxForm");
            // A freshly built VersionUpdateResult is stored as the window's result, and then the
            // completion handler that the constructor unhooked is called directly.
            typeof(Form1).GetField("newVersionInfo", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(main, new VersionUpdateResult());
            typeof(Form1).GetMethod("UpdateCheckThread_RunWorkerCompleted", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(main, new object[] { null, new RunWorkerCompletedEventArgs(null, null, false) });
            // Expiry either disposes the window or hides it; both end the wait.
            Pump(() => main.IsDisposed || !main.Visible);
            // The expiry notice is the message shown, ahead of any update news.
            Assert.StartsWith("This version of SuiteNES has expired.", message);
        }
    }

    /// <summary>
    /// No window is created here; these tests build hosts and update results directly.
    /// </summary>
    public class MainWindowRuleTests
    {
        [Fact]
        public void ActiveEditorChangesPassedOnFromTheActiveDocumentOnly()
        {
            var host = new ApplicationHost();
            var document = new DocumentHost(host, null);
            int changes = 0;
            host.ActiveEditorChanged += (s, e) => changes++;
            host.AddDocument(document, false);

            // The document is not active yet, so its change is not passed on.
            document.SetActiveEditor(null);
            Assert.Equal(0, changes);
            host.SetActiveDocument(document);
            document.SetActiveEditor(null);
            // One change comes from making the document active and one from its next
            // SetActiveEditor call.
            Assert.Equal(2, changes);
        }

        [Fact]
        public void UpdateCheckStatuses()
        {
            var settings = SolteLio.Properties.Settings.Default;
            // The URL setting is shared, so it is saved here and put back in the finally block.
            object savedUrl = settings["VersionInfoURL"];
            // Port 0 asks the OS for a free port. The probe is stopped so that HttpListener can
            // bind the same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/version.txt";
            probe.Stop();
            string body = null;
            var listener = new HttpListener();
            // HttpListener needs a prefix that ends in "/", so the file name is cut from the URL.
            listener.Prefixes.Add(url.Replace("version.txt", ""));
            listener.Start();
            // Serves the current body to every request. Stopping or closing the listener makes
            // GetContext throw one of the caught exceptions, which ends the thread.
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var context = listener.GetContext();
                        // body is read when each request arrives, so changing it below changes the
                        // next answer.
                        byte[] data = Encoding.UTF8.GetBytes(body);
                        context.Response.OutputStream.Write(data, 0, data.Length);
                        context.Response.Close();
                    }
                }
                catch (HttpListenerException) { }
                catch (ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
            try
            {
                settings["VersionInfoURL"] = url;
                body = "NewestVersion=2.1\r\nMinimumVersion=1.0.0.0\r\n";
                // The constructor runs the check at once, since its results are asserted straight
                // away.
                var result = new VersionUpdateResult();
                Assert.Equal(VersionUpdateResult.ResultStatus.Ok, result.Status);
                Assert.Equal(new Version(2, 1), result.NewestVersion);
                // This reply has no minor-update line, so the property stays null.
                Assert.Null(result.NewestMinorUpdate);
                Assert.Equal(new Version(1, 0, 0, 0), result.MinimumVersion);

                body = "NewestVersion=soon";
                // A version that cannot be parsed gives ProgramError.
                Assert.Equal(VersionUpdateResult.ResultStatus.ProgramError, new VersionUpdateResult().Status);

                listener.Stop();
                // Once the listener is stopped, nothing accepts the request, which gives
                // ConnectionError.
                Assert.Equal(VersionUpdateResult.ResultStatus.ConnectionError, new VersionUpdateResult().Status);
            }
            finally
            {
                settings["VersionInfoURL"] = savedUrl;
                listener.Close();
            }
        }
    }
}
