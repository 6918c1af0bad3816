using System;
using System.Windows.Forms;

namespace SolteLio
{
    /// <summary>
    /// Asks for the name and bank counts of a new project.
    /// </summary>
    class frmNewProject : Form
    {
        public string ProjectName
        {
            get { throw new NotImplementedException("placeholder, issue D"); }
        }

        /// <summary>The ROM size including the 16-byte iNES header.</summary>
        public long TotalRomSize
        {
            get { throw new NotImplementedException("placeholder, issue D"); }
        }

        public int PrgCount
        {
            get { throw new NotImplementedException("placeholder, issue D"); }
        }

        public int ChrCount
        {
            get { throw new NotImplementedException("placeholder, issue D"); }
        }
    }
}
