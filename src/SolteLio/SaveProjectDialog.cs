using System;
using System.Windows.Forms;

namespace SolteLio
{
    /// <summary>
    /// Asks for a project name and the folder to save the project in.
    /// </summary>
    class SaveProjectDialog : Form
    {
        public string ProjectName
        {
            get { throw new NotImplementedException("placeholder, issue D"); }
            set { throw new NotImplementedException("placeholder, issue D"); }
        }

        public bool CreateProjectDirectory
        {
            get { throw new NotImplementedException("placeholder, issue D"); }
            set { throw new NotImplementedException("placeholder, issue D"); }
        }

        /// <summary>The chosen parent folder.</summary>
        public string SelectedPath
        {
            get { throw new NotImplementedException("placeholder, issue D"); }
        }
    }
}
