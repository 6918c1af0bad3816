/*
 * Typed collection of Zone objects kept in the underlying list of CollectionWithEvents, offering
 * add, insert, remove, search and read-only indexed access.
 */
using System;
using System.Windows.Forms;
using Crownwood.Magic.Docking;

namespace Crownwood.Magic.Collections
{
	public class ZoneCollection : CollectionWithEvents
	{
		public Zone Add(Zone value)
		{
            base.List.Add(value);
            // Returns the same instance that was passed in.
            return value;
		}
		public void AddRange(Zone[] values)
		{
			foreach(Zone m in values)
				this.Add(m);
		}
		
		public void Remove(Zone value)
		{
			base.List.Remove(value);
		}

		public void Insert(int index, Zone value)
		{
			base.List.Insert(index, value);
		}

		public bool Contains(Zone value)
		{
			return (base.List.Contains(value));
		}

		public Zone this[int index]
		{
			get
			{
				// The as cast yields null rather than throwing if a stored item is not a Zone.
				return (base.List[index] as Zone);
			}
		}

		public int IndexOf(Zone value)
		{
			// Find the 0 based index of the requested entry.
			return base.List.IndexOf(value);
		}
	}

}
