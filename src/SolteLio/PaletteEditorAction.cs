using System;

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
            public int Offset { get; private set; }
        }
    }
}
