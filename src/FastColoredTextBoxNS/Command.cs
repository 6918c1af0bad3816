/*
 * Abstract base for commands that act on the FastColoredTextBox held in tb.
 */
namespace FastColoredTextBoxNS
{
    internal abstract class Command
    {
        internal FastColoredTextBox tb;
        public abstract void Execute();
    }
}
