using System.Windows.Forms;

namespace SolteLio
{
    /// <summary>
    /// A button that shows no focus cues.
    /// </summary>
    class NoFocusButton : Button
    {
        protected override bool ShowFocusCues
        {
            get { return false; }
        }
    }
}
