using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolteLio
{
    /// <summary>
    /// A hex editor control: offset, hex and text columns over a byte array that it edits in place.
    /// </summary>
    abstract class HexEdit : Control
    {
        /// <summary>The current selection.</summary>
        public class SelectionInfo
        {
            public bool HasSelection
            {
                get { throw new NotImplementedException("placeholder, issue F"); }
            }

            public int SelectionCount
            {
                get { throw new NotImplementedException("placeholder, issue F"); }
            }
        }

        public SelectionInfo Selection
        {
            get { throw new NotImplementedException("placeholder, issue F"); }
        }

        public bool TextMode
        {
            get { throw new NotImplementedException("placeholder, issue F"); }
        }

        public int CursorPosition
        {
            get { throw new NotImplementedException("placeholder, issue F"); }
        }

        public int SelectionTop
        {
            get { throw new NotImplementedException("placeholder, issue F"); }
        }

        public int SelectionBottom
        {
            get { throw new NotImplementedException("placeholder, issue F"); }
        }

        public int SelectionLength
        {
            get { throw new NotImplementedException("placeholder, issue F"); }
        }

        public Color OffsetColor
        {
            get { throw new NotImplementedException("placeholder, issue F"); }
            set { throw new NotImplementedException("placeholder, issue F"); }
        }

        public Color TextColor
        {
            set { throw new NotImplementedException("placeholder, issue F"); }
        }

        public Color HexColor
        {
            set { throw new NotImplementedException("placeholder, issue F"); }
        }

        /// <summary>Shows the buffer itself, not a copy, so edits change it in place.</summary>
        public void LoadData(byte[] data)
        {
            throw new NotImplementedException("placeholder, issue F");
        }

        public void SetHexMode()
        {
            throw new NotImplementedException("placeholder, issue F");
        }

        public void SetTextMode()
        {
            throw new NotImplementedException("placeholder, issue F");
        }

        public void ResetEditorColors()
        {
            throw new NotImplementedException("placeholder, issue F");
        }

        public void InvalidateOffset(int offset)
        {
            throw new NotImplementedException("placeholder, issue F");
        }

        public void PlaceCursor(int offset)
        {
            throw new NotImplementedException("placeholder, issue F");
        }

        /// <summary>Selects from selStart to selEndInclusive.</summary>
        public void PlaceCursor(int selStart, int selEndInclusive)
        {
            throw new NotImplementedException("placeholder, issue F");
        }

        public void GotoOffset(int offset)
        {
            throw new NotImplementedException("placeholder, issue F");
        }

        public void AdvanceNibble()
        {
            throw new NotImplementedException("placeholder, issue F");
        }

        protected virtual int GetByteForChar(char c)
        {
            throw new NotImplementedException("placeholder, issue F");
        }

        protected virtual char GetCharForByte(byte b)
        {
            throw new NotImplementedException("placeholder, issue F");
        }

        protected virtual void ProcessKeyPress(char key)
        {
            throw new NotImplementedException("placeholder, issue F");
        }

        protected virtual void OnSelectionChanged()
        {
            throw new NotImplementedException("placeholder, issue F");
        }

        protected virtual void OnEditModeChanged()
        {
            throw new NotImplementedException("placeholder, issue F");
        }

        protected virtual void OnFirstNibbleEntered(int value)
        {
            throw new NotImplementedException("placeholder, issue F");
        }

        protected virtual void OnSecondNibbleEntered(int value)
        {
            throw new NotImplementedException("placeholder, issue F");
        }

        protected virtual void OnTextByteEntered(int value)
        {
            throw new NotImplementedException("placeholder, issue F");
        }

        /// <summary>Moves the cursor on after the first Do of a high-nibble edit.</summary>
        protected void OnFirstNibbleChanged()
        {
            throw new NotImplementedException("placeholder, issue F");
        }

        /// <summary>Moves the cursor on after the first Do of a low-nibble edit.</summary>
        protected void OnSecondNibbleChanged()
        {
            throw new NotImplementedException("placeholder, issue F");
        }

        /// <summary>Moves the cursor on after the first Do of a text byte edit.</summary>
        protected void OnTextByteChanged()
        {
            throw new NotImplementedException("placeholder, issue F");
        }
    }
}
