/*
 * Abstract base for numbered variants with a name, help text, first and second selection values
 * and bit offset data; the constructor rejects zero.
 */
using System;
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public abstract class VariantNBase : IVariantNBase
    {
        public VariantNBase(uint number)
        {
            if (number == 0)
            {
                throw new ArgumentException("Except that 0 is not allowed.");
            }

            this.Number = number;
        }

        public uint Number { get; }
        public string Name { get; set; }
        public string HelpString { get; set; }
        public ushort FirstSelectionValue { get; set; }
        public ushort SecondSelectionValue { get; set; }
        /// <summary>
        /// Nothing here links HaveBitOffset to BitOffset or BitOffsetNumber, and each is set on its
        /// own.
        /// </summary>
        public bool HaveBitOffset { get; set; }
        public uint BitOffset { get; set; }
        public uint BitOffsetNumber { get; set; }
    }
}
