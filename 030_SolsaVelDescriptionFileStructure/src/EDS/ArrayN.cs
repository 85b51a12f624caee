/*
 * Holds one numbered array entry: name, path, descriptor, help text, element size and type, and
 * the element count of each dimension. The constructor rejects a number of zero and starts the
 * dimension list empty.
 */
using System;
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class ArrayN : IArrayN
    {
        public ArrayN(uint number)
        {
            if (number == 0)
            {
                throw new ArgumentException("Except that 0 is not allowed.");
            }

            Number = number;
            // NumberOfDimensions is a separate property, and nothing here keeps it equal to this
            // list's count.
            this.NumberOfDimensionElementsList = new List<uint>();
        }

        public uint Number { get; }
        public string Name { get; set; }
        public string Path { get; set; }
        public ushort? Descriptor { get; set; }
        public string HelpString { get; set; }
        public ushort? ArrayElementSize { get; set; }
        public object ArrayElementType { get; set; }
        public Assembly_Array_ArrayElementType ArrayElementTypeField { get; set; }
        public byte NumberOfDimensions { get; set; }
        public IReadOnlyList<uint> NumberOfDimensionElementsList { get; set; }
    }
}
