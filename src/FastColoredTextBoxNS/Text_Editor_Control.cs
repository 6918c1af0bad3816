using System;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace FastColoredTextBoxNS {
    /// <summary>
    /// Provides data for the TextChanged event.
    /// </summary>
    public class TextChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Changed range of text
        /// </summary>
        public Range ChangedRange { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="changedRange">Changed range of text</param>
        public TextChangedEventArgs(Range changedRange)
        {
            // Handlers get the same Range reference that the caller passed in.
            this.ChangedRange = changedRange;
        }
    }

    /// <summary>
    /// Provides data for the TextChanging event.
    /// </summary>
    public class TextChangingEventArgs : EventArgs
    {
        /// <summary>
        /// Inserting text
        /// You can change the text to modify behavior of inserting operation.
        /// If you set InsertingText to empty string then the inserting operation will be canceled.
        /// </summary>
        public string InsertingText { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public TextChangingEventArgs()
        {
        }
    }

    /// <summary>
    /// Provides data for the TabControl.CurrentDocumentChanging event.
    /// </summary>
    /// <remarks>
    /// This event is raised before the tab control is about to select a different tab, and can be used to
    /// cancel the tab switch.
    /// </remarks>
    public class TabChangingEventArgs : EventArgs
    {
        /// <summary>
        /// Reason for the pending tab change
        /// </summary>
        public TabChangingReason Reason
        {
            // Reason is fixed when the event is constructed. Handlers can read it, but the only
            // thing they can change is Cancel.
            get;
            private set;
        }

        /// <summary>
        /// Set to true to cancel the tab switching operation.
        /// </summary>
        public bool Cancel
        {
            // All handlers share this instance, so a later handler can undo a Cancel set by an
            // earlier one. The raiser sees only the final value.
            get;
            set;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public TabChangingEventArgs(TabChangingReason reason)
        {
            this.Reason = reason;
        }
    }

    /// <summary>
    /// Settings for PrintDocument dialog.
    /// </summary>
    public class PrintDialogSettings
    {
        /// <summary>
        /// Show Page Setup dialog?
        /// Default = false
        /// </summary>
        public bool ShowPageSetupDialog = false;

        /// <summary>
        /// Show Print dialog?
        /// Default = false
        /// </summary>
        public bool ShowPrintDialog = false;

        /// <summary>
        /// Show Print Preview dialog?
        /// Default = true
        /// </summary>
        public bool ShowPrintPreviewDialog = true;

        /// <summary>
        /// This is null by default. Because it is internal, only code in this assembly can assign a
        /// range.
        /// </summary>
        internal Range printRange = null;
    }

    /// <summary>
    /// EventArgs for AutoIndent events
    /// </summary>
    /// <remarks>You can change Shift and/or ShiftNextLines fields to set number of chars autoindenting</remarks>
    public class AutoIndentEventArgs : EventArgs
    {
        /// <summary>
        /// Index of line for autoindenting
        /// </summary>
        public int iLine { get; internal set; }
        /// <summary>
        /// Current tab length, chars
        /// </summary>
        public int TabLength { get; internal set; }
        /// <summary>
        /// Line text
        /// </summary>
        public string LineText { get; internal set; }
        /// <summary>
        /// Previous line text
        /// </summary>
        public string PrevLineText { get; internal set; }
        /// <summary>
        /// Shift of caret position for current line.
        /// For example, set it to TabLength for adding one tab
        /// </summary>
        public int Shift { get; set; }
        /// <summary>
        /// Shift of caret for next lines (lines after inserted line)
        /// </summary>
        public int ShiftNextLines { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public AutoIndentEventArgs(int iLine, string lineText, string prevLineText, int tabLength)
        {
            // These four values have internal setters, so handlers outside this assembly cannot
            // change them. Handlers change only Shift and ShiftNextLines, which start at 0.
            this.iLine = iLine;
            this.LineText = lineText;
            this.PrevLineText = prevLineText;
            this.TabLength = tabLength;
        }
    }
}
