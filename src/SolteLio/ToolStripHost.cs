using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SolteLio
{
	sealed class ToolStripHost
	{
		public event ControlEventHandler ControlAdded;
		public bool Disposed { get; private set; }
		public event EventHandler Disposing;

		public IList<ToolStripPanel> Panels { get; private set; }
		/// <summary>
		/// Panels exposes a read-only view over this list, so outside code sees additions but
		/// cannot modify it.
		/// </summary>
		private List<ToolStripPanel> _panels = new List<ToolStripPanel>();

		#region constructor/destructor

		public ToolStripHost(bool AddToManager)
		{
			// Panels must be set before registering, because AddHost reads it straight away.
			Panels = _panels.AsReadOnly();

			if (AddToManager)
				ToolStripHostManager.AddHost(this);
		}

		#endregion

		#region public methods

		public bool ContainsPanel(ToolStripPanel panel)
		{ return _panels.Contains(panel); }

		public void AddPanel(ToolStripPanel panel)
		{
			// Adding the same panel twice adds it twice and wires its events twice.
			_panels.Add(panel);
			WirePanel(panel, true);
			// Strips already in the panel raise no ControlAdded, so they are handed to the manager here.
			foreach (Control control in panel.Controls)
				if (control is ToolStrip)
					ToolStripHostManager.AddStrip((ToolStrip)control);
		}

		#endregion

		#region private methods

		private void WirePanel(ToolStripPanel panel, bool wired)
		{
			if (wired)
			{
				panel.Disposed += new EventHandler(OnPanelDisposed);
				// Forwarded through the host's ControlAdded so the manager can track strips
				// dropped into any of its panels.
				panel.ControlAdded += new ControlEventHandler(OnPanelControlAdded);
			}
			else
			{
				panel.Disposed -= new EventHandler(OnPanelDisposed);
				panel.ControlAdded -= new ControlEventHandler(OnPanelControlAdded);
			}
		}

		private void OnPanelControlAdded(object sender, ControlEventArgs e)
		{
			ControlEventHandler eh = ControlAdded;
			if (eh != null)
				eh(this, e);
		}

		private void OnPanelDisposed(object sender, EventArgs e)
		{
			EventHandler eh = Disposing;
			// Raised before the panel list is cleared so listeners can still walk Panels.
			eh.Raise(this);

			// Disposing any one panel tears down the whole host and unwires every panel.
			ClearPanelList();
			Disposed = true;
		}

		private void ClearPanelList()
		{
			for (int i = 0; i < _panels.Count; i++)
				WirePanel(_panels[i], false);
			_panels.Clear();
		}

		#endregion

		#region toolstripmanager methods

		/// <summary>
		/// Returns the index of the ToolStripPanel containing the specified toolstrip
		/// </summary>
		/// <param name="strip">the toolstrip whose panel is to be found</param>
		/// <returns></returns>
		public int GetStripIndex(ToolStrip strip)
		{
			for (int i = 0; i < _panels.Count; i++)
			{
				ToolStripPanel panel = _panels[i];
				// Control.Contains also matches nested descendants, not just direct children.
				if (panel.Contains(strip))
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Returns whether the specified toolstrip is a child of any ToolStripPanel in the Panels array
		/// </summary>
		/// <param name="strip">the toolstrip whose containment is to be checked</param>
		/// <returns></returns>
		public bool ContainsStrip(ToolStrip strip)
		{
			return (GetStripIndex(strip) != -1);
		}

		#endregion
	}
}
