// Stand-in for the Crownwood Magic library's docking types, which can't be had here. Only the vendored fragments
// (ManagerContentCollection, ZoneCollection, IHotZoneSource) name them; SuiteNES itself docks nothing.
using System.Windows.Forms;
using Crownwood.Magic.Collections;
using Crownwood.Magic.Docking;

namespace Crownwood.Magic.Docking
{
	public class DockingManager
	{
	}

	public class Zone
	{
	}

	public class Redocker
	{
	}

	/// <summary>
	/// A titled piece of content bound to a DockingManager. The control and image arguments are accepted
	/// for the callers' overloads; nothing reads them back.
	/// </summary>
	public class Content
	{
		public Content(DockingManager manager) : this(manager, null, null)
		{
		}

		public Content(DockingManager manager, Control control) : this(manager, control, null)
		{
		}

		public Content(DockingManager manager, Control control, string title, ImageList imageList, int imageIndex)
			: this(manager, control, title)
		{
		}

		public Content(DockingManager manager, Control control, string title)
		{
			DockingManager = manager;
			Title = title;
		}

		public DockingManager DockingManager { get; set; }

		public string Title { get; }
	}
}

namespace Crownwood.Magic.Collections
{
	public class ContentCollection : CollectionWithEvents
	{
		public Content Add(Content value)
		{
			List.Add(value);
			return value;
		}
	}

	public class HotZoneCollection : CollectionWithEvents
	{
	}
}
