/*
 * Shows palette bookmarks as an owner-drawn list in which each row paints four colour swatches,
 * taken from consecutive ROM bytes starting at the bookmark's offset, followed by the bookmark's
 * name. The nested PalFavoriteList wraps the base ListBox item collection as a typed
 * IList<PaletteFavorite>, and the hiding Items property exposes it so that callers add and read
 * PaletteFavorite objects directly. Selecting a row makes the parent PaletteEditor jump to that
 * offset. UpdateOffset lets the editor redraw only the rows whose four bytes include a changed
 * offset. Brush usage begins in the constructor and ends in Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Romulus;

namespace SolteLio.PalEdit
{
    class PaletteFavoriteListBox : ListBox
    {
        /// <summary>
        /// Every member forwards to the base ListBox collection, so the list box and this wrapper
        /// always see the same items. Typed reads cast each stored object back to PaletteFavorite.
        /// </summary>
        internal class PalFavoriteList : IList<PaletteFavorite>
        {
            /// <summary>
            /// This field is typed as ListBox so that owner.Items resolves to the base
            /// ObjectCollection and not to the hiding Items property below. Typing it as
            /// PaletteFavoriteListBox would make every call here come back into this wrapper.
            /// </summary>
            ListBox owner;
            public PalFavoriteList(PaletteFavoriteListBox owner)
            {
                this.owner = owner;
            }
            #region IList<PaletteFavorite> Members

            public int IndexOf(PaletteFavorite item)
            {
                return owner.Items.IndexOf(item);
            }

            public void Insert(int index, PaletteFavorite item)
            {
                owner.Items.Insert(index, item);
            }

            public void RemoveAt(int index)
            {
                owner.Items.RemoveAt(index);
            }

            public PaletteFavorite this[int index]
            {
                get
                {
                    return (PaletteFavorite)owner.Items[index];
                }
                set
                {
                    owner.Items[index] = value;
                }
            }

            #endregion

            #region ICollection<PaletteFavorite> Members

            public void Add(PaletteFavorite item)
            {
                owner.Items.Add(item);
            }

            public void Clear()
            {
                owner.Items.Clear();
            }

            public bool Contains(PaletteFavorite item)
            {
                return owner.Items.Contains(item);
            }

            public void CopyTo(PaletteFavorite[] array, int arrayIndex)
            {
                owner.Items.CopyTo(array, arrayIndex);
            }

            public int Count
            {
                get { return owner.Items.Count; }
            }

            public bool IsReadOnly
            {
                get { return false; }
            }

            /// <summary>
            /// The base collection's Remove returns nothing, so membership is checked first to give
            /// the bool result. An item that is absent leaves the list unchanged and returns false.
            /// </summary>
            public bool Remove(PaletteFavorite item)
            {
                bool contained = Contains(item);
                owner.Items.Remove(item);
                return contained;
            }

            #endregion

            #region IEnumerable<PaletteFavorite> Members

            public IEnumerator<PaletteFavorite> GetEnumerator()
            {
                return new enumerator(owner.Items.GetEnumerator());
            }

            /// <summary>
            /// Adapts the non-generic enumerator of the base collection, casting each element on
            /// Current. Dispose has nothing to release.
            /// </summary>
            class enumerator : IEnumerator<PaletteFavorite>
            {
                IEnumerator e;
                public enumerator(IEnumerator e)
                {
                    this.e = e;
                }
                public PaletteFavorite Current
                {
                    get { return (PaletteFavorite)e.Current; }
                }

                public void Dispose()
                {
                }

                object System.Collections.IEnumerator.Current
                {
                    get { return e.Current; }
                }

                public bool MoveNext()
                {
                    return e.MoveNext();
                }

                public void Reset()
                {
                    e.Reset();
                }
            }

            #endregion

            #region IEnumerable Members

            IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return this.owner.Items.GetEnumerator();
            }

            #endregion
        }

        /// <summary>
        /// Resolves to null unless the list box sits directly inside a PaletteEditor. Selection
        /// handling and swatch drawing both depend on this parent.
        /// </summary>
        private PaletteEditor owner { get { return Parent as PaletteEditor; } }
        private PalFavoriteList items;
        Size blockSize = new Size(16, 16);
        Point blocksOffset = new Point(2, 2);

        public PaletteFavoriteListBox()
        {
            // Paired with EndBrushUsage in Dispose, which runs only when disposing is true.
            PaletteBrushes.BeginBrushUsage();
            DrawMode = DrawMode.OwnerDrawFixed;
            ItemHeight = 20;
            SelectionMode = SelectionMode.One;
            this.items = new PalFavoriteList(this);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                PaletteBrushes.EndBrushUsage();
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            // An index of -1 means that nothing is selected, for example after the selected row is
            // removed, so no jump happens.
            if (this.SelectedIndex != -1)
            {
                owner.GoToOffset(this.Items[SelectedIndex].offset, true);
            }
        }

        #region Actions

        internal void NotifyAction(ActionEventArgs action)
        {
        }


        #endregion

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // An index of -1 arrives when the control is drawn with no items, so only the
            // background is cleared.
            if (e.Index == -1 || items.Count == 0)
            {
                e.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds);
                return;
            }
            PaletteFavorite item = Items[e.Index];
            bool selected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
            Brush bgBrush = selected ? SystemBrushes.Highlight : SystemBrushes.Window;
            e.Graphics.FillRectangle(bgBrush, e.Bounds);
            Point blockPos = blocksOffset;
            blockPos.Offset(e.Bounds.Location);
            // Each step moves the swatch by one pixel less than its width, so neighbouring borders
            // overlap. For a row at (0,20) the swatches start at x 2, 17, 32 and 47, all at y 22.
            for (int i = 0; i < 4; i++)
            {
                Rectangle r = new Rectangle(blockPos, blockSize);
                Brush b = GetBrushForOffset(item.offset + i);
                e.Graphics.FillRectangle(b, r);
                e.Graphics.DrawRectangle(Pens.Black, r);
                blockPos.X += blockSize.Width - 1;
            }
            // After the loop, blockPos.X is 2 + 4×15 = 62. The name is therefore drawn at (70,23),
            // 8 pixels past the last swatch and 1 pixel lower.
            blockPos.Offset(8, 1);
            e.Graphics.DrawString(item.name, Font, selected ? SystemBrushes.HighlightText : SystemBrushes.WindowText, blockPos);
        }

        Brush GetBrushForOffset(int offset)
        {
            // An offset outside the ROM data falls back to byte 0, so bookmarks near the end of
            // the ROM still draw.
            if (offset < 0 || offset >= owner.Rom.data.Length)
            {
                offset = 0;
            }
            int palEntry = owner.Rom.data[offset];
            // The byte value is clamped to 0x3f before it is used as a brush index, so for example
            // 0x8f is drawn with brush 0x3f.
            if (palEntry > 0x3f) palEntry = 0x3f;
            return PaletteBrushes.brushes[palEntry];
        }

        /// <summary>
        /// Hides ListBox.Items from the designer and from callers, handing out the typed wrapper
        /// instead.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        internal new PalFavoriteList Items
        {
            get
            {
                return items;
            }
        }

        /// <summary>
        /// Invalidates every row whose four-byte window covers the changed offset, so overlapping
        /// bookmarks are all repainted.
        /// </summary>
        internal void UpdateOffset(int offset)
        {
            for (int i = 0; i < items.Count; i++)
            {
                PaletteFavorite fav = items[i];
                if (ItemContainsOffset(fav, offset))
                {
                    Invalidate(GetItemRectangle(i));
                }
            }
        }

        private bool ItemContainsOffset(PaletteFavorite item, int offset)
        {
            // The range is half-open: a bookmark at 0x100 covers 0x100 to 0x103, so offset 0x104
            // is outside it.
            return (offset >= item.offset) && (offset < (item.offset + 4));
        }
    }
}
