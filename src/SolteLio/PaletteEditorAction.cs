/*
 * Holds undoable edits to the ROM bytes shown by the palette editor. SetValue records the byte it
 * replaces when it is initialized, writes the new byte on do, and writes the old one back on undo.
 */
using System;
using Romulus;

namespace SolteLio
{
    /// <summary>
    /// An undoable edit made in the palette editor.
    /// </summary>
    abstract class PaletteEditorAction : BasicAction
    {
        /// <summary>Sets one palette byte.</summary>
        public class SetValue : PaletteEditorAction
        {
            readonly byte newValue;
            /// <summary>
            /// Read from Rom.data in PerformInit, so undo restores the byte as it was then.
            /// </summary>
            byte oldValue;

            public SetValue(int offset, byte value)
            {
                Offset = offset;
                newValue = value;
                // The text is in lowercase hex: offset 0x1F10 with value 0x0F reads "Palette $1f10
                // set to $0f".
                SetText("Palette $" + offset.ToString("x") + " set to $" + value.ToString("x2"));
            }

            public int Offset { get; private set; }

            protected override void PerformInit()
            {
                base.PerformInit();
                oldValue = Rom.data[Offset];
            }

            protected override void PerformDo()
            {
                base.PerformDo();
                Rom.data[Offset] = newValue;
            }

            protected override void PerformUndo()
            {
                base.PerformUndo();
                Rom.data[Offset] = oldValue;
            }
        }
    }
}
