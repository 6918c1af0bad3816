using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace FastColoredTextBoxNS
{
    /// <summary>
    /// Holds one language's brackets, styles, highlight rules and folding markers. leftBracket2 and
    /// rightBracket2 default to '\0'.
    /// </summary>
    public class SyntaxDescriptor: IDisposable
    {
        /// <summary>
        /// Left bracket for VSNET brackets highlighting style 
        /// </summary>
        public char leftBracket = '(';
        /// <summary>
        /// Right bracket for VSNET brackets highlighting style 
        /// </summary>
        public char rightBracket = ')';
        /// <summary>
        /// Left bracket for VSNET bracket highlighting style 
        /// </summary>
        public char leftBracket2;
        /// <summary>
        /// Right brackets for VSNET brackets highlighting style 
        /// </summary>
        public char rightBracket2;

        /// <summary>
        /// Styles for this syntax descriptor.
        /// Styles are applied by rules
        /// ATTENTION: This collection will disposed at disposing of the descriptor
        /// </summary>
        public readonly List<Style> styles = new List<Style>();
        /// <summary>
        /// Rules for highlighting of text fragments.
        /// </summary>
        public readonly List<RuleDesc> rules = new List<RuleDesc>();
        /// <summary>
        /// Folding markers
        /// </summary>
        public readonly List<FoldingDesc> foldings = new List<FoldingDesc>();

        /// <summary>
        /// Only the styles list is disposed. A rule's Style is disposed here only if that same
        /// instance is also in styles.
        /// </summary>
        public void Dispose()
        {
            foreach (var style in styles)
                style.Dispose();
        }
    }

    /// <summary>
    /// Rule for highlighting of text fragments (by regex)
    /// </summary>
    public class RuleDesc
    {
        /// <summary>
        /// Built lazily on the first read of Regex, then reused for every later match.
        /// </summary>
        Regex regex;
        /// <summary>
        /// Regex pattern
        /// </summary>
        public string pattern;
        /// <summary>
        /// Regex options
        /// </summary>
        public RegexOptions options;
        /// <summary>
        /// Style for text highlighting
        /// </summary>
        public Style style;
        /// <summary>
        /// Returns Regex object
        /// </summary>
        public Regex Regex
        {
            get
            {
                // The pattern and options are read only once. Changing them after the first access
                // has no effect. A null pattern makes the Regex constructor throw.
                // RegexOptions.Compiled is always added, so the first access pays the compilation
                // cost.
                if (regex == null)
                    regex = new Regex(pattern, RegexOptions.Compiled | options);
                return regex;
            }
        }
    }

    /// <summary>
    /// Rule for highlighting of folding area
    /// </summary>
    public class FoldingDesc
    {
        /// <summary>
        /// Regex pattern for start folding marker
        /// </summary>
        public string startMarkerRegex;
        /// <summary>
        /// Regex pattern for end folding marker
        /// </summary>
        public string finishMarkerRegex;
        /// <summary>
        /// Regex options
        /// </summary>
        public RegexOptions options;
    }
}
