/*
 * Two enums: three visibility results, and four wrap modes by width source.
 */
namespace FastColoredTextBoxNS
{
    public enum CompareResult { Hidden, Visible, VisibleAndSelected }
    public enum WordWrapMode { WordWrapControlWidth, WordWrapPreferredWidth, CharWrapControlWidth, CharWrapPreferredWidth, }
}
