/*
 * Draws a scrollable grid of ROM bytes as NES colours and edits them from the keyboard. The ROM
 * comes through the parent PaletteEditor; with no such parent, or no ROM, painting and typing do
 * nothing. The scroll bar's value is a byte offset: it decides which byte starts the top row, and
 * GetCellBounds and OffsetFromPoint convert between offsets and cell rectangles relative to it.
 * Two typed hex digits make one byte, which goes to the editor's action list as a SetValue action
 * and then moves the selection forward.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Romulus;

namespace SolteLio
{
    /// <summary>
    /// Shows ROM bytes as a grid of NES colours, four bytes (one palette) a row, each row headed by
    /// the offset of its first byte. Click a cell to select it; type two hex digits to set its
    /// value. Edits are undoable actions of the PaletteEditor that holds this display.
    /// </summary>
    class PaletteDisplay : Control
    {
        const int BytesPerRow = 4;
        static readonly Size CellSize = new Size(20, 16);

        /// <summary>
        /// SmallChange equals one row of bytes, so an arrow click scrolls by one row.
        /// </summary>
        VScrollBar scroll = new VScrollBar { Dock = DockStyle.Right, TabStop = false, SmallChange = BytesPerRow };
        int selectedOffset;
        /// <summary>The first hex digit typed, or -1 when none is waiting for its second digit.</summary>
        int pendingDigit = -1;

        public PaletteDisplay()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
            BackColor = SystemColors.Window;
            // Any scroll change repaints the whole grid, because every cell's offset shifts.
            scroll.ValueChanged += (s, e) => Invalidate();
            Controls.Add(scroll);
        }

        PaletteEditor Owner
        {
            get { return Parent as PaletteEditor; }
        }

        byte[] Data
        {
            get { return Owner == null || Owner.Rom == null ? null : Owner.Rom.data; }
        }

        /// <summary>The offset of the first byte shown; kept within the scroll range.</summary>
        public int ViewOffset
        {
            get { return scroll.Value; }
            // The highest value a user can scroll to is Maximum - LargeChange + 1. For a
            // 0x8000-byte ROM and 10 rows, that is 0x7FFF - 40 + 1 = 0x7FD8. When the ROM is
            // smaller than one screen, the Max makes the result 0.
            set { scroll.Value = Math.Max(0, Math.Min(value, scroll.Maximum - scroll.LargeChange + 1)); }
        }

        public int SelectedOffset
        {
            get { return selectedOffset; }
            set
            {
                // The old cell is repainted before the change and the new one after it, and any
                // half-typed digit is dropped so it is not carried over to another byte.
                InvalidateOffset(selectedOffset);
                selectedOffset = value;
                pendingDigit = -1;
                InvalidateOffset(selectedOffset);
            }
        }

        /// <summary>Raised on a right-click; the value is the offset under the mouse.</summary>
        public event EventType<int> OffsetRightClicked;

        int VisibleRows
        {
            // At least one row, even when the control is shorter than one cell.
            get { return Math.Max(1, ClientSize.Height / CellSize.Height); }
        }

        int OffsetTextWidth
        {
            // Wide enough for the six-digit row headers written with "X6".
            get { return TextRenderer.MeasureText("000000", Font).Width; }
        }

        /// <summary>Selects the offset; with ensureVisible, an offset out of view is scrolled to the top row.</summary>
        public void SelectOffset(int offset, bool ensureVisible)
        {
            SelectedOffset = offset;
            // Rows count from ViewOffset itself, not from multiples of four, so scrolling to
            // offset 0x13 makes the top row show 0x13 to 0x16.
            if (ensureVisible && GetCellBounds(offset).IsEmpty)
                ViewOffset = offset;
        }

        public void InvalidateOffset(int offset)
        {
            Rectangle cell = GetCellBounds(offset);
            if (!cell.IsEmpty)
                Invalidate(cell);
        }

        /// <summary>Sets the scroll range from the ROM size and the display height.</summary>
        public void SetScrollRange()
        {
            byte[] data = Data;
            // One page is one screen of bytes; Maximum is the last offset in the ROM.
            scroll.LargeChange = VisibleRows * BytesPerRow;
            scroll.Maximum = data == null ? 0 : Math.Max(0, data.Length - 1);
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            return new Size(OffsetTextWidth + BytesPerRow * CellSize.Width + scroll.Width + 4, proposedSize.Height);
        }

        /// <summary>Gets the cell of a byte, or an empty rectangle when it is out of view.</summary>
        Rectangle GetCellBounds(int offset)
        {
            // With ViewOffset 0x10 and offset 0x16, relative is 6: column 2, row 1, at x =
            // OffsetTextWidth + 40, y = 16.
            int relative = offset - ViewOffset;
            if (relative < 0 || relative >= VisibleRows * BytesPerRow)
                return Rectangle.Empty;
            return new Rectangle(OffsetTextWidth + relative % BytesPerRow * CellSize.Width, relative / BytesPerRow * CellSize.Height, CellSize.Width, CellSize.Height);
        }

        /// <summary>Gets the byte under a point, or -1.</summary>
        int OffsetFromPoint(Point p)
        {
            int column = (p.X - OffsetTextWidth) / CellSize.Width;
            // The explicit p.X check is needed because integer division truncates toward zero: a
            // point 5 pixels left of the grid would give column 0.
            if (p.X < OffsetTextWidth || column >= BytesPerRow || Data == null)
                return -1;
            int offset = ViewOffset + p.Y / CellSize.Height * BytesPerRow + column;
            return offset < Data.Length ? offset : -1;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            SetScrollRange();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Taking focus on any click lets the typed digits that follow reach OnKeyPress.
            Focus();
            int offset = OffsetFromPoint(e.Location);
            if (offset >= 0 && e.Button == MouseButtons.Left)
                SelectedOffset = offset;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            int offset = OffsetFromPoint(e.Location);
            // A right button does not change the selection; it only reports the offset, and only
            // on release.
            if (offset >= 0 && e.Button == MouseButtons.Right && OffsetRightClicked != null)
                OffsetRightClicked(this, new EventArgs<int>(offset));
        }

        protected override bool IsInputChar(char charCode)
        {
            // Marking hex digits as input characters sends them to OnKeyPress instead of having
            // them handled as mnemonics.
            return Uri.IsHexDigit(charCode) || base.IsInputChar(charCode);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            byte[] data = Data;
            // The selection can lie beyond the data, for example after a smaller ROM is loaded.
            if (data == null || selectedOffset >= data.Length)
                return;
            char key = e.KeyChar;
            if (Uri.IsHexDigit(key))
            {
                if (pendingDigit < 0)
                {
                    pendingDigit = Uri.FromHex(key);
                    InvalidateOffset(selectedOffset);
                }
                else
                {
                    int offset = selectedOffset;
                    // Typing "2" then "A" writes 2 << 4 | 10 = 0x2A. The offset was saved first
                    // because the action may repaint or change the state.
                    SetValue(pendingDigit << 4 | Uri.FromHex(key));
                    // After the last byte, the selection stays where it is.
                    if (offset + 1 < data.Length)
                        SelectOffset(offset + 1, true);
                }
            }
        }

        void SetValue(int value)
        {
            // The pending digit is cleared before the action runs, so the repaint shows the new
            // value and not a half-typed one.
            pendingDigit = -1;
            Owner.Host.Actions.Do(new PaletteEditorAction.SetValue(selectedOffset, (byte)value));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            byte[] data = Data;
            if (data == null)
                return;
            Graphics g = e.Graphics;
            for (int row = 0; row < VisibleRows; row++)
            {
                int rowStart = ViewOffset + row * BytesPerRow;
                // Rows past the end of the data are not drawn.
                if (rowStart >= data.Length)
                    break;
                TextRenderer.DrawText(g, rowStart.ToString("X6"), Font, new Point(0, row * CellSize.Height + 1), ForeColor);
                for (int i = rowStart; i < rowStart + BytesPerRow && i < data.Length; i++)
                {
                    Rectangle cell = GetCellBounds(i);
                    // Only the low six bits choose the colour, so a byte of 0x4F shows colour 0x0F
                    // while its text still reads 4F.
                    Color color = Romulus.Nes.NesPalette.NesColors[data[i] & 0x3F];
                    using (var brush = new SolidBrush(color))
                        g.FillRectangle(brush, cell);
                    Color textColor = PaletteDialog.TextColorOn(color);
                    // While a digit is waiting, the selected cell shows it followed by "_", e.g.
                    // "2_".
                    string value = i == selectedOffset && pendingDigit >= 0 ? pendingDigit.ToString("X") + "_" : data[i].ToString("X2");
                    TextRenderer.DrawText(g, value, Font, cell, textColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                    // The selected cell gets a red border when focused and dark red when not.
                    // Width - 1 keeps the border inside the cell.
                    g.DrawRectangle(i == selectedOffset ? (Focused ? Pens.Red : Pens.DarkRed) : Pens.Black, cell.X, cell.Y, cell.Width - 1, cell.Height - 1);
                }
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            InvalidateOffset(selectedOffset);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            // Losing focus discards a half-typed digit, so a single digit typed later starts a new
            // value.
            pendingDigit = -1;
            InvalidateOffset(selectedOffset);
        }
    }
}
