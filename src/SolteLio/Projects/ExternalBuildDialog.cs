using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace SolteLio.Projects
{
    /// <summary>
    /// Shows the seconds elapsed while an external build tool runs and lets the user abort it.
    /// </summary>
    class ExternalBuildDialog : Form
    {
        public string Filename
        {
            set { throw new NotImplementedException("placeholder, issue E"); }
        }

        public Process BuildProcess
        {
            set { throw new NotImplementedException("placeholder, issue E"); }
        }

        public void StartTimer(int secondsElapsed)
        {
            throw new NotImplementedException("placeholder, issue E");
        }

        public void StopTimer()
        {
            throw new NotImplementedException("placeholder, issue E");
        }
    }
}
