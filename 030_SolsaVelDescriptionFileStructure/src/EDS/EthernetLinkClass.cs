/*
 * Holds an object class entry with two lists of numbered sub-entries: one of interface label
 * strings and one of one-byte interface types. Both lists start empty and can be replaced through
 * their setters.
 */
using System;
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class EthernetLinkClass : CommonObjectClassEntry, IEthernetLinkClass
    {
        public EthernetLinkClass()
        {
            // The lists are created as concrete lists of the nested classes but exposed as
            // read-only lists of their interfaces, which IReadOnlyList covariance allows.
            this.InterfaceLabelList = new List<InterfaceLabelN>();
            this.InterfaceTypeList = new List<InterfaceTypeN>();
        }

        public class InterfaceLabelN : IInterfaceLabelN
        {
            public InterfaceLabelN(uint number)
            {
                // Numbers must be nonzero, and zero throws ArgumentException; the same rule holds
                // for InterfaceTypeN.
                if (number == 0)
                {
                    throw new ArgumentException("Except that 0 is not allowed.");
                }
                this.Number = number;
            }

            public uint Number { get; }
            public string InterfaceLabel { get; set; }
        }

        public class InterfaceTypeN : IInterfaceTypeN
        {
            public InterfaceTypeN(uint number)
            {
                if (number == 0)
                {
                    throw new ArgumentException("Except that 0 is not allowed.");
                }
                this.Number = number;
            }

            public uint Number { get; }
            public byte InterfaceType { get; set; }
        }

        public IReadOnlyList<IInterfaceLabelN> InterfaceLabelList { get; set; }
        public IReadOnlyList<IInterfaceTypeN> InterfaceTypeList { get; set; }
    }
}
