using System;
using System.Drawing;

namespace Romulus
{
    /// <summary>Shared brushes for the 64 NES colors, created on the first usage and disposed on the last.</summary>
    public static class PaletteBrushes
    {
        public static Brush[] brushes { get { throw new NotImplementedException("placeholder, issue B"); } }

        public static void BeginBrushUsage()
        {
            throw new NotImplementedException("placeholder, issue B");
        }

        public static void EndBrushUsage()
        {
            throw new NotImplementedException("placeholder, issue B");
        }
    }
}
