using System.Windows.Forms;

namespace SolteLio
{
    /// <summary>
    /// A button that takes no focus when clicked and shows no focus cues.
    /// </summary>
    class NoFocusButton : Button
    {
        public NoFocusButton()
        {
            SetStyle(ControlStyles.Selectable, false);
        }

        protected override bool ShowFocusCues
        {
            get { return false; }
        }
    }
}
