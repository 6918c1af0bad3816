/*
 * Drives the ROM editor controls through their own protected handlers, reached by reflection,
 * inside a real window. Open loads an editor with a blank iNES image or a file and shows it. The
 * helpers send keys, mouse events and menu clicks, and read private fields. WithDialogs runs a
 * trigger while a timer watches for newly opened forms and hands each to the next scripted step,
 * so modal dialogs can be answered from inside the message loop. Each test then checks ROM bytes,
 * cursor or selection offsets, undo and redo, or status text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Romulus.Nes;
using Romulus.Plugin;
using SolteLio;
using Xunit;

namespace SuiteNES.Tests
{
    /// <summary>
    /// xUnit builds a new instance per test and disposes it afterwards, so each test gets its own
    /// window.
    /// </summary>
    public class EditorTests : IDisposable
    {
        readonly Form window = new Form();

        public void Dispose()
        {
            window.Dispose();
        }

        /// <summary>An iNES image: one 16 KB PRG bank and one 8 KB CHR bank, mapper 0.</summary>
        static byte[] NewRom()
        {
            // A 16-byte header, then $4000 of PRG and $2000 of CHR, 0x6010 bytes in all. CHR
            // starts at 0x4010, the offset the pattern tests use.
            var rom = new byte[16 + 0x4000 + 0x2000];
            // The magic bytes, then PRG and CHR bank counts; flag bytes stay zero, giving mapper
            // 0.
            rom[0] = (byte)'N'; rom[1] = (byte)'E'; rom[2] = (byte)'S'; rom[3] = 0x1A;
            rom[4] = 1; rom[5] = 1;
            return rom;
        }

        /// <summary>Loads an editor the way PluginTabPage.LoadEditor does (a ROM, or a project file) and shows it in a window.</summary>
        T Open<T>(T editor, byte[] rom, string file = null) where T : Control, IEditorComponent
        {
            // Host and editor are linked both ways before any content loads. A config is only
            // created for editors that implement IPluginConfig.
            var host = new EditorHost();
            host.SetPlugin(editor);
            editor.SetHost(host);
            (editor as IPluginConfig)?.CreateConfig();
            editor.Dock = DockStyle.Fill;
            // A file path takes the file-editor route; otherwise the byte array is wrapped in a
            // RomDocument, so rom may be null when file is given.
            if (file != null)
                ((IFileEditorComponent)editor).LoadFile(file);
            else
                ((IRomEditorComponent)editor).LoadRomFrom(new RomDocument(rom));
            editor.Initialize();
            window.Size = new System.Drawing.Size(900, 600);
            window.Controls.Add(editor);
            window.Show();
            // Runs pending layout and paint messages, so sizes such as display.Width are real when
            // tests read them.
            Application.DoEvents();
            return editor;
        }

        static T Field<T>(object owner, string name)
        {
            // Private instance fields only, by exact name; a wrong name makes GetField return null
            // and the call throw.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all descendants and takes the first control with that name; none found
            // throws.
            return (T)parent.Controls.Find(name, true)[0];
        }

        static object Call(object owner, string name, params object[] args)
        {
            // DeclaredOnly with NonPublic only sees methods declared on that exact type. Protected
            // handlers like OnKeyPress often live on framework base classes, so the walk climbs
            // base types, and the most derived declaration wins.
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (m != null) return m.Invoke(owner, args);
            }
            throw new MissingMethodException(name);
        }

        static void Type(Control control, string keys)
        {
            // One KeyPress per character, as typing sends them.
            foreach (char c in keys) Call(control, "OnKeyPress", new KeyPressEventArgs(c));
        }

        static void Press(Control control, Keys key)
        {
            // An empty Message; only the key value picks the command.
            Call(control, "ProcessCmdKey", new Message(), key);
        }

        /// <summary>Clicks the menu or toolbar item with this text, searched through the items' drop-downs.</summary>
        static void Click(ToolStrip strip, string text)
        {
            var all = new List<ToolStripItem>();
            // Depth-first over every item and drop-down item, so Single below needs the text to be
            // unique across the whole strip.
            var pending = new Stack<ToolStripItem>(strip.Items.Cast<ToolStripItem>());
            while (pending.Count > 0)
            {
                var item = pending.Pop();
                all.Add(item);
                if (item is ToolStripDropDownItem drop) foreach (ToolStripItem sub in drop.DropDownItems) pending.Push(sub);
            }
            // What Mono does on a mouse click: the strip's ItemClicked, then the item's own click.
            ToolStripItem clicked = all.Single(i => i.Text == text);
            // Items with no owning strip skip ItemClicked and only get their own click.
            if (clicked.Owner != null) Call(clicked.Owner, "OnItemClicked", new ToolStripItemClickedEventArgs(clicked));
            Call(clicked, "HandleClick", 1, EventArgs.Empty);
        }

        static void ClickMenu(Control editor, string text)
        {
            // The main menu hangs off the host's UI, not the editor.
            var host = (EditorHost)editor.GetType().GetProperty("Host").GetValue(editor);
            Click(host.UI.Menu, text);
        }

        static void Mouse(Control control, string what, MouseButtons button, int x, int y)
        {
            // what is "Down", "Up" or "Move", building the handler name; one click, no wheel
            // delta.
            Call(control, "OnMouse" + what, new MouseEventArgs(button, 1, x, y, 0));
        }

        static void Key(Control control, Keys keys)
        {
            Call(control, "OnKeyDown", new KeyEventArgs(keys));
        }

        static string StatusText(Control editor)
        {
            return ((EditorHost)editor.GetType().GetProperty("Host").GetValue(editor)).StatusText;
        }

        /// <summary>
        /// Runs trigger, giving each form that opens meanwhile (modal dialogs included) to the next step,
        /// from the message loop. Forms still open after ten seconds are closed, so a test fails instead of hanging.
        /// </summary>
        static void WithDialogs(Action trigger, params Action<Form>[] steps)
        {
            // Forms already open are marked seen, so only ones that open during trigger go to the
            // steps.
            var seen = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            var opened = new List<Form>();
            int next = 0;
            Exception failure = null;
            var clock = Stopwatch.StartNew();
            // This Timer ticks on the UI thread and keeps ticking inside a modal dialog's message
            // loop, which is how steps reach dialogs opened while trigger is blocked.
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    // The last visible unseen form is taken as the newest.
                    Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && !seen.Contains(f));
                    // After a failure no more forms are handed out; the timeout branch then closes
                    // what is left.
                    if (form != null && next < steps.Length && failure == null)
                    {
                        seen.Add(form);
                        opened.Add(form);
                        Action<Form> step = steps[next++];
                        // BeginInvoke lets the tick return first, so a step that opens its own
                        // modal dialog doesn't stop later ticks from serving it.
                        form.BeginInvoke((Action)(() =>
                        {
                            try { step(form); }
                            catch (Exception ex) { failure = failure ?? ex; opened.ForEach(f => f.Close()); }
                        }));
                    }
                    else if (clock.ElapsedMilliseconds > 10000)
                    {
                        failure = failure ?? new TimeoutException("dialog steps run: " + next);
                        // Closes forms that are new or were handed out, leaving other pre-existing
                        // forms alone.
                        foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => !seen.Contains(f) || opened.Contains(f)).ToList()) f.Close();
                    }
                };
                timer.Start();
                // trigger runs synchronously on this thread and returns once its dialogs have
                // closed.
                trigger();
            }
            // Rethrown on the test thread, so xUnit reports the step's error.
            if (failure != null) throw new Exception("dialog step failed", failure);
            // Fails if fewer dialogs opened than there are steps.
            Assert.Equal(steps.Length, next);
        }

        /// <summary>Fills the single-line text dialog and presses OK.</summary>
        static Action<Form> Answer(string text)
        {
            return f =>
            {
                // The dialog must have exactly one top-level TextBox.
                f.Controls.OfType<TextBox>().Single().Text = text;
                ((Button)f.AcceptButton).PerformClick();
            };
        }

        static Action<Form> PressButton(string text)
        {
            // Looks at top-level controls and their direct children only, one level deep.
            return f => f.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(c.Controls.Cast<Control>())).OfType<Button>().First(b => b.Text == text).PerformClick();
        }

        // ---- Header editor ----

        [Fact]
        public void MapperDocsLinkShowsForDocumentedMappersOnly()
        {
            var editor = Open(new HeaderEditor(), NewRom());
            var mapper = Find<NumericUpDown>(editor, "nudMapper");
            var link = Find<LinkLabel>(editor, "lrkMapperdoc");
            // The link's visibility follows the mapper number as it changes: mapper 5 hides it,
            // mapper 4 shows it.
            mapper.Value = 5;
            Assert.False(link.Visible);
            mapper.Value = 4;
            Assert.True(link.Visible);

            // The handler is called directly with null event args; the info form it opens is then
            // the last open form.
            Call(editor, "lnkMapperdoc_LinkClicked", link, null);
            Form info = Application.OpenForms.Cast<Form>().Last();
            try
            {
                Assert.Equal("Mapper 4", info.Text);
                Assert.Contains("MMC3", info.Controls[0].Text);
            }
            finally
            {
                // Closed in finally, so a failed assertion can't leave it open.
                info.Close();
            }
        }

        // ---- Hex editor ----

        [Fact]
        public void GoToMovesTheCursorAsDigitsAreTyped()
        {
            var hex = Open(new HexEditUI(), NewRom());
            // In Go To mode, each typed hex digit shifts into the target offset and the cursor
            // follows at once.
            ClickMenu(hex, "Go To...");
            Type(hex, "1");
            Assert.Equal(0x1, hex.CursorPosition);
            Type(hex, "2f");
            Assert.Equal(0x12F, hex.CursorPosition);
            // Digits past the data length drop the oldest ones: 12F5F is too large, 2F5F is not.
            Type(hex, "5f");
            // After 1, 2, F, 5, F the value would be 0x12F5F, past the 0x6010-byte image, so the
            // oldest digit falls off, leaving 0x2F5F.
            Assert.Equal(0x2F5F, hex.CursorPosition);
        }

        [Fact]
        public void FindSelectsEachMatchAndReportsTheWrapAround()
        {
            byte[] rom = NewRom();
            rom[0x200] = 0xA9; rom[0x201] = 0x05;
            rom[0x3000] = 0xA9; rom[0x3001] = 0x05;
            rom[0x4FF] = 0xC3; rom[rom.Length - 1] = 0xE7;
            var hex = Open(new HexEditUI(), rom);
            // The search starts after 0x1000, so the first hit is 0x3000 rather than 0x200.
            hex.PlaceCursor(0x1000);

            ClickMenu(hex, "Find...");
            Type(hex, "a905");
            // The selection covers both matched bytes inclusively.
            Assert.Equal(new[] { 0x3000, 0x3001 }, new[] { hex.SelectionTop, hex.SelectionBottom });
            // F3 runs past the end and wraps to the match at 0x200.
            Press(hex, Keys.F3);
            Assert.Equal(0x200, hex.SelectionTop);
            // Find again steps on too; coming back to the first match reports the wrap.
            ClickMenu(hex, "Find...");
            Assert.Equal(0x3000, hex.SelectionTop);
            Assert.Contains("looped around", StatusText(hex));

            // A lone match just before the cursor is found, and find-next comes back to it.
            Type(hex, "\r");
            hex.PlaceCursor(0x500);
            ClickMenu(hex, "Find...");
            Type(hex, "c3");
            // From 0x500, the only C3 lies just behind the cursor at 0x4FF, so the search wraps to
            // reach it.
            Assert.Equal(0x4FF, hex.SelectionTop);
            Press(hex, Keys.F3);
            Assert.Equal(0x4FF, hex.SelectionTop);
            Assert.Contains("looped around", StatusText(hex));
            // Find-next from a match on the last byte goes on from the first byte.
            Type(hex, "\r");
            ClickMenu(hex, "Find...");
            Type(hex, "e7");
            Press(hex, Keys.F3);
            // Searching on from the last byte wraps to offset 0 and finds the lone E7 again.
            Assert.Equal(rom.Length - 1, hex.SelectionTop);
        }

        [Fact]
        public void FindFallsBackToTextAndFindRelativeMatchesShiftedBytes()
        {
            byte[] rom = NewRom();
            rom[0x400] = (byte)'z'; rom[0x401] = (byte)'q';
            rom[0x500] = 0x21; rom[0x501] = 0x22; rom[0x502] = 0x23;
            var hex = Open(new HexEditUI(), rom);

            // "zq" is no hex, so the text reading of the same keys is searched.
            ClickMenu(hex, "Find...");
            Type(hex, "zq");
            // zq has no hex reading, so its text bytes are matched at 0x400.
            Assert.Equal(0x400, hex.SelectionTop);
            Assert.StartsWith("Text match", StatusText(hex));
            Type(hex, "\r");

            // "BCD" is 0x42 0x43 0x44: the same steps as 21 22 23.
            Press(hex, Keys.Tab);
            Assert.True(hex.TextMode);
            ClickMenu(hex, "Find relative...");
            // Relative find compares the steps between bytes: B C D rise by 1 each, like 21 22 23,
            // so 0x500–0x502 matches.
            Type(hex, "BCD");
            Assert.Equal(new[] { 0x500, 0x502 }, new[] { hex.SelectionTop, hex.SelectionBottom });
        }

        [Fact]
        public void TableEditorAddsEditsDeletesImportsAndExportsTables()
        {
            var hex = Open(new HexEditUI(), NewRom());
            string tbl = Path.GetTempFileName();
            // One "hex=character" pair per line.
            File.WriteAllLines(tbl, new[] { "41=X", "42=Y" });
            string exported = tbl + ".out";
            try
            {
                // Dialogs come in order: the table editor itself, the name prompt from New Table,
                // the open dialog from Import, the save dialog from Export, and the dialog that
                // Delete Table opens, answered with OK. The later ones open while the first step
                // is still running.
                WithDialogs(() => ClickMenu(hex, "Table Editor"),
                    table =>
                    {
                        var tools = table.Controls.OfType<ToolStrip>().Single();
                        Click(tools, "New Table");
                        var tables = Find<ListBox>(table, "TableList");
                        Assert.Equal(new[] { "default", "jp" }, tables.Items.Cast<string>());

                        // Typing on an entry maps the key to that byte and steps on.
                        var entries = Find<ListBox>(table, "TableEntryList");
                        // Each entry's index is its byte value, so index 0x30 is byte 30.
                        entries.SelectedIndex = 0x30;
                        Call(table, "TableEntryList_KeyPress", entries, new KeyPressEventArgs('@'));
                        Assert.Equal(0x31, entries.SelectedIndex);
                        Assert.Equal(" 30 = @", entries.Items[0x30].ToString());
                        // The toolbar box takes a hex character code: 2A sets the selected entry,
                        // 31, to '*'.
                        tools.Items.OfType<ToolStripTextBox>().Single().Text = "2A";
                        Assert.Equal(" 31 = *", entries.Items[0x31].ToString());

                        // Mono's file dialogs otherwise open in the folder last used by any program.
                        Field<FileDialog>(table, "tableOpener").InitialDirectory = Field<FileDialog>(table, "tableSaver").InitialDirectory = Path.GetTempPath();
                        Click(tools, "Import Table File");
                        // Import adds a third table and shows it, with 41 = X.
                        Assert.Equal(3, tables.Items.Count);
                        Assert.Equal(" 41 = X", entries.Items[0x41].ToString());
                        Click(tools, "Export Table File");

                        // Deleting the imported table leaves default and jp; jp is then selected
                        // before the editor closes.
                        Click(tools, "Delete Table");
                        Assert.Equal(2, tables.Items.Count);
                        tables.SelectedIndex = 1;
                        table.Close();
                    },
                    Answer("jp"),
                    FileDialogAnswer(tbl),
                    FileDialogAnswer(exported),
                    PressButton("OK"));

                Assert.Equal(new[] { "41=X", "42=Y" }, File.ReadAllLines(exported));
                // The table chosen when the editor closed ("jp") now shows bytes in the text column.
                Assert.Equal('@', Call(hex, "GetCharForByte", (byte)0x30));
            }
            finally
            {
                File.Delete(tbl);
                File.Delete(exported);
            }
        }

        [Fact]
        public void TypedNibblesAndCharsEditTheRomMoveTheCursorAndUndo()
        {
            var hex = Open(new HexEditUI(), NewRom());
            hex.PlaceCursor(0x10);
            Type(hex, "4");
            // The first nibble sets the high half (0x40) and the cursor stays put; the second
            // completes 0x42 and steps to 0x11.
            Assert.Equal(new[] { 0x40, 0x10 }, new[] { hex.Rom.data[0x10], hex.CursorPosition });
            Type(hex, "2");
            Assert.Equal(new[] { 0x42, 0x11 }, new[] { hex.Rom.data[0x10], hex.CursorPosition });
            Press(hex, Keys.Tab);
            Type(hex, "AB");
            // In text mode each character writes its ASCII byte, A = 41 and B = 42, at 0x11 and
            // 0x12.
            Assert.Equal(new byte[] { 0x42, 0x41, 0x42 }, hex.Rom.data.Skip(0x10).Take(3));
            Assert.Equal(0x13, hex.CursorPosition);

            // The edits of neighbouring bytes make one undo step, which puts the cursor back at its start.
            hex.Host.Undo();
            Assert.Equal(new byte[3], hex.Rom.data.Skip(0x10).Take(3));
            Assert.Equal(0x10, hex.CursorPosition);
            hex.Host.Redo();
            Assert.Equal(new byte[] { 0x42, 0x41, 0x42 }, hex.Rom.data.Skip(0x10).Take(3));
            Assert.Equal(0x13, hex.CursorPosition);
        }

        // ---- Palette editor ----

        [Fact]
        public void TypedPaletteBytesReachTheRomAndUndo()
        {
            var pal = Open(new PaletteEditor(), NewRom());
            var display = Find<PaletteDisplay>(pal, "display");
            display.SelectOffset(0x20, true);
            // Two hex digits make one byte; after the second digit the selection moves to the next
            // offset.
            Type(display, "16");
            Assert.Equal(0x16, pal.Rom.data[0x20]);
            Assert.Equal(0x21, display.SelectedOffset);

            pal.Host.Undo();
            Assert.Equal(0, pal.Rom.data[0x20]);
            pal.Host.Redo();
            Assert.Equal(0x16, pal.Rom.data[0x20]);
        }

        [Fact]
        public void BookmarksAreAddedRenamedGoneToAndRemoved()
        {
            var pal = Open(new PaletteEditor(), NewRom());
            var display = Find<PaletteDisplay>(pal, "display");
            var favorites = Find<SolteLio.PalEdit.PaletteFavoriteListBox>(pal, "favorites");
            display.ViewOffset = 0x1000;
            var menu = Field<ContextMenuStrip>(pal, "DisplayContextMenu");
            int shown = 0;
            menu.Opened += (s, e) => shown++;
            // Right-click the last cell of the second row: the menu opens once.
            Mouse(display, "Up", MouseButtons.Right, display.Width - SystemInformation.VerticalScrollBarWidth - 10, 20);
            // The popup is closed straight away; the counter proves it opened exactly once.
            menu.Close();
            Assert.Equal(1, shown);
            WithDialogs(() => Click(menu, "Add Bookmark"), Answer("title screen"));
            // 0x1007 is the last cell of the second row from 0x1000, so rows hold four cells:
            // 0x1004–0x1007.
            Assert.Equal(0x1007, favorites.Items[0].offset);
            Assert.Equal("title screen", favorites.Items[0].name);

            display.ViewOffset = 0;
            favorites.SelectedIndex = 0;
            // Selecting the bookmark moves both the selection and the view to its offset.
            Assert.Equal(new[] { 0x1007, 0x1007 }, new[] { display.SelectedOffset, display.ViewOffset });
            // A byte typed in the display repaints the bookmark that shows it.
            var repainted = new List<System.Drawing.Rectangle>();
            favorites.Invalidated += (s, e) => repainted.Add(e.InvalidRect);
            Type(display, "2a");
            // The bookmark row's rectangle must be among the invalidated areas after the byte
            // changes.
            Assert.Contains(favorites.GetItemRectangle(0), repainted);

            var bookmarkMenu = Field<ContextMenuStrip>(pal, "BookmarkContextMenu");
            WithDialogs(() => Click(bookmarkMenu, "Rename"), Answer("title"));
            Assert.Equal("title", favorites.Items[0].name);
            // Remove needs no dialog.
            Click(bookmarkMenu, "Remove");
            Assert.Equal(0, favorites.Items.Count);
        }

        [Fact]
        public void EditorsJumpToEachOthersOffsets()
        {
            byte[] rom = NewRom();
            // Four palette bytes at 0x30, expected later as the pattern editor's colours.
            rom[0x30] = 0x0F; rom[0x31] = 0x16; rom[0x32] = 0x27; rom[0x33] = 0x30;
            var hex = Open(new HexEditUI(), rom);
            var pal = Open(new PaletteEditor(), rom);
            var pat = Open(new PatternEditor(), rom);
            // The host finds the open editor behind a proxy interface, as RomEditForm.GetEditorProxy does.
            var editors = new Dictionary<string, object> { { "IHexEditor", hex }, { "IPaletteEditor", pal }, { "IPatternEditor", pat } };
            foreach (Control editor in new Control[] { hex, pal, pat })
                ((EditorHost)editor.GetType().GetProperty("Host").GetValue(editor)).NeedProxy += (s, e) => e.ReturnValue = new Romulus.Reflect.PluginProxy(editors[e.InterfaceName], e.InterfaceName);

            hex.PlaceCursor(0x30);
            // Sends the hex cursor offset to the palette editor's selection.
            Click(Field<ContextMenuStrip>(hex, "HexAreaMenu"), "Edit Palette Data ->");
            var display = Find<PaletteDisplay>(pal, "display");
            Assert.Equal(0x30, display.SelectedOffset);

            // Right-click the first cell of the top row, then send that offset on.
            display.ViewOffset = 0x30;
            // y 2 lands in the top row, which starts at the 0x30 view offset.
            Mouse(display, "Up", MouseButtons.Right, display.Width - 80 - SystemInformation.VerticalScrollBarWidth, 2);
            var menu = Field<ContextMenuStrip>(pal, "DisplayContextMenu");
            menu.Close();
            Click(menu, "Use In Pattern Editor ->");
            // The four bytes at 0x30 become the pattern palette through the NesColors lookup.
            Assert.Equal(new[] { 0x0F, 0x16, 0x27, 0x30 }.Select(i => NesPalette.NesColors[i]), pat.GetCurrentPal());
            // The cursor is moved away first, so Edit Hex must bring it back to 0x30.
            hex.PlaceCursor(0);
            Click(menu, "Edit Hex ->");
            Assert.Equal(0x30, hex.CursorPosition);
        }

        // ---- Pattern editor ----

        [Fact]
        public void PatternBrowsingByteAdjustZoomAndGrid()
        {
            var pat = Open(new PatternEditor(), NewRom());
            var toolbar = Field<ToolStrip>(pat, "toolbar");
            pat.Offset = 0x4000;
            Click(toolbar, "Increment Offset");
            Click(toolbar, "Increment Offset");
            Click(toolbar, "Decrement Offset");
            // Each click moves one byte: two up and one down from 0x4000 gives 0x4001.
            Assert.Equal(0x4001, pat.NetOffset);

            Click(toolbar, "1600%");
            Click(toolbar, "300%");
            // Each zoom item sets its own scale: 1600% gives tile scale 16, and 300% gives ROM
            // scale 3.
            Assert.Equal(new[] { 16, 3 }, new[] { pat.TileScale, pat.RomScale });

            // Black sits two drop-down levels below the plugin menu's top items.
            var black = (ToolStripMenuItem)Field<MenuStrip>(pat, "PluginMenu").Items.Cast<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>()).SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>()).Single(m => m.Text == "Black");
            Press(pat, Keys.Control | Keys.G);
            Press(pat, Keys.Control | Keys.G);
            // Two presses of Ctrl+G leave the grid colour on Black.
            Assert.True(black.Checked);
        }

        [Fact]
        public void TwoPatternEditorsEachDrawTheirOwnGridColour()
        {
            // Red channel of a pixel on the first column's grid line, as the display paints it now.
            Func<PatternEditor, int> gridRed = pat =>
            {
                var display = Field<Control>(pat, "display");
                using (var bitmap = new System.Drawing.Bitmap(display.Width, display.Height))
                {
                    display.DrawToBitmap(bitmap, display.ClientRectangle);
                    // Pixel (0,3) lies on the first column's grid line.
                    return bitmap.GetPixel(0, 3).R;
                }
            };
            var black = Open(new PatternEditor(), NewRom());
            Click(Field<MenuStrip>(black, "PluginMenu"), "Black");
            Assert.True(gridRed(black) < 0x40);
            var white = Open(new PatternEditor(), NewRom());
            Assert.True(gridRed(white) > 0x80);
            // Opening a second editor with the default grid must not change the first editor's
            // black grid.
            Assert.True(gridRed(black) < 0x40);
        }

        [Fact]
        public void PixelsAndFlipsLandInTheTileBytesAndBoxesCloseAndCorral()
        {
            var pat = Open(new PatternEditor(), NewRom());
            var toolbar = Field<ToolStrip>(pat, "toolbar");
            // 0x4010 is the first CHR tile.
            pat.OpenPatternForEdit(0x4010);
            var box = pat.Controls.OfType<PatternBox>().Single();
            int scale = pat.TileScale;

            // Left button paints the primary colour, right button the secondary one.
            pat.SelectedColorIndex = 3;
            pat.SelectedAltColorIndex = 1;
            Mouse(box, "Down", MouseButtons.Left, 1 * scale + 1, 0);
            Mouse(box, "Down", MouseButtons.Right, 0, 2 * scale + 1);
            // 2bpp tiles: pixel (1,0) in colour 3 sets bit 6 in both plane 0 (0x4010) and plane 1
            // (0x4018), giving 0x40. Pixel (0,2) in colour 1 sets bit 7 of plane 0, row 2 only:
            // 0x80 at 0x4012.
            Assert.Equal(new byte[] { 0x40, 0, 0x80 }, pat.Data.Skip(0x4010).Take(3));
            Assert.Equal(0x40, pat.Data[0x4018]);

            box.Focus();
            Click(toolbar, "Flip Horizontal");
            // A horizontal flip mirrors the bits in each row: 0x40 becomes 0x02 and 0x80 becomes
            // 0x01.
            Assert.Equal(new byte[] { 0x02, 0, 0x01 }, pat.Data.Skip(0x4010).Take(3));
            Click(toolbar, "Flip Vertical");
            // A vertical flip reverses the rows: row 2 goes to row 5 (0x4015 = 01) and row 0 to
            // row 7 (0x4017 = 02), in both planes.
            Assert.Equal(new byte[] { 0x01, 0, 0x02 }, pat.Data.Skip(0x4015).Take(3));
            Assert.Equal(0x02, pat.Data[0x4018 + 7]);

            // A box dragged out of the edit area is brought back by Corral Stragglers.
            box.Location = new System.Drawing.Point(-500, -500);
            Click(Field<MenuStrip>(pat, "PluginMenu"), "Corral Stragglers");
            Assert.True(box.Left > 0 && box.Top >= 0);

            box.Focus();
            // The box was focused first, so the close acts on it.
            Click(toolbar, "Close Pattern (Alt + Click)");
            Assert.Empty(pat.Controls.OfType<PatternBox>());
        }

        [Fact]
        public void ColourButtonsTakeDialogColoursAndPalettesFromTheRomWithHistory()
        {
            byte[] rom = NewRom();
            rom[0x20] = 0x0F; rom[0x21] = 0x16; rom[0x22] = 0x27; rom[0x23] = 0x30;
            var pat = Open(new PatternEditor(), rom);
            var first = Field<ToolStripButton>(pat, "btnPal1");
            // Double-click opens a colour dialog; its "2A" button picks NES colour 0x2A.
            WithDialogs(() => Call(pat, "palDoubleClick", first, EventArgs.Empty), PressButton("2A"));
            Assert.Equal(NesPalette.NesColors[0x2A], first.BackColor);
            var before = pat.GetCurrentPal();

            // Reads the four bytes at ROM offset 0x20 as the current palette.
            pat.LoadPaletteFrom((pHRom)0x20);
            Assert.Equal(new[] { 0x0F, 0x16, 0x27, 0x30 }.Select(i => NesPalette.NesColors[i]), pat.GetCurrentPal());
            // The palette it replaced is kept in the Palettes menu, newest first.
            var history = Field<ToolStripDropDownButton>(pat, "PalList");
            // The newest history entry is the palette that was just replaced.
            history.DropDownItems[0].PerformClick();
            Assert.Equal(before, pat.GetCurrentPal());
        }

        [Fact]
        public void SelectedTilesAreCopiedAndPastedWhereTheFloatingTilesAreDropped()
        {
            byte[] rom = NewRom();
            // Bytes 1..32 fill the two tiles at 0x4010.
            for (int i = 0; i < 32; i++) rom[0x4010 + i] = (byte)(i + 1);
            var pat = Open(new PatternEditor(), rom);
            pat.Offset = 0x4000;
            var display = Field<Control>(pat, "display");
            // Sixteen tiles per display row.
            int tile = display.Width / 16;

            // Right-drag over tiles 0 and 1 of the first row selects them.
            Mouse(display, "Down", MouseButtons.Right, 0, 1);
            Mouse(display, "Move", MouseButtons.Right, tile + 1, 1);
            Mouse(display, "Up", MouseButtons.Right, tile + 1, 1);
            ((IPluginClipboardEvents)pat).OnCopy();
            ((IPluginClipboardEvents)pat).OnPaste();
            // Pasted tiles float at tile (3,3); the right arrow moves them one tile on and Enter drops them.
            Call(display, "ProcessCmdKey", new Message(), Keys.Right);
            Call(display, "ProcessCmdKey", new Message(), Keys.Enter);
            // The drop lands at tile (4,3): 16 bytes per tile and 256 per row of 16 tiles, so
            // 0x4000 + 0x40 + 0x300 = 0x4340 receives the 32 bytes copied from 0x4000.
            Assert.Equal(rom.Skip(0x4000).Take(32), pat.Data.Skip(0x4000 + 4 * 16 + 3 * 256).Take(32));
        }

        [Fact]
        public void ResizedGfxFileKeepsItsLeadingBytesAndIsSavedAtTheNewLength()
        {
            string gfx = Path.GetTempFileName();
            // The file holds bytes 1..256, so the kept prefix can be checked after shrinking.
            File.WriteAllBytes(gfx, Enumerable.Range(1, 0x100).Select(i => (byte)i).ToArray());
            try
            {
                var pat = Open(new PatternEditor(), null, gfx);
                var toolbar = Field<ToolStrip>(pat, "toolbar");
                WithDialogs(() => Click(toolbar, "Resize File"), f =>
                {
                    f.Controls.OfType<NumericUpDown>().Single().Value = 0x2000;
                    ((Button)f.AcceptButton).PerformClick();
                });
                Assert.Equal(0x2000, pat.Data.Length);
                // The scroll bar reaches the new rows, one line per 256 bytes.
                Assert.Equal(0x20, Field<ScrollBar>(pat, "scroll").Maximum);
                WithDialogs(() => Click(Field<MenuStrip>(pat, "PluginMenu"), "Resize File..."), f =>
                {
                    f.Controls.OfType<NumericUpDown>().Single().Value = 0x20;
                    ((Button)f.AcceptButton).PerformClick();
                });
                pat.Save();
                // Shrinking to 0x20 through the menu keeps the leading bytes 1..32, and Save
                // writes exactly that length.
                Assert.Equal(Enumerable.Range(1, 0x20).Select(i => (byte)i), File.ReadAllBytes(gfx));
            }
            finally
            {
                File.Delete(gfx);
            }
        }

        /// <summary>Types a path into a file dialog and accepts it.</summary>
        static Action<Form> FileDialogAnswer(string path)
        {
            return f =>
            {
                // Mono's own file dialog: the file name box is the last plain combo box.
                f.Controls.OfType<ComboBox>().Last(c => c.GetType() == typeof(ComboBox)).Text = path;
                // A Save button means a save dialog; otherwise it is an open dialog.
                PressButton(f.Controls.OfType<Button>().Any(b => b.Text == "Save") ? "Save" : "Open")(f);
            };
        }
    }
}
