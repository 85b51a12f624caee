/*
 * Holds number and content pairs in a mutable list that starts empty, so callers add to it
 * directly.
 */
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class EnumN : IEnumN
    {
        public EnumN()
        {
            this.EnumList = new List<IEnum>();
        }

        public List<IEnum> EnumList { get; set; }
    }
}
