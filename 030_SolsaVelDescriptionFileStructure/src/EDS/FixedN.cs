/*
 * Holds bit-number and value pairs in a mutable list that starts empty, so callers add to it
 * directly.
 */
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class FixedN : IFixedN
    {
        public FixedN()
        {
            this.FixedList = new List<IFixed>();
        }

        public List<IFixed> FixedList { get; set; }
    }
}
