using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace SolteLio;

/// <summary>
/// Provides the editor gui for the single-byte character tables
/// </summary>
public class TableEditor : Form {
  /// <summary>
  /// The total number of entries
  /// </summary>
  private const int EntryCount = 256;

  /// <summary>
  /// The last index that was selected
  /// </summary>
  private int TableList_LastSelectedIndex = -1;

  /// <summary>
  /// The update nesting level. While larger than zero, change handlers do nothing.
  /// </summary>
  private int updateLevel;

  /// <summary>
  /// The table collection this form is managing
  /// </summary>
  private TableCollection tables;

  /// <summary>
  /// Initialize the table editor
  /// </summary>
  public TableEditor() {
    InitializeComponent();

    PopulateList();
  }

  /// <summary>
  /// Loads the given table into the form
  /// </summary>
  /// <param name="table">Table to load into the form</param>
  private void LoadTable(SingleByteTable table) {
    for (int i = 0; i < TableEditor.EntryCount; i++) {
      TableListEntry oldEntry = (TableListEntry)(TableEntryList.Items[i]);
      char newChar = table.CharFromByte((byte)i);
      oldEntry.Character = newChar;

      // Assigning the item back to its slot makes the list box redraw it with the new character.
      TableEntryList.Items[i] = oldEntry;
    }
  }

  /// <summary>
  /// Saves the loaded table into the given table
  /// </summary>
  /// <param name="table">Table to save form data into</param>
  private void SaveTable(SingleByteTable table) {
    for (int i = 0; i < TableEditor.EntryCount; i++) {
      table.Map((byte)i, GetItem(i).Character);
    }
  }

  /// <summary>
  /// Builds the display text for an entry's character. Code 0 is shown as unmapped, 27 as escape,
  /// and other control characters and space by name.
  /// </summary>
  private static string FormatChar(char c) {
    if (c == 0) {
      return "{unmapped}";
    }

    // Codes 1..26 are shown in caret style: 1 becomes "control-A" and 26 becomes "control-Z", by
    // adding 64.
    if (c <= 26) {
      return "control-" + (char)(c + 64);
    }

    if (c == 27) {
      return "escape";
    }

    if (char.IsControl(c)) {
      return "(control)";
    }

    if (c == ' ') {
      return "space";
    }

    return c.ToString();
  }

  protected override void OnClosing(CancelEventArgs e) {
    // Writes pending edits of the shown table back before closing. Nothing else saves them when no
    // table switch happens.
    if (TableList.SelectedIndex >= 0) {
      SaveTable(tables[TableList.SelectedIndex].Table);
    }

    base.OnClosing(e);
  }

  internal SingleByteTable SelectedTable =>
    TableList.SelectedIndex >= 0 ? tables[TableList.SelectedIndex].Table : null;

  /// <summary>
  /// Handles the KeyPress event of the TableEntryList control
  /// </summary>
  /// <param name="sender">The source of the event</param>
  /// <param name="e">The event data</param>
  private void TableEntryList_KeyPress(object sender, KeyPressEventArgs e) {
    if (TableEntryList.SelectedIndex != -1) {
      int newIndex = TableEntryList.SelectedIndex + 1;
      if (newIndex < 0) {
        newIndex = 0;
      }

      if (newIndex > TableEntryList.Items.Count - 1) {
        newIndex = TableEntryList.Items.Count - 1;
      }

      // The typed key becomes the character for the selected byte, and the selection then moves
      // one entry on. At the last entry the clamp keeps the selection in place.
      this.SetEntry(TableEntryList.SelectedIndex, e.KeyChar);

      if (TableEntryList.SelectedIndex != newIndex) {
        TableEntryList.SelectedIndex = newIndex;
      }

      // Marking the key handled stops the list box's own type-ahead search from also moving the
      // selection.
      e.Handled = true;
    }
  }

  /// <summary>
  /// Handles the OnKeyDown event
  /// </summary>
  /// <param name="e">The event data</param>
  protected override void OnKeyDown(KeyEventArgs e) {
    base.OnKeyDown(e);
    // Suppresses the default Space handling so that Space reaches KeyPress as a character to map.
    if (e.KeyCode == Keys.Space) {
      e.Handled = true;
    }
  }

  /// <summary>
  /// Associates the specified character with the given index, removing any
  /// other instances of the character in the file.
  /// </summary>
  /// <param name="index">Index to change</param>
  /// <param name="newChar">New character</param>
  private void SetEntry(int index, char newChar) {
    this.TableEntryList.BeginUpdate();
    this.SetEntry_NoUnmapping(index, newChar);

    for (int i = 0; i < TableEditor.EntryCount; i++) {
      TableListEntry entry = this.GetItem(i);
      // Keeps each character on at most one byte. Duplicates are reset to '\0', which the form
      // treats as unmapped. Setting '\0' itself therefore clears every other entry too.
      if (i != index && entry.Character == newChar) {
        entry.Character = '\0';
        this.UpdateItem(i);
      }
    }

    this.TableEntryList.EndUpdate();
  }

  /// <summary>
  /// Associates the specified character with the given index, overwriting
  /// anything else at the current index.
  /// </summary>
  /// <param name="index">Index to change</param>
  /// <param name="newChar">New character</param>
  private void SetEntry_NoUnmapping(int index, char newChar) {
    TableListEntry entry = this.GetItem(index);
    entry.Character = newChar;
    this.UpdateItem(index);
  }

  /// <summary>
  /// Gets the item at the given index
  /// </summary>
  /// <param name="index">Index of item to retrieve</param>
  /// <returns>The specified item</returns>
  private TableListEntry GetItem(int index) {
    return (TableListEntry)this.TableEntryList.Items[index];
  }

  /// <summary>
  /// Assigning an item back to its own slot makes the list box redraw that row from ToString.
  /// Editing the entry object in place does not repaint it.
  /// </summary>
  private void UpdateItem(int index) => this.TableEntryList.Items[index] = this.TableEntryList.Items[index];

  /// <summary>
  /// Handles the SelectedIndexChanged event of the TableEntryList control
  /// </summary>
  /// <param name="sender">The source of the event</param>
  /// <param name="e">The event data</param>
  private void TableEntryList_SelectedIndexChanged(object? sender, EventArgs e) {
    // Enables the range buttons only while an entry is selected, because a range starts at the
    // selection.
    if (this.updateLevel <= 0) {
      this.UpdateCharCode();

      this.btnDigits.Enabled = (this.btnLower.Enabled = (this.btnUpper.Enabled = this.TableEntryList.SelectedIndex >= 0));
    }
  }

  /// <summary>
  /// Updates the value of the character code text box
  /// </summary>
  private void UpdateCharCode() {
    if (this.updateLevel > 0) {
      return;
    }

    // Setting txtValue.Text raises TextChanged. The raised level makes txtValue_TextChanged return
    // early, so displaying a code is never read back as an edit.
    this.updateLevel++;
    if (this.TableEntryList.SelectedIndex == -1) {
      this.lblValue.Enabled = (this.txtValue.Enabled = false);
      this.txtValue.Text = string.Empty;
    }
    else {
      this.lblValue.Enabled = (this.txtValue.Enabled = true);
      this.txtValue.Text = ((int)this.GetItem(this.TableEntryList.SelectedIndex).Character).ToString("X");
    }

    this.updateLevel--;
  }

  /// <summary>
  /// Handles the TextChanged event of the txtValue control
  /// </summary>
  /// <param name="sender">The source of the event</param>
  /// <param name="e">The event data</param>
  private void txtValue_TextChanged(object? sender, EventArgs e) {
    if (this.updateLevel > 0) {
      return;
    }

    // Raising the level stops the list's change handlers and UpdateCharCode from rewriting the
    // text box while the user is still typing in it.
    this.updateLevel++;
    // Parsed as hex with no prefix, so "41" sets code 0x41. Text that fails to parse or falls
    // outside 0..FFFF changes nothing and leaves the box as typed, so a partly typed value is not
    // rejected. Unlike typing a key, this does not unmap other entries holding the same character.
    if (int.TryParse(this.txtValue.Text, System.Globalization.NumberStyles.HexNumber, null, out int val) && val is >= 0 and <= 65535) {
      int index = this.TableEntryList.SelectedIndex;
      char newChar = (char)val;

      TableListEntry entry = this.GetItem(index);
      entry.Character = newChar;
      this.TableEntryList.UpdateItem(index);
    }

    this.updateLevel--;
  }

  /// <summary>
  /// Handles the Click event of the btnImport control
  /// </summary>
  /// <param name="sender">The source of the event</param>
  /// <param name="e">The event data</param>
  private void btnImport_Click(object? sender, EventArgs e) {
    if (this.tableOpener.ShowDialog() == DialogResult.OK) {
      Romulus.TableReader reader;
      try {
        reader = new Romulus.TableReader(this.tableOpener.FileName);
      }
      catch (FileNotFoundException) {
        MessageBox.Show("The specified file was not found.");
        return;
      }
      catch (UnauthorizedAccessException) {
        MessageBox.Show("You do not have permission to open this file.");
        return;
      }
      catch (NotSupportedException) {
        MessageBox.Show("An error occurred while trying to access the file.");
        return;
      }
      catch (IOException) {
        MessageBox.Show("An error occurred while trying to access the file.");
        return;
      }

      SingleByteTable table;
      // The reader is disposed after the read. Errors while reading entries are not caught here.
      using (reader) {
        table = ImportTable(reader);
      }

      var tableName = Path.GetFileNameWithoutExtension(this.tableOpener.FileName);
      this.AddTable(tableName, table);
    }
  }

  /// <summary>
  /// Handles the Click event of the btnExport control
  /// </summary>
  /// <param name="sender">The source of the event</param>
  /// <param name="e">The event data</param>
  private void btnExport_Click(object? sender, EventArgs e) {
    if (this.tableSaver.ShowDialog() == DialogResult.OK) {
      Romulus.TableWriter writer;
      try {
        writer = new Romulus.TableWriter(this.tableSaver.FileName);
      }
      catch (UnauthorizedAccessException) {
        MessageBox.Show("You do not have permission to access this file.");
        return;
      }
      catch (NotSupportedException) {
        MessageBox.Show("An error occurred while trying to access the file.");
        return;
      }
      catch (IOException) {
        MessageBox.Show("An error occurred while trying to access the file.");
        return;
      }

      using (writer) {
        ExportTable(writer);
      }
    }
  }

  /// <summary>
  /// Imports the given table into the form
  /// </summary>
  /// <param name="reader">Reader from which to derive the table</param>
  private SingleByteTable ImportTable(Romulus.TableReader reader) {
    // Starts from an empty table rather than the default mapping, so bytes missing from the file
    // stay unmapped.
    var table = new SingleByteTable(useDefaultTable: false);

    Romulus.TableEntry entry = new();
    while (reader.ReadEntry(ref entry)) {
      if (entry.EntryType is Romulus.TableEntryType.NormalMapping or Romulus
                          .TableEntryType.MultiByteTerminator) {
        // A mapping is imported only when the text is one character, or the literal two-character
        // sequence backslash-n, and the hex is exactly one byte. Longer byte sequences and strings
        // are dropped because the table is single-byte.
        var isNewline = entry.Text == "\\n";
        // Text is assumed non-null for these entry types. The null-forgiving operator only
        // silences the warning.
        var isChar = isNewline || entry.Text!.Length == 1;

        if (isChar && entry.Hex != null && entry.Hex.Length == 1) {
          if (isNewline) {
            // The newline marker is stored as '\r'. On export both '\r' and '\n' are written back
            // as "\n", so the marker survives a round trip.
            table.Map(entry.Hex[0], '\r');
          }
          else {
            table.Map(entry.Hex[0], entry.Text![0]);
          }
        }
      }
    }

    return table;
  }

  /// <summary>
  /// Writes the selected table to the specified writer
  /// </summary>
  /// <param name="writer">Table writer to which to write the data</param>
  private void ExportTable(Romulus.TableWriter writer) {
    for (int i = 0; i < TableEditor.EntryCount; i++) {
      var item = GetItem(i);
      // Unmapped entries and characters the file format cannot hold are left out of the file.
      // Those bytes are absent rather than written empty.
      if (item.Character != '\0' && CharIsSupported(item.Character)) {
        if (item.Character == '\r' || item.Character == '\n') {
          writer.WriteEntry(new byte[] { (byte)item.Index }, @"\n");
        }
        else {
          writer.WriteEntry(new byte[] { (byte)item.Index }, item.Character.ToString());
        }
      }
    }
  }

  /// <summary>
  /// Determines whether the specified character is supported by the table file
  /// format
  /// </summary>
  /// <param name="c">Character in question</param>
  /// <returns>True if the character is supported by the table file format,
  /// false if not</returns>
  private bool CharIsSupported(char c) {
    // Space, CR and LF are the only whitespace kept. Other whitespace such as tab is rejected
    // before the control-character test.
    if (char.IsWhiteSpace(c)) {
      if (c == ' ' || c == '\r' || c == '\n') {
        return true;
      }
      else {
        return false;
      }
    }

    if (c == '\0' || char.IsControl(c)) {
      return false;
    }

    return true;
  }

  /// <summary>
  /// Handles the Click event of the btnDelete control
  /// </summary>
  /// <param name="sender">The source of the event</param>
  /// <param name="e">The event data</param>
  private void btnDelete_Click(object? sender, EventArgs e) {
    // At least one table must remain. This check only runs when the button is enabled, which
    // requires a selected table.
    if (this.TableList.Items.Count < 2) {
      MessageBox.Show("You must have at least one table loaded.", "Notice");
    }
    else {
      if (MessageBox.Show("This table will be permanantly deleted.", "Delete Table",
            MessageBoxButtons.OKCancel) == DialogResult.OK) {
        int i = this.TableList.SelectedIndex;
        // The list item is removed first. Its selection-change event can then still save into
        // tables at the old index, before that entry is removed.
        this.TableList.Items.RemoveAt(i);
        this.tables.RemoveAt(i);
      }
    }
  }

  /// <summary>
  /// Handles the Click event of the btnAscii control
  /// </summary>
  /// <param name="sender">The source of the event</param>
  /// <param name="e">The event data</param>
  private void btnAscii_Click(object? sender, EventArgs e) => this.LoadASC();

  /// <summary>
  /// Handles the Click event of the btnUnicode control
  /// </summary>
  /// <param name="sender">The source of the event</param>
  /// <param name="e">The event data</param>
  private void btnUnicode_Click(object? sender, EventArgs e) => this.LoadUTF();

  /// <summary>
  /// Populates the entry list
  /// </summary>
  private void PopulateList() {
    this.TableEntryList.BeginUpdate();

    for (int i = 0; i < TableEditor.EntryCount; i++) {
      // Each byte starts mapped to itself. LoadTable then overwrites the characters but keeps the
      // same 256 item objects.
      this.TableEntryList.Items.Add(new TableListEntry(i, (char)i));
    }

    this.TableEntryList.EndUpdate();
  }

  /// <summary>
  /// Loads a Unicode mapping
  /// </summary>
  private void LoadUTF() {
    this.TableEntryList.BeginUpdate();
    for (int i = 0; i < TableEditor.EntryCount; i++) {
      SetEntry_NoUnmapping(i, (char)i);
    }

    this.TableEntryList.EndUpdate();
  }

  /// <summary>
  /// Loads an ASCII mapping
  /// </summary>
  private void LoadASC() {
    this.TableEntryList.BeginUpdate();

    // Bytes 0..127 map to themselves and 128..255 are unmapped. The Unicode preset maps all 256
    // bytes to themselves, that is Latin-1.
    for (int i = 0; i < 128; i++) {
      this.SetEntry_NoUnmapping(i, (char)i);
    }

    for (int i = 128; i < TableEditor.EntryCount; i++) {
      this.SetEntry_NoUnmapping(i, '\0');
    }

    this.TableEntryList.EndUpdate();
  }

  /// <summary>
  /// Handles the Click event of the btnOK control
  /// </summary>
  /// <param name="sender">The source of the event</param>
  /// <param name="e">The event data</param>
  private void btnOK_Click(object? sender, EventArgs e) {
    this.DialogResult = DialogResult.OK;
    this.Close();
  }

  /// <summary>
  /// Handles the Click event of the btnDigits control
  /// </summary>
  /// <param name="sender">The source of the event</param>
  /// <param name="e">The event data</param>
  private void btnDigits_Click(object? sender, EventArgs e) => ApplyRangeToTable('0', 10);

  /// <summary>
  /// Handles the Click event of the btnLower control
  /// </summary>
  /// <param name="sender">The source of the event</param>
  /// <param name="e">The event data</param>
  private void btnLower_Click(object? sender, EventArgs e) => ApplyRangeToTable('a', 26);

  /// <summary>
  /// Handles the Click event of the btnUpper control
  /// </summary>
  /// <param name="sender">The source of the event</param>
  /// <param name="e">The event data</param>
  private void btnUpper_Click(object? sender, EventArgs e) => ApplyRangeToTable('A', 26);

  /// <summary>
  /// Applies a range to the table
  /// </summary>
  /// <param name="firstChar">First character of the range</param>
  /// <param name="charCount">Number of characters in the range</param>
  private void ApplyRangeToTable(char firstChar, int charCount) {
    // With no selection the fill starts at entry 0. The end is clamped to the list size, so
    // starting at 0xFA with a-z fills only 0xFA..0xFF with 'a'..'f'.
    int selectedIndex = Math.Max(this.TableEntryList.SelectedIndex, 0);
    int lastIndex = Math.Min(selectedIndex + charCount, this.TableEntryList.Items.Count);

    this.TableEntryList.BeginUpdate();
    char nextChar = firstChar;

    for (int i = selectedIndex; i < lastIndex; i++) {
      // SetEntry removes each letter from any other byte, so applying a range again moves it
      // rather than copying it.
      SetEntry(i, nextChar);
      nextChar = (char)(nextChar + 1);
    }

    this.TableEntryList.EndUpdate();

    // Moves the selection just past the filled range, clamped to the last entry. If nothing was
    // selected, -1 + count puts it at count - 1.
    this.TableEntryList.SelectedIndex = Math.Min(
      this.TableEntryList.Items.Count - 1,
      this.TableEntryList.SelectedIndex + charCount);
  }

  /// <summary>
  /// Sets the list of tables
  /// </summary>
  /// <param name="tables">A list of tables</param>
  /// <param name="selectedTableIndex">The currently selected table</param>
  internal void SetTableList(TableCollection tables, int selectedTableIndex) {
    this.tables = tables;

    // The field is assigned before validation, so tables is already replaced when this throws.
    if (selectedTableIndex < 0 || selectedTableIndex >= tables.Count) {
      throw new ArgumentException("The specified index was out of range.");
    }

    // TableList stays parallel to tables by index. Adding, importing and deleting update both in
    // the same order.
    for (int i = 0; i < tables.Count; i++) {
      this.TableList.Items.Add(tables[i].Name);
    }

    // Setting the selection raises TableList_SelectedIndexChanged, which loads the table. The
    // LoadTable call after it loads the same table again.
    this.TableList.SelectedIndex = selectedTableIndex;
    this.LoadTable(tables[selectedTableIndex].Table);
  }

  /// <summary>
  /// Handles the SelectedIndexChanged event of the TableList control
  /// </summary>
  /// <param name="sender">The source of the event</param>
  /// <param name="e">The event data</param>
  private void TableList_SelectedIndexChanged(object sender, EventArgs e) {
    // Edits live only in the list items until saved. The outgoing table must be written back
    // before the list is reloaded with the new table, or its edits are lost.
    if (this.TableList_LastSelectedIndex >= 0) {
      this.SaveTable(this.tables[this.TableList_LastSelectedIndex].Table);
    }

    this.TableEntryList.BeginUpdate();
    if (this.TableList.SelectedIndex >= 0) {
      this.LoadTable(this.tables[this.TableList.SelectedIndex].Table);
      this.SetListControls_Enabled(true);
    }
    else {
      this.ClearTable();
      this.SetListControls_Enabled(false);
    }

    this.TableEntryList.EndUpdate();

    // Recorded after the load so that the next selection change saves into the table that is now
    // shown.
    this.TableList_LastSelectedIndex = this.TableList.SelectedIndex;
  }

  /// <summary>
  /// Sets the state of all controls in this form that are related to the
  /// "selected table" functions. This is used when all tables have been
  /// cleared from the list.
  /// </summary>
  /// <param name="state">
  /// <c>true</c> if <b>enabled</b>, <c>false</c> if <b>disabled</b></param>
  private void SetListControls_Enabled(bool state) {
    this.TableEntryList.Enabled = state;
    this.btnDelete.Enabled = state;
    this.btnExport.Enabled = state;
    this.btnDigits.Enabled = state;
    this.btnUpper.Enabled = state;
    this.btnLower.Enabled = state;
    this.mnuPresets.Enabled = state;
    // The code box stays disabled without a selected entry even when the table controls are
    // enabled.
    this.lblValue.Enabled = (this.txtValue.Enabled = state && this.TableEntryList.SelectedIndex >= 0);
  }

  /// <summary>
  /// Clears the current table
  /// </summary>
  private void ClearTable() {
    // Uses SetEntry, which scans every entry for each of the 256 cells, so a clear does about
    // 65,536 checks. The preset Clear uses the non-unmapping variant instead.
    for (int i = 0; i < TableEditor.EntryCount; i++) {
      this.SetEntry(i, '\0');
    }
  }

  /// <summary>
  /// Clears the current table
  /// </summary>
  /// <param name="sender">The source of the event</param>
  /// <param name="e">The event data</param>
  private void toolStripMenuItem1_Click(object sender, EventArgs e) {
    TableEntryList.BeginUpdate();
    for (int i = 0; i < TableEditor.EntryCount; i++) {
      SetEntry_NoUnmapping(i, '\0');
    }

    TableEntryList.EndUpdate();
  }

  /// <summary>
  /// Handles the Click event of the btnAdd control
  /// </summary>
  /// <param name="sender">The source of the event</param>
  /// <param name="e">The event data</param>
  private void btnAdd_Click(object sender, EventArgs e) {
    string tableName;
    if (GetTextForm.GetText(out tableName, "Table Name", this) == DialogResult.OK) {
      // A new table uses SingleByteTable's default construction, unlike import, which starts
      // empty.
      var newTable = new SingleByteTable();
      AddTable(tableName, newTable);
    }
  }

  /// <summary>
  /// Adds the specified character table to this editing session
  /// </summary>
  /// <param name="tableName">Name of the table to add</param>
  /// <param name="newTable">The table to be added</param>
  private void AddTable(string tableName, SingleByteTable newTable) {
    var newEntry = new TableCollection.Entry(newTable, tableName);
    this.tables.Add(newEntry);
    this.TableList.Items.Add(newEntry.Name);
    // Selecting the new table saves the previously shown table and loads the new one through the
    // selection-change handler.
    this.TableList.SelectedIndex = this.TableList.Items.Count - 1;
  }

  /// <summary>
  /// A single list entry in the editor
  /// </summary>
  private class TableListEntry {
    /// <summary>
    /// Gets or sets the index of the item this entry is for
    /// </summary>
    public int Index { get; private set; }

    /// <summary>
    /// Gets or sets the NES character this item is mapped to
    /// </summary>
    public char Character { get; set; }

    /// <summary>
    /// Intialize the table item
    /// </summary>
    /// <param name="index">The character index</param>
    /// <param name="c">The character</param>
    public TableListEntry(int index, char c) {
      this.Index = index;
      this.Character = c;
    }

    /// <summary>
    /// Gets the string version of this list entry
    /// </summary>
    /// <returns>The string version of this list entry</returns>
    public override string ToString() => " " + this.Index.ToString("X2") + " = " +
                                         TableEditor.FormatChar(this.Character);
  }

  #region Designer Code

  private IContainer components;
  private UpdatableListBox TableEntryList;
  private ToolStrip toolStrip1;
  private ToolStripButton btnImport;
  private ToolStripButton btnExport;
  private ToolStripSeparator toolStripSeparator1;
  private ToolStripLabel lblValue;
  private ToolStripTextBox txtValue;
  private OpenFileDialog tableOpener;
  private SaveFileDialog tableSaver;
  private ToolStripButton btnDelete;
  private ToolStripDropDownButton mnuPresets;
  private ToolStripMenuItem btnAscii;
  private ToolStripMenuItem btnUnicode;
  private ToolStripSeparator toolStripSeparator2;
  private Button btnOK;
  private Button btnCancel;
  private ToolStripButton btnDigits;
  private ToolStripButton btnLower;
  private ToolStripButton btnUpper;
  private ListBox TableList;
  private Splitter splitter1;
  private ToolStripMenuItem toolStripMenuItem1;
  private ToolStripButton btnAdd;
  private ToolStripSeparator toolStripSeparator3;

  protected override void Dispose(bool disposing) {
    if (disposing && this.components != null) {
      this.components.Dispose();
    }

    base.Dispose(disposing);
  }

  private void InitializeComponent() {
    var resources = new System.ComponentModel.ComponentResourceManager(typeof(TableEditor));
    this.toolStrip1 = new ToolStrip();
    this.btnImport = new ToolStripButton();
    this.btnExport = new ToolStripButton();
    this.btnDelete = new ToolStripButton();
    this.btnAdd = new ToolStripButton();
    this.toolStripSeparator2 = new ToolStripSeparator();
    this.mnuPresets = new ToolStripDropDownButton();
    this.toolStripMenuItem1 = new ToolStripMenuItem();
    this.btnAscii = new ToolStripMenuItem();
    this.btnUnicode = new ToolStripMenuItem();
    this.btnDigits = new ToolStripButton();
    this.btnLower = new ToolStripButton();
    this.btnUpper = new ToolStripButton();
    this.toolStripSeparator1 = new ToolStripSeparator();
    this.lblValue = new ToolStripLabel();
    this.txtValue = new ToolStripTextBox();
    this.tableOpener = new OpenFileDialog();
    this.tableSaver = new SaveFileDialog();
    this.btnOK = new Button();
    this.btnCancel = new Button();
    this.TableList = new ListBox();
    this.splitter1 = new Splitter();
    this.toolStripSeparator3 = new ToolStripSeparator();
    this.TableEntryList = new UpdatableListBox();
    this.toolStrip1.SuspendLayout();
    this.SuspendLayout();
    //
    // toolStrip1
    //
    this.toolStrip1.CanOverflow = false;
    this.toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
    this.toolStrip1.Items.AddRange(new ToolStripItem[] { this.btnAdd, this.btnImport, this.btnExport,
      this.toolStripSeparator3, this.btnDelete, this.toolStripSeparator2, this.mnuPresets, this.btnDigits,
      this.btnLower, this.btnUpper, this.toolStripSeparator1, this.lblValue, this.txtValue });
    this.toolStrip1.Location = new System.Drawing.Point(0, 0);
    this.toolStrip1.Name = "toolStrip1";
    this.toolStrip1.RenderMode = ToolStripRenderMode.System;
    this.toolStrip1.Size = new System.Drawing.Size(542, 25);
    this.toolStrip1.TabIndex = 1;
    this.toolStrip1.Text = "toolStrip1";
    //
    // btnImport
    //
    this.btnImport.DisplayStyle = ToolStripItemDisplayStyle.Image;
    this.btnImport.Image = ((System.Drawing.Image)(resources.GetObject("btnImport.Image")));
    this.btnImport.ImageTransparentColor = System.Drawing.Color.Magenta;
    this.btnImport.Name = "btnImport";
    this.btnImport.Size = new System.Drawing.Size(23, 22);
    this.btnImport.Text = "Import Table File";
    this.btnImport.Click += this.btnImport_Click;
    //
    // btnExport
    //
    this.btnExport.DisplayStyle = ToolStripItemDisplayStyle.Image;
    this.btnExport.Image = ((System.Drawing.Image)(resources.GetObject("btnExport.Image")));
    this.btnExport.ImageTransparentColor = System.Drawing.Color.Magenta;
    this.btnExport.Name = "btnExport";
    this.btnExport.Size = new System.Drawing.Size(23, 22);
    this.btnExport.Text = "Export Table File";
    this.btnExport.Click += this.btnExport_Click;
    //
    // btnDelete
    //
    this.btnDelete.DisplayStyle = ToolStripItemDisplayStyle.Image;
    this.btnDelete.Image = ((System.Drawing.Image)(resources.GetObject("btnDelete.Image")));
    this.btnDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
    this.btnDelete.Name = "btnDelete";
    this.btnDelete.Size = new System.Drawing.Size(23, 22);
    this.btnDelete.Text = "Delete Table";
    this.btnDelete.Click += this.btnDelete_Click;
    //
    // btnAdd
    //
    this.btnAdd.DisplayStyle = ToolStripItemDisplayStyle.Image;
    this.btnAdd.Image = ((System.Drawing.Image)(resources.GetObject("btnAdd.Image")));
    this.btnAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
    this.btnAdd.Name = "btnAdd";
    this.btnAdd.Size = new System.Drawing.Size(23, 22);
    this.btnAdd.Text = "New Table";
    this.btnAdd.Click += this.btnAdd_Click;
    //
    // toolStripSeparator2
    //
    this.toolStripSeparator2.Name = "toolStripSeparator2";
    this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
    //
    // mnuPresets
    //
    this.mnuPresets.DisplayStyle = ToolStripItemDisplayStyle.Text;
    this.mnuPresets.DropDownItems.AddRange(new ToolStripItem[] { this.toolStripMenuItem1, this.btnAscii,
      this.btnUnicode });
    this.mnuPresets.ImageTransparentColor = System.Drawing.Color.Magenta;
    this.mnuPresets.Name = "mnuPresets";
    this.mnuPresets.Size = new System.Drawing.Size(56, 22);
    this.mnuPresets.Text = "Presets";
    //
    // toolStripMenuItem1
    //
    this.toolStripMenuItem1.Name = "toolStripMenuItem1";
    this.toolStripMenuItem1.Size = new System.Drawing.Size(152, 22);
    this.toolStripMenuItem1.Text = "Clear";
    this.toolStripMenuItem1.Click += this.toolStripMenuItem1_Click;
    //
    // btnAscii
    //
    this.btnAscii.Name = "btnAscii";
    this.btnAscii.Size = new System.Drawing.Size(152, 22);
    this.btnAscii.Text = "ASCII";
    this.btnAscii.Click += this.btnAscii_Click;
    //
    // btnUnicode
    //
    this.btnUnicode.Name = "btnUnicode";
    this.btnUnicode.Size = new System.Drawing.Size(152, 22);
    this.btnUnicode.Text = "Unicode";
    this.btnUnicode.Click += this.btnUnicode_Click;
    //
    // btnDigits
    //
    this.btnDigits.DisplayStyle = ToolStripItemDisplayStyle.Text;
    this.btnDigits.Enabled = false;
    this.btnDigits.ImageTransparentColor = System.Drawing.Color.Magenta;
    this.btnDigits.Name = "btnDigits";
    this.btnDigits.Size = new System.Drawing.Size(27, 22);
    this.btnDigits.Text = "0-9";
    this.btnDigits.Click += this.btnDigits_Click;
    //
    // btnLower
    //
    this.btnLower.DisplayStyle = ToolStripItemDisplayStyle.Text;
    this.btnLower.Enabled = false;
    this.btnLower.ImageTransparentColor = System.Drawing.Color.Magenta;
    this.btnLower.Name = "btnLower";
    this.btnLower.Size = new System.Drawing.Size(26, 22);
    this.btnLower.Text = "a-z";
    this.btnLower.Click += this.btnLower_Click;
    //
    // btnUpper
    //
    this.btnUpper.DisplayStyle = ToolStripItemDisplayStyle.Text;
    this.btnUpper.Enabled = false;
    this.btnUpper.ImageTransparentColor = System.Drawing.Color.Magenta;
    this.btnUpper.Name = "btnUpper";
    this.btnUpper.Size = new System.Drawing.Size(28, 22);
    this.btnUpper.Text = "A-Z";
    this.btnUpper.Click += this.btnUpper_Click;
    //
    // toolStripSeparator1
    //
    this.toolStripSeparator1.Name = "toolStripSeparator1";
    this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
    //
    // lblValue
    //
    this.lblValue.Enabled = false;
    this.lblValue.Name = "lblValue";
    this.lblValue.Size = new System.Drawing.Size(83, 22);
    this.lblValue.Text = "Character Code";
    //
    // txtValue
    //
    this.txtValue.Enabled = false;
    this.txtValue.Name = "txtValue";
    this.txtValue.Size = new System.Drawing.Size(100, 25);
    this.txtValue.TextChanged += this.txtValue_TextChanged;
    //
    // tableOpener
    //
    this.tableOpener.Filter = "Table Files (*.tbl)|*.tbl|All files (*.*)|*.*";
    this.tableOpener.Title = "Import Table File";
    //
    // tableSaver
    //
    this.tableSaver.Filter = "Table Files (*.tbl)|*.tbl|All files (*.*)|*.*";
    this.tableSaver.Title = "Export Table";
    //
    // btnOK
    //
    this.btnOK.Location = new System.Drawing.Point(444, 236);
    this.btnOK.Name = "btnOK";
    this.btnOK.Size = new System.Drawing.Size(75, 23);
    this.btnOK.TabIndex = 2;
    this.btnOK.Text = "OK";
    this.btnOK.UseVisualStyleBackColor = true;
    this.btnOK.Visible = false;
    this.btnOK.Click += this.btnOK_Click;
    //
    // btnCancel
    //
    this.btnCancel.DialogResult = DialogResult.Cancel;
    this.btnCancel.Location = new System.Drawing.Point(363, 236);
    this.btnCancel.Name = "btnCancel";
    this.btnCancel.Size = new System.Drawing.Size(75, 23);
    this.btnCancel.TabIndex = 3;
    this.btnCancel.Text = "Cancel";
    this.btnCancel.UseVisualStyleBackColor = true;
    this.btnCancel.Visible = false;
    //
    // TableList
    //
    this.TableList.Dock = DockStyle.Left;
    this.TableList.FormattingEnabled = true;
    this.TableList.IntegralHeight = false;
    this.TableList.Location = new System.Drawing.Point(0, 25);
    this.TableList.Name = "TableList";
    this.TableList.Size = new System.Drawing.Size(120, 241);
    this.TableList.TabIndex = 4;
    this.TableList.SelectedIndexChanged += this.TableList_SelectedIndexChanged;
    //
    // splitter1
    //
    this.splitter1.Location = new System.Drawing.Point(120, 25);
    this.splitter1.Name = "splitter1";
    this.splitter1.Size = new System.Drawing.Size(3, 241);
    this.splitter1.TabIndex = 5;
    this.splitter1.TabStop = false;
    //
    // toolStripSeparator3
    //
    this.toolStripSeparator3.Name = "toolStripSeparator3";
    this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
    //
    // TableEntryList
    //
    this.TableEntryList.Dock = DockStyle.Fill;
    this.TableEntryList.FormattingEnabled = true;
    this.TableEntryList.HorizontalScrollbar = true;
    this.TableEntryList.IntegralHeight = false;
    this.TableEntryList.Location = new System.Drawing.Point(123, 25);
    this.TableEntryList.MultiColumn = true;
    this.TableEntryList.Name = "TableEntryList";
    this.TableEntryList.Size = new System.Drawing.Size(419, 241);
    this.TableEntryList.TabIndex = 0;
    this.TableEntryList.SelectedIndexChanged += this.TableEntryList_SelectedIndexChanged;
    this.TableEntryList.KeyPress += this.TableEntryList_KeyPress;
    //
    // TableEditor
    //
    this.AcceptButton = this.btnOK;
    this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
    this.AutoScaleMode = AutoScaleMode.Font;
    this.CancelButton = this.btnCancel;
    this.ClientSize = new System.Drawing.Size(542, 266);
    this.Controls.Add(this.TableEntryList);
    this.Controls.Add(this.splitter1);
    this.Controls.Add(this.btnCancel);
    this.Controls.Add(this.btnOK);
    this.Controls.Add(this.TableList);
    this.Controls.Add(this.toolStrip1);
    this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
    this.MinimizeBox = false;
    this.Name = "TableEditor";
    this.Text = "TableEditor";
    this.toolStrip1.ResumeLayout(false);
    this.toolStrip1.PerformLayout();
    this.ResumeLayout(false);
    this.PerformLayout();
  }

  #endregion
}
