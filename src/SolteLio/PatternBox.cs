using System;
using System.Drawing;
using System.Windows.Forms;
using Romulus.Nes;

namespace SolteLio
{
    /// <summary>
    /// A floating, zoomed editor of one 8x8 tile of its owner's pattern data, drawn at the owner's
    /// TileScale in its current palette. Left button paints the primary colour, right button the
    /// secondary one; with Shift a click picks up the pixel's colour instead, and Alt+click closes
    /// the box. Middle and Ctrl+left drags are left to the owner, which moves the box.
    /// </summary>
    internal class PatternBox : Control
    {
        PatternEditor owner;
        byte[] data;
        /// <summary>Colour index (0-3) of each of the 64 pixels, row by row.</summary>
        int[] pixels = new int[64];
        Point lastPainted = new Point(-1, -1);

        public PatternBox(PatternEditor owner)
        {
            this.owner = owner;
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.Selectable, true);
        }

        /// <summary>The offset of the tile in the pattern data.</summary>
        public int Offset { get; private set; }

        public void LoadTile(byte[] data, int offset)
        {
            this.data = data;
            Offset = offset;
            Size = new Size(8 * owner.TileScale, 8 * owner.TileScale);
            ReloadTile();
        }

        /// <summary>Reads the tile's pixels from the data again and redraws them.</summary>
        public void ReloadTile()
        {
            for (int i = 0; i < 64; i++)
            {
                pixels[i] = Pattern.GetPixel(data, Offset, i % 8, i / 8);
            }
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Color[] palette = owner.GetCurrentPal();
            int scale = owner.TileScale;
            for (int i = 0; i < 64; i++)
            {
                using (var brush = new SolidBrush(palette[pixels[i]]))
                    e.Graphics.FillRectangle(brush, i % 8 * scale, i / 8 * scale, scale, scale);
            }
            if (Focused)
                ControlPaint.DrawFocusRectangle(e.Graphics, ClientRectangle);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Middle || (ModifierKeys & Keys.Control) != 0)
                return;
            if ((ModifierKeys & Keys.Alt) != 0)
            {
                owner.ClosePattern(this);
                return;
            }
            lastPainted = new Point(-1, -1);
            if ((ModifierKeys & Keys.Shift) != 0)
            {
                Point pixel = PixelAt(e.Location);
                owner.GrabColor(Offset, pixel.X, pixel.Y, e.Button == MouseButtons.Right);
            }
            else
            {
                PaintPixel(e);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (ModifierKeys == Keys.None)
                PaintPixel(e);
        }

        /// <summary>Paints the pixel under the mouse with the colour of the pressed button.</summary>
        void PaintPixel(MouseEventArgs e)
        {
            Point pixel = PixelAt(e.Location);
            if (pixel == lastPainted || pixel.X < 0 || pixel.Y < 0 || pixel.X > 7 || pixel.Y > 7)
                return;
            if (e.Button == MouseButtons.Left)
                owner.UpdatePixel(Offset, pixel.X, pixel.Y);
            else if (e.Button == MouseButtons.Right)
                owner.UpdatePixel(Offset, pixel.X, pixel.Y, owner.SelectedAltColorIndex);
            else
                return;
            lastPainted = pixel;
        }

        Point PixelAt(Point location)
        {
            int scale = owner.TileScale;
            return new Point((int)Math.Floor((double)location.X / scale), (int)Math.Floor((double)location.Y / scale));
        }
    }
}
