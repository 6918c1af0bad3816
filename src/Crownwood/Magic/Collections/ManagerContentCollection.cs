/*
 * Keeps the Content objects that belong to one DockingManager, and every Add overload ties each
 * item to that manager, either by passing it to the Content constructor or by setting the item's
 * DockingManager property. Items can be looked up by position or by title, moved with SetIndex,
 * and passed into a new ContentCollection by Copy.
 */
using System;


using Crownwood.Magic.Docking;



namespace Crownwood.Magic.Collections {
	public class ManagerContentCollection : CollectionWithEvents 

	{

		protected DockingManager _manager;



		// Constructors

		public ManagerContentCollection(DockingManager manager) 

		{

			// The manager is required because every Content created or adopted here is bound to
			// it.
			if (manager == null)

				throw new ArgumentNullException("DockingManager");

			_manager = manager;

		}



		// Methods

		public Content Add()

		{

			Content c = new Content(_manager);

			this.List.Add(c);

			return c;

		}

	
		public Content Add(Content c)

		{
			// An existing Content is rebound to this collection's manager before it is stored,
			// replacing whatever DockingManager it had.
			c.DockingManager = _manager;

			this.List.Add(c);

			return c;

		}
			

		public Content Add(System.Windows.Forms.Control control)

		{
			Content content = new Content(_manager, control);
			this.List.Add(content);
			return content;
		}


		public Content Add(System.Windows.Forms.Control control, string title)

		{
			Content content = new Content(_manager, control, title);
			this.List.Add(content);
			return content;
		}


		public Content Add(System.Windows.Forms.Control control, string title, System.Windows.Forms.ImageList imageList, int imageIndex)

		{
			Content content = new Content(_manager, control, title, imageList, imageIndex);
			this.List.Add(content);
			return content;
		}


		public void Remove(Content value) 

		{

			this.List.Remove(value);

		}



		public bool Contains(Content value) 

		{

			// If value is not of type Content, this will return false.

			return this.List.Contains( value );

		}



		// Properties

		public Content this[int index] 

		{

			// The "as" cast yields null rather than throwing if the stored item is not a Content.
			get { return this.List[index] as Content; }

		}



		public Content this[string title]

		{

			get

			{
				foreach(Content c in this.List)
				{
					// A linear scan with string equality, so matching is case-sensitive; with
					// duplicate titles the earliest entry wins, and null means no match.
					if (c.Title == title)
						return c;
				}
				return null;
			}
		}

		

		public int SetIndex(int newIndex, Content value) 

		{

			// Removal comes first, so newIndex counts positions after removal: with [A,B,C],
			// SetIndex(2, A) gives [B,C] and then [B,C,A].
			this.List.Remove(value);

			this.List.Insert(newIndex, value);

			// The requested index is returned as given, without being checked against where the
			// item landed.
			return newIndex;

		}



		public int IndexOf(Content value) 

		{

			return this.List.IndexOf(value);

		}
	

		public ContentCollection Copy()
		{
			ContentCollection dest = new ContentCollection();

            // Each Content is handed to the new collection's Add, one at a time in list order.
            foreach (Content c in this.List)
			{
				dest.Add(c);
			}

			return dest;
		}

	}

}
