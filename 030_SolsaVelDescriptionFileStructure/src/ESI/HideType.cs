/*
 * Holds a product code and revision number pair, each optional, together with the entry's text
 * value.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class HideType : IHideType
    {
        public HideType()
        {
        }

        public uint? ProductCode { get; set; }
        public uint? RevisionNo { get; set; }
        public string Value { get; set; }
    }
}
