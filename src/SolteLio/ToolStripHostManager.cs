using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SolteLio
{
	static class ToolStripHostManager
	{
		static List<ToolStripHost> Hosts = new List<ToolStripHost>();
		/// <summary>
		/// Maps each tracked strip to its owning host and the index of its home panel within that
		/// host's Panels list.
		/// </summary>
		static Dictionary<ToolStrip, ToolStripOwner> StripOwners = new Dictionary<ToolStrip, ToolStripOwner>();

		/// <summary>
		/// A struct, so a copy read from StripOwners must be stored back for a changed PanelIndex
		/// to take effect.
		/// </summary>
		private struct ToolStripOwner
		{
			public ToolStripHost host;
			public int PanelIndex;
		}

		public static void AddHost(ToolStripHost host)
		{
			// Adding twice would subscribe the host's events twice and run every handler twice.
			if (Hosts.Contains(host)) throw new ArgumentException("Attempted to add a ToolStripHost that was already referenced by the ToolStripHostManager.");

			// first add the host's ToolStrips
			foreach (ToolStripPanel panel in host.Panels)
				foreach (Control childControl in panel.Controls)
					if (childControl is ToolStrip)
						AddStrip((ToolStrip)childControl, host, panel);

			WireHost(host, true);

			// next add the host
			Hosts.Add(host);
		}

		/// <summary>
		/// Adds the given control to the ToolStripHostManager.
		/// </summary>
		/// <remarks>
		/// If the control's parent is not a ToolStripPanel the control will not be added. 
		/// If the control's parent is a ToolStripPanel but the ToolStripPanel is not owned 
		/// by a ToolStripHost managed by the ToolStripHostManager, the control will not be added.
		/// If an owning ToolStripPanel and ToolStripHost are found, the control will be added 
		/// to the manager and attached to Drag/DragEnd events 
		/// </remarks>
		/// <param name="strip"></param>
		public static void AddStrip(ToolStrip strip)
		{
			// A strip not yet parented to a ToolStripPanel is ignored here, so it stays untracked.
			ToolStripPanel panel = strip.Parent as ToolStripPanel;

			if (panel != null)
				for (int i = 0; i < Hosts.Count; i++)
					if (Hosts[i].ContainsPanel(panel))
						AddStrip(strip, Hosts[i], panel);
		}

		private static void AddStrip(ToolStrip strip, ToolStripHost host, ToolStripPanel panel)
		{
			if (strip == null) throw new ArgumentNullException("strip");
			if (host == null) throw new ArgumentNullException("host");
			if (panel == null) throw new ArgumentNullException("panel");

			// Keeps the first recorded owner, so a strip already tracked is never reassigned by a
			// later add.
			if (StripOwners.ContainsKey(strip))
				return;

			ToolStripOwner entry = new ToolStripOwner();
			entry.host = host;
			entry.PanelIndex = host.Panels.IndexOf(panel);

			// The panel must belong to the given host; otherwise the stored index could not locate
			// the home panel later.
			if (entry.PanelIndex < 0)
				throw new ArgumentException("Error adding ToolStrip: ToolStripHost.Panels.IndexOf returned -1.");

			StripOwners.Add(strip, entry);
			WireStrip(strip, true);
		}

		private static ToolStripHost GetOwningHost(ToolStripPanel panel)
		{
			for (int i = 0; i < Hosts.Count; i++)
				if (Hosts[i].ContainsPanel(panel))
					return Hosts[i];

			return null;
		}

		private static void WireStrip(ToolStrip strip, bool wired)
		{
			if (wired)
			{
				strip.BeginDrag += new EventHandler(OnStripBeginDrag);
				strip.EndDrag += new EventHandler(OnStripEndDrag);
				strip.Disposed += new EventHandler(OnStripDisposed);
			}
			else
			{
				strip.BeginDrag -= new EventHandler(OnStripBeginDrag);
				strip.EndDrag -= new EventHandler(OnStripEndDrag);
				strip.Disposed -= new EventHandler(OnStripDisposed);
			}
		}

		private static void OnStripDisposed(object sender, EventArgs e)
		{
			ToolStrip strip = sender as ToolStrip;
			if (strip != null)
				RemoveStrip(strip);
		}

		private static void OnStripEndDrag(object sender, EventArgs e)
		{
			ToolStrip strip = sender as ToolStrip;

			if (strip != null)
			{
				ToolStripOwner entry;
				bool entryExists = StripOwners.TryGetValue(strip, out entry);

				if (entryExists)
				{
					bool returnToOwner = false;
					// A strip left floating has no ToolStripPanel parent, which counts as leaving
					// its owner.
					ToolStripPanel panel = strip.Parent as ToolStripPanel;

					if (panel == null)
					{
						returnToOwner = true;
					}
					else
					{
						ToolStripHost panelHost = GetOwningHost(panel);

						if (panelHost == null)
							returnToOwner = true;
						else if (panelHost != entry.host)
							returnToOwner = true;
					}

					if (returnToOwner)
					{
						// The stored index is only valid while the host's panel list is unchanged;
						// clearing it makes this lookup throw.
						ToolStripPanel origPanel = entry.host.Panels[entry.PanelIndex];
						origPanel.Join(strip);
						return;
					}
					else
					{
						// The strip stayed within its owner, so its new panel becomes the home
						// panel it returns to next time.
						entry.PanelIndex = entry.host.Panels.IndexOf(panel);

						if (entry.PanelIndex != -1)
						{
							// Replaces the entry instead of assigning through the dictionary; the
							// struct copy must be written back.
							if (StripOwners.ContainsKey(strip))
								StripOwners.Remove(strip);

							StripOwners.Add(strip, entry);
						}
					}
				}
			}
		}

		private static void OnStripBeginDrag(object sender, EventArgs e)
		{
			// currently no action is associated with this event
		}

		private static void WireHost(ToolStripHost host, bool wired)
		{
			if (wired)
			{
				host.Disposing += new EventHandler(OnHostDispose);
				host.ControlAdded += new ControlEventHandler(OnHostControlAdded);
			}
			else
			{
				host.Disposing -= new EventHandler(OnHostDispose);
				host.ControlAdded -= new ControlEventHandler(OnHostControlAdded);
			}
		}

		private static void OnHostControlAdded(object sender, ControlEventArgs e)
		{
			ToolStrip strip = e.Control as ToolStrip;
			if (strip != null && !StripOwners.ContainsKey(strip))
				AddStrip(strip);
		}

		static void OnHostDispose(object sender, EventArgs e)
		{
			ToolStripHost host = sender as ToolStripHost;

			if (host == null)
				return;

			// Strips are removed while the host's panels are still listed, since the host clears
			// its panel list after raising Disposing.
			RemoveHostsStrips(host);
			RemoveHost(host);
		}

		private static void RemoveHostsStrips(ToolStripHost host)
		{
			foreach (ToolStripPanel panel in host.Panels)
				foreach (Control childControl in panel.Controls)
					if (childControl is ToolStrip)
						RemoveStrip((ToolStrip)childControl);
		}

		private static void RemoveHost(ToolStripHost host)
		{
			// Unwires only when the host was actually tracked, so a second dispose notification
			// does nothing.
			bool removed = Hosts.Remove(host);

			if (removed)
				WireHost(host, false);
		}

		/// <summary>
		/// Removes the specified ToolStrip from the ToolStripManager list in memory and disconnects 
		/// it from the Drag and DragEnd events.
		/// </summary>
		/// <param name="strip"></param>
		private static void RemoveStrip(ToolStrip strip)
		{
			// Unknown strips are ignored, making repeated removal harmless.
			if (StripOwners.ContainsKey(strip))
			{
				WireStrip(strip, false);
				StripOwners.Remove(strip);
			}
		}
	}
}
