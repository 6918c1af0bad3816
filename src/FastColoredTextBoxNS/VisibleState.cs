namespace FastColoredTextBoxNS
{
    /// <summary>
    /// Visible state of line
    /// </summary>
    public enum VisibleState{Visible, StartOfHiddenBlock, Hidden};


}
