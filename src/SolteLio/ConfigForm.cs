using System;
using System.Windows.Forms;

namespace SolteLio
{
    /// <summary>
    /// Edits a configuration object in place.
    /// </summary>
    class ConfigForm : Form
    {
        public object ConfigObject
        {
            set { throw new NotImplementedException("placeholder, issue D"); }
        }
    }
}
