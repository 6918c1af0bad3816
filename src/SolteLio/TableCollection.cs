using System;
using System.Collections.Generic;

namespace SolteLio
{
	/// <summary>A bindable collection of string tables.</summary>
	class TableCollection : List<TableCollection.Entry>
	{
		/// <summary>Find the table and return its index.</summary>
		internal int IndexOf(Romulus.SingleByteTable table)
		{
			for (int i = 0; i < Count; i++)
				if (this[i].Table == table)
					return i;
			// Returns -1 when the table is absent, matching the List convention.
			return -1;
		}

		/// <summary>String table entry.</summary>
		public class Entry
		{
			public Entry(Romulus.SingleByteTable table, string name)
			{
				Table = table;
				Name = name;
			}

			public string Name { get; set; }
			public Romulus.SingleByteTable Table { get; private set; }
		}
	}
}
