/*
 * Holds an object class entry with two lists of numbered sub-entries. One kind pairs two ushort
 * connection times, and the other holds a single ushort origination time. Both lists start empty
 * and are exposed as read-only lists of their interfaces.
 */
using System;
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class TcpIpInterfaceClass : CommonObjectClassEntry, ITcpIpInterfaceClass
    {
        public TcpIpInterfaceClass()
        {
            this.ENetQCTList = new List<ENetQCTN>();
            this.ENetQCOList = new List<ENetQCON>();
        }

        public class ENetQCTN : IENetQCTN
        {
            /// <summary>
            /// A zero number throws ArgumentException, so Number is always nonzero for entries of
            /// both nested types.
            /// </summary>
            public ENetQCTN(uint number)
            {
                if (number == 0)
                {
                    throw new ArgumentException("Except that 0 is not allowed.");
                }
                this.Number = number;
            }

            public uint Number { get; }
            public ushort ReadForConnectionTime { get; set; }
            public ushort CipConnectionTime { get; set; }
        }

        public class ENetQCON : IENetQCON
        {
            public ENetQCON(uint number)
            {
                if (number == 0)
                {
                    throw new ArgumentException("Except that 0 is not allowed.");
                }
                this.Number = number;
            }

            public uint Number { get; }
            public ushort ConnectionOriginationTime { get; set; }
        }

        public IReadOnlyList<IENetQCTN> ENetQCTList { get; set; }
        public IReadOnlyList<IENetQCON> ENetQCOList { get; set; }
    }
}
