/*
 * Holds the data type text and scale text of an entry, plus an optional swap setting that stays
 * null unless it is set.
 */
namespace SolsaVel.DescriptionFile.Structure.ESI
{
    using SolsaVel.Common.Interface.DescriptionFile.ESI;

    public sealed class EntryTypeDataType : IEntryTypeDataType
    {
        public EntryTypeDataType()
        {
            this.SwapData = null;
        }

        public string Value { get; set; }

        public string Dscale { get; set; }

        public PdoSwapData? SwapData { get; set; }
    }
}
