/*
 * Numbered traffic spec with a direction value, a connection size and a packet rate; the
 * constructor rejects zero.
 */
using System;
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class TSpecN : ITSpecN
    {
        public TSpecN(uint number)
        {
            if (number == 0)
            {
                throw new ArgumentException("Except that 0 is not allowed.");
            }

            // Number is read-only after this line, unlike ConnectionNBase.Number.
            this.Number = number;
        }

        public uint Number
        {
            get;
        }

        public Capacity_TSpecN_TxRx TxRx { get; set; }
        public ushort ConnSize { get; set; }
        public uint PacketsPerSecond { get; set; }
    }
}
