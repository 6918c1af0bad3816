/*
 * Revision list that disposes each revision as it leaves, so its file and cached bytes are
 * released. Items are removed only through Remove or RemoveAll, because Clear, Insert, RemoveAt
 * and the set indexer throw, and they are added through the inherited Add.
 */
using System;
using System.Collections.Generic;
using weldeVik;

namespace SolteLio.Projects
{
    class RevisionList : VirtualCollection<Revision>
    {
        public override bool Remove(Revision item)
        {
            // Dispose runs before the base removal, whether or not the item is actually in the
            // list.
            item.Dispose();
            return base.Remove(item);
        }

        public void RemoveAll()
        {
            // The list is not modified while it is being enumerated; only the items are disposed.
            foreach (Revision revision in this)
                revision.Dispose();
            // Calls the base directly because this class's own Clear throws.
            base.Clear();
        }

        #region Not supported
        public override void Clear()
        {
            throw new InvalidOperationException("RevisionList does not support Clear. Call RemoveAll.");
        }

        public override Revision this[int index]
        {
            get
            {
                return base[index];
            }
            set
            {
                throw new InvalidOperationException("RevisionList does not support the set indexer.");
            }
        }

        public override void Insert(int index, Revision item)
        {
            throw new InvalidOperationException("RevisionList does not support Insert.");
        }

        public override void RemoveAt(int index)
        {
            throw new InvalidOperationException("RevisionList does not support RemoveAt.");
        }
        #endregion
    }
}
