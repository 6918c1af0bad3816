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
            var rom = new byte[16 + 0x4000 + 0x2000];
            rom[0] = (byte)'N'; rom[1] = (byte)'E'; rom[2] = (byte)'S'; rom[3] = 0x1A;
            rom[4] = 1; rom[5] = 1;
            return rom;
        }

        /// <summary>Loads an editor the way PluginTabPage.LoadEditor does and shows it in a window.</summary>
        T Open<T>(T editor, byte[] rom) where T : Control, IEditorComponent
        {
            var host = new EditorHost();
            host.SetPlugin(editor);
            editor.SetHost(host);
            (editor as IPluginConfig)?.CreateConfig();
            editor.Dock = DockStyle.Fill;
            ((IRomEditorComponent)editor).LoadRomFrom(new RomDocument(rom));
            editor.Initialize();
            window.Size = new System.Drawing.Size(900, 600);
            window.Controls.Add(editor);
            window.Show();
            Application.DoEvents();
            return editor;
        }

        static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        static object Call(object owner, string name, params object[] args)
        {
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (m != null) return m.Invoke(owner, args);
            }
            throw new MissingMethodException(name);
        }

        static void Type(Control control, string keys)
        {
            foreach (char c in keys) Call(control, "OnKeyPress", new KeyPressEventArgs(c));
        }

        static void Press(Control control, Keys key)
        {
            Call(control, "ProcessCmdKey", new Message(), key);
        }

        /// <summary>Clicks the menu or toolbar item with this text, searched through the items' drop-downs.</summary>
        static void Click(IEnumerable<ToolStripItem> items, string text)
        {
            var all = new List<ToolStripItem>();
            var pending = new Stack<ToolStripItem>(items);
            while (pending.Count > 0)
            {
                var item = pending.Pop();
                all.Add(item);
                if (item is ToolStripDropDownItem drop) foreach (ToolStripItem sub in drop.DropDownItems) pending.Push(sub);
            }
            all.Single(i => i.Text == text).PerformClick();
        }

        static void ClickMenu(Control editor, string text)
        {
            var host = (EditorHost)editor.GetType().GetProperty("Host").GetValue(editor);
            Click(host.UI.Menu.Items.Cast<ToolStripItem>(), text);
        }

        static void ClickTool(Control form, string text)
        {
            Click(form.Controls.OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()), text);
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
            var seen = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            var opened = new List<Form>();
            int next = 0;
            Exception failure = null;
            var clock = Stopwatch.StartNew();
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && !seen.Contains(f));
                    if (form != null && next < steps.Length && failure == null)
                    {
                        seen.Add(form);
                        opened.Add(form);
                        Action<Form> step = steps[next++];
                        form.BeginInvoke((Action)(() =>
                        {
                            try { step(form); }
                            catch (Exception ex) { failure = failure ?? ex; opened.ForEach(f => f.Close()); }
                        }));
                    }
                    else if (clock.ElapsedMilliseconds > 10000)
                    {
                        failure = failure ?? new TimeoutException("dialog steps run: " + next);
                        foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => !seen.Contains(f) || opened.Contains(f)).ToList()) f.Close();
                    }
                };
                timer.Start();
                trigger();
            }
            if (failure != null) throw new Exception("dialog step failed", failure);
            Assert.Equal(steps.Length, next);
        }

        /// <summary>Fills the single-line text dialog and presses OK.</summary>
        static Action<Form> Answer(string text)
        {
            return f =>
            {
                f.Controls.OfType<TextBox>().Single().Text = text;
                ((Button)f.AcceptButton).PerformClick();
            };
        }

        static Action<Form> PressButton(string text)
        {
            return f => f.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(c.Controls.Cast<Control>())).OfType<Button>().First(b => b.Text == text).PerformClick();
        }

        // ---- Header editor ----

        [Fact]
        public void HeaderFieldsWriteTheWorkingCopysHeader()
        {
            var editor = Open(new HeaderEditor(), NewRom());
            Find<NumericUpDown>(editor, "nudMapper").Value = 4;
            Find<CheckBox>(editor, "chkBattery").Checked = true;
            Find<RadioButton>(editor, "radVMirror").Checked = true;
            Find<TextBox>(editor, "txtPrgCount").Text = "8";

            Assert.Equal((MapperType)4, editor.Rom.Header.Mapper);
            Assert.True(editor.Rom.Header.BatteryPacked);
            Assert.Equal(Mirroring.Vertical, editor.Rom.Header.Mirroring);
            Assert.Equal(8, editor.Rom.Header.PrgRomCount);
        }

        [Fact]
        public void MapperDocsLinkShowsForDocumentedMappersOnly()
        {
            var editor = Open(new HeaderEditor(), NewRom());
            var mapper = Find<NumericUpDown>(editor, "nudMapper");
            var link = Find<LinkLabel>(editor, "lrkMapperdoc");
            mapper.Value = 5;
            Assert.False(link.Visible);
            mapper.Value = 4;
            Assert.True(link.Visible);

            Call(editor, "lnkMapperdoc_LinkClicked", link, null);
            Form info = Application.OpenForms.Cast<Form>().Last();
            try
            {
                Assert.Equal("Mapper 4", info.Text);
                Assert.Contains("MMC3", info.Controls[0].Text);
            }
            finally
            {
                info.Close();
            }
        }

        // ---- Hex editor ----

        [Fact]
        public void GoToMovesTheCursorAsDigitsAreTyped()
        {
            var hex = Open(new HexEditUI(), NewRom());
            ClickMenu(hex, "Go To...");
            Type(hex, "1");
            Assert.Equal(0x1, hex.CursorPosition);
            Type(hex, "2f");
            Assert.Equal(0x12F, hex.CursorPosition);
            // Digits past the data length drop the oldest ones: 12F5F is too large, 2F5F is not.
            Type(hex, "5f");
            Assert.Equal(0x2F5F, hex.CursorPosition);
        }

        [Fact]
        public void FindSelectsEachMatchAndReportsTheWrapAround()
        {
            byte[] rom = NewRom();
            rom[0x200] = 0xA9; rom[0x201] = 0x05;
            rom[0x3000] = 0xA9; rom[0x3001] = 0x05;
            var hex = Open(new HexEditUI(), rom);
            hex.PlaceCursor(0x1000);

            ClickMenu(hex, "Find...");
            Type(hex, "a905");
            Assert.Equal(new[] { 0x3000, 0x3001 }, new[] { hex.SelectionTop, hex.SelectionBottom });
            Press(hex, Keys.F3);
            Assert.Equal(0x200, hex.SelectionTop);
            // Find again steps on too; coming back to the first match reports the wrap.
            ClickMenu(hex, "Find...");
            Assert.Equal(0x3000, hex.SelectionTop);
            Assert.Contains("looped around", StatusText(hex));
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
            Assert.Equal(0x400, hex.SelectionTop);
            Assert.StartsWith("Text match", StatusText(hex));
            Type(hex, "\r");

            // "BCD" is 0x42 0x43 0x44: the same steps as 21 22 23.
            Press(hex, Keys.Tab);
            Assert.True(hex.TextMode);
            ClickMenu(hex, "Find relative...");
            Type(hex, "BCD");
            Assert.Equal(new[] { 0x500, 0x502 }, new[] { hex.SelectionTop, hex.SelectionBottom });
        }

        [Fact]
        public void TableEditorAddsEditsDeletesImportsAndExportsTables()
        {
            var hex = Open(new HexEditUI(), NewRom());
            string tbl = Path.GetTempFileName();
            File.WriteAllLines(tbl, new[] { "41=X", "42=Y" });
            string exported = tbl + ".out";
            try
            {
                WithDialogs(() => ClickMenu(hex, "Table Editor"),
                    table =>
                    {
                        ClickTool(table, "New Table");
                        var tables = Find<ListBox>(table, "TableList");
                        Assert.Equal(new[] { "default", "jp" }, tables.Items.Cast<string>());

                        // Typing on an entry maps the key to that byte and steps on.
                        var entries = Find<ListBox>(table, "TableEntryList");
                        entries.SelectedIndex = 0x30;
                        Call(table, "TableEntryList_KeyPress", entries, new KeyPressEventArgs('@'));
                        Assert.Equal(0x31, entries.SelectedIndex);
                        Assert.Equal(" 30 = @", entries.Items[0x30].ToString());
                        table.Controls.OfType<ToolStrip>().Single().Items.OfType<ToolStripTextBox>().Single().Text = "2A";
                        Assert.Equal(" 31 = *", entries.Items[0x31].ToString());

                        ClickTool(table, "Import Table File");
                        Assert.Equal(3, tables.Items.Count);
                        Assert.Equal(" 41 = X", entries.Items[0x41].ToString());
                        ClickTool(table, "Export Table File");

                        ClickTool(table, "Delete Table");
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

        /// <summary>Types a path into a file dialog and accepts it.</summary>
        static Action<Form> FileDialogAnswer(string path)
        {
            return f =>
            {
                // Mono's own file dialog: the file name box is the last plain combo box.
                f.Controls.OfType<ComboBox>().Last(c => c.GetType() == typeof(ComboBox)).Text = path;
                PressButton(f.Controls.OfType<Button>().Any(b => b.Text == "Save") ? "Save" : "Open")(f);
            };
        }
    }
}
