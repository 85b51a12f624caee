/*
 * Holds one numbered bit-string variant: a name, help text, the selector that switches it, and a
 * list of bit selections. Each selection pairs a value with a set entry and a reset entry. Each
 * entry is stored both as an untyped object and as a companion field value.
 */
using System;
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class BitStringVariantN : IBitStringVariantN
    {
        public BitStringVariantN(uint number)
        {
            if (number == 0)
            {
                throw new ArgumentException("Except that 0 is not allowed.");
            }

            this.Number = number;
            // Starts empty so callers can read the count without a null check, and a number of
            // zero never reaches this line because of the throw above.
            this.BitSelectionList = new List<BitSelection>();
        }

        public uint Number
        {
            get;
        }
        public string Name { get; set; }
        public string HelpString { get; set; }
        public object BitSwitchSelector { get; set; }
        public Assembly_BitStringVariant_BitSwitchSelector BitSwitchSelectorField { get; set; }

        public class BitSelection : IBitSelection
        {
            public BitSelection()
            {

            }

            public ushort Value { get; set; }
            public object SetEntry { get; set; }
            public Assembly_BitStringVariant_BitSelectionEntry SetEntryField { get; set; }
            public object ResetEntry { get; set; }
            public Assembly_BitStringVariant_BitSelectionEntry ResetEntryField { get; set; }
        }

        public IReadOnlyList<IBitSelection> BitSelectionList { get; set; }
    }
}
