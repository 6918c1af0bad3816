// Stand-in for the Crownwood Magic library's TabPageCollection, which can't be had here; only the members
// SuiteNES uses (Add, Remove, the indexer, and Count and enumeration from CollectionBase).
using Crownwood.Magic.Controls;

namespace Crownwood.Magic.Collections
{
	public class TabPageCollection : CollectionWithEvents
	{
		public TabPage Add(TabPage value)
		{
			List.Add(value);
			return value;
		}

		public void Remove(TabPage value)
		{
			List.Remove(value);
		}

		public TabPage this[int index]
		{
			get { return (TabPage)List[index]; }
		}
	}
}
