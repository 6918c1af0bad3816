// Stand-in for the Crownwood Magic library's CollectionWithEvents, which can't be had here: a CollectionBase
// that raises an event after each insert and remove.
using System.Collections;

namespace Crownwood.Magic.Collections
{
	public class CollectionWithEvents : CollectionBase
	{
		public event CollectionChange Inserted;
		public event CollectionChange Removed;

		protected override void OnInsertComplete(int index, object value)
		{
			Inserted?.Invoke(index, value);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			Removed?.Invoke(index, value);
		}
	}
}
