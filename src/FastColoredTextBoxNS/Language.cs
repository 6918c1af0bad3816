/*
 * Syntax languages; Custom comes first, so it is the default value 0.
 */
namespace FastColoredTextBoxNS
{
    public enum Language { Custom, CSharp, VB, HTML, SQL, PHP, }
}
