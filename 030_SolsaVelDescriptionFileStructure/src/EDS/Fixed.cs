/*
 * Pairs a bit number with a byte value, and both default to 0.
 */
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class Fixed : IFixed
    {
        public Fixed()
        {
        }

        public byte BitNumber
        {
            get;
            set;
        }
        public byte Value { get; set; }
    }
}
