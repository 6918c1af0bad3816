/*
 * Draws and edits a byte buffer as rows of sixteen bytes, with offset, hex and text columns laid
 * out in monospace character cells. Cursor, anchor and topRow are the shared state. Key, mouse and
 * public placement moves go through SetCursor, which clamps positions to the data, scrolls the
 * cursor row into view, repaints and calls OnSelectionChanged. Typed characters pass from
 * ProcessKeyPress to the virtual On...Entered methods. A subclass may override these to write
 * bytes its own way, then call the matching On...Changed to advance. UpdateScrollRange computes
 * charWidth and lineHeight, which hit testing and painting depend on.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace SolteLio
{
    /// <summary>
    /// A hex editor control: offset, hex and text columns over a byte array that it edits in place.
    /// The selection runs from an anchor byte to the cursor byte, both included.
    /// </summary>
    abstract class HexEdit : Control
    {
        const int BytesPerRow = 16;
        /// <summary>Offset digits, then two spaces, before the hex column.</summary>
        const int HexColumnChar = 8;
        /// <summary>Three chars per byte in the hex column, then one space before the text column.</summary>
        const int TextColumnChar = HexColumnChar + BytesPerRow * 3 + 1;

        /// <summary>
        /// Selection shading uses the stronger colour in the column being edited and the grey one
        /// in the other column.
        /// </summary>
        static readonly Color ActiveSelectionColor = Color.FromArgb(180, 200, 240);
        static readonly Color OtherSelectionColor = Color.FromArgb(225, 225, 225);
        /// <summary>
        /// A single shared format has no typographic padding and measures trailing spaces. This
        /// lets the width from measuring zeros match the cell advance used when each column is
        /// drawn.
        /// </summary>
        static readonly StringFormat Typographic = CreateFormat();

        /// <summary>
        /// The buffer being shown is null until LoadData, and most members return early while it is
        /// null.
        /// </summary>
        byte[] data;
        /// <summary>
        /// cursor and anchor are byte offsets that SetCursor clamps into the data; topRow is the
        /// first row shown and is kept equal to the scroll bar value.
        /// </summary>
        int cursor, anchor, topRow;
        /// <summary>
        /// lowNibble tells whether the next hex digit writes the low half of the cursor byte;
        /// textMode picks which column typing edits.
        /// </summary>
        bool lowNibble, textMode;
        /// <summary>
        /// These hold the pixel width of one monospace cell and the row height. UpdateScrollRange
        /// sets both, and X, HitTest and OnPaint use them.
        /// </summary>
        float charWidth;
        int lineHeight;
        Color hexColor, textColor;
        VScrollBar scroll = new VScrollBar { Dock = DockStyle.Right, TabStop = false };

        protected HexEdit()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
            BackColor = SystemColors.Window;
            Font = new Font(FontFamily.GenericMonospace, 9.75f);
            ResetEditorColors();
            // Dragging the scroll bar moves the view without moving the cursor.
            scroll.ValueChanged += (s, e) => { topRow = scroll.Value; Invalidate(); };
            Controls.Add(scroll);
        }

        static StringFormat CreateFormat()
        {
            var format = (StringFormat)StringFormat.GenericTypographic.Clone();
            format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
            return format;
        }

        /// <summary>The current selection.</summary>
        public class SelectionInfo
        {
            /// <summary>
            /// Each access reads the owner's current data and selection, so an instance never holds
            /// stale values.
            /// </summary>
            readonly HexEdit owner;

            internal SelectionInfo(HexEdit owner)
            {
                this.owner = owner;
            }

            /// <summary>True whenever there is data; the cursor byte alone is a one-byte selection.</summary>
            public bool HasSelection
            {
                get { return owner.data != null && owner.data.Length > 0; }
            }

            public int SelectionCount
            {
                // SelectionLength is at least 1 because both ends are inclusive; e.g. cursor 5 and
                // anchor 2 give 5 - 2 + 1 = 4.
                get { return HasSelection ? owner.SelectionLength : 0; }
            }
        }

        public SelectionInfo Selection
        {
            // Returns a new wrapper on every get; the wrapper holds no state of its own.
            get { return new SelectionInfo(this); }
        }

        public bool TextMode
        {
            get { return textMode; }
        }

        public int CursorPosition
        {
            get { return cursor; }
        }

        public int SelectionTop
        {
            get { return Math.Min(cursor, anchor); }
        }

        public int SelectionBottom
        {
            get { return Math.Max(cursor, anchor); }
        }

        public int SelectionLength
        {
            // For example, anchor 0x12 and cursor 0x0F give top 0x0F, bottom 0x12 and length 4.
            get { return SelectionBottom - SelectionTop + 1; }
        }

        Color offsetColor;
        public Color OffsetColor
        {
            get { return offsetColor; }
            set { offsetColor = value; Invalidate(); }
        }

        /// <summary>
        /// TextColor and HexColor are write-only; each set repaints the whole control.
        /// </summary>
        public Color TextColor
        {
            set { textColor = value; Invalidate(); }
        }

        public Color HexColor
        {
            set { hexColor = value; Invalidate(); }
        }

        int VisibleRows
        {
            // A partly visible last row does not count, e.g. height 100 and lineHeight 15 give 6.
            // At least one row is returned even in a very short client area.
            get { return Math.Max(1, ClientSize.Height / lineHeight); }
        }

        /// <summary>
        /// Shows the buffer itself, not a copy, so edits change it in place. The cursor goes to the
        /// first byte without OnSelectionChanged, as loading is not a selection by the user.
        /// </summary>
        public void LoadData(byte[] data)
        {
            this.data = data;
            // The cursor, selection and scroll position restart at offset 0, and any half-typed
            // byte is dropped.
            cursor = anchor = topRow = 0;
            lowNibble = false;
            // Recomputes the scroll range for the new data length.
            UpdateScrollRange();
            Invalidate();
        }

        public void SetHexMode()
        {
            SetEditMode(false);
        }

        public void SetTextMode()
        {
            SetEditMode(true);
        }

        void SetEditMode(bool text)
        {
            // Returning on an unchanged mode makes OnEditModeChanged fire only on a real switch.
            if (textMode == text)
                return;
            textMode = text;
            // After a switch, the next hex digit writes a high nibble again.
            lowNibble = false;
            Invalidate();
            OnEditModeChanged();
        }

        public void ResetEditorColors()
        {
            offsetColor = SystemColors.GrayText;
            hexColor = textColor = SystemColors.WindowText;
            Invalidate();
        }

        public void InvalidateOffset(int offset)
        {
            // Converts the offset to an on-screen row, e.g. offset 0x35 with topRow 2 gives row 3
            // - 2 = 1. Row VisibleRows is allowed because OnPaint also draws that partly visible
            // row.
            int row = offset / BytesPerRow - topRow;
            if (row >= 0 && row <= VisibleRows)
                Invalidate(new Rectangle(0, row * lineHeight, ClientSize.Width, lineHeight));
        }

        public void PlaceCursor(int offset)
        {
            // The anchor follows the cursor, so the selection collapses to one byte.
            SetCursor(offset, false, offset);
        }

        /// <summary>Selects from selStart to selEndInclusive.</summary>
        public void PlaceCursor(int selStart, int selEndInclusive)
        {
            // The cursor sits at the end and the anchor at the start, so a later Shift move
            // extends from selStart.
            SetCursor(selEndInclusive, false, selStart);
        }

        /// <summary>Places the cursor and scrolls its row to the top of the view.</summary>
        public void GotoOffset(int offset)
        {
            if (data == null)
                return;
            PlaceCursor(offset);
            // Uses cursor rather than offset because SetCursor has clamped it. SetTopRow may still
            // stop short of that row when too few rows follow it.
            SetTopRow(cursor / BytesPerRow);
        }

        /// <summary>Moves from a high nibble to its low nibble, or from a low nibble to the next byte.</summary>
        public void AdvanceNibble()
        {
            // Nothing is written to the data; the cursor takes the same step a typed digit takes
            // after its write.
            if (lowNibble)
                OnSecondNibbleChanged();
            else
                OnFirstNibbleChanged();
        }

        void SetCursor(int position, bool low, int anchorPosition)
        {
            if (data == null)
                return;
            // With empty data, last is 0, so both cursor and anchor become 0 though no byte exists
            // there.
            int last = Math.Max(0, data.Length - 1);
            cursor = Math.Max(0, Math.Min(position, last));
            anchor = Math.Max(0, Math.Min(anchorPosition, last));
            lowNibble = low;
            // Scrolls only when the cursor row is off screen. A row above the view becomes the top
            // row, and a row below becomes the last full row. For example, row 40 with VisibleRows
            // 20 gives topRow 21.
            int row = cursor / BytesPerRow;
            if (row < topRow)
                SetTopRow(row);
            else if (row >= topRow + VisibleRows)
                SetTopRow(row - VisibleRows + 1);
            Invalidate();
            OnSelectionChanged();
        }

        void SetTopRow(int row)
        {
            // Clamps to the last top row that still fills the view. Maximum is rows - 1 and
            // LargeChange is VisibleRows, so 100 rows with 20 visible allow 0 to 80. Setting Value
            // raises ValueChanged, which stores the same row again.
            row = Math.Max(0, Math.Min(row, scroll.Maximum - scroll.LargeChange + 1));
            topRow = row;
            scroll.Value = row;
            Invalidate();
        }

        void UpdateScrollRange()
        {
            // A 1x1 bitmap supplies a Graphics for measuring without drawing on the control.
            // Measuring 32 zeros and dividing gives the cell width with less rounding error than
            // measuring one char.
            using (var bitmap = new Bitmap(1, 1))
            using (var g = Graphics.FromImage(bitmap))
            {
                charWidth = g.MeasureString(new string('0', 32), Font, PointF.Empty, Typographic).Width / 32;
            }
            // lineHeight must be set before VisibleRows is read, because VisibleRows divides by
            // it.
            lineHeight = Font.Height;
            // Rows are rounded up, e.g. 33 bytes make 3 rows.
            int rows = data == null ? 0 : (data.Length + BytesPerRow - 1) / BytesPerRow;
            scroll.LargeChange = VisibleRows;
            scroll.Maximum = Math.Max(0, rows - 1);
            // The bar is disabled when every row fits. SetTopRow then re-clamps topRow to the new
            // range, e.g. after a resize shows more rows.
            scroll.Enabled = rows > VisibleRows;
            SetTopRow(topRow);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            UpdateScrollRange();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateScrollRange();
        }

        protected virtual int GetByteForChar(char c)
        {
            // By default, chars U+0000 to U+00FF map to the byte of the same value and all others
            // give -1, which ProcessKeyPress ignores.
            return c <= 0xFF ? c : -1;
        }

        protected virtual char GetCharForByte(byte b)
        {
            return (char)b;
        }

        /// <summary>Hex digits edit the nibble under the cursor in hex mode; in text mode a char edits the byte.</summary>
        protected virtual void ProcessKeyPress(char key)
        {
            // Control characters are left to OnKeyDown, where Backspace moves left, and nothing is
            // written into empty data.
            if (data == null || data.Length == 0 || char.IsControl(key))
                return;
            if (textMode)
            {
                int value = GetByteForChar(key);
                if (value >= 0)
                    OnTextByteEntered(value);
            }
            else if (Uri.IsHexDigit(key))
            {
                // lowNibble picks which half a digit fills; e.g. typing 'A' then '5' over 0x00
                // gives 0xA0, then 0xA5, then moves to the next byte.
                if (lowNibble)
                    OnSecondNibbleEntered(Uri.FromHex(key));
                else
                    OnFirstNibbleEntered(Uri.FromHex(key));
            }
        }

        /// <summary>Called after the cursor or selection has moved.</summary>
        protected virtual void OnSelectionChanged()
        {
        }

        /// <summary>Called after a switch between hex and text mode.</summary>
        protected virtual void OnEditModeChanged()
        {
        }

        /// <summary>Writes the high nibble of the cursor byte; overriders write it their own way and call OnFirstNibbleChanged.</summary>
        protected virtual void OnFirstNibbleEntered(int value)
        {
            // Keeps the low half and replaces the high half, e.g. 0x3C with value 0xA gives 0xAC.
            data[cursor] = (byte)(data[cursor] & 0x0F | value << 4);
            OnFirstNibbleChanged();
        }

        protected virtual void OnSecondNibbleEntered(int value)
        {
            // Keeps the high half and replaces the low half, e.g. 0xAC with value 5 gives 0xA5.
            data[cursor] = (byte)(data[cursor] & 0xF0 | value);
            OnSecondNibbleChanged();
        }

        protected virtual void OnTextByteEntered(int value)
        {
            data[cursor] = (byte)value;
            OnTextByteChanged();
        }

        /// <summary>Moves the cursor on after the first Do of a high-nibble edit.</summary>
        protected void OnFirstNibbleChanged()
        {
            // Stays on the same byte but moves to its low nibble, and the anchor collapses onto
            // it.
            SetCursor(cursor, true, cursor);
        }

        /// <summary>Moves the cursor on after the first Do of a low-nibble edit.</summary>
        protected void OnSecondNibbleChanged()
        {
            // Goes to the next byte's high nibble. On the last byte, SetCursor clamps, so the
            // cursor stays there with lowNibble cleared.
            SetCursor(cursor + 1, false, cursor + 1);
        }

        /// <summary>Moves the cursor on after the first Do of a text byte edit.</summary>
        protected void OnTextByteChanged()
        {
            SetCursor(cursor + 1, false, cursor + 1);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            // Only chars that no KeyPress handler took are edited; marking them handled stops them
            // going further.
            if (!e.Handled)
            {
                ProcessKeyPress(e.KeyChar);
                e.Handled = true;
            }
        }

        /// <summary>Typed chars are data, so they never go to menu or button mnemonics.</summary>
        protected override bool IsInputChar(char charCode)
        {
            return !char.IsControl(charCode) || base.IsInputChar(charCode);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Arrow, paging, Home and End keys would otherwise be taken for focus moves; claiming
            // them lets OnKeyDown receive them.
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.Home:
                case Keys.End:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (data == null)
                return;
            int target;
            // Shift keeps the old anchor so the selection grows from it; without Shift the anchor
            // follows the target.
            switch (e.KeyCode)
            {
                case Keys.Left:
                // Backspace only moves left and never changes or deletes a byte.
                case Keys.Back:
                    target = cursor - 1;
                    break;
                case Keys.Right:
                    target = cursor + 1;
                    break;
                case Keys.Up:
                    target = cursor - BytesPerRow;
                    break;
                case Keys.Down:
                    target = cursor + BytesPerRow;
                    break;
                case Keys.PageUp:
                    target = cursor - BytesPerRow * VisibleRows;
                    break;
                case Keys.PageDown:
                    target = cursor + BytesPerRow * VisibleRows;
                    break;
                case Keys.Home:
                    // Home goes to the row start, e.g. 0x23 gives 0x20, and Ctrl+Home goes to
                    // offset 0.
                    target = e.Control ? 0 : cursor - cursor % BytesPerRow;
                    break;
                case Keys.End:
                    // End goes to the row's last column, e.g. 0x23 gives 0x2F, clamped on a short
                    // last row; Ctrl+End goes to the last byte.
                    target = e.Control ? data.Length - 1 : cursor - cursor % BytesPerRow + BytesPerRow - 1;
                    break;
                default:
                    return;
            }
            // Moves that would leave the data stop at its first or last byte.
            SetCursor(target, false, e.Shift ? anchor : target);
            e.Handled = true;
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // Each 120 units of delta, one notch, scrolls three rows, with a positive delta
            // scrolling up; integer division drops smaller deltas.
            SetTopRow(topRow - e.Delta / 120 * 3);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Takes focus so that the keys which follow edit this control.
            Focus();
            // A press may switch modes by the column it hits; drags never do.
            int offset = HitTest(e.Location, true);
            if (offset < 0)
                return;
            // Only Shift alone extends from the old anchor; any other left click starts a new
            // one-byte selection.
            if (e.Button == MouseButtons.Left)
                SetCursor(offset, false, ModifierKeys == Keys.Shift ? anchor : offset);
            else if (e.Button == MouseButtons.Right && (offset < SelectionTop || offset > SelectionBottom))
                PlaceCursor(offset);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Left-button drags extend the selection from the anchor set at the press.
            if (e.Button != MouseButtons.Left)
                return;
            int offset = HitTest(e.Location, false);
            // Skipping the current byte avoids a repaint and an OnSelectionChanged call while the
            // pointer stays on one byte.
            if (offset >= 0 && offset != cursor)
                SetCursor(offset, false, anchor);
        }

        /// <summary>Gets the byte under a point, or -1; a click in the hex or text column also picks that mode.</summary>
        int HitTest(Point p, bool setMode)
        {
            if (data == null || data.Length == 0)
                return -1;
            // x is measured in cells; points left of the hex column keep column 0, the first byte
            // of the row.
            float x = p.X / charWidth;
            int column = 0;
            if (x >= TextColumnChar)
            {
                column = (int)(x - TextColumnChar);
                if (setMode) SetTextMode();
            }
            else if (x >= HexColumnChar)
            {
                // Each byte takes three cells in the hex column, e.g. x = 20.5 gives (20.5 - 8) /
                // 3 = 4.17, byte 4 of the row.
                column = (int)((x - HexColumnChar) / 3);
                if (setMode) SetHexMode();
            }
            int row = topRow + Math.Max(0, p.Y) / lineHeight;
            // Columns past the sixteenth clamp to the row's last byte, and rows past the data
            // clamp to its last byte. A negative Y counts as the top row, so drags above the
            // control still select.
            return Math.Min((row * BytesPerRow + Math.Min(column, BytesPerRow - 1)), data.Length - 1);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // Repaints so the cursor boxes switch between the black and grey pens.
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (data == null)
                return;
            Graphics g = e.Graphics;
            int selTop = SelectionTop, selBottom = SelectionBottom;
            using (Brush offsetBrush = new SolidBrush(offsetColor), hexBrush = new SolidBrush(hexColor), textBrush = new SolidBrush(textColor),
                activeBrush = new SolidBrush(ActiveSelectionColor), otherBrush = new SolidBrush(OtherSelectionColor))
            {
                // Letting i reach VisibleRows draws the partly visible bottom row too; the loop
                // stops at the first row past the data.
                for (int i = 0; i <= VisibleRows; i++)
                {
                    int rowStart = (topRow + i) * BytesPerRow;
                    if (rowStart >= data.Length)
                        break;
                    int y = i * lineHeight;
                    int count = Math.Min(BytesPerRow, data.Length - rowStart);

                    // Selection background, in both columns: the column being edited is shaded stronger.
                    int first = Math.Max(selTop, rowStart) - rowStart;
                    // first and last are the selected columns within this row, with first > last
                    // when the selection misses the row; e.g. selection 0x1E to 0x22 on row 0x20
                    // gives 0 to 2.
                    int last = Math.Min(selBottom, rowStart + count - 1) - rowStart;
                    if (first <= last)
                    {
                        // The hex shade spans (last - first) * 3 + 2 cells, covering each selected
                        // pair and the spaces between pairs but not the space after the last pair.
                        g.FillRectangle(textMode ? otherBrush : activeBrush, X(HexColumnChar + first * 3), y, (last - first) * 3 * charWidth + 2 * charWidth, lineHeight);
                        g.FillRectangle(textMode ? activeBrush : otherBrush, X(TextColumnChar + first), y, (last - first + 1) * charWidth, lineHeight);
                    }

                    var hex = new StringBuilder(count * 3);
                    var text = new StringBuilder(count);
                    for (int j = 0; j < count; j++)
                    {
                        byte b = data[rowStart + j];
                        // Each byte takes two lowercase digits and a space, matching the
                        // three-cell spacing in TextColumnChar.
                        hex.Append(b.ToString("x2")).Append(' ');
                        char c = GetCharForByte(b);
                        // Control characters are drawn as '.', so every byte still fills one cell.
                        text.Append(char.IsControl(c) ? '.' : c);
                    }
                    // The offset is drawn as six uppercase hex digits, within the eight cells
                    // before the hex column.
                    g.DrawString(rowStart.ToString("X6"), Font, offsetBrush, 0, y, Typographic);
                    g.DrawString(hex.ToString(), Font, hexBrush, X(HexColumnChar), y, Typographic);
                    g.DrawString(text.ToString(), Font, textBrush, X(TextColumnChar), y, Typographic);

                    // The cursor: a box on the nibble or char being edited, and a grey one on the
                    // same byte in the other column.
                    if (cursor >= rowStart && cursor < rowStart + count)
                    {
                        int col = cursor - rowStart;
                        Pen pen = Focused ? Pens.Black : Pens.Gray;
                        // In hex mode the box marks the nibble to be written next, one cell to the
                        // right for the low nibble.
                        RectangleF hexBox = new RectangleF(X(HexColumnChar + col * 3 + (lowNibble ? 1 : 0)), y, charWidth, lineHeight - 1);
                        RectangleF textBox = new RectangleF(X(TextColumnChar + col), y, charWidth, lineHeight - 1);
                        // The editing column gets the focus-dependent pen, and the other column
                        // always gets grey.
                        g.DrawRectangle(textMode ? Pens.Gray : pen, hexBox.X, hexBox.Y, hexBox.Width, hexBox.Height);
                        g.DrawRectangle(textMode ? pen : Pens.Gray, textBox.X, textBox.Y, textBox.Width, textBox.Height);
                    }
                }
            }
        }

        float X(int charColumn)
        {
            return charColumn * charWidth;
        }
    }
}
