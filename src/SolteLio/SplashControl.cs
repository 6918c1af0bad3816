/*
 * Draws plugin load progress. UpdateLoadStatus and SetCompleteState set the status text and the
 * clamped Progress, whose setter invalidates the control. OnPaint then draws the text above an
 * outlined bar filled in proportion.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolteLio
{
    /// <summary>
    /// The start-up panel shown while plugins load: a status line and a progress bar painted over
    /// the background image.
    /// </summary>
    class SplashControl : Control
    {
        const int BarHeight = 8;
        const int Inset = 12;

        float progress;
        string statusText = string.Empty;

        public SplashControl()
        {
            // Double-buffered user painting avoids flicker, and ResizeRedraw repaints on resize
            // because the bar is placed from ClientSize.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            BackgroundImageLayout = ImageLayout.Center;
        }

        /// <summary>The fraction loaded, from 0 to 1.</summary>
        public float Progress
        {
            get { return progress; }
            set
            {
                // Clamped to 0..1, so 1.3 draws a full bar and -0.2 an empty one.
                progress = Math.Max(0f, Math.Min(1f, value));
                Invalidate();
            }
        }

        public void UpdateLoadStatus(string assemblyName, int loadedPluginCount, float progress)
        {
            statusText = "Loading " + assemblyName + "... (" + loadedPluginCount + " plugins loaded)";
            Progress = progress;
        }

        public void SetCompleteState(int loadedPluginCount)
        {
            statusText = "Loaded " + loadedPluginCount + " plugins.";
            Progress = 1f;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The bar sits Inset px from the bottom and sides, so a 400×300 client gives (12, 280,
            // 376, 8).
            Rectangle bar = new Rectangle(Inset, ClientSize.Height - Inset - BarHeight, ClientSize.Width - 2 * Inset, BarHeight);
            // A client 24 px wide or less leaves no room for the bar, so nothing is drawn.
            if (bar.Width <= 0)
                return;

            using (var brush = new SolidBrush(ForeColor))
            using (var pen = new Pen(ForeColor))
            {
                e.Graphics.DrawString(statusText, Font, brush, Inset, bar.Top - Font.Height - 4);
                e.Graphics.DrawRectangle(pen, bar);
                e.Graphics.FillRectangle(brush, bar.X, bar.Y, (int)(bar.Width * progress), bar.Height);
            }
        }
    }
}
