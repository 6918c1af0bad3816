using System.Windows.Forms;
using Romulus.Plugin;
using SolteLio;

namespace Romulus.RomEdit
{
    /// <summary>The built-in pattern editor plugin, created by the host when it loads built-in plugins.</summary>
    public class PatternEditorUI : IEditorPlugin
    {
        /// <summary>Gets a new pattern editor control.</summary>
        public Control GetInterface()
        {
            return new PatternEditor();
        }
    }
}
