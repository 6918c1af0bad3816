using System;
using System.Collections.Generic;
using Romulus.Plugin;

namespace SolteLio.Projects
{
	/// <summary>
	/// Debug labels collected during a build: one set for RAM and one per ROM bank.
	/// </summary>
	class AddressLabels : IAddressLabels
	{
		public AddressLabels()
		{
			Ram = new BankLabels(-1);
			Banks = new BankLabelList();
		}

		/// <summary>The RAM label set, a BankLabels.</summary>
		public object Ram { get; private set; }
		/// <summary>The bank label sets, a BankLabelList.</summary>
		public object Banks { get; private set; }
	}

	/// <summary>
	/// The labels of one bank, written out as a debugger name-list file.
	/// </summary>
	class BankLabels
	{
		public struct addressData
		{
			public int size;
			public string label;
			public string comment;
		}

		SortedDictionary<int, addressData> labels = new SortedDictionary<int, addressData>();

		public BankLabels(int bankIndex)
		{
			BankIndex = bankIndex;
		}

		/// <summary>The bank number; negative for the RAM label set.</summary>
		public int BankIndex { get; private set; }

		/// <summary>Sets the label of an address; a later label for the same address replaces it.</summary>
		/// <param name="size">The number of bytes the label covers, or 0 when it names one address.</param>
		public void AddLabel(int address, int size, string label, string comment)
		{
			labels[address] = new addressData { size = size, label = label, comment = comment };
		}

		/// <summary>The labels by address, in address order.</summary>
		public IEnumerable<KeyValuePair<int, addressData>> GetLabels()
		{
			return labels;
		}
	}

	class BankLabelList
	{
		SortedDictionary<int, BankLabels> banks = new SortedDictionary<int, BankLabels>();

		/// <summary>Gets the label set of a bank, creating it when the bank has none yet.</summary>
		public BankLabels GetBank(int bankIndex)
		{
			BankLabels bank;
			if (!banks.TryGetValue(bankIndex, out bank))
				banks.Add(bankIndex, bank = new BankLabels(bankIndex));
			return bank;
		}

		/// <summary>The label sets, in bank order.</summary>
		public IList<BankLabels> GetBanks()
		{
			return new List<BankLabels>(banks.Values);
		}
	}
}
