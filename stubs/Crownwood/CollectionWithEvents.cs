// Stand-in for the Crownwood Magic library's CollectionWithEvents, which can't be had here: a CollectionBase
// that raises an event before and after each clear, insert and remove.
using System.Collections;

namespace Crownwood.Magic.Collections
{
    public class CollectionWithEvents : CollectionBase
    {
        public event CollectionClear Clearing;
        public event CollectionClear Cleared;
        public event CollectionChange Inserting;
        public event CollectionChange Inserted;
        public event CollectionChange Removing;
        public event CollectionChange Removed;

        protected override void OnClear()
        {
            Clearing?.Invoke();
        }

        protected override void OnClearComplete()
        {
            Cleared?.Invoke();
        }

        protected override void OnInsert(int index, object value)
        {
            Inserting?.Invoke(index, value);
        }

        protected override void OnInsertComplete(int index, object value)
        {
            Inserted?.Invoke(index, value);
        }

        protected override void OnRemove(int index, object value)
        {
            Removing?.Invoke(index, value);
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            Removed?.Invoke(index, value);
        }
    }
}
