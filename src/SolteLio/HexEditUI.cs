/*
 * Hosts a hex editor for a ROM or a plain file inside the plugin host. The control shows the bytes
 * of a Rom's data array and maps bytes to characters through the selected single-byte table. Every
 * typed nibble, text byte and paste becomes an action run through Host.Actions, and the
 * ByteEditActions dispatcher reports back when one is done, undone or redone. Typed characters go
 * to one of three input modes: data entry passes them to the base editor, address entry collects
 * hex digits into a go-to offset, and search entry feeds them to a Searcherer whose results select
 * the match and set the status text. SetHost and LoadConfig must run before Initialize, and a ROM
 * or file must be loaded before searching or pasting, since those read rom.data.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Romulus;
using Romulus.Nes;
using Romulus.Plugin;
using Romulus.Reflect;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Linq;
using SolteLio.Properties;

namespace SolteLio
{
    [EditorPlugin("Hex Editor")]
    [EditorProxy(typeof(IHexEditor))]
    partial class HexEditUI : HexEdit, IRomEditorComponent, IPluginClipboardEvents, IHexEditor, IPluginConfig, IFileEditorComponent, IEditorComponent
    {
        /// <summary>
        /// The Rom being edited: the one GetNewWorkingCopy returns for a RomDocument, or one
        /// wrapping a file's bytes. Save writes its data array back to the file.
        /// </summary>
        Rom rom = null;
        /// <summary>
        /// Registered with Host.Actions in Initialize. Its ActionOccurred event tells this editor
        /// that one of its byte edits was done, undone or redone, so it can repaint and move the
        /// cursor.
        /// </summary>
        ActionDispatcher<HexEditAction> ByteEditActions = new ActionDispatcher<HexEditAction>();

        /// <summary>
        /// Tables shown in the table editor and saved in the config. Initialize makes sure the list
        /// holds at least one entry.
        /// </summary>
        TableCollection tables = new TableCollection();
        /// <summary>
        /// Decides what a typed character means. ProcessKeyPress and ProcessCmdKey both branch on
        /// it.
        /// </summary>
        enum inputModes
        {
            dataEntry = 0,
            AddressEntry = 1,
            searchEntry = 2
        }
        inputModes _inputMode = inputModes.dataEntry;
        /// <summary>
        /// Created once and reused. Each switch into search mode calls BeginSearch, which replaces
        /// its terms.
        /// </summary>
        Searcher.Searcherer searcher;
        /// <summary>
        /// GetByteForChar and GetCharForByte read this table, so Initialize must set it before the
        /// control draws or takes text input.
        /// </summary>
        SingleByteTable currentTable;

        [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
        public static extern bool MessageBeep(int type);

        [Browsable(false)]
        public Rom Rom { get { return rom; } }
        public IEditorHost Host { get; private set; }

        /// <summary>
        /// OnClipboardChanged fills these two flags. UpdateClipboardOptions can then switch the
        /// paste command when the edit mode changes, without reading the clipboard again.
        /// </summary>
        private bool CanPasteHex { get; set; }
        private bool CanPasteText { get; set; }

        /// <summary>
        /// Keys that leave address or search entry and return to data entry. ProcessCmdKey removes
        /// held modifiers before looking a key up here.
        /// </summary>
        Keys[] CancelControlKeys = new[] 
        { 
            Keys.Up, 
            Keys.Down,
            Keys.Left,
            Keys.Right,
            Keys.Back,
            Keys.Delete,
            Keys.Home,
            Keys.End,
            Keys.PageUp,
            Keys.PageDown};

        /// <summary>
        /// Hex digit characters typed in address entry, most significant first.
        /// GetCurrentAddressEntry folds them into the offset.
        /// </summary>
        List<int> addressKeys = new List<int>();

        /// <summary>
        /// The Edit menu handlers are attached here, but the host receives the menu itself only in
        /// Initialize.
        /// </summary>
        public HexEditUI() 
        {
            InitializeComponent();

            Text = "Hex Editor";
            searcher = new Searcher.Searcherer();

            btnGoto.Click += btnGoto_Click;
            btnFind.Click += btnFind_Click;
            btnFindRelative.Click += new EventHandler(btnFindRelative_Click);
            btnEditTable.Click += new EventHandler(btnEditTable_Click);
            btnEditPal.Click += new EventHandler(btnEditPal_Click);


            ByteEditActions.ActionOccurred += new EventHandler<ActionEventArgs<HexEditAction>>(ByteEditActions_ActionOccurred);
        }
        /// <summary>
        /// Builds the Edit menu with its shortcuts (Ctrl+G, Ctrl+F, Ctrl+Alt+F) and the right-click
        /// menu over the hex area.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.HexMenu = new System.Windows.Forms.MenuStrip();
            this.mnuEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnGoto = new System.Windows.Forms.ToolStripMenuItem();
            this.btnFind = new System.Windows.Forms.ToolStripMenuItem();
            this.btnFindRelative = new System.Windows.Forms.ToolStripMenuItem();
            this.btnFindAdvanced = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.btnEditTable = new System.Windows.Forms.ToolStripMenuItem();
            this.HexAreaMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.btnEditPal = new System.Windows.Forms.ToolStripMenuItem();
            this.HexMenu.SuspendLayout();
            this.HexAreaMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // HexMenu
            // 
            this.HexMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuEdit});
            this.HexMenu.Location = new System.Drawing.Point(0, 0);
            this.HexMenu.Name = "HexMenu";
            this.HexMenu.Size = new System.Drawing.Size(200, 24);
            this.HexMenu.TabIndex = 0;
            this.HexMenu.Text = "menuStrip1";
            // 
            // mnuEdit
            // 
            this.mnuEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator1,
            this.btnGoto,
            this.btnFind,
            this.btnFindRelative,
            this.btnFindAdvanced,
            this.toolStripSeparator2,
            this.btnEditTable});
            this.mnuEdit.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.mnuEdit.MergeIndex = 0;
            this.mnuEdit.Name = "mnuEdit";
            this.mnuEdit.Size = new System.Drawing.Size(37, 20);
            this.mnuEdit.Text = "&Edit";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(240, 6);
            // 
            // btnGoto
            // 
            this.btnGoto.Name = "btnGoto";
            this.btnGoto.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G)));
            this.btnGoto.Size = new System.Drawing.Size(243, 22);
            this.btnGoto.Text = "Go To...";
            // 
            // btnFind
            // 
            this.btnFind.Name = "btnFind";
            this.btnFind.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)));
            this.btnFind.Size = new System.Drawing.Size(243, 22);
            this.btnFind.Text = "Find...";
            // 
            // btnFindRelative
            // 
            this.btnFindRelative.Name = "btnFindRelative";
            this.btnFindRelative.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Alt)
                        | System.Windows.Forms.Keys.F)));
            this.btnFindRelative.Size = new System.Drawing.Size(243, 22);
            this.btnFindRelative.Text = "Find relative...";
            // 
            // btnFindAdvanced
            // 
            this.btnFindAdvanced.Name = "btnFindAdvanced";
            this.btnFindAdvanced.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control)
                        | System.Windows.Forms.Keys.F)));
            this.btnFindAdvanced.Size = new System.Drawing.Size(243, 22);
            this.btnFindAdvanced.Text = "Find (advanced)...";
            this.btnFindAdvanced.Visible = false;
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(240, 6);
            // 
            // btnEditTable
            // 
            this.btnEditTable.Name = "btnEditTable";
            this.btnEditTable.Size = new System.Drawing.Size(243, 22);
            this.btnEditTable.Text = "Table Editor";
            // 
            // HexAreaMenu
            // 
            this.HexAreaMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnEditPal});
            this.HexAreaMenu.Name = "HexAreaMenu";
            this.HexAreaMenu.Size = new System.Drawing.Size(182, 26);
            this.HexAreaMenu.Text = "Hex Area";
            // 
            // btnEditPal
            // 
            this.btnEditPal.Name = "btnEditPal";
            this.btnEditPal.Size = new System.Drawing.Size(181, 22);
            this.btnEditPal.Text = "Edit Palette Data ->";
            this.HexMenu.ResumeLayout(false);
            this.HexMenu.PerformLayout();
            this.HexAreaMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private ToolStripMenuItem btnEditPal;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem btnEditTable;

        private MenuStrip HexMenu;
        private ToolStripMenuItem mnuEdit;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem btnGoto;
        private ToolStripMenuItem btnFind;
        private ToolStripMenuItem btnFindRelative;
        private ToolStripMenuItem btnFindAdvanced;
        private ContextMenuStrip HexAreaMenu;
        private IContainer components;

        /// <summary>
        /// In text mode a typed character is stored as whatever byte the current table maps it to.
        /// </summary>
        protected override int GetByteForChar(char c)
        {
            return currentTable.ByteFromChar(c);
        }

        protected override char GetCharForByte(byte b)
        {
            return currentTable.CharFromByte(b);
        }

        /// <summary>
        /// A right click opens the hex area menu at the pointer. Its palette item then works on the
        /// cursor position.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Right)
            {
                HexAreaMenu.Show(this, e.Location);
            }
        }

        /// <summary>
        /// The dialog gets the whole list and the index of the current table. If it closes with no
        /// table selected, the current table stays. Refresh redraws with whatever mapping is now
        /// current.
        /// </summary>
        void btnEditTable_Click(object sender, EventArgs e)
        {
            using (TableEditor editor = new TableEditor())
            {
                editor.SetTableList(tables, tables.IndexOf(currentTable));
                editor.ShowDialog();
                if (editor.SelectedTable != null)
                {
                    currentTable = editor.SelectedTable;
                }
                Refresh();
            }
        }

        /// <summary>
        /// Asks the host for a palette editor with focus and passes the cursor as a pHRom, so that
        /// editor goes to the same bytes. If the host returns no editor, nothing happens.
        /// </summary>
        void btnEditPal_Click(object sender, EventArgs e)
        {
            var paletteEditor = Host.GetEditor("IPaletteEditor", InstanceOptions.Focus);

            if (paletteEditor != null)
            {
                paletteEditor.InvokeMethod("GoToOffset", new object[] { (pHRom)CursorPosition });
                Host.GiveFocus(paletteEditor);
            }
        }

        /// <summary>
        /// The same command starts a search or, once already in search entry, steps to the next
        /// match. Pressing Ctrl+F again therefore behaves like F3.
        /// </summary>
        void btnFind_Click(object sender, EventArgs e)
        {
            if (_inputMode == inputModes.searchEntry)
            {
                Searcher.searchResult sr = searcher.FindNextMatch();
                UpdateSearchResult(sr);
            }
            else
                SetInputMode(inputModes.searchEntry);
        }

        void btnFindRelative_Click(object sender, EventArgs e)
        {
            SetInputMode(inputModes.searchEntry, true);
        }

        /// <summary>
        /// Focus is taken first because address digits arrive as key presses, and losing focus
        /// would return to data entry.
        /// </summary>
        void btnGoto_Click(object sender, EventArgs e)
        {
            if (!Focused)
            {
                Focus();
            }
            SetInputMode(inputModes.AddressEntry);
        }

        void SetInputMode(inputModes mode)
        {
            SetInputMode(mode, false);
        }

        /// <summary>
        /// Each mode change resets the colours, then marks in dark red the part being typed into:
        /// the offsets for address entry, the hex and text columns for search entry. relativeSearch
        /// only matters for search entry.
        /// </summary>
        void SetInputMode(inputModes mode, bool relativeSearch)
        {
            switch (mode)
            {
                case inputModes.dataEntry:
                    _inputMode = inputModes.dataEntry;
                    ResetEditorColors();
                    break;
                case inputModes.AddressEntry:
                    _inputMode = inputModes.AddressEntry;
                    InitAddressEntryMode();
                    ResetEditorColors();
                    OffsetColor = Color.DarkRed;
                    break;
                case inputModes.searchEntry:
                    _inputMode = inputModes.searchEntry;
                    InitSearchMode(relativeSearch);
                    ResetEditorColors();
                    TextColor = HexColor = Color.DarkRed;
                    break;
                default:
                    throw new InvalidOperationException("Invalid input mode.");
            }
        }

        void InitSearchMode(bool relative)
        {

            // The mode the editor currently shows becomes the preferred search. The Searcherer
            // falls back to the other mode when the preferred one fails.
            Searcher.SearchMode prefSearch = this.TextMode ? Searcher.SearchMode.Text : Searcher.SearchMode.Hex;
            searcher.BeginSearch(Rom.data, this.CursorPosition, prefSearch, relative);

            if (!Focused)
            {
                Focus();
            }
        }
        /// <summary>
        /// Address and search entry end when focus leaves, so a half-typed address or search is
        /// dropped.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            if (_inputMode != inputModes.dataEntry)
            {
                SetInputMode(inputModes.dataEntry);
            }
        }
        private void InitAddressEntryMode()
        {
            addressKeys.Clear();
        }

        /// <summary>
        /// Throws on a null document. Otherwise the control shows and edits the data array of the
        /// Rom that GetNewWorkingCopy returns.
        /// </summary>
        public void LoadRomFrom(RomDocument romDoc)
        {
            if (romDoc == null)
                throw new ArgumentNullException("romDoc");
            rom = romDoc.GetNewWorkingCopy();
            LoadData(rom.data);
        }

        /// <summary>
        /// Outside data entry, Tab is ignored here because ProcessCmdKey already handles it. Any
        /// other control character, such as Enter, ends the entry mode.
        /// </summary>
        protected override void ProcessKeyPress(char key)
        {
            if (_inputMode == inputModes.dataEntry)
            {
                base.ProcessKeyPress(key);
                return;
            }
            if (key == 9)//tab
                return;
            if (char.IsControl(key))
            {
                SetInputMode(inputModes.dataEntry);
                return;
            }

            if (_inputMode == inputModes.AddressEntry)
            {
                ProcessAddressInputKeyPress(key);
                return;
            }
            else if (_inputMode == inputModes.searchEntry)
            {
                ProcessSearchInputKeyPress(key);
            }
        }

        /// <summary>
        /// Runs before key presses. Menu shortcuts are checked first, then cancel keys outside data
        /// entry, then Tab or F3 in search entry and Tab in data entry. Anything else goes to the
        /// base editor.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Under Mono the Edit items merged into the main menu still name this editor's own menu
            // as their owner, so the main menu never fires their shortcuts; they are taken here.
            foreach (ToolStripMenuItem item in new[] { btnGoto, btnFind, btnFindRelative })
            {
                if (keyData == item.ShortcutKeys)
                {
                    item.PerformClick();
                    return true;
                }
            }
            // Modifiers held at the moment are stripped, so Shift+Left still counts as Left and
            // cancels the entry mode.
            Keys testKey = keyData & ~Control.ModifierKeys;
            if (_inputMode != inputModes.dataEntry && Array.IndexOf(CancelControlKeys, testKey) != -1)
            {
                SetInputMode(inputModes.dataEntry);
            }
            else if (_inputMode == inputModes.searchEntry)
            {
                // Tab and F3 step to the next match while searching. Returning true keeps Tab from
                // moving focus to another control.
                if (keyData == Keys.Tab || keyData == Keys.F3)
                {
                    AdvanceToNextSearchResult();
                    return true;
                }
            }
            else if (_inputMode == inputModes.dataEntry && keyData == Keys.Tab)
            {
                // In data entry, Tab switches between the hex and text columns.
                if (TextMode)
                    SetHexMode();
                else
                    SetTextMode();

                // With a selection of several bytes the whole control is repainted; otherwise only
                // the cursor's byte is.
                if (Selection.HasSelection && Selection.SelectionCount > 1)
                    Invalidate();
                else
                    InvalidateOffset(CursorPosition);

                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        void AdvanceToNextSearchResult()
        {
            Searcher.searchResult sr = searcher.FindNextMatch();
            UpdateSearchResult(sr);
        }

        void ProcessSearchInputKeyPress(char key)
        {
            Searcher.searchResult sr = searcher.AddInputChar(key);
            UpdateSearchResult(sr);
        }

        /// <summary>
        /// Turns a Searcherer result into UI changes. NoMatches beeps, shows the typed search and
        /// ends search entry, so the next search starts fresh. A found result selects the matched
        /// bytes. FoundFirstMatch means the search came back round to its first match and is
        /// reported as looped around. NoResult, such as after only the first of two hex digits,
        /// changes nothing.
        /// </summary>
        void UpdateSearchResult(Searcher.searchResult searchResult)
        {
            switch (searchResult)
            {
                case Searcher.searchResult.NoMatches:
                    MessageBeep(unchecked((int)0xFFFFFFFF));
                    Host.UI.SetStatusText("Not found: " + searcher.GetSearchString());
                    SetInputMode(inputModes.dataEntry);
                    break;

                case Searcher.searchResult.FoundNextMatch:
                case Searcher.searchResult.FoundSameMatch:
                case Searcher.searchResult.FoundFirstMatch:
                    bool wasLooped = searchResult == Searcher.searchResult.FoundFirstMatch;
                    // The selection end is inclusive: a 3-byte match at 0x100 selects 0x100
                    // through 0x102.
                    PlaceCursor(searcher.CurrentMatchOffset,
                            searcher.CurrentMatchOffset + searcher.CurrentMatchLength - 1);
                    string searchType = searcher.SearchType.ToString();
                    if (wasLooped)
                    {
                        Host.UI.SetStatusText(searchType
                                + " match (looped around): "
                                + searcher.GetSearchString()
                                + " @ $"
                                + searcher.CurrentMatchOffset.ToString("x"));
                    }
                    else
                    {
                        Host.UI.SetStatusText(searchType
                            + " match: "
                            + searcher.GetSearchString()
                            + " @ $"
                            + searcher.CurrentMatchOffset.ToString("x"));
                    }
                    break;
                case Searcher.searchResult.NoResult:
                    break;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (_inputMode != inputModes.dataEntry)
            {
                SetInputMode(inputModes.dataEntry);
            }
        }

        /// <summary>
        /// Each digit is shifted in from the right. While the value exceeds the data length,
        /// leading digits are dropped until it fits. Example with 0x8000 bytes: typing 1,2,3,4,5
        /// gives 0x12345, which is too large, so the 1 is dropped and the cursor goes to 0x2345.
        /// Any non-hex character ends address entry.
        /// </summary>
        void ProcessAddressInputKeyPress(char key)
        {
            key = char.ToUpper(key);
            bool isNum = char.IsNumber(key);
            bool isAlph = key >= 'A' && key <= 'F';
            if (isNum || isAlph)
            {
                addressKeys.Add(key);
                int entry = GetCurrentAddressEntry();
                while (entry > rom.data.Length && addressKeys.Count > 0)
                {
                    addressKeys.RemoveAt(0);
                    entry = GetCurrentAddressEntry();
                }

                // A negative value comes only from the shifted int overflowing, for example eight
                // digits with a leading digit of 8 or more. The entry is then abandoned.
                if (entry < 0)
                {
                    addressKeys.Clear();
                    SetInputMode(inputModes.dataEntry);
                    return;
                }

                Host.UI.SetStatusText(entry.ToString("X"));

                GotoOffset(entry);
            }
            else
            {
                SetInputMode(inputModes.dataEntry);
            }
        }

        /// <summary>
        /// Copy needs more than one selected byte. The offset status is only written in data entry,
        /// so it does not overwrite address or search feedback.
        /// </summary>
        protected override void OnSelectionChanged()
        {
            base.OnSelectionChanged();
            Host.UI.CanCopy = SelectionLength > 1;
            if (_inputMode == inputModes.dataEntry)
            {
                string message = "Offset: " + CursorPosition.ToString("x");
                if (SelectionLength > 1)
                    message += " (" + SelectionLength.ToString("x") + ") bytes selected";
                Host.UI.SetStatusText(message);
            }

        }

        /// <summary>
        /// Example: the keys '1', 'A', 'F' give ((1 &lt;&lt; 4 | 10) &lt;&lt; 4) | 15 = 0x1AF.
        /// </summary>
        int GetCurrentAddressEntry()
        {
            int result = 0;
            for (int i = 0; i < addressKeys.Count; i++)
            {
                result <<= 4;
                result |= GetAddressCharValue(i);
            }
            return result;
        }

        /// <summary>
        /// Digits subtract the code of '0'. Letters, already upper-cased on entry, map 'A' through
        /// 'F' to 10 through 15.
        /// </summary>
        int GetAddressCharValue(int i)
        {
            char c = (char)addressKeys[i];
            if (char.IsNumber(c))
                return addressKeys[i] - 48;
            else
                return addressKeys[i] - 'A' + 10;
        }
        /// <summary>
        /// Which paste is offered depends on whether the editor is in text or hex mode.
        /// </summary>
        protected override void OnEditModeChanged()
        {
            base.OnEditModeChanged();
            UpdateClipboardOptions();
        }
        //--------IRomEditorComponent-------

        void IRomEditorComponent.CommitChanges()
        {
            // Do nothing; our RomDocument is the working rom.
        }

        void IRomEditorComponent.BeforeExternalUpdate()
        {
            // Do nothing...
        }

        /// <summary>
        /// Another editor changed the shared data, so the whole control is repainted.
        /// </summary>
        void IRomEditorComponent.NotifyExternalChanges()
        {
            Invalidate();
        }

        /// <summary>
        /// When LoadConfig ran, the stored tables are used: a default table is added if none were
        /// stored, and table 0 is used when the saved index is out of range. Otherwise the editor
        /// starts with one default table. Then the Edit menu goes to the host and the byte-edit
        /// dispatcher is registered.
        /// </summary>
        void IEditorComponent.Initialize()
        {

            if (LoadedConfig)
            {
                tables = HexEditUIConfig.GetTables(ConfigObject);
                if (tables.Count < 1)
                {
                    tables.Add(new TableCollection.Entry(new SingleByteTable(), "default"));
                }
                int tableIndex = ConfigObject.SelectedTableIndex;
                if (tableIndex < 0 || tableIndex >= tables.Count)
                {
                    tableIndex = 0;
                }
                currentTable = tables[tableIndex].Table;
            }
            else
            {
                currentTable = new SingleByteTable();
                tables.Add(new TableCollection.Entry(currentTable, "default"));
            }

            Host.UI.Menu = HexMenu;
            Host.Actions.ActionDispatchers.Add(ByteEditActions);
        }

        void IEditorComponent.SetHost(IEditorHost host)
        {
            Host = host;
        }

        object IEditorComponent.GetProxy(Type proxyType)
        {
            if (proxyType == typeof(IHexEditor))
            {
                return this;
            }
            return null;
        }

        /// <summary>
        /// Each typed nibble or text byte becomes an action. Its effect on the cursor is applied
        /// later, in ByteEditActions_ActionOccurred.
        /// </summary>
        protected override void OnSecondNibbleEntered(int value)
        {
            Host.Actions.Do(SingleByteEdit.SetLowNibble(CursorPosition, value));
        }

        protected override void OnFirstNibbleEntered(int value)
        {
            Host.Actions.Do(SingleByteEdit.SetHighNibble(CursorPosition, value));
        }

        protected override void OnTextByteEntered(int value)
        {
            Host.Actions.Do(new SingleByteEdit(CursorPosition, (byte)value));
        }

        /// <summary>
        /// One-byte actions repaint only their byte. On undo or redo the cursor follows the edit: a
        /// redo lands after it, or on the second nibble of the same byte when it set a high nibble,
        /// and an undo lands on its first byte. On a first-time do, a single-byte edit tells the
        /// base editor which part was entered, and a multi-byte edit moves the cursor forward by
        /// its length.
        /// </summary>
        void ByteEditActions_ActionOccurred(object sender, ActionEventArgs<HexEditAction> e)
        {
            if (e.Action.Length == 1)
                InvalidateOffset(e.Action.Offset);
            else
                Invalidate();
            if (e.Action.State == ActionQueue.ActionState.Undone || e.Action.Redone)
            {
                if (e.Action.State == ActionQueue.ActionState.Done)
                {
                    // Move the cursor to before, or after the edit...
                    if (e.Action is SingleByteEdit && ((SingleByteEdit)e.Action).Operation == SingleByteEdit.ByteOperation.setHighNibble)
                    {
                        // Don't advance the cursor when changing the first nibble;
                        // the user will likely edit the second nibble next.
                        PlaceCursor(e.Action.Offset);
                        // AdvanceNibble puts the cursor on the low nibble of the same byte.
                        AdvanceNibble();
                    }
                    else
                    {
                        // In all other cases advance the cursor.
                        PlaceCursor(e.Action.Offset + e.Action.Length);
                    }
                }
                else
                {
                    PlaceCursor(e.Action.Offset);
                }
            }
            else
            {
                SingleByteEdit sbe = e.Action as SingleByteEdit;
                if (sbe != null)
                {
                    switch (sbe.Operation)
                    {
                        case SingleByteEdit.ByteOperation.setHighNibble:
                            OnFirstNibbleChanged();
                            break;
                        case SingleByteEdit.ByteOperation.setLowNibble:
                            OnSecondNibbleChanged();
                            break;
                        case SingleByteEdit.ByteOperation.setByte:
                            OnTextByteChanged();
                            break;
                        default:
                            break;
                    }
                }
                MultiByteEdit mbe = e.Action as MultiByteEdit;
                if (mbe != null)
                {
                    // The destination is capped at the last byte, so a paste that reaches the end
                    // of the data leaves the cursor on the final byte.
                    int cursorDest = CursorPosition + e.Action.Length;
                    cursorDest = cursorDest.ClampTop(rom.data.Length - 1);
                    PlaceCursor(cursorDest);
                }
            }
        }

        //--------IClipboardEvents-------

        void IPluginClipboardEvents.OnCut()
        {
        }

        void IPluginClipboardEvents.OnCopy()
        {
            if (TextMode)
            {
                CopyText();
            }
            else
            {
                CopyHex();
            }
        }

        /// <summary>
        /// Each byte becomes the char with the same code, without going through the current table.
        /// The selection bounds are inclusive.
        /// </summary>
        void CopyText()
        {
            StringBuilder sb = new StringBuilder(Selection.SelectionCount);
            for (int i = SelectionTop; i <= SelectionBottom; i++)
            {
                sb.Append((char)rom.data[i]);
            }
            Host.Clipboard.BeginWrite();
            Host.Clipboard.SetText(sb.ToString());
            Host.Clipboard.EndWrite();
        }

        /// <summary>
        /// The binary bytes and their hex text are written between one BeginWrite and EndWrite
        /// pair.
        /// </summary>
        void CopyHex()
        {
            byte[] raw = new byte[SelectionLength];
            Array.Copy(rom.data, SelectionTop, raw, 0, SelectionLength);
            Host.Clipboard.BeginWrite();
            Host.Clipboard.SetBinary(raw);
            Host.Clipboard.SetText(HexToText(raw));
            Host.Clipboard.EndWrite();
        }

        static char[] HexDigits = {  '0','1','2','3','4','5','6','7','8',
                    '9','a','b','c','d','e','f'};
        /// <summary>
        /// Each byte gives two lower-case digits and a space, including a trailing space: {0x0A,
        /// 0xFF} gives "0a ff ". A negative size can only come from the length times three
        /// overflowing, and then an empty string is returned.
        /// </summary>
        public static string HexToText(byte[] bytes)
        {
            int bufsize = bytes.Length * 3;//two digits and a space for each byte.
            if (bufsize < 0)
                return "";
            StringBuilder sb = new StringBuilder(bufsize);
            for (int i = 0; i < bytes.Length; i++)
            {
                byte b = bytes[i];
                sb.Append(HexDigits[(b >> 4)]);
                sb.Append(HexDigits[b & 0x0F]);
                sb.Append(' ');
            }
            return sb.ToString();
        }

        /// <summary>
        /// Text mode pastes the low byte of each char, again without the table. Hex mode prefers
        /// binary clipboard data and otherwise parses hex text. Every paste starts at the first
        /// byte of a multi-byte selection.
        /// </summary>
        void IPluginClipboardEvents.OnPaste()
        {
            if (TextMode)
            {
                MoveCursorToStartOfSelection();
                string text = Host.Clipboard.GetText();
                byte[] val = new byte[text.Length];
                for (int i = 0; i < text.Length; i++)
                {
                    val[i] = (byte)text[i];
                }
                PerformPaste(val, val.Length);
            }
            else
            {
                if (Host.Clipboard.HasBinary)
                {
                    MoveCursorToStartOfSelection();
                    PerformPaste(Host.Clipboard.GetBinary());
                }
                else if (Host.Clipboard.HasText)
                {
                    MoveCursorToStartOfSelection();
                    int byteCount;
                    byte[] bytes = TextToHex(Host.Clipboard.GetText(), out byteCount);
                    PerformPaste(bytes, byteCount);
                }
            }
        }

        void MoveCursorToStartOfSelection()
        {
            if (SelectionLength > 1)
            {
                PlaceCursor(SelectionTop);
            }
        }

        private void PerformPaste(byte[] data)
        {
            PerformPaste(data, data.Length);
        }

        /// <summary>
        /// The paste is cut at the end of the data. Pasting 10 bytes at 0xFFC in a 0x1000-byte
        /// buffer gives a maxPasteLength of 4.
        /// </summary>
        private void PerformPaste(byte[] pasteBytes, int byteCount)
        {
            long pasteEnd = CursorPosition + byteCount;
            if (pasteEnd > rom.data.Length)
            {
                pasteEnd = rom.data.Length;
            }
            int maxPasteLength = (int)(pasteEnd - CursorPosition);

            MultiByteEdit action = new MultiByteEdit(CursorPosition, pasteBytes, maxPasteLength);
            Host.Actions.Do(action);
        }

        /// <summary>
        /// Whitespace is skipped, and digits pair up across it, so "A 1b" gives 0xA1 plus half a
        /// byte; an unpaired last digit is dropped. Any other character makes it return null with
        /// byteCount 0. The returned buffer can be longer than the data written, so only the first
        /// byteCount bytes count.
        /// </summary>
        public static byte[] TextToHex(string text, out int byteCount)
        {
            MemoryStream bytes = new MemoryStream();

            bool firstDigit = true;
            int b = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (!Char.IsWhiteSpace(c))
                {
                    int d = 0;
                    if (Char.IsDigit(c))
                        d = c - '0';
                    else if (c >= 'a' && c <= 'f')
                        d = c - 'a' + 10;
                    else if (c >= 'A' && c <= 'F')
                        d = c - 'A' + 10;
                    else
                    {
                        byteCount = 0;
                        return null;
                    }
                    d &= 0xF;

                    if (firstDigit)
                        b = d << 4;
                    else
                    {
                        b |= d;
                        bytes.WriteByte((byte)b);
                        b = 0;
                    }
                    firstDigit = !firstDigit;
                }
            }

            byteCount = (int)bytes.Length;
            return bytes.GetBuffer();
        }

        /// <summary>
        /// Text paste is offered for any text. Hex paste is offered for binary data, or for text
        /// that IsPastable accepts.
        /// </summary>
        void IPluginClipboardEvents.OnClipboardChanged()
        {
            CanPasteText = Host.Clipboard.HasText;
            if (Host.Clipboard.HasBinary)
            {
                CanPasteHex = true;
            }
            else if (Host.Clipboard.HasText)
            {
                string clipText = Host.Clipboard.GetText();
                CanPasteHex = IsPastable(clipText);
            }

            UpdateClipboardOptions();
        }

        void UpdateClipboardOptions()
        {
            if (TextMode)
            {
                Host.UI.CanPaste = CanPasteText;
            }
            else
            {
                Host.UI.CanPaste = CanPasteHex;
            }
        }

        /// <summary>
        /// Accepts only digits, whitespace and the letters A-F and a-f. The two range tests reject
        /// everything below 'A' or above 'f', and the characters between 'F' and 'a'. An empty
        /// string passes.
        /// </summary>
        bool IsPastable(string cliptext)
        {
            for (int i = 0; i < cliptext.Length; i++)
            {
                char ch = cliptext[i];
                if (!Char.IsNumber(ch) && !Char.IsWhiteSpace(ch))
                {
                    if (ch < 'A' || ch > 'f')
                    {
                        return false;
                    }
                    if (ch > 'F' && ch < 'a')
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        //--------IHexEditor-------
        void IHexEditor.GotoOffset(int offset)
        {
            PlaceCursor(offset);
        }

        /// <summary>
        /// Length counts bytes, so the inclusive end is offset + length - 1.
        /// </summary>
        void IHexEditor.SetSelection(int offset, int length)
        {
            PlaceCursor(offset, offset + length - 1);
        }

        public static string GetHelpRtf()
        {
            return Resources.HexHelp;
        }

        //--------IPluginConfig-------

        public HexEditUIConfig ConfigObject { get; set; }
        public bool LoadedConfig { get; set; }

        void IPluginConfig.CreateConfig()
        {
            DoCreateConfig();
        }

        private void DoCreateConfig()
        {
            LoadedConfig = false;
            ConfigObject = new HexEditUIConfig();
        }

        /// <summary>
        /// The selected table is saved as its index in the list. Initialize checks that index
        /// against the list when it loads.
        /// </summary>
        byte[] IPluginConfig.SaveConfig()
        {
            ConfigObject.EncodeTables(tables);
            ConfigObject.SelectedTableIndex = tables.IndexOf(currentTable);
            return Serialization.SerializeBinary(ConfigObject);
        }

        /// <summary>
        /// A config that fails to deserialize is logged and replaced by a fresh one with
        /// LoadedConfig false, so Initialize builds default tables. An object of another type also
        /// gives a fresh config, but LoadedConfig stays true.
        /// </summary>
        void IPluginConfig.LoadConfig(byte[] config)
        {
            LoadedConfig = true;
            object loaded;
            try
            {
                loaded = Serialization.DeserializeBinary(config);
            }
            catch (SerializationException ex)
            {
                Program.LogError("Failed to deserialize configuration", ex, Program.ErrorType.Error);
                DoCreateConfig();
                return;
            }
            if (loaded is HexEditUIConfig)
            {
                ConfigObject = (HexEditUIConfig)loaded;
            }
            else
            {
                ConfigObject = new HexEditUIConfig();
            }
        }

        //--------IFileEditorComponent--------

        public string Filename { get; private set; }

        /// <summary>
        /// A read error is shown and logged, but loading goes on. An empty or unreadable file
        /// becomes a single zero byte, so the editor has at least one byte to show and to search.
        /// </summary>
        void IFileEditorComponent.LoadFile(string filename_absolute)
        {
            Filename = filename_absolute;
            Text = Path.GetFileName(filename_absolute);
            FileError err;
            // Load the file...
            byte[] rawFile = FileEx.ReadAllBytes(filename_absolute, out err);
            if (err.IsError)
            {
                MessageBox.Show("Failed to load the file \"" + filename_absolute + "\": " + (err.Message ?? err.ErrorType.ToString()));
                Program.LogError(err.ErrorType + ": " + err.Message, null, Program.ErrorType.Error);
            }
            //Make sure the file isn't empty!
            if (rawFile == null || rawFile.Length == 0)
            {
                rawFile = new byte[1];
            }
            rom = new Rom(rawFile);
            LoadData(rom.data);
        }

        void IFileEditorComponent.FilenameChanged(string newFilename_absolute)
        {
            Filename = newFilename_absolute;
            Text = Path.GetFileName(newFilename_absolute);
        }

        /// <summary>
        /// Writes the whole data array to the file. Without a filename, as when the editor was
        /// loaded from a RomDocument, it does nothing.
        /// </summary>
        void IFileEditorComponent.Save()
        {
            if (Filename != null)
                File.WriteAllBytes(Filename, rom.data);
        }
    }
}
