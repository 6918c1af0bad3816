/*
 * Tells ToolbarAdded and ToolbarRemoved handlers which toolbar changed and whether it was
 * registered as global or local.
 */
using System;
using System.Windows.Forms;

namespace SolteLio
{
	class PlugToolbarEventArgs : EventArgs
	{
		public ToolStrip Toolbar { get; private set; }
		public bool Global { get; private set; }

		public PlugToolbarEventArgs(ToolStrip strip, bool global)
		{
			this.Toolbar = strip;
			this.Global = global;
		}
	}
}
