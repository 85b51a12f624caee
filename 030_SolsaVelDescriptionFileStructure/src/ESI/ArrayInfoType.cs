/*
 * Holds one array dimension of a data type: its lower bound and its element count.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class ArrayInfoType : IArrayInfoType
    {
        public ArrayInfoType()
        {
        }

        public int LBound { get; set; }
        public int Elements { get; set; }
    }
}
