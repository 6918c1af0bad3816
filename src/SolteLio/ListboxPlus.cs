/*
 * Owner-drawn list box that paints every visible item itself and hands each item to a list of
 * display items for drawing. Selected items can have a different height from the others: the two
 * height properties switch between fixed and variable owner drawing, and OnMeasureItem returns the
 * height per item. OnPaint fills the clipped background, then calls OnDrawItem with a Selected or
 * Default state for each item that meets the clip, and OnDrawItem calls Draw on each display item
 * in list order. The control owns the display items and disposes them with itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SolteLio
{
    class ListboxPlus : ListBox
    {
        private static Random r = new Random();

        private int itemHeight = 48;
        private int selectedItemHeight = 48;
        private List<ListboxPlusDisplayItem> displayItems = new List<ListboxPlusDisplayItem>();

        public ListboxPlus()
        {
            // Opaque stops the system from erasing the background, so OnPaint fills it; UserPaint
            // sends all drawing through OnPaint.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Opaque | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.Opaque, true);
            this.DoubleBuffered = true;
            DrawMode = DrawMode.OwnerDrawVariable;
            base.ItemHeight = itemHeight;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override DrawMode DrawMode
        {
            get { return base.DrawMode; }
            set { base.DrawMode = value; }
        }

        public override int ItemHeight
        {
            get { return itemHeight; }
            set
            {
                itemHeight = value;
                base.ItemHeight = value;

                // Equal heights need no per-item measuring, so fixed mode is used; any difference
                // needs variable mode so OnMeasureItem is asked for each item.
                if (itemHeight == selectedItemHeight)
                {
                    DrawMode = DrawMode.OwnerDrawFixed;
                }
                else
                {
                    DrawMode = DrawMode.OwnerDrawVariable;
                }
            }
        }

        public int SelectedItemHeight
        {
            get { return selectedItemHeight; }
            set
            {
                selectedItemHeight = value;

                if (itemHeight == selectedItemHeight)
                {
                    DrawMode = DrawMode.OwnerDrawFixed;
                }
                else
                {
                    DrawMode = DrawMode.OwnerDrawVariable;
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IList<ListboxPlusDisplayItem> DisplayItems
        {
            get { return displayItems; }
        }

        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            base.OnMeasureItem(e);

            // An index in the current selection gets selectedItemHeight; with heights 48 and 64, a
            // selected item is measured 64 high and the rest 48.
            if (this.SelectedIndices.Contains(e.Index))
            {
                e.ItemHeight = selectedItemHeight;
            }
            else
            {
                e.ItemHeight = itemHeight;
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);

            for (int i = 0; i < displayItems.Count; ++i)
            {
                // Every display item draws into the same bounds, so later entries in the list
                // paint over earlier ones.
                displayItems[i].Draw(GetItem(e.Index), e.Graphics, e.Bounds, e.State);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Region bgRegion = new Region(e.ClipRectangle);
            using (SolidBrush bgBrush = new SolidBrush(this.BackColor))
                e.Graphics.FillRegion(bgBrush, bgRegion);

            if (this.Items.Count > 0)
            {
                for (int i = 0; i < this.Items.Count; ++i)
                {
                    Rectangle irect = base.GetItemRectangle(i);
                    if (e.ClipRectangle.IntersectsWith(irect))
                    {
                        // Selection is read per mode; in SelectionMode.None no branch matches and
                        // every item is drawn with the Default state.
                        if ((this.SelectionMode == SelectionMode.One && this.SelectedIndex == i)
                        || (this.SelectionMode == SelectionMode.MultiSimple && this.SelectedIndices.Contains(i))
                        || (this.SelectionMode == SelectionMode.MultiExtended && this.SelectedIndices.Contains(i)))
                        {
                            OnDrawItem(new DrawItemEventArgs(e.Graphics, this.Font, irect, i, DrawItemState.Selected, this.ForeColor, this.BackColor));
                        }
                        else
                        {
                            OnDrawItem(new DrawItemEventArgs(e.Graphics, this.Font, irect, i, DrawItemState.Default, this.ForeColor, this.BackColor));
                        }
                        bgRegion.Complement(irect);
                    }
                }
            }
            bgRegion.Dispose();
            base.OnPaint(e);
        }

        protected override void Dispose(Boolean disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                // Runs only for explicit disposal; clearing the list leaves no disposed display
                // items behind to be drawn.
                for (int k = 0; k < displayItems.Count; ++k)
                {
                    displayItems[k].Dispose();
                }

                displayItems.Clear();
            }
        }

        /// <summary>
        /// Virtual so a subclass can hand display items a different object than the raw list entry.
        /// </summary>
        protected virtual object GetItem(int i)
        {
            return (Items[i]);
        }
    }
}
