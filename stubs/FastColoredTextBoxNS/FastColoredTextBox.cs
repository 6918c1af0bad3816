// Stand-in for the FastColoredTextBox library's FastColoredTextBox, Range and Style, which can't be had here.
// Only the vendored fragments (Command, SyntaxDescriptor, Text_Editor_Control) name them; SuiteNES shows no such box.
using System;

namespace FastColoredTextBoxNS
{
    public class FastColoredTextBox
    {
    }

    public class Range
    {
    }

    /// <summary>
    /// Base of text styles. This base holds no resources; a style that does releases them in its override.
    /// </summary>
    public abstract class Style : IDisposable
    {
        public virtual void Dispose()
        {
        }
    }
}
