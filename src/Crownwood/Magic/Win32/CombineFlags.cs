namespace Crownwood.Magic.Win32
{
    /// <summary>
    /// Combine flags for CombineRgn.
    /// </summary>
    public enum CombineFlags
    {
        /// <summary>
        /// The new region is the intersection of the two existing regions.
        /// </summary>
        RGN_AND = 1,
        /// <summary>
        /// The new region is the union of the two existing regions(equal to using both regions).
        /// </summary>
        RGN_OR = 2,
        /// <summary>
        /// The new region is the union of the two existing regions excluding any overlapping areas.(ie. Only areas where one of the regions has a pixel are in the output)
        /// </summary>
        RGN_XOR = 3,
        /// <summary>
        /// The new region is the part of the first region that is not in the second.
        /// </summary>
        RGN_DIFF = 4,
        /// <summary>
        /// The new region is a copy of the first region.
        /// </summary>
        RGN_COPY = 5
    }
}
