using System;
using System.Windows.Forms;

namespace SolteLio
{
    /// <summary>
    /// A floating, zoomed editor of one 8x8 tile of its owner's pattern data.
    /// </summary>
    internal class PatternBox : Control
    {
        PatternEditor owner;

        public PatternBox(PatternEditor owner)
        {
            this.owner = owner;
        }

        /// <summary>The offset of the tile in the pattern data.</summary>
        public int Offset { get; private set; }

        public void LoadTile(byte[] data, int offset)
        {
            throw new NotImplementedException("placeholder, issue F");
        }

        public void ReloadTile()
        {
            throw new NotImplementedException("placeholder, issue F");
        }
    }
}
