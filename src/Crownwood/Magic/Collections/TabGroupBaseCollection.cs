/*
 * Gives typed access to a list of TabGroupBase objects over the untyped List of its base class.
 * AddRange feeds each element through Add in array order.
 */
using System;


namespace Crownwood.Magic.Collections
{
	public class TabGroupBaseCollection : CollectionWithEvents

	{

		// Methods

		public Crownwood.Magic.Controls.TabGroupBase Add(

			Crownwood.Magic.Controls.TabGroupBase value)

		{

			this.List.Add (value);

			return value;

		}



		public void AddRange(

			Crownwood.Magic.Controls.TabGroupBase[] values)

		{

			foreach(Crownwood.Magic.Controls.TabGroupBase item in values)	

				this.Add(item);
		}



        public void Remove(

            Crownwood.Magic.Controls.TabGroupBase value)

		{

			this.List.Remove (value);

		}



		public void Insert(

			int index, 

			Crownwood.Magic.Controls.TabGroupBase value) 

		{

			this.List.Insert(index, value);

		}



		public bool Contains(

			Crownwood.Magic.Controls.TabGroupBase value)

		{

			// Equality is tested by calling value.Equals on each stored item, so the argument is
			// the receiver and its Equals override decides the match.
			foreach(object item in this.List)
			{
				if (value.Equals(item))
					return true;
			}
			return false;
		}



		public bool Contains(

			TabGroupBaseCollection values)

		{

			// Returns true as soon as any single group of the other collection is present here; it
			// does not require all of them.
			foreach (Crownwood.Magic.Controls.TabGroupBase item in values)

				if (this.Contains(item))

					return true;

			return false;

		}



		// Properties

		public Crownwood.Magic.Controls.TabGroupBase this[int index] 

		{

			// Yields null instead of throwing when the slot holds something other than a
			// TabGroupBase.
			get { return this.List[index] as Crownwood.Magic.Controls.TabGroupBase; }

			set { this.List[index] = value; }

		}



		public int IndexOf(

			Crownwood.Magic.Controls.TabGroupBase value) 

		{

			return this.List.IndexOf(value);

		}

	}

}
