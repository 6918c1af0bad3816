using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Romulus;

namespace SolteLio
{
	/// <summary>Stores view configuration between sessions.</summary>
	[Serializable]
	public class HexEditUIConfig
	{
		public int SelectedTableIndex;

		///<summary>String tables.</summary>
		public List<string> Tables = new List<string>();

		///<summary>Display names of string tables.</summary>
		public List<string> TableNames = new List<string>();

		///<summary>Converts the entries in HexEditUIConfig into the app's native TableCollection object.</summary>
		internal static TableCollection GetTables(HexEditUIConfig cfg)
		{
			TableCollection result = new TableCollection();
			// A null list (possible after deserialization) yields an empty collection rather than
			// failing.
			if (cfg.Tables == null || cfg.TableNames == null)
				return result;
			// Lists of unequal length are paired by index; entries past the shorter list are
			// dropped.
			int maxnames = Math.Min(cfg.TableNames.Count, cfg.Tables.Count);
			for (int i = 0; i < maxnames; i++)
			{
				result.Add(new TableCollection.Entry(ParseTable(cfg.Tables[i]), cfg.TableNames[i]));
			}
			return result;
		}

		///<summary>Parse a string table.</summary>
		private static SingleByteTable ParseTable(string table)
		{
			var result = new SingleByteTable();
			table = table ?? string.Empty;
			// Strings shorter than 256 map only their leading bytes; characters beyond 256 are
			// ignored.
			var max = Math.Min(table.Length, 256);
			for (int i = 0; i < max; i++)
				result.Map((byte)i, table[i]);
			return result;
		}

		///<summary>Encodes entries in the specified table collection to the serializable form.</summary>
		internal void EncodeTables(TableCollection collection)
		{
			// Fresh lists replace the old ones so the stored tables mirror the collection exactly,
			// in order.
			Tables = new List<string>();
			TableNames = new List<string>();
			for (var i = 0; i < collection.Count; i++)
			{
				var tbl = collection[i].Table;
				var sb = new StringBuilder(256);

				// Always writes all 256 byte values, so every encoded table string is exactly 256
				// characters long.
				for (int j = 0; j < 256; j++)
					sb.Append(tbl.CharFromByte((byte)j));

				Tables.Add(sb.ToString());
				TableNames.Add(collection[i].Name);
			}
		}
	}
}
