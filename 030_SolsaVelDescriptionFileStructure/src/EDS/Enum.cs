/*
 * Number and content pair; inside this namespace, Enum means this class rather than System.Enum.
 */
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class Enum : IEnum
    {
        public Enum()
        {
        }

        public long Number { get; set; }
        public string Content { get; set; }
    }
}
