/*
 * Numbered rack entry with vendor, product and revision identifiers and a mutable list of legal
 * slots. The constructor rejects zero and starts the slot list empty.
 */
using System;
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class RackN : IRackN
    {
        public RackN(uint number)
        {
            if (number == 0)
            {
                throw new ArgumentException("Except that 0 is not allowed.");
            }

            this.Number = number;
            this.LegalSlot = new List<ushort>();
        }

        public uint Number
        {
            get;
        }

        public ushort VendorID { get; set; }
        public ushort ProductType { get; set; }
        public ushort ProductCode { get; set; }
        public ushort MajorRevision { get; set; }
        public ushort MinorRevision { get; set; }
        /// <summary>
        /// This is a plain List, so callers add slots directly; neither duplicates nor order are
        /// checked.
        /// </summary>
        public List<ushort> LegalSlot { get; set; }
    }
}
