using System.Drawing;
using Romulus.Nes;

namespace Romulus
{
    /// <summary>Shared brushes for the 64 NES colors, created on the first usage and disposed on the last.</summary>
    public static class PaletteBrushes
    {
        static int usageCount;

        /// <summary>The brushes, indexed by NES color 0x00-0x3F; null while no usage is taken.</summary>
        public static Brush[] brushes { get; private set; }

        public static void BeginBrushUsage()
        {
            if (usageCount++ > 0) return;
            brushes = new Brush[64];
            for (int i = 0; i < brushes.Length; i++)
            {
                brushes[i] = new SolidBrush(NesPalette.NesColors[i]);
            }
        }

        public static void EndBrushUsage()
        {
            if (--usageCount > 0) return;
            foreach (Brush b in brushes) b.Dispose();
            brushes = null;
        }
    }
}
