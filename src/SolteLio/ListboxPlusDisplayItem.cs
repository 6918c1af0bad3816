using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolteLio
{
    /// <summary>
    /// Paints one part of each item of a ListboxPlus.
    /// </summary>
    abstract class ListboxPlusDisplayItem : IDisposable
    {
        public abstract void Draw(object item, Graphics graphics, Rectangle itemBounds, DrawItemState drawItemState);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>Releases the drawing resources of the display item.</summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }

    /// <summary>
    /// Draws a text taken from each item at Location, relative to the item's bounds; with Far
    /// alignment the text ends FarMargin pixels inside the bounds' right edge, at Location's height.
    /// </summary>
    abstract class ListBoxPlusText : ListboxPlusDisplayItem
    {
        /// <summary>Where PluginListBox anchors its version on Windows, inside an item as wide as the list.</summary>
        const int FarMargin = 4;

        public Point Location { get; set; }
        public Font Font { get; set; }
        public StringAlignment Alignment { get; set; }

        protected abstract string GetText(object item);

        public override void Draw(object item, Graphics graphics, Rectangle itemBounds, DrawItemState drawItemState)
        {
            string text = GetText(item);
            if (text == null)
                return;

            float x = itemBounds.X + Location.X;
            if (Alignment == StringAlignment.Far)
                x = itemBounds.Right - FarMargin - graphics.MeasureString(text, Font).Width;
            graphics.DrawString(text, Font, SystemBrushes.ControlText, x, itemBounds.Y + Location.Y);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing && Font != null)
                Font.Dispose();
        }
    }
}
