using System;
using System.Windows.Forms;

namespace SolteLio
{
    /// <summary>
    /// Asks for the new size of a graphics file.
    /// </summary>
    class frmGfxSize : Form
    {
        public int ByteCount
        {
            get { throw new NotImplementedException("placeholder, issue F"); }
            set { throw new NotImplementedException("placeholder, issue F"); }
        }
    }
}
