/*
 * Paints list box items in two layers. PluginListBackground fills each item as three horizontal
 * bands: a 40-pixel white left margin, a 40-pixel gradient from white, and a flat fill to the
 * right edge. PluginListOutline draws three nested one-pixel rectangles inside the item. The
 * middle rectangle, and the background's band colours, switch to a darker tint when the item has
 * the Selected state. Each class keeps its own brush or pen, recolours it on every Draw call and
 * releases it in Dispose(true).
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SolteLio
{
    internal class PluginListBackground : ListboxPlusDisplayItem
    {
        private static readonly Color SelectedColor = Color.FromArgb(127, 166, 255);
        private static readonly Color Backcolor = Color.FromArgb(209, 209, 209);
        private const int LeftMargin = 40;
        private const int GradientWidth = 40;
        private LinearGradientBrush BackBrush;
        private LinearGradientBrush SelectedBackBrush;
        private SolidBrush SolidBrush = new SolidBrush(Color.White);

        public PluginListBackground()
        {
            // The gradient runs from x 39 to x 80, starting one pixel before the band at x 40, so
            // the band's first column is already white.
            BackBrush = new LinearGradientBrush(new Point(LeftMargin - 1, 0), new Point(LeftMargin + GradientWidth, 0), Color.White, Backcolor);
            SelectedBackBrush = new LinearGradientBrush(new Point(LeftMargin - 1, 0), new Point(LeftMargin + GradientWidth, 0), Color.White, SelectedColor);
        }

        public override void Draw(object item, Graphics graphics, Rectangle itemBounds, DrawItemState drawItemState)
        {
            Rectangle gradientBounds = new Rectangle(itemBounds.Left + LeftMargin, itemBounds.Top, GradientWidth, itemBounds.Height);
            Rectangle whiteBounds = new Rectangle(itemBounds.Left, itemBounds.Top, LeftMargin, itemBounds.Height);
            // The flat band starts where the gradient ends; for example, an item 200 wide gets a
            // band at offset 80 that is 120 wide.
            Rectangle backBounds = new Rectangle(itemBounds.Left + LeftMargin + GradientWidth, itemBounds.Top, itemBounds.Width - (LeftMargin + GradientWidth), itemBounds.Height);

            if ((drawItemState & DrawItemState.Selected) == DrawItemState.Selected)
            {
                graphics.FillRectangle(SelectedBackBrush, gradientBounds);
                // The one SolidBrush is recoloured for the flat band, then reset to white for the
                // margin, so its fills must stay in this order.
                SolidBrush.Color = SelectedColor;
            }
            else
            {
                graphics.FillRectangle(BackBrush, gradientBounds);
                SolidBrush.Color = Backcolor;
            }
            graphics.FillRectangle(SolidBrush, backBounds);
            SolidBrush.Color = Color.White;
            graphics.FillRectangle(SolidBrush, whiteBounds);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                // Runs only when disposing is true.
                BackBrush.Dispose();
                SelectedBackBrush.Dispose();
                SolidBrush.Dispose();
            }
        }
    }

    /// <summary>
    /// Class that supplies drawing delegate to draw white outline around a list box item
    /// </summary>
    internal class PluginListOutline : ListboxPlusDisplayItem
    {
        private static readonly Color GrayColor = Color.FromArgb(190, 190, 190);
        private Pen outlinePen = new Pen(Color.Red);

        public PluginListOutline()
        {
        }

        public override void  Draw(object item, Graphics g, Rectangle itemBounds, DrawItemState drawItemState)
        {
            Rectangle rect = itemBounds;

            // DrawRectangle covers Width plus one pixel, so shrinking the width by one keeps the
            // right edge inside the item.
            rect.Width -= 1;

            // White
            outlinePen.Color = Color.White;
            g.DrawRectangle(outlinePen, rect);

            // Selected
            if ((drawItemState & DrawItemState.Selected) == DrawItemState.Selected)
            {
                outlinePen.Color = Color.Black;
            }
            else
            {
                outlinePen.Color = GrayColor;
            }
            // Each Inflate(-1, -1) moves the rectangle one pixel inward on every side; for
            // example, 99 by 20 becomes 97 by 18.
            rect.Inflate(-1, -1);
            g.DrawRectangle(outlinePen, rect);

            // White
            rect.Inflate(-1, -1);
            outlinePen.Color = Color.White;
            g.DrawRectangle(outlinePen, rect);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                // Releases the pen that Draw recolours on every call.
                outlinePen.Dispose();
            }
        }
    }
}
