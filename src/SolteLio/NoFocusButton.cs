using System.Windows.Forms;

namespace SolteLio
{
    /// <summary>
    /// A button that shows no focus cues.
    /// </summary>
    class NoFocusButton : Button
    {
    }
}
