namespace FastColoredTextBoxNS
{
    /// <summary>
    /// Mean 'Decrease Indent' mark
    /// </summary>
    public enum IndentMarker { None, Increased, Decreased }
}
