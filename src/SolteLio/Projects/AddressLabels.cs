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
            throw new NotImplementedException("placeholder, issue E");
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

        /// <summary>The bank number; negative for the RAM label set.</summary>
        public int BankIndex { get; private set; }

        /// <summary>The labels by address.</summary>
        public IEnumerable<KeyValuePair<int, addressData>> GetLabels()
        {
            throw new NotImplementedException("placeholder, issue E");
        }
    }

    class BankLabelList
    {
        public IList<BankLabels> GetBanks()
        {
            throw new NotImplementedException("placeholder, issue E");
        }
    }
}
